// Plain stand-in for the Unity engine: vectors, rotations, colours and the math helpers.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		/// <summary>
		/// Writable here, as are the other static vectors, identity and Color.white; Unity makes
		/// these read-only properties.
		/// </summary>
		public static Vector2 zero = new Vector2(0, 0);

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3(0, 0, 0);
		public static Vector3 left = new Vector3(-1, 0, 0);
		public static Vector3 right = new Vector3(1, 0, 0);
		public static Vector3 forward = new Vector3(0, 0, 1);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// Indices past 1 give z here; Unity throws outside 0..2.
		/// </summary>
		internal float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }

		internal static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>
		/// A critically damped spring towards the target.
		/// </summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
			float omega = 2f / Math.Max(0.0001f, smoothTime);
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			float maxChange = maxSpeed * smoothTime;
			if (change.magnitude > maxChange) change = change.normalized * maxChange;
			Vector3 temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			// Unity's SmoothDamp stops the result at the target if it would pass it; this stub can
			// overshoot.
			return current - change + (change + temp) * exp;
		}

		public override string ToString() {
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
		}
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity = new Quaternion(0, 0, 0, 1);

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>
		/// Degrees, turned about z, then x, then y.
		/// </summary>
		public static Quaternion Euler(Vector3 e) {
			return Axis(0, 1, 0, e.y) * Axis(1, 0, 0, e.x) * Axis(0, 0, 1, e.z);
		}

		static Quaternion Axis(float ax, float ay, float az, float degrees) {
			double h = degrees * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static Color white = new Color(1, 1, 1);

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max) {
			return value < min ? min : value > max ? max : value;
		}

		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) {
			// Seeds System.Random, so the same seed gives other numbers than Unity's generator.
			random = new System.Random(seed);
		}

		/// <summary>
		/// max is left out; Range(0, 0) gives 0.
		/// </summary>
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max) {
			// max is never returned here, since NextDouble stays below 1; Unity's float Range can
			// return max.
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
