/*
 * Shows the friend units that can join a stage and tracks which one is picked. The caller passes
 * in the StageItem through init, which sends a "friendunitload" request. HttpRequest hands the
 * reply to ServerConnect by name, and ServerConnect adds one button to the grid for each list
 * entry that has a uid. The buttons report back through friendSelect, which keeps at most one of
 * them highlighted. friendNonSelect clears the highlight. The select methods use the button array,
 * so they work only after the reply has been handled.
 */
using System;
using UnityEngine;
using System.Collections;
using HTTPREQUEST;
using EVNEREN;
using JsonFx.Json;


///<summary>
/// FriendUnitDialog
///</summary>
	[global::Beebyte.Obfuscator.SkipAttribute()]
	public class FriendUnitDialog : MonoBehaviour
	{
		/// <summary>
		/// Number of entries in the server list, counting entries skipped for having no uid. It
		/// bounds every loop over friendUnitButton.
		/// </summary>
		private int maxfriend;
		private StageItem stageitemparent;
	private UIGrid grid;
	private UIPanel gridPaenl;
	private GameObject gridObject;

	/// <summary>
	/// Indexed by list position. Slots for entries without a uid stay null, which is why the loops
	/// skip null slots.
	/// </summary>
	private FriendUnitButton[] friendUnitButton;

		void close()
		{
			GameObject.Destroy(gameObject);
		}

		/// <summary>
		/// Looks up the drag panel, grid object and grid once. The reply handler needs all three,
		/// so they must exist before any reply arrives.
		/// </summary>
		void Awake()
		{
			gridPaenl = transform.FindChild("DragPanel").GetComponent<UIPanel>();
			gridObject = gridPaenl.transform.FindChild("Grid").gameObject;
			grid = gridObject.GetComponent<UIGrid>();
		}

		/// <summary>
		/// Stores the stage item that inuputClicked later uses for its confirm dialog, then starts
		/// the load request.
		/// </summary>
		public void init(StageItem parent)
		{
			stageitemparent = parent;
			requestfriendUnitLoad();
		}

		// 친구 유닛 로드창
		private void requestfriendUnitLoad()
		{
			ServerData.ServerLoading();
			Hashtable sendInfo = new Hashtable();
			sendInfo.Add("lang", ServerData.lang);
			sendInfo.Add("svr", ServerData.svr);
			sendInfo.Add("platform", ServerData.platform);
			sendInfo.Add("uid", ServerData.uid);
			sendInfo.Add("command", "friendunitload");
			string stringData = JsonWriter.Serialize(sendInfo);
			// "ServerConnect" must match the handler's method name, because the reply is delivered
			// to that method on this gameObject.
			HttpRequest httpRequest = new HttpRequest(HttpUrlFactory.FRIENDUNITLOAD, gameObject, stringData, 1, 0, "ServerConnect");
			StartCoroutine(httpRequest.send());
		}

		// 서버와 접속
		[global::Beebyte.Obfuscator.SkipRenameAttribute()]
		public void ServerConnect(string text)
		{
			string tempString;
			JSONObject acv_data = new JSONObject(text);
			// ToString on a JSON string keeps its quotes, so the quotes are removed before the
			// switch compares the value.
			tempString = acv_data.GetField("command").ToString().Replace("\"", string.Empty);
			switch (tempString)
			{
				case "friendunitload":											// 유닛 로드
				ServerData.ServerLoadingDelete();
				JSONObject tempObject = acv_data.GetField("list");
				
				// For example, a list of 5 entries where entries 1 and 3 have no uid gives an
				// array of 5 and buttons in slots 0, 2 and 4.
				maxfriend = tempObject.list.Count;
				friendUnitButton = new FriendUnitButton[maxfriend];
				
				for(int i=0; i<maxfriend; i++)
				{	
					if(tempObject[i].GetField("uid") != null){
						GameObject temp;
						temp = NGUITools.AddChild(gridObject,ResourceFactory.Load("prefabs/friendUnitLoadDialog/friendUnitButton") as GameObject);
						temp.transform.localPosition = new Vector3(0,0,-15);
						friendUnitButton[i] = temp.GetComponent<FriendUnitButton>();
						// Passing i lets the button call friendSelect with its own slot index.
						friendUnitButton[i].init(tempObject[i],this,i);
						// The grid and panel are laid out again after each button is added.
						grid.Reposition();
						gridPaenl.Refresh();
					}
				}
					
					break;

				case "notice":													// notice
					break;
				default:break;
			}
		}

		// 친구 유닛 입력창 띄우기
		void inuputClicked()
		{
			// Opens a confirm dialog on the stage item's object with "startstage" as its callback.
			// The localized text is formatted with the stage's myName.
			ServerData.ConfirmDialog(stageitemparent.gameObject,"startstage", LangFormatString.formatString(Lang.getString("CL00076"), stageitemparent.myName), null);
		}

		// 친구 유닛 선택
		public void friendSelect(int buttonNum){
			for(int i=0;i<maxfriend;i++){
				if(friendUnitButton[i] == null) continue;
				friendUnitButton[i].bgSprite.spriteName = "friend_window";
				friendUnitButton[i].selectSprite.spriteName = "button_1";
				friendUnitButton[i].isselect = false;
			}
			friendUnitButton[buttonNum].bgSprite.spriteName = "friend_window2";
			friendUnitButton[buttonNum].selectSprite.spriteName = "button_5";
			friendUnitButton[buttonNum].isselect = true;
		}

		// 친구유닛 미선택
		public void friendNonSelect(){
			// Same reset as friendSelect, but nothing is highlighted afterwards.
			for(int i=0;i<maxfriend;i++){
				if(friendUnitButton[i] == null) continue;
				friendUnitButton[i].isselect = false;
				friendUnitButton[i].bgSprite.spriteName = "friend_window";
				friendUnitButton[i].selectSprite.spriteName = "button_1";
			}
		}
	}
