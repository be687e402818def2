using UnityEngine;

/// <summary>
/// Empty behaviour; Start and Update have no bodies, so attaching it adds no logic to the object.
/// </summary>
public class InvenEvolItem : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}
}
