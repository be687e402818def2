/*
 * Moves a Spine character toward a target in its parent's space at a constant speed, and shows a
 * timed speech bubble. SetMove splits the speed between the axes: the longer axis runs at SPEED
 * and the shorter one is scaled by the distance ratio. It also sets facing and starts the run.
 * Update steps the local position each frame and snaps to the target on arrival. objectname
 * changes the behaviour: Arrow and Dragon get their own facing scales, and Dragon keeps a fixed
 * depth and returns to stand instead of normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class CutsceneCharacter : MonoBehaviour
{
	public SkeletonAnimation anim;
	public UnityEngine.Transform Player;
	public UnityEngine.Vector3 PlayerVector3;
	public int isMove;
	public int isFront;
	public string objectname;
	public SkeletonAnimation ChatAnim;
	public UILabel ChatLabel;
	public float DistanceX;
	public float DistanceY;
	public float TargetX;
	public float TargetY;
	public int SPEEDX;
	public int SPEEDY;
	public int SPEED;
	
	private void Awake () {
		anim = base.transform.FindChild("anim").GetComponent<SkeletonAnimation>();
		Player = base.transform;
		ChatAnim = base.transform.FindChild("ChatAnim").GetComponent<SkeletonAnimation>();
		ChatLabel = base.transform.FindChild("ChatLabel").GetComponent<UILabel>();
		ChatAnim.gameObject.SetActive(false);
		ChatLabel.text = string.Empty;
		// SPEED sets the speed of the longer axis in every move.
		SPEED = 600;
	}
	
	public void SetFront ()
	{
		// Only Arrow and Dragon change scale. Note that Dragon faces front with a negative x
		// scale, while Arrow faces front with a positive one. For any other name only isFront
		// changes.
		if (objectname == "Arrow") {
			anim.transform.localScale = new Vector3(0.72f, 0.72f, 0.72f);
		} else if (objectname == "Dragon") {
			anim.transform.localScale = new Vector3(-1, 1, 1);
		}
		isFront = 1;
	}
	
	public void SetRear ()
	{
		if (objectname == "Arrow") {
			anim.transform.localScale = new Vector3(-0.72f, 0.72f, 0.72f);
		} else if (objectname == "Dragon") {
			anim.transform.localScale = new Vector3(1, 1, 1);
		}
		isFront = 0;
	}
	
	/// <summary>
	/// Plays the animation once, then loops normal, or stand for Dragon.
	/// </summary>
	public void SetAnimation (string animation)
	{
		anim.state.SetAnimation(0, animation, false);
		if (objectname != "Dragon") {
			anim.state.AddAnimation(0, "normal", true, 0f);
		} else {
			anim.state.AddAnimation(0, "stand", true, 0f);
		}
	}
	
	private void Start ()
	{
		if (anim != null) {
			// Tints the skeleton to 85% grey when it starts.
			anim.skeleton.r = 0.85f;
			anim.skeleton.g = 0.85f;
			anim.skeleton.b = 0.85f;
		}
	}
	
	public void SetChat (string content)
	{
		ChatAnim.gameObject.SetActive(true);
		ChatAnim.state.SetAnimation(0, "78", false);
		base.StartCoroutine(ChatProgress(content));
	}
	
	/// <summary>
	/// Timeline: the text appears at 0.2 s, and the bubble animation is frozen for 2 s. It then
	/// resumes, the text clears 1.2 s later, and the bubble hides after another 0.5 s, for 3.9 s in
	/// all. Overlapping calls run side by side in separate coroutines.
	/// </summary>
	private IEnumerator ChatProgress (string content)
	{
		yield return new WaitForSeconds(0.2f);
		ChatLabel.text = content;
		ChatAnim.timeScale = 0;
		yield return new WaitForSeconds(2f);
		ChatAnim.timeScale = 1;
		yield return new WaitForSeconds(1.2f);
		ChatLabel.text = string.Empty;
		yield return new WaitForSeconds(0.5f);
		ChatAnim.gameObject.SetActive(false);
	}
	
	public void SetMove (float x, float y)
	{
		PlayerVector3 = Player.position;
		TargetX = x;
		TargetY = y;
		// Distances are measured in local space. The world position saved just above is
		// overwritten by Update before it is used.
		DistanceX = x - Player.localPosition.x;
		DistanceY = y - Player.localPosition.y;
		float tempDistanceX = DistanceX;
		float tempDistanceY = DistanceY;
		int tempSide = 0;
		// A negative x distance faces the character rear. A zero or positive one faces it front.
		if (tempDistanceX < 0) {
			tempDistanceX = tempDistanceX * -1;
			tempSide = 0;
		} else {
			tempSide = 1;
		}
		if (tempDistanceY < 0) {
			tempDistanceY = tempDistanceY * -1;
		}
		if (tempSide == 0) {
			SetRear();
		} else {
			SetFront();
		}
		// Example: dx 300 and dy -100 give SPEEDX 600 and SPEEDY -200. Equal distances take the
		// else branch, so both axes run at full SPEED.
		if (tempDistanceX > tempDistanceY) {
			if (DistanceX < 0) {
				SPEEDX = -SPEED;
			} else {
				SPEEDX = SPEED;
			}
			if (DistanceY < 0) {
				SPEEDY = (int) (SPEED * (tempDistanceY / tempDistanceX)) * -1;
			} else {
				SPEEDY = (int) (SPEED * (tempDistanceY / tempDistanceX));
			}
		} else {
			if (DistanceX < 0) {
				SPEEDX = ((int) (SPEED * (tempDistanceX / tempDistanceY))) * -1;
			} else {
				SPEEDX = (int) (SPEED * (tempDistanceX / tempDistanceY));
			}
			if (DistanceY < 0) {
				SPEEDY = SPEED * -1;
			} else {
				SPEEDY = SPEED;
			}
		}
		// The run animation starts only from rest, so choosing a new target mid-move does not
		// restart it.
		if (isMove == 0 && objectname != "Dragon") {
			anim.state.SetAnimation(0, "run", true);
		}
		isMove = 1;
	}

	/// <summary>
	/// Arrival is detected on x, or on y when there is no horizontal speed, then the position
	/// snaps to the target. The Dragon keeps a
	/// fixed z of -30, while the others sort by y/10 + 1.
	/// </summary>
	private void Update ()
	{
		if (isMove == 1) {
			PlayerVector3 = Player.localPosition;
			PlayerVector3.x = PlayerVector3.x + (Time.deltaTime * SPEEDX);
			PlayerVector3.y = PlayerVector3.y + (Time.deltaTime * SPEEDY);
			if (objectname == "Dragon") {
				PlayerVector3.z = -30f;
			} else {
				// For example, a y of -150 gives a z of -14.
				PlayerVector3.z = (PlayerVector3.y / 10) + 1f;
			}
			Player.localPosition = PlayerVector3;
			// The branches are tried in order. A SPEEDX of 0 always lands in one of the first two
			// branches, where y decides arrival. The negative-x branches check x alone.
			if ((SPEEDX >= 0) && (SPEEDY >= 0)) {
				if (SPEEDX != 0 ? PlayerVector3.x >= TargetX : PlayerVector3.y >= TargetY) {
					isMove = 0;
					PlayerVector3 = Player.localPosition;
					PlayerVector3.x = TargetX;
					PlayerVector3.y = TargetY;
					if (objectname == "Dragon") {
						PlayerVector3.z = -30f;
					} else {
						PlayerVector3.z = (PlayerVector3.y / 10) + 1f;
					}
					Player.localPosition = PlayerVector3;
					if (objectname != "Dragon") {
						anim.state.SetAnimation(0, "normal", true);
					}
				}
			} else if ((SPEEDX >= 0) && (SPEEDY <= 0)) {
				if (SPEEDX != 0 ? PlayerVector3.x >= TargetX : PlayerVector3.y <= TargetY) {
					isMove = 0;
					PlayerVector3 = Player.localPosition;
					PlayerVector3.x = TargetX;
					PlayerVector3.y = TargetY;
					if (objectname == "Dragon") {
						PlayerVector3.z = -30f;
					} else {
						PlayerVector3.z = (PlayerVector3.y / 10) + 1f;
					}
					Player.localPosition = PlayerVector3;
					if (objectname != "Dragon") {
						anim.state.SetAnimation(0, "normal", true);
					}
				}
			} else if ((SPEEDX <= 0) && (SPEEDY >= 0)) {
				if (PlayerVector3.x <= TargetX) {
					isMove = 0;
					PlayerVector3 = Player.localPosition;
					PlayerVector3.x = TargetX;
					PlayerVector3.y = TargetY;
					if (objectname == "Dragon") {
						PlayerVector3.z = -30f;
					} else {
						PlayerVector3.z = (PlayerVector3.y / 10) + 1f;
					}
					Player.localPosition = PlayerVector3;
					if (objectname != "Dragon") {
						anim.state.SetAnimation(0, "normal", true);
					}
				}
			} else if ((SPEEDX <= 0) && (SPEEDY <= 0)) {
				if (PlayerVector3.x <= TargetX) {
					isMove = 0;
					PlayerVector3 = Player.localPosition;
					PlayerVector3.x = TargetX;
					PlayerVector3.y = TargetY;
					if (objectname == "Dragon") {
						PlayerVector3.z = -30f;
					} else {
						PlayerVector3.z = (PlayerVector3.y / 10) + 1f;
					}
					Player.localPosition = PlayerVector3;
					if (objectname != "Dragon") {
						anim.state.SetAnimation(0, "normal", true);
					}
				}
			}
		}
	}
}
