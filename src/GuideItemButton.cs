/*
 * A list entry for one guide mission. init builds a GuideMissionModel from a JSON token, shows the
 * reward icon and count, and switches the complete, lock and select overlays from the token's
 * flags. Clicking sends a "loadonecount" request with the model id, and ServerConnect passes the
 * returned "nowcount" with the model to the GuideMissionManager given to init. setNextEffet,
 * onSelect, offSelect and setComplete change the overlays afterwards. Awake must run before init,
 * because init writes to the child references Awake caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;
using Beebyte.Obfuscator;

public class GuideItemButton : MonoBehaviour {

	GuideMissionModel model = null;

	private GameObject completeObj = null;
	private GameObject lockObj = null;
	private GameObject selectObj = null;
	private GameObject nextEffect = null;

	private UISprite itemSprite = null;
	private UILabel countLabel = null;

	private bool isComplete =false;
	private bool isReward = false;
	private bool isCurMission = false;

	GameObject completeItemObj = null;

	GuideMissionManager guideParent = null;

	void Awake(){
		completeObj = transform.FindChild ("CompleteSprite").gameObject;
		lockObj = transform.FindChild ("LockSprite").gameObject;
		selectObj = transform.FindChild ("SelectSprite").gameObject;
		nextEffect = transform.FindChild ("NextEffect").gameObject;

		// The reward icon and count sit under LockSprite, so they are hidden whenever the lock
		// overlay is off.
		itemSprite = lockObj.transform.FindChild("RewardItem").FindChild("ItemIcon").GetComponent<UISprite>();
		countLabel = lockObj.transform.FindChild("RewardItem").FindChild("Label").GetComponent<UILabel>();
	}

	private static Dictionary<string,int> atl = new Dictionary<string,int>(){
		{"unitImg01",0},
		{"unitImg02",1},
		{"unitImg03",2},
		{"unitImg04",3},
		{"unitImg05",4},
		{"unitImg06",5},
		{"unitImg07",6},
		{"unitImg08",7},
		{"unitImg09",8},
		{"unitImg10",9},
		{"unitImg11",10},
		{"unitImg12",11},
		{"unitImg13",12},
		{"unitImg14",13},
		{"unitImg15",14},
		{"unitImg16",15},
		{"unitImg17",16},
		{"unitImg18",17},
		{"accImg",18},
		{"etcImg02",19}
	};

	public void init(JToken result, GuideMissionManager parent = null){

		model = new GuideMissionModel ();

		// The parent is replaced only when one is given, so calling init again without a parent
		// keeps the earlier manager.
		if (parent != null) {
			guideParent = parent;
		}
		model.init (result);

		// A reward starting with "C" or "L" and lacking "TICKET" is treated as a unit id: its
		// sprite name comes from the unit table's prefabs field, and the current atlas is kept.
		// Every other reward, tickets included, sets both the atlas and the sprite name from the
		// reward string itself.
		if(model.reward.StartsWith("C") || model.reward.StartsWith("L"))
		{
			if(!model.reward.Contains ("TICKET"))
			{
				UnitBaseStatModel unitBaseModel =ServerData.unitidGrade2UnitBaseStatModelHash[model.reward] as UnitBaseStatModel; 
				itemSprite.spriteName = unitBaseModel.prefabs;						
			}
			else
			{
				itemSprite.atlas = ServerData.changeStringToAtlas(model.reward);
				itemSprite.spriteName = model.reward;
			}
		}
		else
		{
			itemSprite.atlas = ServerData.changeStringToAtlas(model.reward);
			itemSprite.spriteName = model.reward;
		}

		// For example, a rewardcount of 5 shows "X5".
		countLabel.text = "X"+model.rewardcount;


		isComplete = result.Value<bool> ("isComplete");
		isReward = result.Value<bool> ("isReward");
		isCurMission = result.Value<bool> ("isCurMission");

		completeObj.SetActive (isComplete);
		// The lock overlay shows only when the mission is neither current nor complete. A token
		// that is both complete and current shows the complete and select overlays together.
		lockObj.SetActive (!isCurMission && !isComplete);
		selectObj.SetActive (isCurMission);
		nextEffect.SetActive (false);

		// The completion marker from setComplete is kept across init calls, so it is hidden here
		// when the button is reinitialised.
		if (completeItemObj != null) {
			completeItemObj.SetActive ( false );
		}
	}

	/// <summary>
	/// This shows the effect and selection and removes the lock, but leaves isCurMission as init
	/// set it, so isCurrentMission does not change.
	/// </summary>
	public void setNextEffet(){
		nextEffect.SetActive (true);

		selectObj.SetActive (true);
		lockObj.SetActive (false);
	} 

	public void offSelect(){
		selectObj.SetActive (false);
	}

	public void onSelect(){
		selectObj.SetActive (true);
	}

	[SkipRename]
	private void clicked(){
		getOneInfo ();
	}

	[SkipRename]
	public void getOneInfo() {
		Hashtable data = new Hashtable ();
		data.Add ("lang", ServerData.lang);
		data.Add ("svr", ServerData.svr);
		data.Add ("platform", ServerData.platform);
		data.Add ("uid", ServerData.uid);
		data.Add ("server", ServerData.serverNum);
		data.Add ("modelid", model.id);
		data.Add ("command", "loadonecount");

		string sendata = JsonFx.Json.JsonWriter.Serialize (data);

		// The request carries this GameObject and the method name ServerConnect, whose switch
		// handles the "loadonecount" reply.
		HttpRequest httpcon = new HttpRequest(HttpUrlFactory.GUIDEMISSION, gameObject, sendata, 1, 0, "ServerConnect");	

		StartCoroutine(httpcon.send());
	}

	[SkipRename]
	private void ServerConnect(string text){

		// The loading indicator is cleared first, whatever command the reply carries.
		ServerData.ServerLoadingDelete();
		string command = null;
		JToken jsondata = JsonConvert.DeserializeObject<JToken> (text);
		command = jsondata.Value<string> ("command");
		switch (command)
		{
		case "loadonecount":
			{
				int remainCount = jsondata.Value<int>("nowcount");
				// The remaining count is forwarded only if init received a parent.
				if(guideParent != null)
				{
					guideParent.setCurrentMissionSetting(model,remainCount);
				}
			}
			break;
		// A "notice" reply shows its msg as a toast. Any other command is ignored.
		case "notice":
			{
				ServerData.showToast(jsondata.Value<string>("msg"),false);
			}
			break;
		}	
	}

	public void setComplete(){
		// The first call adds the completion prefab as a child, and later calls re-show it. This
		// does not change completeObj or isComplete.
		if (completeItemObj == null) {
			completeItemObj = NGUITools.AddChild (gameObject, ResourceFactory.Load ("prefabs/GuideMission/guideItemComplete") as GameObject);
		} else {
			completeItemObj.SetActive ( true );
		}

		lockObj.SetActive (false);
		selectObj.SetActive (false);
		nextEffect.SetActive (false);
	}

	public bool isCurrentMission(){
		return isCurMission;
	}

	public GuideMissionModel getModel(){
		return model;
	}
}
