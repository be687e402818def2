/*
 * Lists the stages where a given item can be obtained, as a panel beside StuffItemInfoDialog. init
 * stores the item, sends a specialstageview request and moves this panel to the right. The HTTP
 * response is delivered by name to ServerConnect, which spawns one StuffItemGetButton per
 * stagelist entry and repositions the grid. Closing tells the info dialog to move its panel back
 * before this one is destroyed.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using System.Collections.Generic;

public class StuffItemGetManager : MonoBehaviour 
{
	private GameObject buttonGridObj;
	
	public StuffItemInfoDialog parent;
	public ProductionItemDialog dlgParent;
	
	private string itemid;
	private BaseItemModel baseModel;
	
	private UIGrid grid;
	
	private static Dictionary<string, int> apa;
	
	void Awake()
	{
		buttonGridObj = transform.FindChild("GridPanel/Grid").gameObject;
		
		grid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
	}

	public void init(StuffItemInfoDialog stParent, BaseItemModel model)
	{
		baseModel = model;
		itemid = baseModel.itemId;
		
		parent = stParent;
		
		requeststageview();
		// Placed 260 units right, to match the info dialog's panel moving 260 left, so the two sit
		// side by side.
		transform.localPosition = new Vector3(260.0f, 0.0f, 0.0f);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void requeststageview()
	{
		Hashtable param = new Hashtable();
		
		param.Add("lang", ServerData.lang);
		param.Add("svr", ServerData.svr);
		param.Add("uid", ServerData.uid);
		
		param.Add("itemid", itemid);
		
		param.Add("command", "specialstageview");
		
		string json = JsonFx.Json.JsonWriter.Serialize(param);
			
		// The response is delivered to this gameObject's ServerConnect method by name, so that
		// method name must stay unchanged.
		HTTPREQUEST.HttpRequest b = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ITEM, gameObject, json, 0, 0, "ServerConnect");
		
		StartCoroutine(b.send());
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void closeclicked()
	{
		if(parent != null)
		{
			parent.closegetInfo();
		}
		
		Destroy(gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void ServerConnect(string text)
	{
		string command = null;
		JToken data = JsonConvert.DeserializeObject<JToken>(text);

		command = data.Value<string> ("command");
		
		// Only the specialstageview command is handled; any other command is ignored.
		switch (command) 
		{
		case "specialstageview":
			JArray json_list = data.Value<JArray>("stagelist");
			
			if(json_list.Count > 0)
			{
				// The button prefab is loaded once and instantiated per stage, and each button
				// gets this manager as its parent.
				GameObject buttonGrid = ResourceFactory.Load ("prefabs/InvenItem/stuffItemGetButton") as GameObject;
				for(int i = 0; i < json_list.Count; i++)
				{
					JToken token = json_list[i];
					GameObject button = NGUITools.AddChild(buttonGridObj, buttonGrid);
					button.GetComponent<StuffItemGetButton>().init(token, this);
				}
				
			}
			// Runs even for an empty list, so the grid layout is refreshed either way.
			grid.Reposition();
			break;
		}
	}
}
