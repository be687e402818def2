/*
 * Fills in a small unit card from server data and, when the card is pressed and released without
 * dragging, opens a detail popup for that unit. Awake caches the child widgets of two layouts, a
 * normal one and a boss/champion one. One of the two init overloads builds a UnitCommonModel,
 * looks up the base stats for the unit's id and grade, and fills whichever layout the enemy role
 * selects. OnPressOption, OnDrag and OnReleaseOption share the isDrag flag, so a release only
 * opens the popup if no drag event came after the press.
 */
using System;
using UnityEngine;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Skip]
public class UnitSmallItem : MonoBehaviour
{
	private GameObject parent = null;
	
	private UnitBaseStatModel stat = null;
	
	/// <summary>
	/// Raw unit JSON from the JToken init. OnReleaseOption uses it when it is set and falls back to
	/// the stat model when it is null, as after the string init.
	/// </summary>
	private JToken result = null;

	/// <summary>
	/// The normal layout root; bossTran is the boss/champion layout root. init shows exactly one of
	/// them.
	/// </summary>
	private Transform unitTran = null;

	private Transform bossTran = null;

	private UISprite unitSprite = null;

	private UISprite starSprite = null;

	private UISprite outlineSprite = null;

	private UISprite typeSprite = null;

	private UISprite skillTypeSprite = null;

	private UILabel levelLabel = null;

	private UISprite unitCardBgSprite = null;

	private UISprite bossUnitSprite = null;

	private UISprite bossStarSprite = null;

	private UISprite bossOutlineSprite = null;

	private UISprite bossTypeSprite = null;

	private UISprite bossSkillTypeSprite = null;

	private UILabel bossLevelLabel = null;

	private UISprite bossCardBgSprite = null;
	private string unitId = null;
	
	private int level = 0;

	public UnitCommonModel common { get; set; }

	private GameObject descObj = null;

	/// <summary>
	/// Local position captured on press and compared in OnDrag.
	/// </summary>
	private Vector3 currentPosition;

	private bool isDrag = false;

	/// <summary>
	/// Parent for the detail popup. If nothing is supplied through initAddPanel, the first release
	/// looks up "DialogPanel" and keeps the result.
	/// </summary>
	private GameObject addpanel = null;

	public int position { get; set; }
	
	/// <summary>
	/// Normal attack range taken from the AttackModelManager built during init.
	/// </summary>
	public float range { get; set; }
	
	private GameObject boss = null;
	private GameObject champion = null;
	private bool isChampion = false;
	private bool isBoss = false;
	private GameObject specialAddSpriteObj = null;
	private GameObject specialAddSpriteBossObj = null;

	/// <summary>
	/// Costume found in the normal-layout branch of the JToken init and handed to the popup on
	/// release. The boss branch uses a local variable instead, so this field is not set for bosses.
	/// </summary>
	private playerCostume costume = null;
	private bool isShowInfo = false;
	private bool isPvP=false;

	/// <summary>
	/// Child lookups run here so both init overloads can use the cached widgets. This assumes the
	/// "unitSmallItem" child exists.
	/// </summary>
	private void Awake()
	{
		unitTran = transform.FindChild("unitSmallItem");
		bossTran = transform.FindChild("bossUnitSmallItem");
		
		unitSprite = unitTran.FindChild("UnitSprite").GetComponent<UISprite>();
		
		outlineSprite = unitTran.FindChild("OutLine").GetComponent<UISprite>();
		
		typeSprite = unitTran.FindChild("typeSprite").GetComponent<UISprite>();
		
		skillTypeSprite = unitTran.FindChild("skillTypeSprite").GetComponent<UISprite>();
		
		starSprite = unitTran.FindChild("StarSprite").GetComponent<UISprite>();
		
		levelLabel = unitTran.FindChild("LevelLabel").GetComponent<UILabel>();
		
		unitCardBgSprite = unitTran.FindChild("UnitcardBG").GetComponent<UISprite>();
		
		// Instances named "stageUnitSmall(Clone)" skip the DisciplesBG lookup. The later toggles
		// check the same name, so those two fields are only used where they were found.
		if(!gameObject.name.Equals("stageUnitSmall(Clone)"))
		{
			specialAddSpriteObj =  transform.FindChild("unitSmallItem/DisciplesBG").gameObject;
			specialAddSpriteBossObj =  transform.FindChild("bossUnitSmallItem/DisciplesBG").gameObject;
		}
		// Boss widgets and the BossPanel/ChampionPanel objects are cached only when the boss
		// layout child exists.
		if(bossTran != null)
		{
			bossUnitSprite = bossTran.FindChild("UnitSprite").GetComponent<UISprite>();
		
			bossOutlineSprite = bossTran.FindChild("OutLine").GetComponent<UISprite>();
			
			bossTypeSprite = bossTran.FindChild("typeSprite").GetComponent<UISprite>();
			
			bossSkillTypeSprite = bossTran.FindChild("skillTypeSprite").GetComponent<UISprite>();
			
			bossStarSprite = bossTran.FindChild("StarSprite").GetComponent<UISprite>();
			
			bossLevelLabel = bossTran.FindChild("LevelLabel").GetComponent<UILabel>();
			
			bossCardBgSprite = bossTran.FindChild("UnitcardBG").GetComponent<UISprite>();
			
			boss = transform.FindChild("bossUnitSmallItem/BossPanel").gameObject;
			
			champion = transform.FindChild("bossUnitSmallItem/ChampionPanel").gameObject;
		}

	}
	
	/// <summary>
	/// The JToken init path. It parses the unit, computes stats and range, then applies view
	/// overrides and fills the chosen layout. When the unit id is empty or result is null, it hides
	/// the whole card instead.
	/// </summary>
	public void init(JToken result, bool isPvP = false, bool isEnemy = false, bool isShowInfo = true)
	{
		this.isPvP = isPvP;
		this.result = result;
			
		this.isShowInfo = isShowInfo;
		
		JToken unitData = result;
		
		this.common = new UnitCommonModel();
		
		common.setUnitInfo(unitData, false, 0);
		
		// The role string picks the panel. "champion" shows the champion panel and "boss" shows
		// the boss panel. Any other role, or null, leaves both flags as they were and uses the
		// normal layout.
		if(common.enemyRole != null && common.enemyRole.CompareTo("champion") == 0)
		{
			isChampion = true;
			
			champion.SetActive(true);
			
			boss.SetActive(false);
		}
		else if(common.enemyRole != null && common.enemyRole.CompareTo("boss") == 0)
		{
			isBoss = true;
			
			champion.SetActive(false);
			
			boss.SetActive(true);
		}
		
		if(isChampion || isBoss)
		{
			bossTran.gameObject.SetActive(true);
			
			unitTran.gameObject.SetActive(false);
		}
		else
		{
			bossTran.gameObject.SetActive(false);
			
			unitTran.gameObject.SetActive(true);
		}
		
		// The stats key is the unit id with the grade appended, for example id "u01" at grade 3
		// gives "u013". That same key also builds the attack model that supplies range.
		if(common.unitId != null && common.unitId.Length > 0)
		{
			string unitGrade = common.unitId + common.grade;
			
			this.stat = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitGrade] as UnitBaseStatModel;
			
			AttackModelManager attackModelManager = new AttackModelManager(unitGrade, null);
			
			common.calculateUnitStat(stat, attackModelManager, false);
			
			range = attackModelManager.normalAttackModel.attackRange;
		}
		
		if(result != null && common.unitId != null && common.unitId.Length > 0)
		{
			// A viewgrade or viewlevel of 0 leaves the parsed grade or level in place. Any other
			// value replaces it for display only, after the stats were already calculated.
			if(result.Value<int>("viewgrade") != 0)
			{
				common.grade = result.Value<int>("viewgrade");
			
			}
			if(result.Value<int>("viewlevel") != 0)
			{
				common.level = result.Value<int>("viewlevel");
			}
			gameObject.SetActive(true);
			this.unitId = common.unitId;
			this.level = common.level;

			if(isChampion || isBoss)
			{
				// Counts the open accessory slots. For example, slots 1 and 3 open gives
				// "LimitBG2". With no open slots the background sprite keeps its current name.
				int count = 0;
				if(common.isAccOpen1)
				{
					count++;	
				}
				if(common.isAccOpen2)
				{
					count++;	
				}
				if(common.isAccOpen3)
				{
					count++;	
				}
				
				if(count > 0)
				{
					bossCardBgSprite.spriteName = "LimitBG"+count;
				}
				if(!gameObject.name.Equals("stageUnitSmall(Clone)"))
				{
					// Both DisciplesBG objects are shown whenever the base stats carry a non-empty
					// apo_buf1, whichever layout is active.
					if(!string.IsNullOrEmpty(stat.apo_buf1))
					{
						specialAddSpriteObj.gameObject.SetActive(true);
						specialAddSpriteBossObj.gameObject.SetActive(true);
					}
					else
					{
						specialAddSpriteObj.gameObject.SetActive(false);
						specialAddSpriteBossObj.gameObject.SetActive(false);
					}
				}
			
				// The outline sprite caps the grade at the stat model's maxGrade, so grade 7 with
				// a maxGrade of 6 shows "unitcard6".
				if(common.grade  > stat.maxGrade)
				{
					bossOutlineSprite.spriteName = "unitcard"+stat.maxGrade;
				}
				else
				{
					bossOutlineSprite.spriteName = "unitcard"+common.grade;
				}
				
				string imageName = null;
				
				// The costume is looked up only for units with a positive serverId, from the enemy
				// table when isEnemy is set. Without one, the card shows the stat model's prefab
				// sprite.
				playerCostume unitCostume = null;
								
				if(common.serverId > 0)
				{
					if(!isEnemy)
					{
						unitCostume = ServerData.getUseCostume(common.serverId);
					}
					else
					{
						unitCostume = ServerData.getUseEnemyCostume(common.serverId);
					}
				}

				if(unitCostume != null)
				{
					imageName = unitCostume.modelData.costume_id;
				}
				else
				{
					imageName = stat.prefabs;
				}
				
				bossTypeSprite.spriteName = common.type;
				
				bossUnitSprite.atlas = ServerData.changeStringToAtlas(unitId);
				
				bossUnitSprite.spriteName = imageName;
				
				int maxGrade2 = common.maxGrade;
				
				// The star grade prefers viewgrade, falls back to the unit's grade, and is then
				// capped at maxGrade. For example, maxGrade 5 with viewgrade 0 and grade 6 gives
				// "5Star5". A non-zero transcendance overrides all of this, so transcendance 2
				// shows "7Star2".
				int currentGrade2 = result.Value<int>("viewgrade");
				
				if(currentGrade2 == 0)
				{
					currentGrade2 = common.grade;
				}
				
				if(maxGrade2 < currentGrade2)
				{
					currentGrade2 = maxGrade2;
				}
				
				bossStarSprite.spriteName = common.transcendance == 0 ? maxGrade2 + "Star" + currentGrade2 : "7Star" + common.transcendance;
				
				// Only one skill icon is shown, checked in this order: toggle, then aim, then
				// charge. If none apply, the icon object is hidden rather than renamed.
				if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
				{
					bossSkillTypeSprite.spriteName = "toggle";
				}
				else if(common.isAimControlUnit)
				{
					bossSkillTypeSprite.spriteName = "aim";
					
				}
				else if(common.isChargingUnit)
				{
					bossSkillTypeSprite.spriteName = "charge";
				}
				else
				{
					bossSkillTypeSprite.gameObject.SetActive(false);
				}
								
				bossLevelLabel.text = "Lv."+level;
			}
			else 
			{
				int count = 0;
				if(common.isAccOpen1)
				{
					count++;	
				}
				if(common.isAccOpen2)
				{
					count++;	
				}
				if(common.isAccOpen3)
				{
					count++;	
				}
				
				if(count > 0)
				{
					unitCardBgSprite.spriteName = "LimitBG"+count;
				}
				if(!gameObject.name.Equals("stageUnitSmall(Clone)"))
				{
					if(!string.IsNullOrEmpty(stat.apo_buf1))
					{
						specialAddSpriteObj.gameObject.SetActive(true);
						specialAddSpriteBossObj.gameObject.SetActive(true);
					}
					else
					{
						specialAddSpriteObj.gameObject.SetActive(false);
						specialAddSpriteBossObj.gameObject.SetActive(false);
					}
				}
			
				if(common.grade  > stat.maxGrade)
				{
					outlineSprite.spriteName = "unitcard"+stat.maxGrade;
				}
				else
				{
					outlineSprite.spriteName = "unitcard"+common.grade;
				}
				
				typeSprite.spriteName = common.type;
				
				// The prefab name is the default image. A costume found below replaces it with its
				// costume_id.
				string imageName = stat.prefabs;
				
				if(common.serverId > 0)
				{
					if(!isEnemy)
					{
						costume = ServerData.getUseCostume(common.serverId);
					}
					else
					{
						costume = ServerData.getUseEnemyCostume(common.serverId);
					}
				}
				
				if(costume != null)
				{
					imageName = costume.costume_id;
				}
				
				unitSprite.atlas = ServerData.changeStringToAtlas(unitId);
				
				unitSprite.spriteName = imageName;
				
				int maxGrade2 = common.maxGrade;
				
				int currentGrade2 = result.Value<int>("viewgrade");
				
				if(currentGrade2 == 0)
				{
					currentGrade2 = common.grade;
				}
				
				if(maxGrade2 < currentGrade2)
				{
					currentGrade2 = maxGrade2;
				}
				
				starSprite.spriteName = common.transcendance == 0 ? maxGrade2 + "Star" + currentGrade2 : "7Star" + common.transcendance;
				
				
				if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
				{
					skillTypeSprite.spriteName = "toggle";
				}
				else if(common.isAimControlUnit)
				{
					skillTypeSprite.spriteName = "aim";
					
				}
				else if(common.isChargingUnit)
				{
					skillTypeSprite.spriteName = "charge";
				}
				else
				{
					skillTypeSprite.gameObject.SetActive(false);
				}
								
				levelLabel.text = "Lv."+level;
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The string init path builds an enemy from a combined id whose last character is split off.
	/// For example, "abc3" passes "abc" and "3", plus a third argument of 1. It applies no view
	/// overrides and looks up no costumes.
	/// </summary>
	public void init(string unitid)
	{		
		this.common = new UnitCommonModel();
		
		common.setEnemyInfo(unitid.Substring(0, unitid.Length-1), unitid.Substring(unitid.Length-1, 1), 1);
		
		if(common.unitId != null && common.unitId.Length > 0)
		{
			
			if(common.enemyRole != null && common.enemyRole.CompareTo("champion") == 0)
			{
				isChampion = true;
				
				champion.SetActive(true);
				
				boss.SetActive(false);
			}
			else if(common.enemyRole != null && common.enemyRole.CompareTo("boss") == 0)
			{
				isBoss = true;
				
				champion.SetActive(false);
				
				boss.SetActive(true);
			}
			
			if(isChampion || isBoss)
			{
				// Unlike the JToken path, this path checks bossTran for null before toggling the
				// layouts.
				if(bossTran != null)
				{
					bossTran.gameObject.SetActive(true);
				}
				
				unitTran.gameObject.SetActive(false);
			}
			else
			{
				if(bossTran != null)
				{
					bossTran.gameObject.SetActive(false);
				}
				
				unitTran.gameObject.SetActive(true);
			}
			string unitGrade = common.unitId + common.grade;
			
			this.stat = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitGrade] as UnitBaseStatModel;
			
			AttackModelManager attackModelManager = new AttackModelManager(unitGrade, null);
			
			common.calculateUnitStat(stat, attackModelManager, false);
			
			range = attackModelManager.normalAttackModel.attackRange;
		
			gameObject.SetActive(true);
			this.unitId = common.unitId;
			this.level = common.level;

			if(isChampion || isBoss)
			{
				bossTypeSprite.spriteName = common.type;
				
				bossUnitSprite.atlas = ServerData.changeStringToAtlas(unitId);
				
				bossUnitSprite.spriteName = stat.prefabs;
				
				int maxGrade2 = common.maxGrade;
				
				// There is no viewgrade here, so the star grade always comes from common.grade,
				// capped at maxGrade.
				int currentGrade2 = 0;
				
				if(currentGrade2 == 0)
				{
					currentGrade2 = common.grade;
				}
				
				if(maxGrade2 < currentGrade2)
				{
					currentGrade2 = maxGrade2;
				}
				
				bossStarSprite.spriteName = common.transcendance == 0 ? maxGrade2 + "Star" + currentGrade2 : "7Star" + common.transcendance;
				if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
				{
					bossSkillTypeSprite.spriteName = "toggle";
				}
				else if(common.isAimControlUnit)
				{
					bossSkillTypeSprite.spriteName = "aim";
					
				}
				else if(common.isChargingUnit)
				{
					bossSkillTypeSprite.spriteName = "charge";
				}
				else
				{
					bossSkillTypeSprite.gameObject.SetActive(false);
				}
				

				bossLevelLabel.text = "Lv."+level;
			}
			else 
			{
				typeSprite.spriteName = common.type;
				
				unitSprite.atlas = ServerData.changeStringToAtlas(unitId);
				
				unitSprite.spriteName = stat.prefabs;
				
				int maxGrade2 = common.maxGrade;
				
				int currentGrade2 = 0;
				
				if(currentGrade2 == 0)
				{
					currentGrade2 = common.grade;
				}
				
				if(maxGrade2 < currentGrade2)
				{
					currentGrade2 = maxGrade2;
				}
				
				starSprite.spriteName = common.transcendance == 0 ? maxGrade2 + "Star" + currentGrade2 : "7Star" + common.transcendance;

				if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
				{
					skillTypeSprite.spriteName = "toggle";
				}
				else if(common.isAimControlUnit)
				{
					skillTypeSprite.spriteName = "aim";
					
				}
				else if(common.isChargingUnit)
				{
					skillTypeSprite.spriteName = "charge";
				}
				else
				{
					skillTypeSprite.gameObject.SetActive(false);
				}
								
				levelLabel.text = "Lv."+level;
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	

	/// <summary>
	/// Lets the owner choose where the detail popup is attached, before the first release.
	/// </summary>
	public void initAddPanel(GameObject addpanel)
	{
		this.addpanel = addpanel;
	}
	
	/// <summary>
	/// Starts a new press by clearing isDrag and recording the position.
	/// </summary>
	public void OnPressOption()
	{
		currentPosition = transform.localPosition;
		
		isDrag  = false;
	}
	
	/// <summary>
	/// A popup opens only when info is enabled, no popup is currently referenced and the press did
	/// not drag. Once the popup object is destroyed, Unity's null comparison treats descObj as null
	/// again, so another release can open a new one.
	/// </summary>
	public void OnReleaseOption()
	{
		if(isShowInfo && descObj == null && !isDrag)
		{
			if(addpanel == null)
			{
				addpanel = GameObject.Find("DialogPanel");
			}
			
			descObj = NGUITools.AddChild(addpanel, ResourceFactory.Load("prefabs/Guild/unitDescItem") as GameObject);
			// With JSON data, the popup is built from that data and the costume. Otherwise it is
			// built from the base stat model, the unit id and the grade as a string.
			if(result != null)
			{
				if(isPvP)
				{
					descObj.GetComponent<UnitDescItem>().PvPInit(result, costume);
				}
				else
				{
					CCLog.Log("get data "+addpanel.name);
					if(addpanel.name.Contains("ChallengeDialog"))
					{
						// Inside a ChallengeDialog, a selectfloor above 90 passes true as the
						// third init argument. At 90 or below, and outside ChallengeDialog, it
						// passes false.
						if(addpanel.GetComponent<ChallengeDialog>().selectfloor <= 90)
						{
							descObj.GetComponent<UnitDescItem>().init(result, costume, false);
						}
						else
						{
							descObj.GetComponent<UnitDescItem>().init(result, costume, true);
						}
					}
					else
					{
						descObj.GetComponent<UnitDescItem>().init(result, costume, false);
					}
				}
			}
			else
			{
				descObj.GetComponent<UnitDescItem>().initStatModel(stat, common.unitId, common.grade.ToString());
			}
			
			// Places the popup at the parent's origin with z set to -90.
			descObj.transform.localPosition= new Vector3(0, 0, -90);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		// For any non-NaN x, one of the first two comparisons always holds. So every drag event
		// during a press sets isDrag, and that blocks the popup on release.
		if(delta.x+10f >= currentPosition.x  || delta.x+10f <=currentPosition.x || delta.y+10f >= currentPosition.y || delta.y+10f <=currentPosition.y)
		{
			isDrag = true;
		}
	}

}
