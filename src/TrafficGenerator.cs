using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps traffic ahead of the player from a pool of cars: rows of one or two cars, never two in
/// one lane; the two left lanes are oncoming, the two right ones go the player's way.
/// </summary>
public class TrafficGenerator : MonoBehaviour {
	/// <summary>
	/// Lane x positions, left to right.
	/// </summary>
	public static float[] lanePositions = { -3f, -1f, 1f, 3f };

	public float backRemovingDistance = 20f;
	public float aheadRemovingDistance = 150f;
	public PlayerController playerController;

	public EnemyController[] carPrefabs;
	public int poolSize = 12;
	public float spawnAheadDistance = 100f;
	public float rowSpacing = 25f;
	public int criminalPercent = 30;

	private List<EnemyController> pool = new List<EnemyController>();
	private float nextRowZ;
	private MathHelper laneHelper = new MathHelper();

	void Start() {
		for (int i = 0; i < poolSize; i++) {
			EnemyController car = Instantiate(carPrefabs[i % carPrefabs.Length]);
			car.gameObject.SetActive(false);
			pool.Add(car);
		}
		nextRowZ = transform.position.z;
	}

	void Update() {
		if (playerController == null) return;

		while (nextRowZ < playerController.transform.position.z + spawnAheadDistance) {
			laneHelper.reset(lanePositions.Length);
			int count = Random.Range(1, 3);
			for (int i = 0; i < count; i++) {
				int lane = laneHelper.getNextRandom();
				if (pool.Count == 0) break;
				EnemyController car = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				SpawnCar(car, lane, nextRowZ);
			}
			nextRowZ += rowSpacing;
		}
	}

	void SpawnCar(EnemyController car, int lane, float z) {
		car.gameObject.SetActive(true);
		car.playerController = playerController;
		car.trafficGenerator = this;
		car.state = EnemyController.State.NORMAL;

		// The rotation goes first, then z; setLane sets x and y and keeps z.
		if (lane < 2) {
			car.InitializeOppositeDirection();
			car.OvertakingEnabled = false;
			car.velocityZ = Random.Range(10f, 15f);
		} else {
			car.InitializeNormalDirection();
			car.OvertakingEnabled = true;
			car.velocityZ = Random.Range(8f, 12f);
			car.StartCoroutine("DecideAboutChangingLane");
		}

		Vector3 position = car.transform.position;
		position.z = z;
		car.transform.position = position;
		car.setLane(lane, lanePositions[lane]);

		if (Random.Range(0, 100) < criminalPercent) {
			car.MarkAsCriminal();
			car.GetComponent<EnemyDamageController>().Reset();
		} else {
			car.MarkAsRegularCar();
		}
		car.Reset();
	}

	/// <summary>
	/// Takes the car off the road for reuse; a second call for the same car does nothing.
	/// </summary>
	public void onVehicleRemoved(EnemyController car) {
		if (!car.gameObject.activeSelf) return;
		car.gameObject.SetActive(false);
		pool.Add(car);
	}
}
