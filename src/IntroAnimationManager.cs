/*
 * Plays a four-part intro by switching child animations on a fixed timetable, with music from 1.5
 * seconds. It then loads the cutScene scene with the intro cut-scene type and destroys itself. A
 * skip button, shown everywhere except the live server, reaches the same scene load a frame later.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class IntroAnimationManager : MonoBehaviour {
	private Transform myTrans;
	private GameObject anim1;
	private GameObject anim2;
	private GameObject anim3;
	private GameObject anim4;

	private GameObject testSkipButton;

	// Use this for initialization
	private void Awake () {
		myTrans = transform;
		anim1 = myTrans.FindChild ("anim1").gameObject;
		anim2 = myTrans.FindChild ("anim2").gameObject;
		anim3 = myTrans.FindChild ("anim3").gameObject;
		anim4 = myTrans.FindChild ("anim4").gameObject;
		testSkipButton = myTrans.FindChild("testSkipButton").gameObject;

		if(ServerData.serverType != ServerData.SERVER_TYPE.LIVE) {
			testSkipButton.SetActive(true);
		} else {
			testSkipButton.SetActive(false);
		}
	
		StartCoroutine(delayStep());
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void skip() {
		StopCoroutine(delayStep());

		StartCoroutine (delaySkip());
	}

	/// <summary>
	/// Both exits set the cut-scene type before calling LoadLevel.
	/// </summary>
	IEnumerator delaySkip() {
		yield return null;

		ServerData.cutSceneType = CutSceneManager.CUTSCENETYPE.INTRO;
		Application.LoadLevel("cutScene");
		
		Destroy(gameObject);
	}

	/// <summary>
	/// Timetable from Awake: anim1 at 0.5 seconds, anim2 at 9.5, anim3 at 23.9, anim4 at 45.3, and
	/// the scene load at about 60.8.
	/// </summary>
	IEnumerator delayStep() {

		ServerData.deleteCutSceneLoading ();

		yield return new WaitForSeconds(0.5f);
		
		anim1.SetActive(true);

		yield return new WaitForSeconds(1.0f);
		ServerData.playBGM(ResourceFactory.Load("sound/bgm/battle1") as AudioClip,1.0f);

		yield return new WaitForSeconds(8.0f);
		anim1.SetActive(false);
		anim2.SetActive(true);
		
		yield return new WaitForSeconds(14.4f);
		anim2.SetActive(false);
		anim3.SetActive(true);

		yield return new WaitForSeconds(21.4f);
		anim3.SetActive(false);
		anim4.SetActive(true);

		yield return new WaitForSeconds(15.0f);
		anim4.SetActive(true);

		StartCoroutine (cutScene());
	}
	
	IEnumerator cutScene() {
		yield return new WaitForSeconds(0.5f);



		ServerData.cutSceneType = CutSceneManager.CUTSCENETYPE.INTRO;
		Application.LoadLevel("cutScene");
		
		Destroy(gameObject);
	}
}
