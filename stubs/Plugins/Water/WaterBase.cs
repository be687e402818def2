// Stand-in for the water package's base script: nothing is drawn, so it keeps its material and ignores render calls.
using UnityEngine;

public class WaterBase : MonoBehaviour {
	public Material sharedMaterial;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam) {
	}
}
