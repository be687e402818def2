/*
 * Loops the object along its local x axis: each frame it moves speedX units per second toward
 * targetX, then jumps back to its starting position.
 */
using UnityEngine;

public class ObjectMoveManager : MonoBehaviour {

	private Transform MyTransform;
	private Vector3 basePosition;

	public float targetX;
	public float speedX;

	void Awake () {
		MyTransform = transform;
		basePosition = MyTransform.localPosition;
	}

	void Update () {
		// When targetX equals the start x, neither branch runs and nothing moves.
		if(targetX > basePosition.x)
		{
			Vector3 v = MyTransform.localPosition;
			v.x +=  Time.deltaTime * speedX;
			MyTransform.localPosition = v;
			if(MyTransform.localPosition.x >= targetX)
			{
				MyTransform.localPosition = basePosition;
			}
		}
		else if(targetX < basePosition.x)
		{
			Vector3 v = MyTransform.localPosition;
			v.x -=  Time.deltaTime * speedX;
			MyTransform.localPosition = v;
			if(MyTransform.localPosition.x <= targetX)
			{
				MyTransform.localPosition = basePosition;
			}
		}
	}
	
}
