/*
 * Shows one stage icon in the stage list. init stores the stage id and name and picks the icon
 * sprite from the id. Clicking opens a friend-unit dialog that is given this item. startstage
 * sends a "stagecheck" request with the account fields and the stage id. ServerConnect handles the
 * reply: it loads the battle scene on success or shows the server's message otherwise.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using JsonFx.Json;
using HTTPREQUEST;


/// <summary>
/// 内容② : スステージリストのアイコンのスクリプトです。
/// </summary>

public class StageItem : MonoBehaviour {
	
	private StageDialog stageparent;
	
	private UISprite selectSrptie;
	
	private UISprite stageSprite;
	
	public string myName{get; set;}
	private int id;
	
	void Awake()
	{
		selectSrptie = transform.FindChild("SelectSrptie").GetComponent<UISprite>();	
		stageSprite = transform.FindChild ("StageSprite").GetComponent<UISprite> ();
		selectSrptie.gameObject.SetActive(false);
	}
	
	public void init(Newtonsoft.Json.Linq.JToken result, int count, StageDialog parent)
	{		
		stageparent = parent;	
		id = result.Value<int>("id");
		stageSprite.spriteName = chageSpritename(id);
		this.myName = result.Value<string>("name");
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clicked()
	{
		GameObject obj = NGUITools.AddChild(stageparent.gameObject,ResourceFactory.Load("prefabs/FriendUnitLoadDialog/FriendUnitLoadDialog") as GameObject );
		obj.transform.localPosition = new Vector3(0, 0, -50);
		obj.GetComponent<FriendUnitDialog>().init(this);
	}
	
	/// <summary>
	/// Maps nine stage ids to sprite names, for example 202 to "STAGE5"; any other id falls back to
	/// "STAGE1".
	/// </summary>
	string chageSpritename(int id)
	{
		if(id == 101)
			return "STAGE1";
		else if(id == 102)
			return "STAGE2";		
		else if(id == 103)
			return "STAGE3";		
		else if(id == 201)
			return "STAGE4";
		else if(id == 202)
			return "STAGE5";		
		else if(id == 203)
			return "STAGE6";		
		else if(id == 301)
			return "STAGE7";
		else if(id == 302)
			return "STAGE8";		
		else if(id == 303)
			return "STAGE9";
		else
			return "STAGE1";		
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void startstage()
	{
		requestok_stagecheck();
	}
	
	#region handle server message
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text)
	{
		string command;

		Newtonsoft.Json.Linq.JToken root = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		command = root.Value<string>("command");
		// The reply's "command" field picks the branch; other commands are ignored and leave the
		// loading indicator in place.
		switch(command) {
		case "stagecheck":
			ServerData.ServerLoadingDelete();
			string result = root.Value<string>("result");
			
			if(result.Equals("success"))
			{
				// The stage id and the portal flag are stored before the battle scene loads.
				ServerData.currentStageNum = id;
				ServerData.isPortal = 1;
				Application.LoadLevel("battle");
			}
			else
			{
				ServerData.UserNotifyDialog(root.Value<string>("msg"),null,null);
			}
			break;
		case "error":
			ServerData.ServerLoadingDelete();
			CCLog.Log(root.Value<string>("result"));
			break;
		}
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void requestok_stagecheck()
	{
		// The loading indicator shown here is removed in ServerConnect for "stagecheck" and
		// "error" replies.
		ServerData.ServerLoading();
		System.Collections.Hashtable reqht = new System.Collections.Hashtable();
		reqht.Add("lang", ServerData.lang);
		reqht.Add("svr", ServerData.svr);
		reqht.Add("platform", ServerData.platform);
		reqht.Add("uid", ServerData.uid);
		reqht.Add("stage", id);
		reqht.Add("command", "stagecheck");
		string message  = JsonWriter.Serialize(reqht);
		
		// The reply is delivered by name to this GameObject's ServerConnect method.
		HttpRequest stagecheckHttp = new HttpRequest(HttpUrlFactory.STAGELOAD, gameObject, message, ContentType.ANDJSON, 0, "ServerConnect");
		StartCoroutine(stagecheckHttp.send());
	}

	#endregion
}
