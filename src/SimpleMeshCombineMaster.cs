/*
 * Component holding only the generateLightmapUV inspector flag.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour {
	public bool generateLightmapUV = false;
}
