using UnityEngine;

/// <summary>
/// Holds no behaviour of its own.
/// </summary>
public class CompassButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

}
