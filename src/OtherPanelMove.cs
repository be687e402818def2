/*
 * Moves this object horizontally against the main camera's local x, scaled by the background
 * manager's marker speed, keeping its starting y and z.
 */
using UnityEngine;

public class OtherPanelMove : MonoBehaviour {

    Transform bgCameraTran;
    Transform myTran;
    Vector3 myPos;

    float moveSpeed;

	// Use this for initialization
	void Start () {

        bgCameraTran = GameObject.Find("Main Camera").transform;
        myTran = transform;
        moveSpeed = bgCameraTran.GetComponent<TownBG3DManager>().getMarkerSpeed();
        myPos = myTran.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

        // Example: camera x 100 with speed 0.5 puts this object at x -50.
        myPos.x = -bgCameraTran.localPosition.x * moveSpeed;
        myTran.localPosition = myPos;
    }
}
