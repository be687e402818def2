/*
 * Drives a loading dialog with a main progress bar and percent label, two secondary bars, and a
 * looping slideshow of nine story pages behind them. Awake caches every child widget by path, sets
 * the page index to 1 and starts flow. flow fades the current page in, holds it, fades it out,
 * advances the index with wrap-around and restarts itself. next lets a tap cut the current page
 * short through delayStart. close stops the slideshow before the dialog is destroyed a frame
 * later, and callers push progress in through the three setters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownLoadPageDialog : MonoBehaviour {
	
	private UISlider mainProgressBar;
	private UISlider subProgressBar;
	private UISlider subProgressBar2;

	private GameObject page1;
	private GameObject page2;
	private GameObject page3;
	private GameObject page4;
	private GameObject page5;
	private GameObject page6;
	private GameObject page7;
	private GameObject page8;
	private GameObject page9;

	private UILabel percentLabel;

	/// <summary>
	/// Only when true does next react; init(false) also hides the background sprite and the story
	/// panel.
	/// </summary>
	private bool isFirst;
	/// <summary>
	/// Set while delayStart runs so that repeated next calls inside its one-second window are
	/// ignored.
	/// </summary>
	private bool isNext;

	/// <summary>
	/// Current page index, kept in the range 1 to 9; flow and delayStart both advance it and wrap 9
	/// back to 1.
	/// </summary>
	private int count;
	
	/// <summary>
	/// One cycle lasts seven seconds: a one-second fade in that overlaps a six-second hold, then a
	/// one-second fade out and a one-second wait before the index moves on.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	IEnumerator flow() {
		GameObject page = null;
		switch(count) {
		case 1:
			page = this.page1;
			break;
		case 2:
			page = this.page2;
			break;
		case 3:
			page = this.page3;
			break;
		case 4:
			page = this.page4;
			break;
		case 5:
			page = this.page5;
			break;
		case 6:
			page = this.page6;
			break;
		case 7:
			page = this.page7;
			break;
		case 8:
			page = this.page8;
			break;
		case 9:
			page = this.page9;
			break;
		}
		
		TweenAlpha.Begin (page,1.0f,1.0f);
		
		yield return new WaitForSeconds (6.0f);
		
		TweenAlpha.Begin (page,1.0f,0.0f);
		
		yield return new WaitForSeconds (1.0f);
		
		
		count++;
		if(count > 9) {
			count = 1;
		}
		// Restarted by name so that the string-based StopCoroutine calls in next and delayClose
		// can halt the chain.
		StartCoroutine ("flow");
	}

	/// <summary>
	/// Stops the running cycle and hands over to delayStart, but only for a first-run dialog with
	/// no skip already in progress.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void next() {
		if(isFirst && !isNext) {
			StopCoroutine("flow");
			StartCoroutine ("delayStart");
		}
	}
	
	/// <summary>
	/// Fades the showing page out in a time scaled to its panel alpha, so a fully shown page fades
	/// in 0.5 seconds and one at alpha 0.4 fades in 0.2 seconds. It then advances the index and
	/// starts a fresh flow at once while the old page is still fading.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	IEnumerator delayStart() {
		
		isNext = true;
		
		yield return null;
		
		float alpha = 0.0f;
		float time = 1.0f;
		
		switch(count) {
		case 1:
			alpha = page1.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page1,time,0.0f);
			break;
		case 2:
			alpha = page2.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page2,time,0.0f);
			break;
		case 3:
			alpha = page3.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page3,time,0.0f);
			break;
		case 4:
			alpha = page4.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page4,time,0.0f);
			break;
		case 5:
			alpha = page5.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page5,time,0.0f);
			break;
		case 6:
			alpha = page6.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page6,time,0.0f);
			break;
		case 7:
			alpha = page7.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page7,time,0.0f);
			break;
		case 8:
			alpha = page8.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page8,time,0.0f);
			break;
		case 9:
			alpha = page9.GetComponent<UIPanel>().alpha;
			time = time * alpha * 0.5f;
			TweenAlpha.Begin (page9,time,0.0f);
			break;
		}
		
		count++;
		if(count > 9) {
			count = 1;
		}
		StartCoroutine ("flow");
		
		// isNext stays true one more second, blocking further skips until the new page's
		// one-second fade in has finished.
		yield return new WaitForSeconds (1.0f);
		isNext = false;
	}

	/// <summary>
	/// Awake already calls init(true), so a later call with false switches the dialog to the plain
	/// layout and disables skipping.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void init(bool isFirst) {
		this.isFirst = isFirst;
		if(!isFirst) {
			transform.FindChild("SpriteBG").gameObject.SetActive(false);
			transform.FindChild("BackgroundStoryPanel").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the fraction done as a truncated percent with the raw counts. For example, 2 of 3
	/// gives a bar value of 0.666 and the text 66%(2/3).
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setMainPregressBar(int currentCount,int maxCount) {
		mainProgressBar.value = currentCount/(float)maxCount;
		
		int per = (int)(mainProgressBar.value * 100);
		percentLabel.text = per + "%("+currentCount+"/"+maxCount+")";
	}
	
	/// <summary>
	/// Takes a fraction from 0 to 1 and assigns it straight to the bar.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setSubPregressBar(float subPer) {
		subProgressBar.value = subPer;
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void setSubPregressBar2(float subPer) {
		subProgressBar2.value = subPer;
	}

	/// <summary>
	/// Stops the slideshow first and destroys the object one frame later.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void close() {
		StartCoroutine (delayClose ());
	}
	
	IEnumerator delayClose() {
		StopCoroutine("flow");

		yield return null;
		Destroy (gameObject);
	}

	private void Awake() {
		count = 1;
		
		mainProgressBar = transform.FindChild("mainProgressBar").GetComponent<UISlider>();
		percentLabel = mainProgressBar.transform.FindChild("percentLabel").GetComponent<UILabel>();
		
		subProgressBar = transform.FindChild("subProgressBar").GetComponent<UISlider>();
		subProgressBar2 = transform.FindChild("subProgressBar2").GetComponent<UISlider>();

		// All nine pages must exist under BackgroundStoryPanel/PagePanel, because flow and
		// delayStart pick them by count.
		page1 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page1").gameObject;
		page2 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page2").gameObject;
		page3 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page3").gameObject;
		page4 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page4").gameObject;
		page5 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page5").gameObject;
		page6 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page6").gameObject;
		page7 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page7").gameObject;
		page8 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page8").gameObject;
		page9 = transform.FindChild("BackgroundStoryPanel").FindChild("PagePanel").FindChild("Page9").gameObject;
		init(true);
		StartCoroutine("flow");
	}
}
