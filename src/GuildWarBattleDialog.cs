/*
 * The guild war map dialog. Awake caches its widgets, collects the seven area buttons in order and
 * immediately sends an areaLoad request. ServerConnect handles the JSON reply. It stores the
 * target area, detail area, domain and type on this dialog and in ServerData, sets the notice text
 * and fills up to three banned unit slots. It also initializes one area button for each
 * areaTokenList entry and may queue reward or tutorial popups. Update counts the remaining season
 * time down each frame. The other handlers open child dialogs and popups, several of which receive
 * this dialog as their parent.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarBattleDialog : MonoBehaviour {

	/// <summary>
	/// Public so GuildWarAreaButton can parent its area selection panel here.
	/// </summary>
	public GameObject addPanel;

	/// <summary>
	/// Holds areaButton1 to areaButton7 in that order. ServerConnect pairs index i with
	/// areaTokenList entry i.
	/// </summary>
	BetterList<GuildWarAreaButton> areaButtonList;

	GuildWarAreaButton areaButton1;
	GuildWarAreaButton areaButton2;
	GuildWarAreaButton areaButton3;
	GuildWarAreaButton areaButton4;
	GuildWarAreaButton areaButton5;
	GuildWarAreaButton areaButton6;
	GuildWarAreaButton areaButton7;

	/// <summary>
	/// The target fields come from the areaLoad reply. Area buttons compare them with their own
	/// areaNum to pick an arrow, so they are set before the buttons' init runs.
	/// </summary>
	public int targetAreaNum ;
	public int targetDetailAreaNum ;
	public int targetDomainNum ;
	public int targetType;

	GameObject newSprite;

	GameObject banUnit1;
	GameObject banUnit2;
	GameObject banUnit3;
	
	UISprite banUnitSprite1;
	UISprite banUnitSprite2;
	UISprite banUnitSprite3;

	/// <summary>
	/// These are kept so the banClicked handlers can build a preview. Each keeps its last value
	/// when its slot is hidden.
	/// </summary>
	string banUnitUnitid1;
	string banUnitUnitid2;
	string banUnitUnitid3;
	
	/// <summary>
	/// Set by setDefenseTeam and cleared by delayButton two seconds later, which throttles team
	/// dialog openings.
	/// </summary>
	bool isTeamClicked = false;

	UILabel noticeLabel;
	UILabel timeLabel;


	/// <summary>
	/// Seconds left, taken from each areaLoad reply and reduced by frame time in Update.
	/// </summary>
	double remainTime;

	bool guildwarActive;

	int combineseason;

	bool FreeZoneOnOff;

	GameObject Beginner;

	GameObject newAnim;
	

	/// <summary>
	/// Stays true until the first areaLoad reply is handled, so the tutorial check runs at most
	/// once per dialog.
	/// </summary>
	bool isFirstLoad = true; 

	  public void newSpriteInvisible()
	  {
		  newSprite.SetActive(false);
	  }
	  
	  [SkipRename]
	  void setDefenseTeam()
	  {
		  // While the war is inactive, team editing is refused with a toast. Otherwise at most one
		  // team dialog opens per two seconds.
		  if(guildwarActive)
		  {
			  if(!isTeamClicked)
			  {
				  isTeamClicked = true;
				  
				  GameObject teamDialog = NGUITools.AddChild(ServerData.teamDialogPanel, ResourceFactory.Load("prefabs/TeamDialog/TeamDialog")as GameObject);
				  
				  // Opens the team dialog in guild war defense mode, with this dialog's object as
				  // its owner.
				  teamDialog.GetComponent<TeamDialog>().init(gameObject, "GUILDWARDEFENSE", 0, true);
				  
				  teamDialog.transform.localPosition = new Vector3(0, -800, -50);

				  StartCoroutine(delayButton());
			  }
		  }
		  else
		  {
			  ServerData.showToast(Lang.getString("CL02389"), false);
		  }
	  }

	  public void RefreshAnim()
	  {
		  // Uses the same check as Awake, so calling this later syncs the board button animation
		  // with ServerData.newGuildwarNotice.
		  if(ServerData.newGuildwarNotice)
		  {
			  newAnim.SetActive(true);
		  }
		  else
		  {
			  newAnim.SetActive(false);
		  }
	  }

	  IEnumerator delayButton()
	  {
		  yield return new WaitForSeconds(2);

		  isTeamClicked = false;
	  }
	  
	  [SkipRename]
	  void notice()
	  {
		  NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/guildBoardDialog") as GameObject);
	  }
	  
	  [SkipRename]
	  void banClicked1()
	  {
		  
		  // Builds a preview of the first banned unit at grade "6". Base stats are looked up under
		  // the unit id with "6" appended, e.g. "1001" gives key "10016". Stats and the default
		  // range are then applied before the preview popup opens.
		  UnitCommonModel unitModel = new UnitCommonModel();
		  unitModel.setEnemyInfo(banUnitUnitid1, "6", 1);
		  
		  
		  string unitidGrade = banUnitUnitid1+"6";
		  UnitBaseStatModel unitStat = (UnitBaseStatModel)(ServerData.unitidGrade2UnitBaseStatModelHash[unitidGrade]);
		  AttackModelManager attackModelList = new AttackModelManager(unitidGrade);
		  
		  unitModel.calculateUnitStat(unitStat, attackModelList);
		  UnitFactory.setRangeDefaultProperty(unitModel);
		  
		  NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup")as GameObject).GetComponent<UnitPreviewManager>().init(unitModel, false);
	  }

	  [SkipRename]
	  void banClicked2()
	  {
		  
		  UnitCommonModel unitModel = new UnitCommonModel();
		  unitModel.setEnemyInfo(banUnitUnitid2, "6", 1);
		  
		  
		  // Adding the int 6 to the string yields the same key as appending "6", e.g. "1001"
		  // becomes "10016".
		  string unitidGrade = banUnitUnitid2+6;
		  UnitBaseStatModel unitStat = (UnitBaseStatModel)(ServerData.unitidGrade2UnitBaseStatModelHash[unitidGrade]);
		  AttackModelManager attackModelList = new AttackModelManager(unitidGrade);
		  
		  unitModel.calculateUnitStat(unitStat, attackModelList);
		  UnitFactory.setRangeDefaultProperty(unitModel);
		  
		  NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup")as GameObject).GetComponent<UnitPreviewManager>().init(unitModel, false);
	  }

	  [SkipRename]
	  void banClicked3()
	  {
		  
		  UnitCommonModel unitModel = new UnitCommonModel();
		  unitModel.setEnemyInfo(banUnitUnitid3, "6", 1);
		  
		  
		  // Uses the same key rule and preview steps as the other two ban slots.
		  string unitidGrade = banUnitUnitid3+6;
		  UnitBaseStatModel unitStat = (UnitBaseStatModel)(ServerData.unitidGrade2UnitBaseStatModelHash[unitidGrade]);
		  AttackModelManager attackModelList = new AttackModelManager(unitidGrade);
		  
		  unitModel.calculateUnitStat(unitStat, attackModelList);
		  UnitFactory.setRangeDefaultProperty(unitModel);
		  
		  NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup")as GameObject).GetComponent<UnitPreviewManager>().init(unitModel, false);
	  }

	  [SkipRename]
	  void close()
	  {
		  Destroy(this.gameObject);
	  }
	  
	  [SkipRename]
	  void guildinfo()
	  {
		  NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleInfoDialog")as GameObject ).GetComponent<GuildWarBattleInfoManager>().init(this);
	  }
	  
	  [SkipRename]
	  void reward()
	  {
		  NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleRewardPopup")as GameObject ).GetComponent<GuildWarRewardManager>().init( this);
	  }
	  
	  [SkipRename]
	  void help()
	  {
		  NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleHelpDialog")as GameObject );
	  }
	  
	  [SkipRename]
	  public void getInfo()
	  {
			// ServerConnect removes this loading indicator when any reply arrives.
			ServerData.ServerLoading();
			
			Hashtable request = new Hashtable();
			request.Add("lang", ServerData.lang);
			request.Add("svr", ServerData.svr);
			request.Add("platform", ServerData.platform);
			request.Add("uid", ServerData.uid);
			request.Add("guild", ServerData.guild);
			// The request carries the language, server, platform, user id and guild. The command
			// value areaLoad selects the matching case in ServerConnect.
			request.Add("command", "areaLoad");
			
			string requestData = JsonWriter.Serialize(request);

			// The reply is delivered to ServerConnect on this GameObject, named here as the
			// callback.
			HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, requestData, 1, 0, "ServerConnect");
			StartCoroutine(httpRequest.send());
	  } 
      

      public void ServerConnect(string text)
      {
         // The indicator is removed before parsing, so it also clears for unhandled commands.
         ServerData.ServerLoadingDelete();

         string command;
         JToken result = JsonConvert.DeserializeObject<JToken>(text);
         command = result.Value<string>("command");

         switch(command)
         {
         case "areaLoad":

               targetAreaNum = result.Value<int>("targetAreaNum");
               targetDetailAreaNum = result.Value<int>("targetDetailAreaNum");
               targetDomainNum = result.Value<int>("targetDomainNum");
               targetType = result.Value<int>("targetType");

               // Copies the targets into ServerData so screens outside this dialog can read them.
               ServerData.TargetArea = targetAreaNum;
               ServerData.TargetDetailArea = targetDetailAreaNum;
               ServerData.TargetDomain = targetDomainNum;
               ServerData.TargetType = targetType;

               ServerData.battleJoinScore = result.Value<int>("battleJoinScore");
               ServerData.killScore = result.Value<int>("killScore");
               ServerData.masterKillScore = result.Value<int>("masterKillScore");
               ServerData.lastKillScore = result.Value<int>("lastKillScore");


               guildwarActive = result.Value<bool>("guildwarActive");

               string currentSeason = result.Value<string>("currentSeason");

               remainTime = result.Value<double>("remainTime");

               combineseason = result.Value<int>("combineseason");

               
               // The notice text is set in steps, and later steps override earlier ones: season
               // type first, then the inactive message, then the combined-season text. E.g. an
               // inactive free season with combineseason 1 shows toast CL02388, but the label ends
               // as CL03134.
               if(currentSeason.Equals("free"))
               {
            	   noticeLabel.text = Lang.getString("CL02168");
               }
               else
               {
            	   noticeLabel.text = Lang.getString("CL02167");
               }

               if(!guildwarActive)
               {
            	   ServerData.showToast(Lang.getString("CL02388"), false);
            	   noticeLabel.text = Lang.getString("CL02389");
               }

               if(combineseason == 1)
               {
            	   if(currentSeason.Equals("free"))
            	   {
            		   noticeLabel.text = Lang.getString("CL03134");
            	   }
            	   else
            	   {
            		   noticeLabel.text = Lang.getString("CL03062");
            	   }
               }          
               
               
               JArray banList = result.Value<JArray>("banlist");

              

               // Each of the three ban slots shows only if banlist has an entry at its index. With
               // 2 entries, slots 1 and 2 show and slot 3 hides. A missing banlist hides all
               // three.
               if(banList != null && banList.Count > 0)
               {
            	   banUnit1.SetActive(true);
                     
                     banUnitUnitid1 = banList[0].Value<string>("unitid");
                     
                     // The slot's atlas and sprite name both come from the unit's grade "6" base
                     // stats, keyed by unit id plus "6".
                     UnitBaseStatModel unitStat1 = (ServerData.unitidGrade2UnitBaseStatModelHash[banUnitUnitid1+"6"]) as UnitBaseStatModel;
                     
                     banUnitSprite1.atlas = ServerData.changeStringToAtlas(unitStat1.prefabs);                     
                     banUnitSprite1.spriteName = unitStat1.prefabs;
               }
               else
               {
            	   banUnit1.SetActive(false);
               }

               if(banList != null && banList.Count > 1)
               {
                     banUnit2.SetActive(true);
                     
                     banUnitUnitid2 = banList[1].Value<string>("unitid");
                     
                     UnitBaseStatModel unitStat2 = (ServerData.unitidGrade2UnitBaseStatModelHash[banUnitUnitid2+"6"]) as UnitBaseStatModel;
                     
                     banUnitSprite2.atlas = ServerData.changeStringToAtlas(unitStat2.prefabs);                     
                     banUnitSprite2.spriteName = unitStat2.prefabs;
               }
               else
               {
            	   banUnit2.SetActive(false);
               }

               if(banList != null && banList.Count > 2)
               {
                     banUnit3.SetActive(true);
                     
                     banUnitUnitid3 = banList[2].Value<string>("unitid");
                     
                     UnitBaseStatModel unitStat3 = (ServerData.unitidGrade2UnitBaseStatModelHash[banUnitUnitid3+"6"]) as UnitBaseStatModel;
                     
                     banUnitSprite3.atlas = ServerData.changeStringToAtlas(unitStat3.prefabs);                     
                     banUnitSprite3.spriteName = unitStat3.prefabs;
               }
               else
               {
            	   banUnit3.SetActive(false);
               }
               
               
               
               JArray list = result.Value<JArray>("areaTokenList");
               
               // Buttons past the end of the list are hidden, and entries beyond the seven buttons
               // are ignored. E.g. 5 entries show buttons 1 to 5 and hide 6 and 7.
               for(int i=0;i<areaButtonList.size;i++)
               {
                     if(i < list.Count)
                     {
                           areaButtonList[i].gameObject.SetActive(true);
                           areaButtonList[i].init(list[i], this);
                     }
                     else
                     {
                           areaButtonList[i].gameObject.SetActive(false);
                     }
               }

               // Calls dialogFadeIn with false once the map is filled. GuildWarAreaButton makes
               // the call with true before opening a domain dialog.
               ServerData.dialogFadeIn(false, true);



               JToken seasonReward = result.Value<JToken>("seasonReward");

               // The season and free season rewards each get their own popup after 0.3 seconds, so
               // one reply can open both.
               if(seasonReward != null)
               {
            	   StartCoroutine(delayRewardPopUp(seasonReward));
               }

               JToken freeSeasonReward = result.Value<JToken>("freeSeasonReward");

			   if(freeSeasonReward != null)
			   {
				   StartCoroutine(delayFreeRewardPopUp(freeSeasonReward));
			   }

               // The tutorial popup is considered only on the first load, and only when no reward
               // popup is pending. It opens only if the per-user key GUILDWAR_DEFENSE_TUTORIAL
               // plus uid reads 0, which is also GetInt's result when the key is absent.
               if(seasonReward == null && freeSeasonReward == null && isFirstLoad == true)
               {
                  int isTutorial = PlayerPrefs.GetInt("GUILDWAR_DEFENSE_TUTORIAL"+ServerData.uid);

                  if(isTutorial == 0)
                  {
                     NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Tutorial/DefenseArrangePopup") as GameObject);
                  }
               }
               
               // canReward toggles the new marker on the reward button on every reply.
               newSprite.SetActive(result.Value<bool>("canReward"));
               
               
               // Cleared after the tutorial check, so later getInfo calls skip it.
               isFirstLoad = false;


              

               // A value of 1 shows the beginner icon on area button 2; any other value hides it.
               if(result.Value<int>("FreeZoneOnOff") == 1)
               {
                  Beginner.SetActive(true);
               }
               else
               {
                  Beginner.SetActive(false);
               }

               

         break;
         case "guildWarEntryBan":

				string type = result.Value<string>("type");
				

				// Any type other than "free" gets the second message.
				if(type.Equals("free"))
				{
					ServerData.showToast(Lang.getString("CL02166"),false);
				}
				else
				{
					ServerData.showToast(Lang.getString("CL02388"),false);
				}
            
            // After the toast, the contents of the shared dialog panel are removed.
            ServerData.deleteItem(ServerData.dialogPanel);


         break;
         case "notice":
            ServerData.showToast(Lang.getString(result.Value<string>("msg")),false);
            break;


         default :
               break;
         }
      }

       IEnumerator delayRewardPopUp(JToken seasonReward)
       {
            yield return new WaitForSeconds(0.3f);

            // The popup is added under the scene object named "PopUp", so that object must exist
            // when the delay ends.
            NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildSeasonRewardPopup")as GameObject ).GetComponent<GuildWarSeasonRewardPopUp>().init(seasonReward);
      }

      IEnumerator delayFreeRewardPopUp(JToken freeSeasonReward)
      {
         yield return new WaitForSeconds(0.3f);

         NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildFreeSeaconRewardPopup")as GameObject ).GetComponent<GuildWarFreeSeasonRewardPopUp>().init(freeSeasonReward);
      }

      void Update()
      {
            // The timer shows only while the war is active and time remains. At zero or below, or
            // when the war is inactive, the label is empty. Each areaLoad reply resets remainTime.
            if(guildwarActive)
            {
                  if(remainTime > 0)
                  {
                        remainTime -= Time.deltaTime;
                        // The fractional seconds are passed to ServerData.TimeText for formatting.
                        timeLabel.text = ServerData.TimeText(remainTime);
                  }
                  else
                  {
                        timeLabel.text = string.Empty;
                  }
            }
            else
            {
                  timeLabel.text = string.Empty;
            }
      }

      void Awake()
	  {
		  addPanel = transform.FindChild("addPanel").gameObject;

		  // The area buttons sit under a fixed path in the map prefab. If any name along it is
		  // missing, the chained lookup fails on a null.
		  Transform areaPanel = transform.FindChild("gridPanel").FindChild("grid").FindChild("mapPrefab").FindChild("areaPanel");

		  areaButtonList = new BetterList<GuildWarAreaButton>();

		  // The order in which buttons are added fixes the index each one gets in ServerConnect.
		  areaButton1 = areaPanel.FindChild("AreaButton1").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton1);
		  areaButton2 = areaPanel.FindChild("AreaButton2").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton2);
		  areaButton3 = areaPanel.FindChild("AreaButton3").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton3);
		  areaButton4 = areaPanel.FindChild("AreaButton4").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton4);
		  areaButton5 = areaPanel.FindChild("AreaButton5").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton5);
		  areaButton6 = areaPanel.FindChild("AreaButton6").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton6);
		  areaButton7 = areaPanel.FindChild("AreaButton7").GetComponent<GuildWarAreaButton>();
		  areaButtonList.Add(areaButton7);

		  newSprite = transform.FindChild("buttonPanel").FindChild("RewardButton").FindChild("newSprite").gameObject;

		  banUnit1 = transform.FindChild("UnitBanPanel/Unit1").gameObject;
		  banUnitSprite1 = banUnit1.transform.FindChild("UnitSprite").GetComponent<UISprite>();

		  banUnit2 = transform.FindChild("UnitBanPanel/Unit2").gameObject;
		  banUnitSprite2 = banUnit2.transform.FindChild("UnitSprite").GetComponent<UISprite>();

		  banUnit3 = transform.FindChild("UnitBanPanel/Unit3").gameObject;
		  banUnitSprite3 = banUnit3.transform.FindChild("UnitSprite").GetComponent<UISprite>();

		  noticeLabel = transform.FindChild("NoticePanel/NoticeLabel").GetComponent<UILabel>();

		  timeLabel = transform.FindChild("NoticePanel/TimeLabel").GetComponent<UILabel>();

		  // The beginner icon is a child of area button 2, so FreeZoneOnOff always marks that
		  // slot.
		  Beginner = areaPanel.FindChild("AreaButton2/BeginnerIcon").gameObject;

		  newAnim = transform.FindChild("buttonPanel/GuildBoardButton/newAnim").gameObject;

		  if(ServerData.newGuildwarNotice)
		  {
			  newAnim.SetActive(true);
		  }
		  else
		  {
			  newAnim.SetActive(false);
		  }

		  // The map data is requested as soon as the dialog is created. Until the reply arrives,
		  // the area buttons are uninitialized and ignore taps.
		  getInfo();
	  }

	  

}
