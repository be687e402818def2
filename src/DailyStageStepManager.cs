/*
 * Shows daily-stage wave progress: a step label, a gauge bar, five clear markers and the hero's
 * model walking across. Awake caches the widgets and makes the panel fully transparent. Either
 * firstInit, which sets text only, or init, which runs the full animation, then makes it visible
 * again. init places the model at a start x for the wave and tweens both its x and the gauge over
 * 1.7 seconds, with gageBarFunc receiving the gauge values. delete destroys the panel after 0.2
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class DailyStageStepManager : MonoBehaviour {

	private UILabel stepLabel;
	private UILabel stepLabel2;
	private GameObject anim;
	private UISlider gageBar;
	private GameObject clear1;
	private GameObject clear2;
	private GameObject clear3;
	private GameObject clear4;
	private GameObject clear5;
	
	/// <summary>
	/// Only waves 1 to 3 are handled. For any other value both x positions stay 0, the gauge tweens
	/// from 0 to 0, and the clear markers are left as they were.
	/// </summary>
	public void init(int wave) {
		
		stepLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00236"), new string[]{wave+""});
		
		string prefab = null;
		// A costume id, when set, takes priority over the hero's base prefab.
		if (!string.IsNullOrEmpty(EVNEREN.ServerData.heroCostumeid)){
			prefab = EVNEREN.ServerData.heroCostumeid;
		}
		else {
			UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[EVNEREN.ServerData.heroid];
			
			if (unitBaseStatModel != null) {
				prefab = unitBaseStatModel.prefabs; 
			}
		}
		
		anim = NGUITools.AddChild(gameObject,ResourceFactory.Load("prefabs/battle/UNIT/"+prefab) as GameObject);
		Destroy(anim.GetComponent<UnitManager>());
		// UnitClickedEvent is added here, but stageInit is called only after the model has been
		// positioned and layered.
		UnitClickedEvent unitClickedEvent = anim.AddComponent<UnitClickedEvent>();
		
		float sPosX = 0;
		float ePosX = 0;
		
		float startGageValue = 0;
		float endGageValue = 0;
		
		if(wave == 1){
			sPosX = -273f; ePosX = -84f;
			startGageValue = 0f; 	endGageValue = 0.33f;
			gageBar.value = 0;
			
			clear1.SetActive(false);	clear2.SetActive(false);	clear3.SetActive(false);	clear4.SetActive(false);	clear5.SetActive(false);
		}else if(wave == 2){
			// For wave 2 the model walks from x -84 to 95 and the gauge tweens from 0.33 to 0.66.
			// The 0.2 set here is overwritten as soon as the tween's updates begin.
			sPosX = -84f; ePosX = 95f;
			startGageValue = 0.33f; 	endGageValue = 0.66f;
			gageBar.value = 0.2f;

			clear1.SetActive(true);	clear2.SetActive(false);	clear3.SetActive(false);	clear4.SetActive(false);	clear5.SetActive(false);
		}else if(wave == 3){
			sPosX = 95f; ePosX = 272f;
			startGageValue = 0.66f;   endGageValue = 1f;
			gageBar.value = 0.4f;
			
			clear1.SetActive(true);	clear2.SetActive(true);	clear3.SetActive(false);	clear4.SetActive(false);	clear5.SetActive(false);
		}
		
		anim.transform.localPosition = new Vector3(sPosX, -110f,-20f);
		anim.transform.localScale = new Vector3(1f,1f,1f);
		
		ServerData.SetLayerRecursively(anim, 11);
		
		unitClickedEvent.stageInit();
		
		// Both tweens run 1.7 seconds linear, so the model's walk and the gauge fill stay in step.
		iTween.MoveTo(anim, iTween.Hash("x", ePosX, "islocal", true, "easeType", "linear", "time", 1.7f));
		
		// iTween calls "gageBarFunc" by name on gameObject, so renaming that method stops the
		// gauge from moving.
		iTween.ValueTo(gameObject,iTween.Hash("from",startGageValue,"to",endGageValue,"time",1.7f,"easeType","linear","onupdatetarget",gameObject,"onupdate","gageBarFunc"));
		
		// A zero-duration fade to alpha 1 makes the panel visible at once, undoing the alpha 0 set
		// in Awake.
		TweenAlpha.Begin(this.gameObject, 0f,1f);
		EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/go_today_dungeon") as AudioClip, 1f);
	}
	
	private void gageBarFunc(float temp){
		gageBar.value = temp;
	}
	
	/// <summary>
	/// Sets both labels and shows the panel without spawning a model or touching the gauge.
	/// </summary>
	public void firstInit(int wave){
		stepLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00236"), new string[]{wave+""});
		stepLabel2.text = EVNEREN.Lang.getString("CL00292");
		TweenAlpha.Begin(this.gameObject, 0f,1f);
	}

	public void delete(){
		// The 0.2 second delay runs as a coroutine on this component, so the wait and the destroy
		// happen only while it stays enabled.
		StartCoroutine(delayTween());
	}
	private IEnumerator delayTween(){
		yield return new WaitForSeconds(0.2f);
		Destroy(gameObject);
	}
	
	void Awake () {
		stepLabel = transform.FindChild("stepLabel").GetComponent<UILabel>();
		stepLabel2 = transform.FindChild("stepLabel2").GetComponent<UILabel>();
		gageBar = transform.FindChild("gageBar").GetComponent<UISlider>();
		clear1 = transform.FindChild("clear1").gameObject;
		clear2 = transform.FindChild("clear2").gameObject;
		clear3 = transform.FindChild("clear3").gameObject;
		clear4 = transform.FindChild("clear4").gameObject;
		clear5 = transform.FindChild("clear5").gameObject;
		
		// The panel is hidden immediately; init or firstInit must run to make it visible.
		TweenAlpha.Begin(this.gameObject, 0f,0f);
	}
}
