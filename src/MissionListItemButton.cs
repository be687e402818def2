/*
 * Drives one row of the mission list. It binds a JSON mission or event entry to NGUI labels,
 * reward icons, a progress gauge and a reward button, then reacts to clicks. Awake resets the
 * masked fields and caches child widgets by fixed path, so init or init_event must run after
 * Awake. init fills a regular mission (id, cleartype, up to two rewards, and a substitute reward
 * for EXP at max level). init_event fills an event entry with one reward and an end date.
 * rewardClicked either asks the parent MissionDialog for the reward or, for an unfinished mission,
 * closes the dialog and goes to the matching town screen through structFunc.
 */
using UnityEngine;
using System;
using EVNEREN;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;

public class MissionListItemButton : MonoBehaviour {

		#region Anti-Hack Section;
		
		//initilize
		private string _reward1 = string.Empty;
		private int _rewardcount1 = 0;
		private string _reward2 = string.Empty;
		private int _rewardcount2 = 0;
		private string _maxreward = string.Empty;
		private int _maxrewardcount = 0;
		
		private int _count = 0;
		private int _maxcount = 0;
		
		private string _cleartype = string.Empty;
		
		//getter and setter
		private string reward1 {
			// Each of these properties stores the result of ServerData.xorOperateFunc on write and
			// passes the stored value through the same function on read. The backing fields
			// therefore hold only the transformed form. For strings, a null result stays null and
			// anything else goes through ToString.
			get { object result = ServerData.xorOperateFunc(_reward1); return result != null ? result.ToString() : null; }
			set { object result = ServerData.xorOperateFunc(value); _reward1 = result != null ? result.ToString() : null; }
		}
		private int rewardcount1 {
			// The (int) cast unboxes the returned object, so xorOperateFunc must return a boxed
			// int here, or the cast throws InvalidCastException.
			get { return (int)ServerData.xorOperateFunc(_rewardcount1);}
			set { _rewardcount1 = (int)ServerData.xorOperateFunc(value);}
		}
		
		private string reward2 {
			get { object result = ServerData.xorOperateFunc(_reward2); return result != null ? result.ToString() : null; }
			set { object result = ServerData.xorOperateFunc(value); _reward2 = result != null ? result.ToString() : null; }
		}
		private int rewardcount2 {
			get { return (int)ServerData.xorOperateFunc(_rewardcount2);}
			set { _rewardcount2 = (int)ServerData.xorOperateFunc(value);}
		}
		
		private string maxreward {
			get { object result = ServerData.xorOperateFunc(_maxreward); return result != null ? result.ToString() : null; }
			set { object result = ServerData.xorOperateFunc(value); _maxreward = result != null ? result.ToString() : null; }
		}
		private int maxrewardcount {
			get { return (int)ServerData.xorOperateFunc(_maxrewardcount);}
			set { _maxrewardcount = (int)ServerData.xorOperateFunc(value);}
		}
		
		private int count {
			get { return (int)ServerData.xorOperateFunc(_count);}
			set { _count = (int)ServerData.xorOperateFunc(value);}
		}
		private int maxcount {
			get { return (int)ServerData.xorOperateFunc(_maxcount);}
			set { _maxcount = (int)ServerData.xorOperateFunc(value);}
		}
		
		private string cleartype {
			get { object result = ServerData.xorOperateFunc(_cleartype); return result != null ? result.ToString() : null; }
			set { object result = ServerData.xorOperateFunc(value); _cleartype = result != null ? result.ToString() : null; }
		}
		
		//functional part
		private void setValues() {
			// Defaults are written through the properties, not the backing fields, so even the
			// empty and zero starting values are stored in the transformed form that the getters
			// read.
			reward1 = string.Empty;
			rewardcount1 = 0;
			
			reward2 = string.Empty;
			rewardcount2 = 0;
			
			maxreward = string.Empty;
			maxrewardcount = 0;
			
			count = 0;
			maxcount = 0;
			
			cleartype = string.Empty;
		}
		
		#endregion;

		private MissionDialog missionParent;
		private UISprite rewardSprite1;
		private UISprite rewardSprite2;
		private UILabel titleLabel;
		private UILabel scriptLabel;
		private GameObject item1;
		private GameObject item2;
		private GameObject completeCheck;
		private UISprite gageSprite;
		private UILabel gageLabel;
		private UISprite buttonSprite;
		private UILabel buttonLabel;
		private UILabel rewardCountLabel1;
		private UILabel rewardCountLabel2;
		
		private GameObject clearObj;
		
		private GameObject dateLabelObj;
		private UILabel dateLabel;
		
		/// <summary>
		/// Set only by init, and sent to requestReward.
		/// </summary>
		int missionid;
		
		/// <summary>
		/// Becomes true only in init_event. It chooses the event branch in rewardClicked and
		/// rewardClicked1.
		/// </summary>
		bool isEvent;
		int eventid;
		
		/// <summary>
		/// Nonzero shows the complete check and clear sprite. 0 lets the row be claimed once count
		/// reaches maxcount. It is read from "reward" in init and "getreward" in init_event.
		/// </summary>
		int reward;
		
		/// <summary>
		/// Read only when cleartype is stage_clear_target, and passed to adventure in structFunc.
		/// </summary>
		private int clearcondition;
		
		private float remainTime;
		
		/// <summary>
		/// Kept from init_event so rewardClicked1 can pass the event entry to ItemDescItem.
		/// </summary>
		private JToken myToken;

		private void Awake () {
                // Must run before any init so the masked fields start in transformed form.
                setValues();

				// Each lookup depends on the prefab hierarchy. A missing child makes the chained
				// .gameObject or GetComponent access throw NullReferenceException.
				item1 = transform.FindChild("item1").gameObject;
				item2 = transform.FindChild("item2").gameObject;
				
				Transform itemIcon = transform.FindChild("ItemIcon");
				completeCheck = itemIcon.FindChild("CompleteCheck").gameObject;
				
				rewardSprite1 = item1.transform.FindChild("Reward1").GetComponent<UISprite>();
				rewardSprite2 = item2.transform.FindChild("Reward2").GetComponent<UISprite>();
				
				Transform label = transform.FindChild("Label");
				titleLabel = label.FindChild("Missiontitle").GetComponent<UILabel>();
				scriptLabel = label.FindChild("Missiontext").GetComponent<UILabel>();
				
				rewardCountLabel1 = item1.transform.FindChild("rewardCountLabel1").GetComponent<UILabel>();
				rewardCountLabel2 = item2.transform.FindChild("rewardCountLabel2").GetComponent<UILabel>();
				
				Transform gage = transform.FindChild("Gage");
				gageSprite = gage.FindChild("Sprite").GetComponent<UISprite>();
				gageLabel = gage.FindChild("Label").GetComponent<UILabel>();
				
				buttonSprite = transform.FindChild("RewardButton").FindChild("Sprite").GetComponent<UISprite>();
				buttonLabel = transform.FindChild("RewardButton").FindChild("Label").GetComponent<UILabel>();
				clearObj = transform.FindChild("RewardButton").FindChild("ClearSprite").gameObject;
				
				dateLabelObj = transform.FindChild("Label/DateLabel").gameObject;
				dateLabel = transform.FindChild("Label/DateLabel").GetComponent<UILabel>();
				
        }
		
		[SkipRename]
		private void rewardClicked1() {
			string sendReward = string.Empty;
			// For an EXP reward when the player level is at or above PLAYERMAXLEVEL, the
			// description shows maxreward, matching the icon init picks in that case.
			if(reward1.CompareTo("EXP") == 0 && ServerData.level >= ServerData.PLAYERMAXLEVEL) sendReward = maxreward;
			else sendReward = reward1;
			
			// The description popup is added under the object named DialogPanel, at z -30.
			GameObject descItem = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
			descItem.transform.localPosition = new Vector3(0f, 0f, -30f);
			
			// Event rows pass an extra Lang key and the stored event token. Regular rows pass
			// nulls.
			if(!isEvent)
				descItem.GetComponent<ItemDescItem>().init(sendReward, 0, false, null, null);
			else
				descItem.GetComponent<ItemDescItem>().init(sendReward, 0, false, "CL03056", myToken);
		}
		
		/// <summary>
		/// Shows reward2 as stored, with no max-level substitution.
		/// </summary>
		[SkipRename]
		private void rewardClicked2() {
			string sendReward = reward2;
			GameObject descItem = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
			descItem.transform.localPosition = new Vector3(0f, 0f, -30f);
			descItem.GetComponent<ItemDescItem>().init(sendReward, 0, false, null, null);
		}
		
		/// <summary>
		/// Fills the row from an event entry. condition_item chooses the title. "NULL" uses
		/// eventname alone. A value starting with C or L is looked up in
		/// unitidGrade2UnitBaseStatModelHash with "6" appended (for example "C012" becomes key
		/// "C0126"), and that unit's name is used. Anything else formats in the localized itemname.
		/// </summary>
		public void init_event(MissionDialog missionParent, JToken token) {
			isEvent = true;
			this.missionParent = missionParent;
			// Only event rows show the end date. init hides this label.
			dateLabelObj.SetActive(true);
			
			CCLog.Log("token is : " + token.ToString());
			myToken = token;
			
			if(token.Value<string>("condition_item").Equals("NULL")) {
				titleLabel.text = Lang.getString(token.Value<string>("eventname"), false);
			}
			else if(token.Value<string>("condition_item").StartsWith("C") || token.Value<string>("condition_item").StartsWith("L")) {
				string itemid = token.Value<string>("condition_item") + "6";
				UnitBaseStatModel model = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[itemid]);
				string unitname = model.unitName;
				
				titleLabel.text = LangFormatString.formatString(Lang.getString(token.Value<string>("eventname"), false), new string[]{unitname});
			}
			else {
				string itemname = Lang.getString(token.Value<string>("itemname"), false);
				titleLabel.text = LangFormatString.formatString(Lang.getString(token.Value<string>("eventname"), false), new string[]{itemname});
			}
			
			string questname = token.Value<string>("questname");
			eventid = token.Value<int>("eventid");
			
			CCLog.Log("year is : " + token.Value<int>("endyear") + ", month is : " + token.Value<int>("endmonth") + ", day is : " + token.Value<int>("endday"));
				
			int year = token.Value<int>("endyear");
			// endmonth has one added before display. For example, 2 is shown as 3.
			int month = token.Value<int>("endmonth") + 1;
			int day = token.Value<int>("endday");
				
			dateLabel.text = LangFormatString.formatString(Lang.getString("CL03061", false), new string[]{
					year.ToString(),
					month.ToString(),
					day.ToString()
			});
				
			
			// Everything below, including count, gauge and button, is set only when the entry has
			// a reward key. Without it the row keeps its prefab state.
			if(token.Value<string>("reward") != null) {
					reward1 = token.Value<string>("reward");
					rewardcount1 = token.Value<int>("rewardcount");
					if(!string.IsNullOrEmpty(reward1) && reward1.CompareTo("NULL") != 0) {
						item1.SetActive(true);
						rewardSprite1.atlas = ServerData.changeStringToAtlas(reward1);
						rewardSprite1.spriteName = reward1;
						rewardCountLabel1.text = "x" + rewardcount1;
					}
					else {
						item1.SetActive(false);
					}
					// Event rows never show a second reward.
					item2.SetActive(false);
					
					count = token.Value<int>("progress");
					maxcount = token.Value<int>("condition_count");
					
					reward = token.Value<int>("getreward");
					
					if(token.Value<string>("condition_item").Equals("NULL")) {
						scriptLabel.text = LangFormatString.formatString(Lang.getString(questname, false), new string[]{maxcount.ToString()});
					}
					else if(token.Value<string>("condition_item").StartsWith("C") || token.Value<string>("condition_item").StartsWith("L")) {
						string itemid = token.Value<string>("condition_item") + "6";
						UnitBaseStatModel model = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[itemid]);
						string unitname = model.unitName;
						
						// Unit-based quests format two arguments, unit name then target count. The
						// "NULL" case formats only the count.
						scriptLabel.text = LangFormatString.formatString(Lang.getString(questname, false), new string[]{unitname, maxcount.ToString()});
					}
					else {
						string itemname = Lang.getString(token.Value<string>("itemname"), false);
						scriptLabel.text = LangFormatString.formatString(Lang.getString(questname, false), new string[]{itemname, maxcount.ToString()});
					}
					
					// For example, count 3 and maxcount 5 gives fill 0.6, "(3/5)" and a gray
					// button, and count 5 makes the button orange. With count and maxcount both 0,
					// 0/0f gives a NaN fill.
					if(count <= maxcount) {
						gageSprite.fillAmount = count/(float)maxcount;
						gageLabel.text = "(" + count + "/" + maxcount + ")";
						if(reward == 0) {
							if(count == maxcount) {
								buttonSprite.spriteName = "OrangeButton_135x60";
								buttonLabel.text = Lang.getString("CL00648", false);
							}
							else {
								buttonSprite.spriteName = "GrayButton_135x60";
								buttonLabel.text = Lang.getString("CL00648", false);
							}
							completeCheck.SetActive(false);
						}
						else {
							buttonSprite.spriteName = "OrangeButton_135x60";
							buttonLabel.text = Lang.getString("CL00857", false);
							completeCheck.SetActive(true);
							clearObj.SetActive(true);
						}	
					}
					else {
						gageSprite.fillAmount = 1.0f;
						gageLabel.text = "(" + maxcount + "/" + maxcount + ")";
						
						if(reward == 0) {
							buttonSprite.spriteName = "OrangeButton_135x60";
							buttonLabel.text = Lang.getString("CL00648", false);
							completeCheck.SetActive(false);
						}
						else {
							buttonSprite.spriteName = "GrayButton_135x60";
							buttonLabel.text = Lang.getString("CL00857", false);
							completeCheck.SetActive(true);
							clearObj.SetActive(true);
						}
					}
			}
		}
		
        /// <summary>
        /// Fills the row from a regular mission entry. Reward keys are read only when present, so
        /// absent ones keep the setValues defaults of an empty string and 0. Those defaults hide
        /// item1 or item2 below.
        /// </summary>
        public void init(MissionDialog missionParent, JToken token) {
                this.missionParent = missionParent;
			
				titleLabel.text = Lang.getString(token.Value<string>("title"), false);
				string script = token.Value<string>("script");

				missionid = token.Value<int>("missionid");
				
				cleartype = token.Value<string>("cleartype");
			
				dateLabelObj.SetActive(false);
				
				// clearcondition is only meaningful for stage_clear_target. Other types leave the
				// earlier value.
				if(cleartype.CompareTo("stage_clear_target") == 0) clearcondition = token.Value<int>("clearcondition");
				
				if(token.Value<string>("reward1") != null) {
						reward1 = token.Value<string>("reward1");
						rewardcount1 = token.Value<int>("rewardcount1");
				}
				
				if(token.Value<string>("maxreward") != null) {
						maxreward = token.Value<string>("maxreward");
						maxrewardcount = token.Value<int>("maxrewardcount");
				}
				
				if(token.Value<string>("reward2") != null) {
						reward2 = token.Value<string>("reward2");
						rewardcount2 = token.Value<int>("rewardcount2");
				}
				
				if(!string.IsNullOrEmpty(reward1) && reward1.CompareTo("NULL") != 0) {
						item1.SetActive(true);
						// At or above PLAYERMAXLEVEL, an EXP reward is shown as maxreward with
						// maxrewardcount instead.
						if(reward1.CompareTo("EXP") == 0 && ServerData.level >= ServerData.PLAYERMAXLEVEL) {
								rewardSprite1.atlas = ServerData.changeStringToAtlas(maxreward);
								rewardSprite1.spriteName = maxreward;
								rewardCountLabel1.text = "x" + maxrewardcount;
						}
						else {
								rewardSprite1.atlas = ServerData.changeStringToAtlas(reward1);
								rewardSprite1.spriteName = reward1;
								rewardCountLabel1.text = "x" + rewardcount1;
						}
				}
				else {
						item1.SetActive(false);
				}
				
				if(!string.IsNullOrEmpty(reward2) && reward2.CompareTo("NULL") != 0) {
						item2.SetActive(true);
						// item1 is moved to x -110 in both branches, so its position does not
						// depend on whether a second reward exists.
						item1.transform.localPosition = new Vector3(-110f, 0f, 0f);
						rewardSprite2.atlas = ServerData.changeStringToAtlas(reward2);
						rewardSprite2.spriteName = reward2;
						rewardCountLabel2.text = "x" + rewardcount2;
				}
				else {
						item1.transform.localPosition = new Vector3(-110f, 0f, 0f);
						item2.SetActive(false);
				}
				

				count = token.Value<int>("progress");
				maxcount = token.Value<int>("clearcount");
				
				reward = token.Value<int>("reward");
				
				// Regular missions format the script with the target count only.
				scriptLabel.text = LangFormatString.formatString(Lang.getString(script, false), new string[]{maxcount.ToString()});
				
				if(count <= maxcount) {
						gageSprite.fillAmount = count/(float)maxcount;
						gageLabel.text = "(" + count + "/" + maxcount + ")";
						
						if(reward == 0) {
								if(count == maxcount) {
										buttonSprite.spriteName = "OrangeButton_135x60";
										buttonLabel.text = Lang.getString("CL00648", false);
								}
								else {
										buttonSprite.spriteName = "GrayButton_135x60";
										// Attendance-style types (total_attandence,
										// todaymission_clear) get a different gray-button label
										// than other unfinished missions.
										if(cleartype.CompareTo("total_attandence") == 0 || cleartype.CompareTo("todaymission_clear") == 0)
												buttonLabel.text = Lang.getString("CL00859", false);
										else
												buttonLabel.text = Lang.getString("CL00858", false);
								}
								completeCheck.SetActive(false);
						}
						else {
								buttonSprite.spriteName = "OrangeButton_135x60";
								buttonLabel.text = Lang.getString("CL00857", false);
								completeCheck.SetActive(true);
								clearObj.SetActive(true);
						}		
				}
				else {
						gageSprite.fillAmount = 1.0f;
						
						
						// Achievement rows show the real count above the target, for example
						// "(12/10)". Other rows show it capped as "(10/10)".
						string missiontype = token.Value<string>("missiontype");
						//업적에 해당하는 내용이면 count / maxcount로 적용되도록
						if(missiontype != null && missiontype.CompareTo("achievement") == 0) {
								gageLabel.text = "(" + count + "/" + maxcount + ")";
						}
						else {
								gageLabel.text = "(" + maxcount + "/" + maxcount + ")";
						}
						
						if(reward == 0) {
								buttonSprite.spriteName = "OrangeButton_135x60";
								buttonLabel.text = Lang.getString("CL00648", false);
								completeCheck.SetActive(false);
						}
						else {
								buttonSprite.spriteName = "GrayButton_135x60";
								buttonLabel.text = Lang.getString("CL00857", false);
								completeCheck.SetActive(true);
								clearObj.SetActive(true);
						}
				}
        }
		
		/// <summary>
		/// Sends the player toward the screen where the mission can progress. It deletes the dialog
		/// panel, advances the mission tutorial when that tutorial is running, then picks a town
		/// info action by cleartype. Cleartypes not listed only close the dialog. It always ends by
		/// setting ServerData.MISSIONLOAD.
		/// </summary>
		private void structFunc() {
				//dialog is destroyed.
				ServerData.deleteItem(ServerData.dialogPanel);
				
				
				if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.MISSION) {
						// The tutorial step is advanced using this row's GameObject name.
						ServerData.nextTutorial(gameObject.name);
				}
				
				switch(cleartype) {
						case "stage_clear":
						case "total_get_gold":
						case  "total_stage_kill":
						case "total_stage_star":
						case "fam_levelup":
								ServerData.townmanager.info.adventure();
								break;
						case "stage_clear_target":
								ServerData.townmanager.info.adventure(clearcondition, false);
								break;
						case "challenge_clear":
						case "total_challenge_clear":
						case "total_get_adv":
								ServerData.townmanager.info.challengeClicked();
								break;
						case "pvp_try":
						case "total_get_honor":
						case "total_pvp_try":
						case "total_pvp_win":
								ServerData.townmanager.info.pvpClicked();
								break;
						case "raid_join":
						case "total_raid_clear":
								ServerData.townmanager.info.p_raidClicked();
								break;
						case "unit_levelup":
						case "unit_rankup":
						case "unit_trade":
						case "unit_upgrade":
								ServerData.townmanager.info.heroClicked();
								break;
						case "acc_upgrade":
								ServerData.townmanager.info.equip();
								break;
						case "energy_buy":
								ServerData.townmanager.info.staminaClicked();
								break;
						case "ruins_try":
								NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Ruins/ruinsDialogPrefab") as GameObject);
								break;
						case "blackmarket_adv_buy":
						case "blackmarket_gold_buy":
						case "blackmarket_honor_buy":
						case "blackmarket_refresh":
								ServerData.townmanager.info.blackMarketClicked();
								break;
						case "gold_buy":
							ServerData.townmanager.info.goldClicked(null);
								break;
						case "todaystage_clear":
								// The daily stage dialog opens only once stageNum reaches
								// DAILYLOCK. Otherwise a toast is shown instead.
								if(ServerData.stageNum >= ServerData.DAILYLOCK)
										NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/DailyStage/dailyStageDialogPrefab") as GameObject);
								else ServerData.showToast(Lang.getString("CL00453", false), false);
								break;
						case "colosseum_join" :
							// Below this stage number the relay PvP screen is not opened, so the
							// click only closes the dialog.
							if(ServerData.stageNum >= 512)
								ServerData.townmanager.info.relayPvpClicked();
							break;
				}
		
				ServerData.MISSIONLOAD = true;

		}
		
		/// <summary>
		/// For regular missions, a finished and unclaimed row requests its reward. An unfinished
		/// row navigates through structFunc only when the parent's isReward flag is true and the
		/// type is not one of the attendance types. Claimed rows do nothing.
		/// </summary>
		[SkipRename]
        private void rewardClicked() {
			
			if(!isEvent) {
				if(reward == 0) {
					if(count >= maxcount) {
						missionParent.requestReward(missionid);
					}
					//출석체크, 접속체크 이벤트일 때는 방 바로 이동X
					else if(cleartype.CompareTo("total_attandence") != 0 && cleartype.CompareTo("todaymission_clear") != 0) {
						if(missionParent.isReward == true) {
							structFunc();
						}
					}
				}
			}
			else {
				// Event rows never navigate. They only request the reward when it is unclaimed and
				// count has reached maxcount.
				if(reward == 0 && count >= maxcount)
					missionParent.requestEventReward(eventid);
			}
        }
}
