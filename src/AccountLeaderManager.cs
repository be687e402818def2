/*
 * Leader-selection dialog opened from AccountInfoManager. Awake builds a draggable scroll area and
 * immediately requests "leaderSelectLoad". The reply reaches ServerConnect by name, which sorts
 * the units and fills a seven-column grid of leader buttons, each holding this manager, then
 * slides the dialog up and fades the list in. leaderSave posts the chosen unit and costume. Its
 * "leaderSave" reply updates the global hero fields, the player info, the parent popup's portrait
 * and the interface leader images, then closes the dialog. leaderCostumeSave posts to the costume
 * endpoint instead.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using EVNEREN;

public class AccountLeaderManager : MonoBehaviour {
	AccountInfoManager parent;
	Transform ScrollCameraTrans;
	Transform unitPanelTrans;
	GameObject viewDragObj;
	CameraDragSet cameraDragSet;
	/// <summary>
	/// The sorted unit list from the last "leaderSelectLoad" reply.
	/// </summary>
	JArray unitList;

	/// <summary>
	/// A null or empty list skips the grid, but the dialog still slides in through delayAppear.
	/// </summary>
	void setGridItem(){
		if(unitList!=null && unitList.Count>0){
			
			Transform ScrollCamera = cameraDragSet.myDragCamera.transform;
			// Removes the previous items first, so reloading replaces the grid instead of adding
			// to it.
			ServerData.deleteItem(cameraDragSet.panelObj);		
			cameraDragSet.myDragCamera.Press(true);	
			
			Object item = ResourceFactory.Load("prefabs/INTERFACE/UnitItemLeaderButton");
			
			for (int i = 0; i < unitList.Count; i++) {
				GameObject tempObj = NGUITools.AddChild(cameraDragSet.panelObj,item as GameObject);
				
				tempObj.GetComponent<UnitItemLeader>().init(unitList[i], this, 0);
				tempObj.GetComponent<UIDragCamera>().draggableCamera = cameraDragSet.myDragCamera;
				// Each item's name is prefixed with its index i in the sorted list.
				tempObj.name = i.ToString()+tempObj.name;
			}
			// Seven columns with 7 px horizontal padding. repositionNow makes the table lay out
			// again, and the scroll camera is reset to a fixed start position.
			cameraDragSet.ui_table.padding.x = 7;
			cameraDragSet.ui_table.columns = 7;
			cameraDragSet.ui_table.repositionNow = true;
			ScrollCamera.localPosition = new Vector3(564.29f, -220f, 0);
		}
		
		StartCoroutine(delayAppear());
	}
	
	/// <summary>
	/// Hides the list, waits one frame, then slides the dialog from y -800 (set in init) to local y
	/// 0 over 0.3 s. After 0.2 s the list fades in over 0.15 s, so the fade ends about 0.35 s after
	/// the slide starts.
	/// </summary>
	IEnumerator delayAppear(){
		UIPanel panel = viewDragObj.GetComponent<UIPanel>();
		panel.alpha = 0;
		yield return null;
		iTween.MoveTo(gameObject, iTween.Hash( "y", 0, "islocal", true, "time", 0.3f));
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(panel.gameObject,0.15f, 1);
	}
	
	/// <summary>
	/// Sends the given id as "leadercostumeid" to the costume endpoint. The reply comes back
	/// through ServerConnect.
	/// </summary>
	public void leaderCostumeSave(string playerunitid) {
		ServerData.ServerLoading(); 	

		Hashtable cmd = new Hashtable(); 
		cmd.Add("lang", ServerData.lang); 
		cmd.Add("svr", ServerData.svr); 
		cmd.Add("platform", ServerData.platform); 
		cmd.Add("uid", ServerData.uid);
        cmd.Add("leadercostumeid", playerunitid);
        cmd.Add("command", "leaderCostumeSave");

        string json = JsonFx.Json.JsonWriter.Serialize(cmd);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.COSTUME_LOAD, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
	}

	/// <summary>
	/// Sends the unit id and costume id to the unit endpoint. The server answers with command
	/// "leaderSave".
	/// </summary>
	public void leaderSave(long playerunitid, string costumeId) {
		ServerData.ServerLoading(); 	

		Hashtable cmd = new Hashtable(); 
		cmd.Add("lang", ServerData.lang); 
		cmd.Add("svr", ServerData.svr); 
		cmd.Add("platform", ServerData.platform); 
		cmd.Add("uid", ServerData.uid);
        cmd.Add("playerunit_id", playerunitid);
        cmd.Add("costume_id", costumeId);
        cmd.Add("command", "leaderSave");

        string json = JsonFx.Json.JsonWriter.Serialize(cmd);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
	}

	/// <summary>
	/// Awake has already sent the request, so parent must be set before the "leaderSave" reply
	/// arrives. y -800 is the start point of the slide in delayAppear.
	/// </summary>
	public void init(AccountInfoManager parent) {
		this.parent = parent;
		transform.localPosition = new Vector3(0,-800,0);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text){
		ServerData.ServerLoadingDelete(); 
		string command;	
			
		JToken result = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");
		
		switch (command) {				
			case "leaderSelectLoad":
				cameraDragSet.myDragCamera.Press(true);
				unitList = result.Value<JArray>("unitList");

				unitList = listJArraySort(unitList);
	
				setGridItem();
				break;

			case "leaderSave":
				Debug.logger.Log(text);
				string leaderidd = result.Value<string>("leaderid");
				string costumed = result.Value<string>("costume");
                // The global hero state and the images change only when both leaderid and costume
                // are non-empty. Otherwise the dialog still closes with nothing changed.
                if (!string.IsNullOrEmpty(leaderidd) && !string.IsNullOrEmpty(costumed)) {
                    ServerData.heroid = leaderidd;
                    ServerData.heroCostumeid = costumed;
                    if (ServerData.playerinfo != null)
                    {
                        ServerData.playerinfo.init();
                    }
					parent.changeLeaderImage(ServerData.heroid, costumed);
					ServerData.refreshInterfaceLeaderImage();
				}
				close();
				break;

			case "notice":
				ServerData.showToast(result.Value<string>("msg"),false);
				break;
		}
	}
	
	void getInfo(){
		ServerData.ServerLoading(); 	
		
        Hashtable cmd = new Hashtable(); 
        cmd.Add("lang", ServerData.lang); 
        cmd.Add("svr", ServerData.svr); 
		cmd.Add("platform", ServerData.platform); 
		cmd.Add("uid", ServerData.uid); 
		cmd.Add("command", "leaderSelectLoad");
		
		string json = JsonFx.Json.JsonWriter.Serialize(cmd);

        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
	}


    //리스트를 소팅해야함
    JArray listJArraySort(JArray list) {
        // Four passes of insertion sort, each O(n²). The final order is by maxgrade descending,
        // then grade, then weaponenlev, then level ascending.
        JArray sortList = new JArray();
        JArray levelSortList = new JArray();
        JArray weaponSortList = new JArray();

        // Ascending by level. Each item goes before any equal ones, so levels [10, 30, 20] become
        // [10, 20, 30], but ties come out in reversed input order.
        for (int i = 0; i < list.Count; i++) {
            int level = list[i].Value<int>("level");
            int insIndex = 0;
            foreach (var tempVal in levelSortList) {
                int elvel = tempVal.Value<int>("level");
                if (elvel < level)
                    insIndex++;
                else
                    break;
            }
            levelSortList.Insert(insIndex, list[i]);
        }

        // Descending by weaponenlev. Each item goes after all items with an equal or higher value,
        // so ties keep the order from the previous pass.
        for (int i = 0; i < levelSortList.Count; i++) {
            int insIndex = 0;
            int lv = levelSortList[i].Value<int>("weaponenlev");
            foreach (var tempVal in weaponSortList) {
                int elvel = tempVal.Value<int>("weaponenlev");
                if (elvel < lv)
                    break;
                insIndex++;
            }
            weaponSortList.Insert(insIndex, levelSortList[i]);
        }

        levelSortList = new JArray();

        // The same stable descending insertion, keyed on grade.
        for (int i = 0; i < weaponSortList.Count; i++) {
            int insIndex = 0;
            int grade = weaponSortList[i].Value<int>("grade");
            foreach (var tempVal in levelSortList) {
                int elvel = tempVal.Value<int>("grade");
                if (elvel < grade)
                    break;
                insIndex++;
            }
            levelSortList.Insert(insIndex, weaponSortList[i]);
        }

        weaponSortList = new JArray();

        // The last stable pass, keyed on maxgrade. It takes top priority, so two units with
        // maxgrade 5 come before one with 4, whatever their grade.
        for (int i = 0; i < levelSortList.Count; i++) {
            int insIndex = 0;
            int grade = levelSortList[i].Value<int>("maxgrade");
            foreach (var tempVal in weaponSortList) {
                int elvel = tempVal.Value<int>("maxgrade");
                if (elvel < grade)
                    break;
                insIndex++;
            }
            weaponSortList.Insert(insIndex, levelSortList[i]);
        }

        return weaponSortList;
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		Destroy(gameObject);
	}
	
	// Use this for initialization
	void Awake () {
		// Awake runs while NGUITools.AddChild instantiates the prefab, so the request goes out
		// before init sets parent and position.
		Transform transP = transform;
		unitPanelTrans = 	transP.FindChild("UnitPanel");
		ScrollCameraTrans = 	unitPanelTrans.FindChild("ScrollCameraButton");
		viewDragObj = transP.FindChild("ViewDrag").gameObject;
			
		GameObject cameraDrageObj = NGUITools.AddChild(viewDragObj ,ResourceFactory.Load("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
		cameraDragSet = cameraDrageObj.GetComponent<CameraDragSet>();
		cameraDragSet.Setting(ScrollCameraTrans);
		getInfo();
	}
}
