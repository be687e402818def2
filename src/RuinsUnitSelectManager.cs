/*
 * Unit picker for the ruins start dialog. init places the panel below view, asks the server for
 * the unit list, and ServerConnect handles the reply. On ruinsSelectLoad the list is sorted by
 * listJArraySort and laid out as RuinsUnitItem buttons in a seven-column scrolling table.
 * delayAppear then slides the panel up and fades it in. A clicked item calls setUnit, which passes
 * the token to the RuinsStartManager and destroys this picker. Awake builds the drag and scroll
 * setup that setGridItem fills, so it must run before any reply arrives.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using System.Collections.Generic;
using EVNEREN;

public class RuinsUnitSelectManager : MonoBehaviour {
	RuinsStartManager parent;
	Transform ScrollCameraTrans;
	
	Transform unitPanelTrans;
	
	GameObject viewDragObj;
	CameraDragSet cameraDragSet;
	
	private JArray unitList;
	private static Dictionary<string, int> anz;

	void setGridItem()
	{
		// An empty or missing list skips building items, but the panel still animates in.
		if(unitList != null && unitList.Count > 0)
		{
			Transform camT = cameraDragSet.myDragCamera.transform;
			ServerData.deleteItem(cameraDragSet.panelObj);
			cameraDragSet.myDragCamera.Press(true);
			
			GameObject unitButton = ResourceFactory.Load("prefabs/Ruins/ruinsUnitItemButton") as GameObject;
			
			for(int i=0;i<unitList.Count;i++)
			{
				GameObject item = NGUITools.AddChild(cameraDragSet.panelObj, unitButton);
				item.GetComponent<RuinsUnitItem>().init(unitList[i], this);
				item.GetComponent<UIDragCamera>().draggableCamera = cameraDragSet.myDragCamera;
				// Each item's name is prefixed with its list index, e.g. the third item's name
				// starts with "2".
				item.name = i.ToString()+item.name;	
			}
			cameraDragSet.ui_table.padding.x = 6;
			cameraDragSet.ui_table.columns = 7;
			cameraDragSet.ui_table.repositionNow = true;
			// After the table is told to reposition, the drag camera is moved to a fixed start
			// position.
			camT.localPosition = new Vector3(604.08f, -277.7f, 0);
		}
		
		StartCoroutine(delayAppear());
	}
	
	IEnumerator delayAppear()
	{
		UIPanel panel = viewDragObj.GetComponent<UIPanel>();
		// The panel is hidden first. One frame later the object tweens from the y of -800 set in
		// init to 0 over 0.3 s, and after 0.2 s the panel fades to full alpha over 0.15 s.
		panel.alpha = 0f;
		yield return null;
		iTween.MoveTo(gameObject, iTween.Hash("y",0,"islocal",true, "time",0.3f));
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(panel.gameObject,0.15f,1f);
	}
	
	
	public void setUnit(JToken token)
	{
		parent.setPlayerUnit(token);
		close();
	}
	
	
	
	#region button_event
	
	public void init(RuinsStartManager parent)
	{
		this.parent = parent;
		// Starting at y -800 keeps the picker out of view until delayAppear moves it to 0.
		transform.localPosition = new Vector3(0f, -800f, 0f);
		getInfo();
		
	}
	
	#region init info
	
	[Beebyte.Obfuscator.SkipRename()]
	public void ServerConnect(string text)
	{
		// The loading indicator is removed before parsing, whatever the command.
		ServerData.ServerLoadingDelete();
		string command;
		
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");
		// Commands other than these two are ignored.
		switch(command)
		{
		case "ruinsSelectLoad":
		{
			cameraDragSet.myDragCamera.Press(true);
			
			unitList = result.Value<JArray>("unitList");
			unitList = listJArraySort(unitList);
			setGridItem();
		}
			break;
		case "notice":
		{
			ServerData.showToast(result.Value<string>("msg"),false);
		}
			break;
		}
	}
	
	private void getInfo()
	{
		ServerData.ServerLoading();
		
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		
		hash.Add("lang", ServerData.lang);
		hash.Add("svr", ServerData.svr);
		hash.Add("platform", ServerData.platform);
		hash.Add("uid", ServerData.uid);
		
		hash.Add("command", "ruinsSelectLoad");
		
		string json = JsonFx.Json.JsonWriter.Serialize(hash);
		
		// The reply is delivered by method name to ServerConnect on this gameObject.
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, 
		                                                                              gameObject,
		                                                                              json,
		                                                                              1,
		                                                                              0,
		                                                                              "ServerConnect");
		StartCoroutine(httpRequest.send());
	}
	#endregion
	
	/// <summary>
	/// Runs four insertion passes: ascending by level, then descending by weaponenlev, grade and
	/// maxgrade. The last three insert after existing equal keys, so each keeps the previous order
	/// on ties. The result is ordered by maxgrade, then grade, then weaponenlev (all descending),
	/// then level ascending.
	/// </summary>
	JArray listJArraySort(JArray list)
	{
		JArray levelsort = new JArray();
		JArray levelList = new JArray();
		
		JArray weaponList = new JArray();
		
		for(int i=0;i<list.Count;i++)
		{
			// Each item goes before the first one of equal or higher level, so this pass ascends
			// by level and puts later equal levels first, e.g. input levels 3, 1, 3 give 1, 3, 3
			// with the second 3 first.
			int level = list[i].Value<int>("level");
			int pos = 0;
			foreach(JToken child in levelList)
			{
				if(child.Value<int>("level") < level)
				{
					pos++;
				}else
				{
					break;
				}
			}
			levelList.Insert(pos, list[i]);
		}
		
		for(int i=0;i<levelList.Count;i++)
		{
			int pos = 0;
			int value = levelList[i].Value<int>("weaponenlev");

			// Skips past every item with an equal or higher enchant level, so equal values keep
			// the level order.
			foreach(JToken child in weaponList)
			{
				if(child.Value<int>("weaponenlev") < value)
				{
					break;
				}
				pos++;
			}
			weaponList.Insert(pos, levelList[i]);
		}
		
		levelList = new JArray();
		
		for(int i=0;i<weaponList.Count;i++)
		{
			int pos = 0;
			int grade = weaponList[i].Value<int>("grade");
			
			foreach(JToken child in levelList)
			{
				if(child.Value<int>("grade") < grade)
				{
					break;
				}
				pos++;
			}
			levelList.Insert(pos, weaponList[i]);
		}
		
		weaponList = new JArray();
		
		for(int i=0;i<levelList.Count;i++)
		{
			int pos = 0;
			int maxgrade = levelList[i].Value<int>("maxgrade");
			
			// Same rule as the two passes before: descending, with ties keeping the previous
			// pass's order.
			foreach(JToken child in levelsort)
			{
				if(child.Value<int>("maxgrade") < maxgrade)
				{
					break;
				}
				pos++;
			}
			levelsort.Insert(pos, levelList[i]);
		}
		
		
		return levelsort;
	}
	#region button_event
	
	[Beebyte.Obfuscator.SkipRename()]
	void close()
	{
		Destroy(gameObject);
	}
	
	#endregion
	
	#endregion
	
	
	// Use this for initialization
	void Awake () {
		Transform tr = transform;
		unitPanelTrans = tr.FindChild("UnitPanel");
		
		ScrollCameraTrans = unitPanelTrans.FindChild("ScrollCameraButton");
		
		viewDragObj = tr.FindChild("ViewDrag").gameObject;
		GameObject temp = NGUITools.AddChild(viewDragObj, ResourceFactory.Load("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
		cameraDragSet = temp.GetComponent<CameraDragSet>();
		cameraDragSet.Setting(ScrollCameraTrans);
		cameraDragSet.panelObj.GetComponent<UIPanel>().sortingOrder = 6;
	}
}
