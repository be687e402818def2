/*
 * Loads and claims a player's guild war reward through two requests to the guild war endpoint.
 * init stores the parent dialog and sends a rewardload request. ok sends a reward request, guarded
 * until a notice reply clears the guard. Both requests name ServerConnect as the reply handler. It
 * removes the loading indicator and switches on the reply's command field: it fills the three
 * amount labels, closes after a successful claim, reports a ban or shows a notice toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using JsonFx.Json;
using Tapjoy;
using AssemblyCSharp;
using Beebyte.Obfuscator;

public class GuildWarRewardManager : MonoBehaviour 
{	
	private static Dictionary<string, int> akd;
	/// <summary>
	/// Gets newSpriteInvisible after a successful claim, just before this dialog closes.
	/// </summary>
	private GuildWarBattleDialog parent;
	
	private UILabel guildCoinCountLabel;
	private UILabel rubyCountLabel;
	private UILabel goldCountLabel;
	
	private UILabel timeLabel;
	private float time;
	
	/// <summary>
	/// Blocks repeat claims: ok sets it, and only a notice reply clears it, so ban and claim
	/// replies leave it set.
	/// </summary>
	private bool isRewardClicked;
	
	public void init(GuildWarBattleDialog parent)
	{
		this.parent = parent;
		getInfo();		
	}
	
	[SkipRename]
	private void getInfo()
	{
		ServerData.ServerLoading();
			
		Hashtable sendData = new Hashtable();
        sendData.Add("lang", ServerData.lang);
        sendData.Add("svr", ServerData.svr);
        sendData.Add("platform", ServerData.platform);
        sendData.Add("uid", ServerData.uid);
		sendData.Add("guild", ServerData.guild);
		sendData.Add("command", "rewardload");
		
		string sendInfo = JsonWriter.Serialize(sendData);
		
		// The string passed here matches the name of the ServerConnect method below, and
		// gameObject is the object given to the request with it.
		HttpRequest request = new HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, sendInfo, 1, 0, "ServerConnect");		
		
		StartCoroutine(request.send());
	}
	
	public void ServerConnect(string text)//서버요청
	{
		ServerData.ServerLoadingDelete();
		string command;

	    // A command that matches no case leaves every label unchanged, and the loading indicator
	    // has already been removed by then.
	    JToken result = JsonConvert.DeserializeObject<JToken>(text);
		
		command = result.Value<string>("command");
		
		switch(command)
		{
			case "rewardload":
			{
				// Each amount shows as "x" plus the integer; for example getCoin 30 gives "x30".
				guildCoinCountLabel.text = "x" + result.Value<int>("getCoin");
				rubyCountLabel.text = "x" + result.Value<int>("getRuby");
				goldCountLabel.text = "x" + result.Value<int>("getGold");
				break;
			}	
			
			case "reward":
			{
				ServerData.showToast(Lang.getString("CL00994"));
				
				parent.newSpriteInvisible();
				
				close();
				
				break;
			}
			
			case "guildWarEntryBan":
			{
				// A type of "free" selects the CL02166 toast and any other type selects CL02388;
				// either way ServerData.dialogPanel is then deleted.
				string banType = result.Value<string>("type");
				if(banType.Equals("free"))
				{
					ServerData.showToast(Lang.getString("CL02166"));
				}
				else
				{
					ServerData.showToast(Lang.getString("CL02388"));
				}
				ServerData.deleteItem(ServerData.dialogPanel);
				break;
			}
				
			case "notice":
			{
				isRewardClicked = false;
				// The msg field is used as a Lang key, not as display text.
				ServerData.showToast(Lang.getString(result.Value<string>("msg")));
				break;
			}
		}
	}
	
	[SkipRename]
	private void close()
	{
		Destroy(this.gameObject);
	}
	
	[SkipRename]
	private void ok()
	{
		// Stops a second reward request from being sent while the first claim is still unanswered.
		if(!isRewardClicked)
		{
			isRewardClicked = true;
			
			ServerData.ServerLoading();
			
			Hashtable sendData = new Hashtable();
	        sendData.Add("lang", ServerData.lang);
	        sendData.Add("svr", ServerData.svr);
	        sendData.Add("platform", ServerData.platform);
	        sendData.Add("uid", ServerData.uid);
			sendData.Add("guild", ServerData.guild);
			sendData.Add("command", "reward");
			
			string sendInfo = JsonWriter.Serialize(sendData);
			
			HttpRequest request = new HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, sendInfo, 1, 0, "ServerConnect");		
			
			StartCoroutine(request.send());
		}
	}
	
	void Awake()
	{
		// The amount labels come from fixed child paths under ItemPanel, in the order coin, ruby,
		// gold, to match the three reply fields.
		guildCoinCountLabel = transform.FindChild("ItemPanel").FindChild("Item1").FindChild("amountLabel").GetComponent<UILabel>();
		rubyCountLabel = transform.FindChild("ItemPanel").FindChild("Item2").FindChild("amountLabel").GetComponent<UILabel>();
		goldCountLabel = transform.FindChild("ItemPanel").FindChild("Item3").FindChild("amountLabel").GetComponent<UILabel>();
		timeLabel = transform.FindChild("LabelPanel").FindChild("timeLabel").GetComponent<UILabel>();
		timeLabel.text = string.Empty;
	}
}
