// Plain stand-in for the Unity engine: objects, components, transforms and behaviours. It renders
// nothing; it keeps the state that the scripts read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// A destroyed object counts as null, as in the engine.
		/// </summary>
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return ((bool)a && (bool)b) ? ReferenceEquals(a, b) : (!(bool)a && !(bool)b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object o) {
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		internal Object Clone() {
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// Copies the whole tree; fields that point into it point at the copies.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			GameObject root = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// The copy keeps the original's name; Unity names the copied root with a "(Clone)"
			// suffix, so a later GameObject.Find by that name can match either object here.
			GameObject copy = root.Copy(map);
			foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) {
				for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(b);
						if (v is Object && map.ContainsKey((Object)v)) {
							f.SetValue(b, map[(Object)v]);
						} else if (v is Object[]) {
							Array a = (Array)((Array)v).Clone();
							for (int i = 0; i < a.Length; i++) {
								Object o = (Object)a.GetValue(i);
								if (!ReferenceEquals(o, null) && map.ContainsKey(o)) a.SetValue(map[o], i);
							}
							f.SetValue(b, a);
						}
					}
				}
			}
			Engine.AwakeAll(Engine.Tree(copy));
			return (T)map[original];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = copy is Component ? ((Component)(Object)copy).transform : ((GameObject)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object o) {
			Engine.toDestroy.Add(o);
		}

		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o is Component ? ((Component)o).gameObject : (GameObject)o;
			go.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept, asset;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Listing RectTransform makes the object a UI one.
		/// </summary>
		public GameObject(string name, params Type[] types) {
			this.name = name;
			activeSelf = true;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type t in types.Where(t => t != typeof(RectTransform))) {
				AddComponent(t);
			}
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			// Deactivating only clears the flag; Unity also calls OnDisable on the object's
			// scripts.
			activeSelf = value;
			if (value) Engine.AwakeAll(Engine.Tree(this));
		}

		public static GameObject Find(string name) {
			// The name is compared whole; Unity's GameObject.Find treats a name with '/' as a path
			// through the hierarchy.
			return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.AwakeAll(new[] { this });
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() {
			return Engine.Tree(this).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Calls the method of that name on each script of this object, private ones too.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			if (!Engine.Message(this, methodName, value)) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal GameObject Copy(Dictionary<Object, Object> map) {
			GameObject go = (GameObject)Clone();
			map[this] = go;
			go.kept = go.asset = false;
			go.components = components.Select(c => {
				Component k = (Component)c.Clone();
				k.gameObject = go;
				map[c] = k;
				MonoBehaviour b = k as MonoBehaviour;
				if (b != null) b.awoken = b.started = false;
				return k;
			}).ToList();
			go.transform = (Transform)map[transform];
			go.transform.parentT = null;
			go.transform.children = new List<Transform>();
			Engine.objects.Add(go);
			foreach (Transform child in transform.children) {
				child.gameObject.Copy(map).transform.SetParent(go.transform, false);
			}
			return go;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}

		public void StartCoroutine(string methodName) {
			Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, null));
		}
	}

	public class Transform : Component {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
			set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		/// <summary>
		/// Set-only here; Unity's localEulerAngles can also be read.
		/// </summary>
		public Vector3 localEulerAngles {
			set { localRotation = Quaternion.Euler(value); }
		}

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = p;
				rotation = r;
			}
		}

		/// <summary>
		/// Finds a child by name, or a deeper one by a path such as "a/b".
		/// </summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>
		/// Moves along the object's own axes.
		/// </summary>
		public void Translate(float x, float y, float z) {
			position += rotation * new Vector3(x, y, z);
		}
	}

	public class RectTransform : Transform {
	}

	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored and AddComponent adds nothing for it; Unity adds the required
		/// component when the script is added.
		/// </summary>
		public RequireComponent(Type type) {
		}
	}
}
