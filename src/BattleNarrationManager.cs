/*
 * Shows a stage title and narration text, slides both labels and fades the panel out before
 * destroying it. Awake caches the children by name, initLabel resolves both texts through Lang,
 * and the caller orders moveDesc and fadeOut.
 */
using System;
using System.Collections;
using UnityEngine;
using EVNEREN;

public class BattleNarrationManager : MonoBehaviour
{
	private UISprite bgSprite;

	private UILabel stageLabel1;

	private UILabel titleLabel1;

	private void Awake()
	{
		Transform transform = base.transform.FindChild("panel");
		this.bgSprite = base.transform.FindChild("BgSprite").GetComponent<UISprite>();
		this.stageLabel1 = transform.FindChild("stageLabel1").GetComponent<UILabel>();
		this.titleLabel1 = transform.FindChild("titleLabel1").GetComponent<UILabel>();
	}

	public string getNarrationScript()
	{
		return this.stageLabel1.text;
	}

	public void initLabel(string stageName, string desc)
	{
		base.transform.localPosition = new Vector3(0f, 0f, 20f);
		this.titleLabel1.text = Lang.getString(stageName, false);
		this.stageLabel1.text = Lang.getString(desc, false);
	}

	public void moveDesc(float duration)
	{
		// Both labels move to local x 250 over the same duration with a sine ease-out.
		iTween.MoveTo(this.stageLabel1.gameObject, iTween.Hash(new object[]
		{
			"x",
			250,
			"islocal",
			true,
			"time",
			duration,
			"easetype",
			iTween.EaseType.easeOutSine
		}));
		iTween.MoveTo(this.titleLabel1.gameObject, iTween.Hash(new object[]
		{
			"x",
			250,
			"islocal",
			true,
			"time",
			duration,
			"easetype",
			iTween.EaseType.easeOutSine
		}));
	}

	public void fadeOut()
	{
		base.StartCoroutine(this.delayProcess());
	}

	private IEnumerator delayProcess()
	{
		TweenAlpha.Begin(this.bgSprite.gameObject, 1f, 0f);
		TweenAlpha.Begin(this.titleLabel1.gameObject, 1f, 0f);
		TweenAlpha.Begin(this.stageLabel1.gameObject, 1f, 0f);
		// The 1.1 s wait is longer than the 1 s fades, so the object is destroyed after it is
		// fully transparent.
		yield return new WaitForSeconds(1.1f);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
