// Stand-in for the water package's reflection script: nothing is drawn, so render calls do nothing.
using UnityEngine;

public class PlanarReflection : MonoBehaviour {
	public void WaterTileBeingRendered(Transform tr, Camera currentCam) {
	}
}
