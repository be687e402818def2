/*
 * Two seconds after Start, fades the hero skeleton under container/AnimPanel/Anim from alpha 1 to
 * 0 over 0.6 s with a linear iTween, which passes each value to heroUnitFadeout.
 */
using UnityEngine;
using System.Collections;
using Beebyte.Obfuscator;


[Skip]
public class DiscipleFadeOut : MonoBehaviour {

	private SkeletonAnimation heroAnim;

	// Use this for initialization
	void Start () {
		Transform anim = transform.FindChild("container/AnimPanel/Anim");
		heroAnim = anim.GetComponentInChildren<SkeletonAnimation>();

		StartCoroutine (delayFadeOut ());
	}

	IEnumerator delayFadeOut()
	{
		yield return new WaitForSeconds (2.0f);

		if (heroAnim != null)
		{
			// "onupdate" names the callback as a string, so renaming heroUnitFadeout breaks the
			// fade.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.6f, "easetype", "linear", "onupdate", "heroUnitFadeout"));
		}
	}

	protected void heroUnitFadeout(float temp)	{
		if (heroAnim != null)
			heroAnim.skeleton.a = temp;
	}
}
