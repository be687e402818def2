/*
 * Plain data holder of text, speaker, pointer, sprite and timing settings, kept as public fields
 * with no behaviour beyond their starting values.
 */
using UnityEngine;

public class TutorialModel
{
	public bool isText = false;
	public string titleText = null;
	public string labelText = null;
	public string npcName = null;
	public bool isLeft = false;
	public bool isRight = false;
	public bool isPointer = false;
	public bool isForced = false;
	public float pointerX = 0f;
	public float pointerY = 0f;
	public float pointerScaleX = 0f;
public float pointerScaleY = 0f;
	public string addPrefab = null;
	public bool isSprite = false;
	public float spriteTimeScale = 0;
	public string spritePath = null;
	public string startName = null;
	public string endName = null;
	public float z = 0f;
	/// <summary>
	/// isNext and isClose start true, while every other flag starts false, so a new instance has
	/// only these two set.
	/// </summary>
	public bool isNext = true;
	public bool isClose = true;
	public float delayTime = 0f;
	public int iconUnLockStep = 0;
	public float delayShow = 0f;

	public TutorialModel ()
	{
	}
}
