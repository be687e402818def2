/*
 * A full-screen loading cover whose background, title logo and text label fade with tweens that
 * follow Time.timeScale. Start picks the title sprite from the account locale and fades the
 * background and title in. close fades everything out and destroys the cover. setFadeOut instead
 * fades the background and title after the model's fadetime, while a separate timeline fades the
 * label in and out.
 */
using UnityEngine;
using System.Collections;






public class CutSceneLoading : MonoBehaviour {
	
	CutSceneModel model;
	
	UISprite bgSprite;
	UISprite titleSprite;
	UILabel textLabel;
	
	/// <summary>
	/// Cleared by setLabelText and setDisableTitleLogoForStageStart. If either runs before Start,
	/// the title is never faded in, and no fade-out touches it.
	/// </summary>
	private bool isShowTitleLogo = true;
	void Awake()
	{
		
		bgSprite = transform.FindChild("bgSprite").GetComponent<UISprite>();
		titleSprite = transform.FindChild("titleimg").GetComponent<UISprite>();
		textLabel = transform.FindChild("textLabel").GetComponent<UILabel>();
		
	}
	
	public void close()
	{
		StartCoroutine(destroyDelay());	
	}
	private IEnumerator destroyDelay()
	{
		// Each fade takes 0.5 s and destruction waits 0.6 s, so the fades finish first.
		TweenAlpha.Begin(bgSprite.gameObject,0.5f,0f).ignoreTimeScale = false;
		if(isShowTitleLogo)
		{
			TweenAlpha.Begin(titleSprite.gameObject,0.5f,0f).ignoreTimeScale = false;
		}
		TweenAlpha.Begin(textLabel.gameObject,0.5f,0f).ignoreTimeScale = false;
		
		yield return new WaitForSeconds(0.6f);
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Both coroutines run side by side. With fadetime 1 the cover is destroyed at about 1.6 s, so
	/// a label timeline of 0.5 wait, 1 hold and 0.5 fade-out, ending at 2.0 s, is cut short.
	/// </summary>
	public void setFadeOut(CutSceneModel model)
	{
		this.model = model;
		
		
		StartCoroutine(destroyDelay2());	
		StartCoroutine(labelFade());
	}
	
	private IEnumerator labelFade()
	{
		yield return new WaitForSeconds(model.fadelabeltime);

		TweenAlpha.Begin(textLabel.gameObject,0.5f,1f).ignoreTimeScale = false;
		
		// The hold starts when the 0.5 s fade-in begins, not when it ends.
		yield return new WaitForSeconds(model.fadelabeldelay);
		
		TweenAlpha.Begin(textLabel.gameObject,model.fadelabelalphatime,0).ignoreTimeScale = false;
		
	}
	
	
	private IEnumerator destroyDelay2()
	{
		yield return new WaitForSeconds(model.fadetime);
		CCLog.LogWarning(model.fadetime.ToString());
		
		TweenAlpha.Begin(bgSprite.gameObject,0.5f,0).ignoreTimeScale = false;
		
		if(isShowTitleLogo)
		{
			TweenAlpha.Begin(titleSprite.gameObject,0.5f,0).ignoreTimeScale = false;
		}
		
		yield return new WaitForSeconds(0.6f);
		
		Destroy(gameObject);
	}
	
	public void setLabelText( string text )
	{
		textLabel.text = text;
		
		isShowTitleLogo =false;
	}
	
	public void setDisableTitleLogoForStageStart()
	{
		isShowTitleLogo =false;
        titleSprite.alpha = 0.0f;
	}
	
	void Start()
	{
            NPA.NPLocale locale = NPA.NPAccount.Instance.getLocale();
            Debug.LogWarning("===" + locale.ToString());
            switch (locale)
            {
                // Korean, Japanese and Taiwanese locales each get their own title sprite, and all
                // others use "title".
                case NPA.NPLocale.KO_KR: titleSprite.spriteName = "title_kr"; break;
                case NPA.NPLocale.JA_JP: titleSprite.spriteName = "title_jp"; break;
                case NPA.NPLocale.ZH_TW: titleSprite.spriteName = "title_tai"; break;
                default:
                    titleSprite.spriteName = "title";
                    break;
            }
            TweenAlpha.Begin(bgSprite.gameObject, 0.5f, 1.0f).ignoreTimeScale = false;
			if(isShowTitleLogo)
			{
				TweenAlpha.Begin(titleSprite.gameObject, 0.5f, 1.0f).ignoreTimeScale = false;
			}
    }
	
	
	
	
}
