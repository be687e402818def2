/*
 * Requests the grind option list for a grade, accessory type and grind item from the server, then
 * fills an NGUI grid with one labelled button per returned option, each showing the option name
 * and its min ~ max range. Awake caches the grid before anything else runs. init calls getInfo,
 * which posts a JSON command through an HttpRequest coroutine. The response text comes back to
 * ServerConnect, which either rebuilds the grid or shows a notice toast.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;


//20150605 원석 옵션 타입별로 리스트 불러오는 곳
public class GrindOptionListManager : MonoBehaviour {
	private Transform gridPanel;
	private UIGrid grid;	
	private GameObject gridObject;
    public GameObject parentObj;

    private static Dictionary<string, int> alc;
	
	/// <summary>
	/// Only forwards to getInfo; the grid itself is filled later, when the server response arrives
	/// at ServerConnect.
	/// </summary>
	public void init( int grade, int accType, string grinditem)
	{
        getInfo(grade, accType, grinditem);

	}
	
	void getInfo(int grade, int accType, string grinditem = null)
	{
		// The loading indicator shown here is removed at the top of ServerConnect, so each request
		// shows it once and each response clears it.
		ServerData.ServerLoading();
		
		Hashtable hash = new Hashtable();
		
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		hash.Add("grade", grade);
        hash.Add("grinditem", grinditem);
		hash.Add("type", accType);
		
		hash.Add("command", "grindOptionList");
		string jsonstring = JsonFx.Json.JsonWriter.Serialize(hash);
		// Passes this gameObject and the name "ServerConnect" with the request, and ServerConnect
		// takes the response text as a string.
		HTTPREQUEST.HttpRequest script = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ACCESSORY, gameObject, jsonstring, 1, 0, "ServerConnect");
		
		StartCoroutine(script.send());
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		
		JToken itemToken = JsonConvert.DeserializeObject<JToken>(text);
		
		string command = itemToken.Value<string>("command");
		
		
		switch(command)
		{
		case "grindOptionList":
			// Clears the grid's existing rows first, so a repeated request replaces the list
			// instead of appending to it.
			ServerData.deleteItem(gridObject);
			             
            JArray optionList = itemToken.Value<JArray>("list");
			
			GameObject prefab = ResourceFactory.Load("prefabs/InvenItem/grindListItemButton") as GameObject;
            for (int i = 0; i < optionList.Count; i++ )
            {

                UILabel label = NGUITools.AddChild(gridObject, prefab).GetComponentInChildren<UILabel>();

                string state_id = optionList[i].Value<string>("option_id");

                float guardian_scale = optionList[i].Value<float>("guardian_factor");
                bool isGuardian = false;
                if (parentObj.GetComponent<InvenGrindOptionSelectDialog>() != null)
                {
                    CCLog.Log("item id is : " + parentObj.GetComponent<InvenGrindOptionSelectDialog>().model.itemid[2].ToString());
                    // Only the third character of the parent dialog's item id decides the guardian
                    // case; without an InvenGrindOptionSelectDialog on the parent, isGuardian
                    // stays false.
                    if (parentObj.GetComponent<InvenGrindOptionSelectDialog>().model.itemid[2].Equals('3'))
                    {
                        isGuardian = true;
                    }
                }

                // Scaled values are computed first and then overwritten below when isGuardian is
                // false; for example min 10 with guardian_factor 1.5 gives 15 for a guardian item
                // but stays 10 otherwise.
                float min = float.Parse((optionList[i].Value<float>("min") * guardian_scale).ToString());
                float max = float.Parse((optionList[i].Value<float>("max") * guardian_scale).ToString());

                if (!isGuardian)
                {
                    min = float.Parse(optionList[i].Value<float>("min").ToString());
                    max = float.Parse(optionList[i].Value<float>("max").ToString());
                }
                               

                label.text = ServerData.changeStateName(state_id) + " " + ServerData.changeStateValue(state_id, min)
                        + " ~ " + ServerData.changeStateValue(state_id, max);                                              
            }
			
			// Re-lays out the grid after all children are added, because NGUI does not place new
			// children on its own.
			grid.Reposition();
			
			break;
		case "notice":
			string msg = itemToken.Value<string>("msg");             
            ServerData.showToast(msg, false);
			break;
		}
		
	}

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void close()
    {
        // Lets the parent reset its button before this list object is destroyed; a missing handler
        // is tolerated.
        if (parentObj != null)
        {
            parentObj.SendMessage("resetButton", SendMessageOptions.DontRequireReceiver);
        }
        Destroy(this.gameObject);
    }

	void Awake()
	{
		gridPanel = transform.FindChild("GridPanel");
		grid = gridPanel.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
	}
	
}
