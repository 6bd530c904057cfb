using UnityEngine;

public class Muehlenrad : MonoBehaviour {
	float zrot;
	
	// Use this for initialization
	void Start () {
		zrot = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 50 degrees per second, so one full turn takes 7.2 seconds.
		zrot += Time.deltaTime * 50;
		transform.localEulerAngles = new Vector3(0, 0, zrot);
	}
}
