/*
 * Account level-up popup. init shows the previous and next level from the server result, lists the
 * unlocked content one item per line, plays the level-up sound and starts a 0.5 s timer. close
 * does nothing until that timer ends. After that it runs the follow-up steps in order: the
 * stage-complete tutorial check or the family check, the town map refresh, the max-level reward
 * popup and the tutorial advance. Then it destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class AccountLevelUpManager : MonoBehaviour {
	Transform effectPanel;
	bool isShowFirstClear;
	StageCompleteDialog stagecomplete;
	UILabel levelLabel, contentLabel, bLevelLabel, aLevelLabel;
	JToken result;
	/// <summary>
	/// Read from the reply's "level" field. The labels use the "prevLevel" and "nextLevel" strings
	/// instead.
	/// </summary>
	int nextLevel;
	bool isClose = false;
	
	public void init(JToken result, bool isShowFirstClear, StageCompleteDialog stagecomplete) {
		this.result = result;
		this.isShowFirstClear = isShowFirstClear;
		this.stagecomplete = stagecomplete;
		nextLevel = result.Value<int>("level");	
		bLevelLabel.text = result.Value<string>("prevLevel");
		aLevelLabel.text = result.Value<string>("nextLevel");
		
		// Joins the "content" values with newlines, so ["A", "B"] becomes "A\nB". An empty list
		// leaves the label empty.
		JArray conA = result.Value<JArray>("contentList");
		string conTN = string.Empty;
		for (int i = 0; i < conA.Count; i++) {
			JToken tType = conA[i];
			if (i == 0) {
				conTN+= tType.Value<string>("content");
			}
			else
			{
				conTN = conTN + "\n" + tType.Value<string>("content");
			}
		}
		contentLabel.text = conTN;	

		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/account_levelup") as AudioClip, 1.0f);
		StartCoroutine(delay());
	}
	
	/// <summary>
	/// Sets isClose after 0.5 s. Until then, close calls are ignored.
	/// </summary>
	IEnumerator delay() {
		yield return new WaitForSeconds(0.5f);
		isClose = true;
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		if(isClose){
			// With a stage-complete dialog, control returns to its tutorial check. Otherwise the
			// family check runs.
			if(stagecomplete != null) {
				stagecomplete.checkTutorial();
			}else {
				ServerData.familyNewCheck();
			}
			
			// The town scene also refreshes the map and runs the family check.
			if(Application.loadedLevelName.CompareTo("town") == 0) {
		    	ServerData.viewmap();
		    	ServerData.familyNewCheck();
		   	}
		   	
		   	// Opens the max-level reward popup only when rewards are queued.
		   	if(ServerData.unitMaxLevelRewardList != null && ServerData.unitMaxLevelRewardList.Count > 0) {
				ServerData.unitMaxLevelPopUp();		   		
		   	}
		   	
		   	if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEATCOMPLETE1) {
				ServerData.nextTutorial("StageclearDialog");
			}

			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Awake () {
		// Caches the labels under container/LabelPanel. init needs them, so it must run after
		// Awake.
		effectPanel = transform.FindChild("effectPanel");	
		Transform lPanel = transform.FindChild("container").FindChild("LabelPanel");
		contentLabel = lPanel.FindChild("contentLabel").GetComponent<UILabel>();
		bLevelLabel = lPanel.FindChild("bLevelLabel").GetComponent<UILabel>();
		aLevelLabel = lPanel.FindChild("aLevelLabel").GetComponent<UILabel>();
	}
}
