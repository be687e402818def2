/*
 * Scrolls five background layers sideways at different rates, giving a parallax pan. Awake finds
 * the children Grade1 to Grade5, records their positions and sets fixed rate factors.
 * MapMoveSetting starts a timed pan. Update then shifts each layer by deltaTime × speed × its
 * factor until the timer runs out. A front of 1 moves the layers left, and any other value moves
 * them right.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class CutsceneBackgroundManager : MonoBehaviour
{
	public int isMove;
	public int isFront;
	public float MoveTimer;
	public UnityEngine.Transform Grade1;
	public UnityEngine.Transform Grade2;
	public UnityEngine.Transform Grade3;
	public UnityEngine.Transform Grade4;
	public UnityEngine.Transform Grade5;
	public UnityEngine.Transform NPCPanel;
	public float Grade1_Speed;
	public float Grade2_Speed;
	public float Grade3_Speed;
	public float Grade4_Speed;
	public float Grade5_Speed;
	/// <summary>
	/// These start out as world positions from Awake. Update then reuses them as scratch local
	/// positions.
	/// </summary>
	public UnityEngine.Vector3 Grade1Vector3;
	public UnityEngine.Vector3 Grade2Vector3;
	public UnityEngine.Vector3 Grade3Vector3;
	public UnityEngine.Vector3 Grade4Vector3;
	public UnityEngine.Vector3 Grade5Vector3;
	public float speed;

	private void Awake ()
	{
		Grade1 = base.transform.FindChild("Grade1");
		Grade2 = base.transform.FindChild("Grade2");
		Grade3 = base.transform.FindChild("Grade3");
		Grade4 = base.transform.FindChild("Grade4");
		Grade5 = base.transform.FindChild("Grade5");
		Grade1Vector3 = Grade1.position;
		Grade2Vector3 = Grade2.position;
		Grade3Vector3 = Grade3.position;
		Grade4Vector3 = Grade4.position;
		Grade5Vector3 = Grade5.position;
		// Grade1 moves fastest and Grade5 does not move. At the default speed of 250, Grade1 moves
		// 609.25 units per second, Grade2 250 and Grade4 25.
		Grade1_Speed = 2.437f;
		Grade2_Speed = 1f;
		Grade3_Speed = 0.856f;
		Grade4_Speed = 0.1f;
		Grade5_Speed = 0f;
		NPCPanel = Grade2.FindChild("NPCPanel");
		speed = 250;
	}

	/// <summary>
	/// The int speed replaces the default of 250 and stays in effect for later pans.
	/// </summary>
	public void MapMoveSetting (int speed, int front, float timer)
	{
		isFront = front;
		MoveTimer = timer;
		this.speed = speed;
		isMove = 1;
	}

	private void Update ()
	{
		// The timer is reduced before the layers move, so the last frame still moves them in full.
		// Once the timer reaches 0, isMove is cleared and a new pan needs another MapMoveSetting
		// call.
		if (MoveTimer > 0f && isMove == 1) {
			MoveTimer -= Time.deltaTime;
			if (isFront == 1) {
				Grade1Vector3 = Grade1.localPosition;
				Grade1Vector3.x = Grade1.localPosition.x - Time.deltaTime * (speed * Grade1_Speed);
				Grade1.localPosition = Grade1Vector3;
				Grade2Vector3 = Grade2.localPosition;
				Grade2Vector3.x = Grade2.localPosition.x - Time.deltaTime * (speed * Grade2_Speed);
				Grade2.localPosition = Grade2Vector3;
				Grade3Vector3 = Grade3.localPosition;
				Grade3Vector3.x = Grade3.localPosition.x - Time.deltaTime * (speed * Grade3_Speed);
				Grade3.localPosition = Grade3Vector3;
				Grade4Vector3 = Grade4.localPosition;
				Grade4Vector3.x = Grade4.localPosition.x - Time.deltaTime * (speed * Grade4_Speed);
				Grade4.localPosition = Grade4Vector3;
				Grade5Vector3 = Grade5.localPosition;
				Grade5Vector3.x = Grade5.localPosition.x - Time.deltaTime * (speed * Grade5_Speed);
				Grade5.localPosition = Grade5Vector3;
			} else {
				Grade1Vector3 = Grade1.localPosition;
				Grade1Vector3.x = Grade1.localPosition.x + Time.deltaTime * (speed * Grade1_Speed);
				Grade1.localPosition = Grade1Vector3;
				Grade2Vector3 = Grade2.localPosition;
				Grade2Vector3.x = Grade2.localPosition.x + Time.deltaTime * (speed * Grade2_Speed);
				Grade2.localPosition = Grade2Vector3;
				Grade3Vector3 = Grade3.localPosition;
				Grade3Vector3.x = Grade3.localPosition.x + Time.deltaTime * (speed * Grade3_Speed);
				Grade3.localPosition = Grade3Vector3;
				Grade4Vector3 = Grade4.localPosition;
				Grade4Vector3.x = Grade4.localPosition.x + Time.deltaTime * (speed * Grade4_Speed);
				Grade4.localPosition = Grade4Vector3;
				Grade5Vector3 = Grade5.localPosition;
				Grade5Vector3.x = Grade5.localPosition.x + Time.deltaTime * (speed * Grade5_Speed);
				Grade5.localPosition = Grade5Vector3;
			}
		} else {
			isMove = 0;
		}
	}
}
