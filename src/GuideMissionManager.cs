using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using plugins;
using JsonFx.Json;
using EVNEREN;
using HTTPREQUEST;

#if USE_OBFUS
using Beebyte.Obfuscator;
#endif

public class GuideMissionManager : MonoBehaviour
{

	Transform missionInfoPanel;
	Transform missionItemPanel;
	UILabel missionLabel;
	UILabel missionDescLabel;
	UILabel targetLabel;
	UILabel rewardLabel;
	UISprite itemSprite;
	UILabel countLabel;

	GameObject shortcutButton;
	GameObject completeButton;
	GameObject rightArrow;
	GameObject leftArrow;
	GameObject anim;

	UISprite lastItemSprite;
	UILabel lastRewardLabel;

	BetterList<GuideItemButton> buttonList = new BetterList<GuideItemButton> ();

	int currentMissionID = 0;
	GuideMissionModel currentModel;

	bool isFirstmodel = true;
	GuideItemButton currentGuideButton;

	GuideMissionModel nowProgressModel;

	Newtonsoft.Json.Linq.JArray allMissionList;
	JArray nowGradeMissionList = new JArray ();
	int nowGrade = 0;
	int selGrade = 0;
	int maxGrade = 0;
	UILabel nowgradeLabel;

	bool firstsechk = false;

	bool allcomplete;
	void setMissionData ()
	{
		CCLog.Log ("grade is : " + nowGrade);
		if (anim != null) {
			Destroy (anim);
			anim = null;
		}
		for (int i = 0; i < nowGradeMissionList.Count; i++) {
			if (nowGradeMissionList [i].Value<int> ("grade") == selGrade) {
				buttonList [7 - i].init (nowGradeMissionList [i], this);
				if (buttonList [7 - i].isCurrentMission ()) {
					currentGuideButton = buttonList [7 - i];
					if (nowProgressModel == null) {
						nowProgressModel = currentGuideButton.getModel ();

					}
					setCurrentMissionSetting (buttonList [7 - i].getModel ());
					if (anim == null && !allcomplete) {
						UnitBaseStatModel tempUnitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [ServerData.heroid];

						string prefabs = tempUnitBaseStatModel.prefabs;
						if (!string.IsNullOrEmpty (ServerData.heroCostumeid)) {

							prefabs = ServerData.heroCostumeid;
						}

						anim = NGUITools.AddChild (buttonList [7 - i].gameObject, ResourceFactory.Load ("prefabs/battle/UNIT/" + prefabs) as GameObject);
						Destroy (anim.GetComponent<UnitManager> ());
						anim.AddComponent<UnitClickedEvent> ();
						anim.GetComponentInChildren<MeshRenderer> ().sortingOrder = 2;
						SkeletonAnimation tempSkeletonAnimation = anim.transform.FindChild ("animMon").FindChild ("anim").GetComponent<SkeletonAnimation> ();
						tempSkeletonAnimation.state.SetAnimation (0, "run", true);
						anim.transform.localPosition = new Vector3 (0.0f, 58.0f, 0.0f);
						anim.transform.localScale = new Vector3 (0.7f, 0.7f, 1.0f);
					}
				}
			}
		}
		if (selGrade <= 1) {
			leftArrow.SetActive (false);
		} else {
			leftArrow.SetActive (true);
		}
		if (selGrade >= maxGrade) {
			rightArrow.SetActive (false);
		} else {
			rightArrow.SetActive (true);
		}
	}
	#if USE_OBFUS
	[SkipRename]
	#endif
	void left ()
	{
		if (selGrade > 1) {
			selGrade--;
		}
		getInfo ();
	}
	#if USE_OBFUS
	[SkipRename]
	#endif
	void right ()
	{
		if (selGrade < maxGrade) {

			selGrade++;
		}
		getInfo ();
	}

	#if USE_OBFUS
	[SkipRename]
	#endif
	void ServerConnect (string text)
	{
		ServerData.ServerLoadingDelete ();

		string command = null;

		Newtonsoft.Json.Linq.JToken result = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken> (text);
		command = result.Value<string> ("command");
		switch (command) {
		case "load":
			{
				CCLog.Log ("result is : " + result.ToString ());
				string lastReward = result.Value<string> ("lastReward");
				int lastRewardCount = result.Value<int> ("lastRewardCount");

				string lastReward2 = result.Value<string> ("lastReward2");
				int lastRewardCount2 = result.Value<int> ("lastRewardCount2");

				string lastReward3 = result.Value<string> ("lastReward3");
				int lastRewardCount3 = result.Value<int> ("lastRewardCount3");
				string itemid = lastReward;
				int itemcount;

				currentMissionID = result.Value<int> ("currID");
				allcomplete = result.Value<bool> ("allcomplete");
				Newtonsoft.Json.Linq.JArray list = result.Value<Newtonsoft.Json.Linq.JArray> ("list");
				allMissionList = list;
				for (int i = 0; i < list.Count; i++) {
					if (list [i].Value<bool> ("isCurMission")) {
						nowGrade = list [i].Value<int> ("grade");
						if (!firstsechk) {
							selGrade = nowGrade;
							firstsechk = true;
						}
					}
				}
				nowGradeMissionList.Clear ();
				for (int i = 0; i < list.Count; i++) {
					if (list [i].Value<int> ("grade") == selGrade) {

						nowGradeMissionList.Add (list [i]);
					}
				}
				switch (selGrade) {
				case 1:
					{
						itemid = lastReward;
						itemcount = lastRewardCount; 
						nowgradeLabel.text = Lang.getString ("TE10283");
						break;
					}
				case 2:
					{
						itemid = lastReward2;
						itemcount = lastRewardCount2; 
						nowgradeLabel.text = Lang.getString ("TE10284");
						break;
					}
				case 3:
					{
						itemid = lastReward3;
						itemcount = lastRewardCount3; 
						nowgradeLabel.text = Lang.getString ("TE10285");
						break;
					}
				default:
					{
						break;
					}
				}
				lastItemSprite.atlas = ServerData.changeStringToAtlas (itemid);
				lastItemSprite.spriteName = itemid;
				BaseItemModel tempBaseItemModel = ServerData.itemId2BaseItemModelHash [itemid] as BaseItemModel;
				lastRewardLabel.text = LangFormatString.formatString (Lang.getString ("CL01742"), new string[]{ tempBaseItemModel.itemName });
				maxGrade = result.Value<int> ("maxgrade");
				setMissionData ();
				ServerData.dialogFadeIn (false);

				if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.GUIDE) {
					ServerData.nextTutorial (gameObject.name);
				}


			}
			break;
		case "reward":
			{
				CCLog.Log ("result data is : " + result.ToString ());
				int nextID = result.Value<int> ("nextId");

				bool isEnd = result.Value<bool> ("isEnd");

				if (!isEnd) {
					nowProgressModel = null;

					for (int i = 0; i < buttonList.size; i++) {
						GuideMissionModel tempModel = buttonList [i].getModel ();
						if (tempModel != null && tempModel.id == nextID) {
							currentGuideButton.setComplete ();
							currentGuideButton = buttonList [i];
							buttonList [i].setNextEffet ();
							currentModel = tempModel;
							ServerData.guideModel = tempModel;
							ServerData.refreshAllIndicator ();
							anim.transform.parent = buttonList [i].transform;
							iTween.MoveTo (anim, iTween.Hash ("x", 0.0f, "y", 58.0f, "time", 1.5f, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "animMoveComplete"));
						}
					}
				} else {
					nowProgressModel = null;

					currentGuideButton.setComplete ();
					if (anim != null) {

						Destroy (anim);
					}
					string lastReward = result.Value<string> ("lastReward");
					int lastRewardCount = result.Value<int> ("lastRewardCount");
					if (!string.IsNullOrEmpty (lastReward) && lastRewardCount > 0) {
						GameObject tempRewardObject = NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/GuideMission/guideRewardPopup") as GameObject);
						tempRewardObject.GetComponent<GuideRewardPopUp> ().init (lastReward, lastRewardCount);
					}
					shortcutButton.SetActive (false);
					completeButton.SetActive (false);
					allcomplete = result.Value<bool> ("allcomplete");
					CCLog.Log ("complete end chk is : " + allcomplete);
					if (allcomplete) {
						ServerData.guideModel = null;
					}
					ServerData.refreshAllIndicator ();



				}




			}
			break;
		case "notice":
			{
				ServerData.showToast (result.Value<string> ("msg"));
			}
			break;
		}
	}

	#if USE_OBFUS
	[SkipRename]
	#endif
	void animMoveComplete ()
	{
		ServerData.showToast (Lang.getString ("CL00994"));
		getInfo ();
	}

	public void setCurrentMissionSetting (GuideMissionModel model, int nowcount = 0)
	{
		currentModel = model;
		if (isFirstmodel) {
			ServerData.guideModel = model;
			isFirstmodel = false;
		}
		missionLabel.text = model.title;
		missionDescLabel.text = model.explain;

		bool setclear = false;
		bool isend = false;
		if (nowProgressModel != null && nowProgressModel.id > currentModel.id) {
			setclear = true;
		}
		if (nowProgressModel != null && nowProgressModel.id < currentModel.id) {
			isend = true;

		}
		int displayCount = currentModel.progress;
		if (displayCount > currentModel.clearcount) {
			displayCount = currentModel.clearcount;
		}
		if (setclear) {
			displayCount = currentModel.clearcount;
		}

		if (isend) {
			displayCount = nowcount;
			if (nowcount > currentModel.clearcount) {

				displayCount = currentModel.clearcount;
			}

		}
		if (currentModel.currentType == GuideMissionModel.TYPE.BLACKMARKET_PURCHASE) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01743"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.DAILY_STAGE_CLEAR) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01744"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.PVP_JOIN) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01745"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.RAID_JOIN) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01746"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.STAGE_CLEAR) {
			string stagenum = (currentModel.clearcondition / 100) + "-" + (currentModel.clearcondition % 100);
			targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01748"), new string[]{ stagenum }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.TOWER_CLEAR) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01747"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.STAGE_KILL) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20183"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.PVP_TRY) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20182"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.UNIT_TRADE) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20179"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.EQUIPMENT_LEVELUP) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TE10005"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.RAID_KILL) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TR10024"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.UNIT_UPGRADE) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20181"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		} else if (currentModel.currentType == GuideMissionModel.TYPE.ACC_UPGRADE) {
			targetLabel.text = LangFormatString.formatString (Lang.getString ("TE10001"), new string[]{ currentModel.clearcount.ToString () }) + "( " + displayCount + " / " + currentModel.clearcount + " )";
		}
		BaseItemModel tempItemModel = ServerData.itemId2BaseItemModelHash [currentModel.reward] as BaseItemModel;
		if (tempItemModel != null) {
			itemSprite.atlas = ServerData.changeStringToAtlas (currentModel.reward);
			itemSprite.spriteName = currentModel.reward;
			countLabel.text = "X" + ServerData.getNumberFormatComma (currentModel.rewardcount);

			rewardLabel.text = tempItemModel.itemName + " X" + ServerData.getNumberFormatComma (currentModel.rewardcount);
		} else {
			UnitBaseStatModel tempUnitModel = ServerData.unitidGrade2UnitBaseStatModelHash [currentModel.reward] as UnitBaseStatModel;
			if (tempUnitModel != null) {
				itemSprite.atlas = ServerData.changeStringToAtlas (tempUnitModel.prefabs);
				itemSprite.spriteName = tempUnitModel.prefabs;
				countLabel.text = string.Empty;
				rewardLabel.text = LangFormatString.formatString (Lang.getString ("CL01183"), new string[]{ currentModel.reward.Substring (currentModel.reward.Length - 1, 1), tempUnitModel.unitName });
			}
		}
		if (currentModel.progress >= currentModel.clearcount) {
			shortcutButton.SetActive (false);
			completeButton.SetActive (true);
		} else {
			shortcutButton.SetActive (true);
			completeButton.SetActive (false);
		}
		if (nowProgressModel != null && nowProgressModel.id != currentModel.id) {
			shortcutButton.SetActive (false);
			completeButton.SetActive (false);
		}

		if (allcomplete) {

			shortcutButton.SetActive (false);
			completeButton.SetActive (false);
			
		}
		for (int i = 0; i < buttonList.size; i++) {
			if(model!=buttonList[i].getModel()){
				buttonList[i].offSelect();
			}else{
				buttonList[i].onSelect();
			}
		}
	}

	#if USE_OBFUS
	[SkipRename]
	#endif
	void close ()
	{
		ServerData.dialogFadeIn (true);
	
		StartCoroutine (delayClose ());
	}

	IEnumerator delayClose ()
	{
		ServerData.viewmap ();
		ServerData.familyNewCheck ();
		yield return new WaitForSeconds (0.3f);	
		Destroy (this.gameObject);

		ServerData.dialogFadeIn (false);

	}

	#if USE_OBFUS
	[SkipRename]
	#endif


	public void getInfo ()
	{
		Hashtable sendData = new Hashtable ();
		sendData.Add ("lang", ServerData.lang);
		sendData.Add ("svr", ServerData.svr);
		sendData.Add ("platform", ServerData.platform);
		sendData.Add ("uid", ServerData.uid);
		if (selGrade > 0) {
			sendData.Add ("grade", selGrade);
		}
		sendData.Add ("server", ServerData.serverNum);
		sendData.Add ("command", "load");

		string sendDataJson = JsonWriter.Serialize (sendData);

		HttpRequest request = 
			new HttpRequest (
				HttpUrlFactory.GUIDEMISSION,
				this.gameObject,
				sendDataJson,
				1,
				0,
				"ServerConnect"
		);
		StartCoroutine (request.send ());
		CCLog.Log ("go data");
	}
	#if USE_OBFUS
	[SkipRename]
	#endif
	void shortcut ()
	{
		switch (currentModel.cleartype) {
		case "stage_clear_target":
			//모험
			ServerData.townmanager.info.adventure (currentModel.clearcondition);
			break;
		case "challenge_clear":
			//탑
			if (ServerData.CHALLENGELOCK > ServerData.stageNum) {
				ServerData.showToast (Lang.getString ("CL00449"));
				return;
			}
			ServerData.townmanager.info.challengeClicked ();
			break;
		case "pvp_join":
			//투기장
			if (ServerData.PVPLOCK > ServerData.stageNum) {
				ServerData.showToast (Lang.getString ("CL00450"));
				return;
			}
			ServerData.townmanager.info.pvpClicked ();
			break;
		case "raid_join":
			//레이드
			if (ServerData.RAIDLOCK > ServerData.stageNum) {
				ServerData.showToast (Lang.getString ("CL00451"));
				return;
			}
			ServerData.townmanager.info.p_raidClicked ();
			break;
		case "blackmarket_buy":
			//블랙마켓
			if (ServerData.BLACKMARKETLOCK > ServerData.stageNum) {
				ServerData.showToast (Lang.getString ("CL00438"));
				return;
			}
			ServerData.townmanager.info.blackMarketClicked ();
			break;
		case "daily_stage_clear":
			//데일리
			if (ServerData.stageNum >= ServerData.DAILYLOCK) {

				GameObject tempDialogObject = NGUITools.AddChild (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/DailyStage/dailyStageDialogPrefab") as GameObject);
			} else {
				ServerData.showToast (Lang.getString ("CL00453"));
			}

			break;
		case "stage_kill":
			//모험
			ServerData.townmanager.info.adventure ();
			break;
		case "pvp_try":
			//투기장
			if (ServerData.CHALLENGELOCK > ServerData.stageNum) {
				ServerData.showToast (Lang.getString ("CL00449"));
				return;
			}
			ServerData.townmanager.info.pvpClicked ();
			break;
		case "unit_trade":
			//영웅상
			ServerData.townmanager.info.heroClicked ();
			break;
		case "equipment_levelup":
			//영웅상
			ServerData.townmanager.info.heroClicked ();
			break;
		case "raid_kill":
			//레이드
			if (ServerData.RAIDLOCK > ServerData.stageNum) {
				ServerData.showToast (Lang.getString ("CL00451"));
				return;
			}
			ServerData.townmanager.info.p_raidClicked ();
			break;
		case "unit_upgrade":
			//영웅상
			ServerData.townmanager.info.heroClicked ();
			break;
		case "acc_upgrade":
			//악세서리
			ServerData.townmanager.info.equip ();
			break;

		}
		Destroy (this.gameObject);
	}

	#if USE_OBFUS
	[SkipRename]
	#endif
	void reward ()
	{
		if (currentModel.progress >= currentModel.clearcount) {
			Hashtable sendData = new Hashtable ();
			sendData.Add ("lang", ServerData.lang);
			sendData.Add ("svr", ServerData.svr);
			sendData.Add ("platform", ServerData.platform);
			sendData.Add ("uid", ServerData.uid);
			sendData.Add ("server", ServerData.serverNum);
			sendData.Add ("command", "reward");
			string sendDataJson = JsonWriter.Serialize (sendData);

			HttpRequest request = 
				new HttpRequest (
				HttpUrlFactory.GUIDEMISSION,
				this.gameObject,
				sendDataJson,
				1,
				0,
				"ServerConnect"
				);
			StartCoroutine (request.send ());
		} else {

			ServerData.showToast (Lang.getString ("CL01389"));
		}

	}

	// Use this for initialization
	void Awake ()
	{
		missionInfoPanel = transform.FindChild ("missionInfoPanel");
		missionItemPanel = transform.FindChild ("missionItemPanel");
		missionLabel = missionInfoPanel.FindChild ("labelPanel").FindChild ("missionLabel").GetComponent<UILabel> ();
		missionDescLabel = missionInfoPanel.FindChild ("labelPanel").FindChild ("missionDescLabel").GetComponent<UILabel> ();
		targetLabel = missionInfoPanel.FindChild ("labelPanel").FindChild ("targetLabel").GetComponent<UILabel> ();
		rewardLabel = missionInfoPanel.FindChild ("labelPanel").FindChild ("rewatdLabel").GetComponent<UILabel> ();
		itemSprite = missionInfoPanel.FindChild ("rewardItem").FindChild ("itemSprite").GetComponent<UISprite> ();
		countLabel = missionInfoPanel.FindChild ("rewardItem").FindChild ("countLabel").GetComponent<UILabel> ();
		shortcutButton = missionInfoPanel.FindChild ("buttonPanel").FindChild ("shortcutButton").gameObject;
		completeButton = missionInfoPanel.FindChild ("buttonPanel").FindChild ("completeButton").gameObject;
		lastItemSprite = missionItemPanel.FindChild ("completeItem").FindChild ("rewardItem").FindChild ("itemSprite").GetComponent<UISprite> ();
		lastRewardLabel = missionItemPanel.FindChild ("completeItem").FindChild ("labelPanel").FindChild ("rewardLabel").GetComponent<UILabel> ();
		for (int i = 1; i <= 8; i++) {
			buttonList.Add (missionItemPanel.FindChild ("itemGrid").FindChild ("guideItemButton" + i).GetComponent<GuideItemButton> ());
		}
		rightArrow = transform.FindChild ("buttonPanel/RightArrowButton").gameObject;
		leftArrow = transform.FindChild ("buttonPanel/LeftArrowButton").gameObject;
		nowgradeLabel = transform.FindChild ("missionInfoPanel/labelPanel/titleLabel").GetComponent<UILabel> ();
		getInfo ();
	}

}
