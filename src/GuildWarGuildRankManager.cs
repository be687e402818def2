/*
 * Runs the guild-war ranking screen. Awake caches the widgets and immediately requests the current
 * ranking. The server's reply comes back by name to ServerConnect, which acts on the command
 * field. A ranking reply fills this guild's own row, builds one list row per entry, and stores the
 * reward list and active flag. rank switches between the two ranking commands, but only after a
 * reply has set active. reward hands the stored reward list to a new popup.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EVNEREN;
using HTTPREQUEST;
using Beebyte.Obfuscator;

public class GuildWarGuildRankManager : MonoBehaviour
{
	
		Transform gridPanel;
		UIGrid grid;
		GameObject gridObject;

		UILabel rankLabel;
		UILabel scroeLabel;
		UILabel guildLabel;
	
		UISprite markSprite;
		UISprite rankSprite;
	
		UILabel rankButtonLabel;
	
		/// <summary>
		/// Starts true to match the first request, which Awake sends as guildrankload.
		/// </summary>
		bool isCurrentRank = true;

		JArray rewardList;

		/// <summary>
		/// Stays false until a ranking reply arrives with active equal to 1, and until then rank
		/// only shows a toast.
		/// </summary>
		bool active;

	
		void Awake ()
		{
				gridPanel = transform.FindChild ("GridPanel");
				grid = gridPanel.FindChild ("Grid").GetComponent<UIGrid> ();
			
				gridObject = grid.gameObject;
			
				rankLabel = transform.FindChild ("LabelPanel").FindChild ("RankLabel").GetComponent<UILabel> ();
				scroeLabel = transform.FindChild ("LabelPanel").FindChild ("ScoreLabel").GetComponent<UILabel> ();
				guildLabel = transform.FindChild ("LabelPanel").FindChild ("GuildNameLabel").GetComponent<UILabel> ();
			
				markSprite = transform.FindChild ("GuildMarkPanel").FindChild ("GuildMarkIcon").GetComponent<UISprite> ();
			
				rankSprite = transform.FindChild ("GuildMarkPanel").FindChild ("RankIcon").GetComponent<UISprite> ();
			
				rankButtonLabel = transform.FindChild ("ButtonPanel").FindChild ("rankButton").FindChild ("Label").GetComponent<UILabel> ();
			
				getInfo ();
		}


		[SkipRename]
		void getInfo ()
		{
				// The loading indicator shown here is removed at the top of ServerConnect.
				ServerData.ServerLoading ();

				Hashtable ht = new Hashtable ();
				ht.Add ("lang", ServerData.lang);
				ht.Add ("svr", ServerData.svr);
				ht.Add ("platform", ServerData.platform);
				ht.Add ("uid", ServerData.uid);
				ht.Add ("guild", ServerData.guild);
				ht.Add ("command", "guildrankload");
			
				string post = JsonFx.Json.JsonWriter.Serialize (ht);
			
				// The method name ServerConnect on this GameObject is passed as the callback, so
				// renaming that method breaks the reply.
				HttpRequest request = new HttpRequest (HttpUrlFactory.GUILDWAR, gameObject, post, 1, 0, "ServerConnect");
			
				StartCoroutine (request.send ());
		}

		public void ServerConnect (string text)
		{
				EVNEREN.ServerData.ServerLoadingDelete ();

				JToken result = JsonConvert.DeserializeObject <JToken> (text);
		
				string command = result.Value <string> ("command");
			
				switch (command) {
			
			
						// Both ranking commands share the same handling and differ only in which
						// ranking list the server returns.
						case "guildrankload":
						case "guildrankload_bakcup":
			
								setMyGuild (result.Value <JToken> ("myGuildInfo"));
							
								ServerData.deleteItem (gridObject);
			
								JArray list = result.Value <JArray> ("list");
								
								// Kept for reward(); it stays null until the first ranking reply
								// is handled.
								rewardList = result.Value <JArray> ("rewardList");
								
								active = result.Value<int> ("active")==1;

								
								GameObject item = ResourceFactory.Load ("prefabs/GuildBattleDialog/battleRankItemButton") as GameObject;
								for (int i = 0; i < list.Count; i++) {
										GameObject obj = NGUITools.AddChild (gridObject, item);
										GuildWarGuildRankItem itemScript = obj.GetComponent<GuildWarGuildRankItem> ();
										itemScript.init (list [i]);
								}
			
			
								grid.Reposition ();
			
								break;
						case "guildWarEntryBan":

								string type = result.Value <string> ("type");

								// A type of "free" selects one message and any other value selects
								// another. In either case the dialog panel is removed afterward.
								if (type.Equals ("free")) {
										ServerData.showToast (Lang.getString ("CL02166"), false);
								} else {
										ServerData.showToast (Lang.getString ("CL02388"), false);
								}
			
								ServerData.deleteItem (ServerData.dialogPanel);
			
								break;
			
						case "notice":
								// The server's msg is used as a localization key, not as display
								// text.
								ServerData.showToast(Lang.getString( result.Value <string> ("msg") ), false);
								break;
						}
				
		}
	
		/// <summary>
		/// Uses the same rank display rules as the list rows: a medal for ranks 1 to 3, formatted
		/// text otherwise.
		/// </summary>
		public void setMyGuild (JToken result)
		{
				GuildModel model = new GuildModel ();
				model.init (result);
		
				if (model.rank == 1) {
						rankSprite.gameObject.SetActive (true);
						rankLabel.text = string.Empty;
						rankSprite.spriteName = "Rank1";
				} else if (model.rank == 2) {
						rankSprite.gameObject.SetActive (true);
						rankLabel.text = string.Empty;
						rankSprite.spriteName = "Rank2";
				} else if (model.rank == 3) {
						rankSprite.gameObject.SetActive (true);
						rankLabel.text = string.Empty;
						rankSprite.spriteName = "Rank3";
				} else {
						rankSprite.gameObject.SetActive (false);
						rankLabel.text = LangFormatString.formatString (Lang.getString ("CL00139"), model.rank.ToString ());
				}
			
				scroeLabel.text = ServerData.getNumberFormatComma (model.guildwarscore);
				guildLabel.text = model.guild;
			
				markSprite.spriteName = "GuildIcon" + model.mark;
		}
	
		[SkipRename]
		void rank ()
		{
				// Each press flips isCurrentRank and sets the button label before sending the
				// request. For example, the first press sets the flag to false, shows the CL01963
				// text and requests guildrankload_bakcup. The next press requests guildrankload
				// again.
				if (active) {
						
						if (isCurrentRank) {
								isCurrentRank = false;
								
								rankButtonLabel.text = Lang.getString ("CL01963");
								
								EVNEREN.ServerData.ServerLoading ();
			
								Hashtable ht = new Hashtable ();
								ht.Add ("lang", ServerData.lang);
								ht.Add ("svr", ServerData.svr);
								ht.Add ("platform", ServerData.platform);
								ht.Add ("uid", ServerData.uid);
								ht.Add ("guild", ServerData.guild);
								ht.Add ("command", "guildrankload_bakcup");
			
								string post = JsonFx.Json.JsonWriter.Serialize (ht);
			
								HttpRequest request = new HttpRequest (HttpUrlFactory.GUILDWAR, gameObject, post, 1, 0, "ServerConnect");
			
								StartCoroutine (request.send ());
				
						} else {
								isCurrentRank = true;
								
								rankButtonLabel.text = Lang.getString ("CL01964");
								
								EVNEREN.ServerData.ServerLoading ();
			
								Hashtable ht = new Hashtable ();
								ht.Add ("lang", ServerData.lang);
								ht.Add ("svr", ServerData.svr);
								ht.Add ("platform", ServerData.platform);
								ht.Add ("uid", ServerData.uid);
								ht.Add ("guild", ServerData.guild);
								ht.Add ("command", "guildrankload");
			
								string post = JsonFx.Json.JsonWriter.Serialize (ht);
			
								HttpRequest request = new HttpRequest (HttpUrlFactory.GUILDWAR, gameObject, post, 1, 0, "ServerConnect");
			
								StartCoroutine (request.send ());	
						}
						
				} else {
						// When the ranking is inactive, only a toast is shown and no request is
						// sent.
						ServerData.showToast(Lang.getString("CL02389"), false);

				}
		}
	

	
		[SkipRename]
		void reward ()
		{			
			
			// The popup is attached under the PopUp root. The list passed in is whatever the last
			// ranking reply stored, which is null if none has arrived.
			GameObject popup = NGUITools.AddChild (GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/GuildBattleDialog/seasonRewardPopup") as GameObject);
			GuildWarSeasonRewardManager manager = popup.GetComponent<GuildWarSeasonRewardManager> ();
			
			manager.init(rewardList);
		}
	
}
