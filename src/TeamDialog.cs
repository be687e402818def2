/*
 * Builds the unit cards shown in a team-setup dialog and sends taps on them back to the owning
 * TeamDialog. Each card's init reads one unit's JSON into a UnitCommonModel, looks up base stats
 * by unit id plus grade, then fills the labels and sprites. UnitItem serves PvP teams, including
 * relay PvP ordering and guild war ban, defence and death markers read from the parent.
 * UnitItemStage serves stage teams and mercenary cards. Both share one input scheme: press starts
 * a timer, a release before ServerData.LONG_PRESS_DELAY counts as a click, Update opens a preview
 * popup once the delay passes, and a drag resets the timer.
 */
using UnityEngine;
using System.Text;
using System;
using JsonFx.Json;
using System.Linq;
using EVNEREN;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using sh;
using Beebyte.Obfuscator;

/// <summary>
/// Card for one unit in a PvP team list. currentArrange records its slot (0 none, 1 main team, 2
/// reserve team), and selectedTeam mirrors it so that a card placed in one team ignores taps while
/// the dialog edits the other.
/// </summary>
public class UnitItem : MonoBehaviour
{
	private Transform mytrans;

	private GameObject frontObj;
	private GameObject backObj;
	private GameObject selectObj;
	private UISprite unitSprite;
	private UISprite starSprite;
	private UILabel levelLabel;
	private UILabel f_nameLabel;
	private UILabel upgradeLabel;
	private UILabel unitTitleLabel;
	private UILabel selectLabel;
	private UISprite newSprite;
	private UISprite typeSprite;
	private UISprite teduriSprite;
	private UISprite skillTypeSprite;
	private UISprite selectSprite;
	private UISprite unitCardBgSprite;
	private GameObject newanimObj;
	private GameObject trainingSprite;	// 육성중인 유닛
	private GameObject specialAddSpriteObj;   // 조건부효과 체크

	/// <summary>
	/// Team this card was placed in; clicked returns early for a placed card whenever the parent's
	/// pvpTeam differs from this value.
	/// </summary>
	private TeamDialog.PvpTeamType selectedTeam = TeamDialog.PvpTeamType.NONE;

	public TeamDialog teamparent { get; set; }

	public UnitCommonModel common { get; set; }

	public UnitBaseStatModel stat { get; set; }

	public JToken token { get; set; }

	public int position { get; set; }

	/// <summary>
	/// Normal attack range, copied from the AttackModelManager built during init.
	/// </summary>
	public float range { get; set; }

	/// <summary>
	/// Copied from parent.currentTeamName in init; it picks the relay PvP and guild war branches in
	/// clicked.
	/// </summary>
	public string nowTeam { get; set; }

	// 거점전 출전 가능 여부 이름에 색상을 넣어 표시함
	private GameObject mainLabel;
	private GameObject subLabel;

	/// <summary>
	/// 1-based place of this card in the parent's unitOrderList for relay PvP; 0 means the card is
	/// not in the order.
	/// </summary>
	public int sequence { get; set; }
	private GameObject selectPanel;
	private UISprite tagIconSprite;

	/// <summary>
	/// Caches child widgets by fixed child names. The prefab must contain every one of these
	/// children, because a missing child makes FindChild return null and the chained call throw.
	/// </summary>
	void Awake()
	{
		this.mytrans = this.transform;
		this.unitSprite = this.mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
		this.f_nameLabel = this.mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		this.levelLabel = this.mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
		this.upgradeLabel = this.mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
		this.unitTitleLabel = this.mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();
		this.starSprite = this.mytrans.FindChild("StarSprite").GetComponent<UISprite>();

		Transform labelTransform = this.mytrans.FindChild("Label");
		this.selectLabel = labelTransform.FindChild("selectLabel").GetComponent<UILabel>();
		this.selectLabel.text = string.Empty;

		newSprite = this.mytrans.FindChild("NewSprite").GetComponent<UISprite>();
		selectSprite = this.mytrans.FindChild("SelectSprite").GetComponent<UISprite>();
		this.typeSprite = this.transform.FindChild("UnitType").GetComponent<UISprite>();

		this.newanimObj = this.mytrans.FindChild("NewAnim").gameObject;
		newanimObj.SetActive(false);
		this.teduriSprite = this.transform.FindChild("teduriSprite").GetComponent<UISprite>();
		this.skillTypeSprite = this.transform.FindChild("SkillType").GetComponent<UISprite>();

		this.trainingSprite = this.mytrans.FindChild("mineSelectSprite").gameObject;

		// Baseline local position that OnDrag compares against.
		this.currentPosition = this.transform.localPosition;

		// 최대레벨 유닛 표시
		this.masterObj = this.transform.FindChild("MaxLevelSprite").gameObject;

		this.unitCardBgSprite = this.transform.FindChild("UnitcardBG").GetComponent<UISprite>();
		this.specialAddSpriteObj = this.transform.FindChild("DisciplesBG").gameObject;

		this.selectPanel = this.transform.FindChild("SelectPanel").gameObject;
		this.tagIconSprite = this.selectPanel.transform.FindChild("TagIcon").GetComponent<UISprite>();
		this.mainLabel = this.transform.FindChild("SelectPanel").FindChild("MainLabel").gameObject;
		this.subLabel = this.transform.FindChild("SelectPanel").FindChild("SubLabel").gameObject;

		this.banPanel = this.transform.FindChild("BanPanel").gameObject;
		this.defencePanel  = this.transform.FindChild("DefencePanel").gameObject;
		this.deathPanel  = this.transform.FindChild("DeathPanel").gameObject;
	}

	private string unitId;
	private int level;

	/// <summary>
	/// Holds the token's newcheck value long enough to decide the new badge.
	/// </summary>
	private int isNew = 0;
	private string myName;
	private string type;

	private int currentArrange = 0;

	StringBuilder sb;

	int hp;
	int upSelect = 0;
	Vector3 currentPosition;

	private Vector3 scaleVec;

	private GameObject masterObj; // 슬더 발란스 조정으로 인해 마스터 핸들링
	private bool isMaster;

	private GameObject banPanel;
	private GameObject defencePanel;
	private GameObject deathPanel;

	/// <summary>
	/// Binds the card to one unit token and the owning dialog, and hides the card when the token
	/// has no unit id. arrange picks the initial highlight: 1 main team, 2 reserve, anything else
	/// unselected. The guild war panels at the end are only switched on in this method, never off.
	/// </summary>
	public void init( JToken result, TeamDialog parent, int arrange = 0 )
	{
		this.teamparent = parent;
		this.token = result;
		this.currentArrange = arrange;

		Newtonsoft.Json.Linq.JToken unit_info = result;
		this.common = new UnitCommonModel();
		this.common.setUnitInfo(unit_info);
		this.nowTeam = parent.currentTeamName;

		if( this.common.unitId != null && this.common.unitId.Length > 0 )
		{
			// Stat key is the unit id followed by the grade, so id "A" at grade 3 gives "A3"; the
			// key must exist in the table, since stat is used without a null check.
			string forkey = this.common.unitId + this.common.grade;
			this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[forkey];

			AttackModelManager attackModelManager = new AttackModelManager( forkey, null );
			// Recomputes the derived stats on common from base stats and attack models before the
			// range is read.
			this.common.calculateUnitStat(stat, attackModelManager);
			this.range = attackModelManager.normalAttackModel.attackRange;
			UnitFactory.setRangeDefaultProperty(this.common);

			// 피격 타입 체크
			if (string.IsNullOrEmpty(stat.apo_buf1) == false)
			{
				specialAddSpriteObj.gameObject.SetActive(true);
			}
			else
			{
				specialAddSpriteObj.gameObject.SetActive(false);
			}
		}

		if( result != null && this.common != null && this.common.unitId != null && this.common.unitId.Length > 0 )
		{
			this.isNew = result.Value<int>("newcheck");

			this.isMaster = result.Value<bool>("master");
			// Max-level marker shows when the server flags the unit as master or its level reaches
			// the cap for its transcendance step; transcendance indexes UNITMAXLEVEL_ARRAY, so it
			// must stay within that array.
			if (isMaster || this.common.level >= ServerData.UNITMAXLEVEL_ARRAY[this.common.transcendance])
				this.masterObj.SetActive(true);
			else
				this.masterObj.SetActive(false);

			// newcheck 0 shows the badge; any other value hides it.
			if( this.isNew == 0 )
				this.newSprite.enabled = true;
			else
				this.newSprite.enabled = false;

			// Runs before the switch below so that a relay card with a saved sequence on first
			// load already has currentArrange 2 and is drawn as reserve.
			if(nowTeam.Equals("RELAYPVP"))
				setSequence();

			int limitPoint = 0;

			// limitPoint counts opened accessory slots, 0 to 3. For example, slots 1 and 3 open
			// give 2 and the background LimitBG2; with none open, the background sprite is left
			// unchanged.
			if (this.common.isAccOpen1)
				limitPoint ++;
			if (this.common.isAccOpen2)
				limitPoint ++;
			if (this.common.isAccOpen3)
				limitPoint ++;

			// 악세 해방여부 갯수에따라 카드배경 스프라이트를 변경한다.
			if (limitPoint > 0)
			{
				unitCardBgSprite.spriteName = "LimitBG"+limitPoint;
			}

			this.gameObject.SetActive(true);

			this.unitId = this.common.unitId;
			this.myName = stat.unitName;
			this.level = this.common.level;
			// Zeroed after the badge decision above, so from here on isNew no longer mirrors
			// newcheck.
			this.isNew = 0;

			this.levelLabel.text = "Lv." + this.level.ToString();

			this.f_nameLabel.text = ServerData.getUnitGradeColor( this.common.grade ) + this.myName;

			this.unitTitleLabel.text = ServerData.getUnitNicknameColor( this.common.grade ) + this.stat.unitnickname;

			// Blank at enchant level 0, otherwise a plus prefix, so level 7 shows "+7".
			if( this.common.weapon_enchantLevel == 0 )
				this.upgradeLabel.text = string.Empty;
			else
				this.upgradeLabel.text = "+" + this.common.weapon_enchantLevel;

			switch( currentArrange )
			{
			case 1:
				showSelectSprite( true );
				this.selectedTeam = TeamDialog.PvpTeamType.MAIN_TEAM;
				break;
			case 2:
				showSelectSprite( true, 2 );
				this.selectedTeam = TeamDialog.PvpTeamType.RESERVE_TEAM;
				break;
			default :
				showSelectSprite( false );
				this.selectedTeam = TeamDialog.PvpTeamType.NONE;
				break;
			}

			// Portrait defaults to the base stat prefab name and is replaced by the equipped
			// costume when ServerData has one for this serverId; the same id names both the atlas
			// and the sprite.
			string costume_id = stat.prefabs;

			playerCostume useCostumes = ServerData.getUseCostume( this.common.serverId );
			if( useCostumes != null )
			{
				costume_id = useCostumes.costume_id;
			}


			this.typeSprite.spriteName = this.common.type;
			this.unitSprite.atlas = ServerData.changeStringToAtlas( costume_id );
			this.unitSprite.spriteName = costume_id;

			this.teduriSprite.spriteName = "unitcard" + this.common.grade;

			int maxgrade = this.common.maxGrade;
			int currentgrade = this.common.grade;
			
			// maxGrade is raised to the current grade so that the star sprite never has fewer
			// slots than filled stars. For example, maxGrade 4 and grade 5 with no transcendance
			// give 5Star5, while transcendance 2 gives 7Star2 whatever the grade.
			if( maxgrade < currentgrade )
			{
				maxgrade = currentgrade;
			}

			this.starSprite.spriteName = this.common.transcendance == 0 ? maxgrade + "Star" + currentgrade : "7Star" + this.common.transcendance;
			// Skill icon priority is toggle, then aim, then charge; a unit with none of these
			// hides the icon object.
			if( this.common.isToggleControlUnit || this.common.isSkillToggleControlUnit )
				this.skillTypeSprite.spriteName = "toggle";
			else if( this.common.isAimControlUnit )
				this.skillTypeSprite.spriteName = "aim";
			else if( this.common.isChargingUnit )
				this.skillTypeSprite.spriteName = "charge";
			else
				this.skillTypeSprite.gameObject.SetActive( false );

			// Training marker appears only when currentTeam is exactly TRAINING; clicked refuses
			// the same units.
			if(!string.IsNullOrEmpty(this.common.currentTeam) && this.common.currentTeam.CompareTo("TRAINING") == 0)
				this.trainingSprite.SetActive(true);
				else
				this.trainingSprite.SetActive(false);

		}
		else
		{
			// The card is hidden, but the guild war checks below still run against its unit id.
			this.gameObject.SetActive( false );
		}

		// 길드전 기능 추가
		if(parent.currentTeamName.Equals("GUILDWAR") || parent.currentTeamName.Equals("GUILDWARDEFENSE"))
		{
			if(parent.getBanList() != null)
			{
				JArray _banlist = parent.getBanList();
				
				for(int i=0; i< _banlist.Count; i++)
				{
					string _banUnitid   = _banlist[i].Value<string>("unitid");
					if(_banUnitid.Equals(common.unitId))
					{
						banPanel.SetActive(true);
						break;
					}
				}
			}
		}

		// 방어측 전체 출전 유닛 직접 확인을 통한 여부체크
		if(parent.currentTeamName.Equals("GUILDWAR") && parent.getGuildwarDefenselist() != null)
		{
			JArray _teamList = parent.getGuildwarDefenselist();			
			for(int i=0; i< _teamList.Count; i++)
			{
				string _teamUnitid   = _teamList[i].Value<string>("unitid");
				if(_teamUnitid.Equals(common.unitId))
				{
					defencePanel.SetActive(true);
					break;
				}
			}
		}

		// Dead unit ids come from the parent; empty entries are skipped before comparing.
		if(parent.currentTeamName.Equals("GUILDWAR") || parent.currentTeamName.Equals("GUILDWARDEFENSE"))
		{
			if(parent.getDeadUnitIdList() != null)
			{
				BetterList<string> _deadlist = parent.getDeadUnitIdList();
				for(int i=0; i<_deadlist.size; i++)
				{
					string _deadunit = _deadlist[i];
					if(!string.IsNullOrEmpty(_deadunit) && _deadunit.Equals(common.unitId))
					{
						deathPanel.SetActive(true);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the card into the team the parent is editing, or out of it. When the card is unplaced
	/// and relase is false, pvpTeam MAIN_TEAM gives 1 and RESERVE_TEAM gives 2, and selectedTeam
	/// copies pvpTeam. A placed card, or a call with relase true, goes back to 0 and NONE.
	/// </summary>
	public void changeArrange( bool relase = false )
	{
		if( currentArrange == 0 && relase == false )
		{
			switch( teamparent.pvpTeam )
			{
			case TeamDialog.PvpTeamType.MAIN_TEAM:
				currentArrange = 1;
				break;
			case TeamDialog.PvpTeamType.RESERVE_TEAM:
				currentArrange = 2;
				break;
			}

			this.showSelectSprite( true, currentArrange );
			this.selectedTeam = teamparent.pvpTeam;
		}
		else
		{
			currentArrange = 0;
			this.showSelectSprite( false );
			this.selectedTeam = TeamDialog.PvpTeamType.NONE;
		}
	}

	/// <summary>
	/// Handles a short tap. Guards run in order: a card placed in the other team is ignored, and
	/// event units and training units show a toast and stop. A main team card asks the parent to
	/// unselect it. Otherwise the parent is asked to select it when the team has room; relay PvP
	/// reserve taps manage the order list instead, and guild war modes refuse banned, defending or
	/// dead units.
	/// </summary>
	[SkipRename]
	void clicked()
	{
		if( this.currentArrange > 0 && teamparent.pvpTeam != this.selectedTeam )
			return;

		if( this.common.isEventUnit == true )
		{
			ServerData.showToast(Lang.getString( "CL01334" ), false );
			return;
		}

		// 육성중인 유닛은 출전할 수 없다.
		if (!string.IsNullOrEmpty(this.common.currentTeam) && this.common.currentTeam.CompareTo("TRAINING") == 0)
		{
			// 육성중임을 토스트 메세지로 출력해 준다.
			ServerData.showToast(Lang.getString("CL01431"), false);
			return;
		}

		this.teamparent.isFirstLoaded = false;
		if( this.teamparent != null )
		{			
			if( this.currentArrange == 1 )
			{
				this.teamparent.unitUnselectCallback( this.token );
			}
			else
			{
				// Relay PvP skips the team size check here because its reserve branch limits the
				// order list instead.
				if( this.teamparent.teamUnitList.Count < this.teamparent.maxTeamCount || nowTeam.Equals("RELAYPVP") )
				{
					string viewMssage = string.Empty;
					bool IsAdd = false;
					switch(nowTeam)
					{
					case "RELAYPVP":
						// Reserve taps in relay PvP toggle membership in the order list. An
						// unordered card joins through reorderTeamUnits while fewer than
						// RELAYPVPMAXCOUNT cards are ordered; an ordered card leaves and its
						// sequence drops to 0. Neither path reaches unitSelectCallback.
						if(teamparent.pvpTeam == TeamDialog.PvpTeamType.RESERVE_TEAM)
						{
							if(sequence <= 0)
							{
								if(teamparent.unitOrderList.Count >= ServerData.RELAYPVPMAXCOUNT)
								{
									IsAdd = true;
									viewMssage = Lang.getString("CL00068");
								}
								else
								{
									teamparent.reorderTeamUnits(this);
									return;
								}
							}
							else
							{
								teamparent.removeFromOrderList(this);
								sequence = 0;
								showSelectSprite(sequence > 0, 2);

								return;
							}
						}
						else
						{
							// Main team taps in relay PvP still respect maxTeamCount.
							if (this.teamparent.teamUnitList.Count >= this.teamparent.maxTeamCount)
							{
								ServerData.showToast( Lang.getString( "CL00068" ), false );
								return;
							}
						}
						break;
					// The order of these checks decides which toast wins when several panels are
					// active: ban, then defence, then death.
					case "GUILDWAR":
						// 전투 사망, 방어사실을 강제 토스트로 고지
						if(banPanel.activeSelf == true)
						{	
							ServerData.showToast(Lang.getString("CL02259" ), false );
							return;
						}
						
						if(defencePanel.activeSelf == true)
						{
							ServerData.showToast(Lang.getString("CL02254"), false);
							return;
						}
						if(deathPanel.activeSelf == true)
						{
							ServerData.showToast(Lang.getString("CL02255"), false);
							return;
						}
						break;

					// The defence side has no defence panel check, only ban and death.
					case "GUILDWARDEFENSE":
						// 방어전 사망여부 추가 출전불가처리 추가
						
						// 전투 사망여부 강제 토스트 고지
						if(banPanel.activeSelf == true)
						{	
							ServerData.showToast(Lang.getString("CL02259" ), false );
							return;
						}

						// 사망여부 체크
						if(deathPanel.activeSelf == true)
						{
							ServerData.showToast(Lang.getString("CL02255"), false);
							return;
						}
						break;
					}

					// IsAdd is set only when the relay order list is already full.
					if(IsAdd)
					{
						ServerData.showToast(viewMssage, false);
						return;
					}

					this.teamparent.unitSelectCallback( this.token );
				}
				else
				{
					ServerData.showToast( Lang.getString( "CL00068" ), false );
				}
			}
		}
	}

	/// <summary>
	/// Keeps this card's sequence in step with the parent's unitOrderList. On first load it reads
	/// the saved sequence from the token and inserts the card before the first entry with a larger
	/// sequence, which keeps the list sorted: existing sequences 1 and 3 plus a card with 2 put the
	/// card at index 1. Later calls find the entry with the same serverId, set sequence to its
	/// 1-based index and put this card object in that entry's place.
	/// </summary>
	public void setSequence()
	{	
		//1. 초기화일 때
		//- 출전순서는 이미 정렬되있다고 가정한다.
		//- 출전 순서를 클래스 필드값으로 설정해줌
		//- 설정된 필드값에 맞게 출전순서 인덱스 재배열을 시켜줌
		if(teamparent.isFirstLoaded)
		{	
			sequence = token.Value<int>("sequence");

			if(sequence > 0)
			{
				bool flag = false;
				for(int i=0;i<teamparent.unitOrderList.Count; i++)
				{
					if(teamparent.unitOrderList[i].sequence > sequence)
					{
						teamparent.unitOrderList.Insert(i, this);
						flag = true;
						break;
					}
				}
				if(!flag)
					teamparent.unitOrderList.Add(this);

				// A saved order means reserve placement in relay PvP.
				currentArrange = 2;
			}
		}
		//2. 최초 초기화 이후 재배열 시 호출
		//- 출전순서는 이미 정렬되있다고 가정한다.
		//- 설정된 필드값에 맞게 출전순서 인덱스 재배열을 시켜줌
		else
		{	
			sequence = 0;                    //찾는값 초기화
			for(int i=0;i<teamparent.unitOrderList.Count; i++)
			{
				if(teamparent.unitOrderList[i].common.serverId == this.common.serverId)
				{
					sequence = i+1;
					if(teamparent.unitOrderList[i].common.unitId.Contains("L010"))
						Debug.Log("sequence : "+sequence);
					teamparent.unitOrderList.RemoveAt(i);           //재배열 시킴
					teamparent.unitOrderList.Insert(i, this);
				}
			}
		}
		// Ordered cards get the reserve-style highlight; unordered cards lose it.
		showSelectSprite(sequence > 0, 2);
	}

	/// <summary>
	/// Long-press state: press sets it, Update adds frame time, and release or a drag clears it.
	/// </summary>
	private bool isPress;
	private float pressTime;

	[SkipRename]
	void press()
	{
		this.isPress = true;
		this.pressTime = 0.0f;
	}

	[SkipRename]
	void release()
	{
		// Long Press Bug fix // 2014-01-20
		if (this.isPress && pressTime < ServerData.LONG_PRESS_DELAY)
		{
			this.clicked();
			this.resetPress();
		}
	}

	[SkipRename]
	void OnDrag(Vector2 delta)
	{
		// The press is cancelled when delta.y lies 5 or more away from the stored local y in
		// either direction, and the stored position is then refreshed.
		if( delta.y - 5.0f >= currentPosition.y || delta.y + 5.0f <= currentPosition.y )
		{
			this.resetPress();
			this.currentPosition = this.transform.localPosition;
		}
	}

	void Update()
	{
		if( this.isPress == true )
		{
			this.pressTime += Time.deltaTime;
			// When the held time reaches the delay, a unit preview popup is added under the PopUp
			// object and isPress is cleared, so one press opens it once.
			if( this.pressTime >= ServerData.LONG_PRESS_DELAY )
			{					
				GameObject parent = GameObject.Find("PopUp");
				GameObject unitPreviewPopup = NGUITools.AddChild(parent, ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup") as GameObject );

				unitPreviewPopup.GetComponent<UnitPreviewManager>().init(this.common, true);
				this.isPress = false;
			}
		}
	}

	[SkipRename]
	void resetPress()
	{
		this.isPress = false;
		this.pressTime = 0.0f;
	}

	public void setSelectPanel( bool select )
	{
		this.selectPanel.SetActive( select );
	}

	/// <summary>
	/// Draws the selection state. In relay PvP a shown card gets the tag panel, Tag1 with the main
	/// label for team 1 and Tag2 with the sub label otherwise, and hiding leaves the panel
	/// untouched. In other modes the tag panel is hidden. The card frame uses SelectedCard2 for
	/// team 2 and SelectCard for any other value.
	/// </summary>
	public void showSelectSprite( bool isShow, int team = 1 )
	{
		// 거점전 알림표시 //

		if (this.selectLabel != null)
		{
			if(teamparent.currentTeamName.Equals("RELAYPVP"))
			{
				if(isShow)
				{
					selectPanel.SetActive(true);

					if(team == 1)
					{
						tagIconSprite.spriteName = "Tag1";
						this.mainLabel.SetActive(true);
						this.subLabel.SetActive(false);
					}
					else
					{
						tagIconSprite.spriteName = "Tag2";
						this.mainLabel.SetActive(false);
						this.subLabel.SetActive(true);
					}

				}

			}
			else
			{
				this.selectPanel.SetActive(false);
			}
		}


		// 거점전 알림표시 //

		if (this.selectSprite != null)
		{
			if( team != 2 )
			{
				this.selectSprite.spriteName = "SelectCard";
			}
			else
			{
				this.selectSprite.spriteName = "SelectedCard2";
			}
			this.selectSprite.gameObject.SetActive( isShow );
		}
	}
}

/// <summary>
/// Card for one unit in a stage team list. arrange is a plain on/off selection (0 off, 1 selected);
/// mercenary cards are marked during init, and taps pass that mark to the parent callbacks.
/// </summary>
public class UnitItemStage : MonoBehaviour
{
	private Transform mytrans;

	private UISprite unitSprite;
	private UISprite starSprite;
	private UILabel levelLabel;
	private UILabel f_nameLabel;
	private UILabel upgradeLabel;
	private UILabel unitTitleLabel;
	private UISprite typeSprite;
	private UISprite newSprite;
	private UISprite teduriSprite;
	private UISprite skillTypeSprite;
	private UISprite unitCardBgSprite;
	private GameObject selectSprite;
	private GameObject trainingSprite; //육성중 유닛
	
	public TeamDialog teamparent { get; set; }

	// stage only
	public UnitCommonModel common { get; set; }

	public UnitBaseStatModel stat { get; set; }

	public JToken token { get; set; }

	public int position { get; set; }

	public float range { get; set; }

	public string nowTeam { get; set; }

	void Awake()
	{
		this.mytrans = this.transform;
		this.unitSprite = this.mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
		this.f_nameLabel = this.mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		this.levelLabel = this.mytrans.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
		this.upgradeLabel = this.mytrans.FindChild("Label").FindChild("Upgrade_Value").GetComponent<UILabel>();
		this.unitTitleLabel = this.mytrans.FindChild("Label").FindChild("NameTitle").GetComponent<UILabel>();
		this.typeSprite = this.transform.FindChild("UnitType").GetComponent<UISprite>();
		this.starSprite = this.mytrans.FindChild("StarSprite").GetComponent<UISprite>();
		this.teduriSprite = this.transform.FindChild("teduriSprite").GetComponent<UISprite>();

		this.newSprite = this.mytrans.FindChild("NewSprite").GetComponent<UISprite>();
		this.selectSprite = this.mytrans.FindChild("SelectSprite").gameObject;
		this.trainingSprite = this.mytrans.FindChild("mineSelectSprite").gameObject;
		this.skillTypeSprite = this.transform.FindChild("SkillType").GetComponent<UISprite>();

		this.currentPosition = this.transform.localPosition;

		// 최대레벨 유닛 표시
		this.masterObj = this.transform.FindChild("MaxLevelSprite").gameObject;

		this.unitCardBgSprite = this.transform.FindChild("UnitcardBG").GetComponent<UISprite>();

		this.specialAddSpriteObj = this.transform.FindChild("DisciplesBG").gameObject;
	}

	private string unitId;
	private int level;

	private int isNew = 0;
	private int arrange;
	private string myName;

	Vector3 currentPosition;

	GameObject specialAddSpriteObj;   // 조건부효과 체크

	private Vector3 scaleVec;

	/// <summary>
	/// Set when init receives arrange 2; clicked passes it to the parent's select and unselect
	/// callbacks.
	/// </summary>
	private bool isMercenery;

	/// <summary>
	/// Same flow as UnitItem.init without team modes: it binds the token, builds the model, looks
	/// up stats by unit id plus grade, and fills the card, or hides it when there is no unit id.
	/// </summary>
	public void init( JToken result, TeamDialog parent, int arrange = 0 )
	{
		this.teamparent = parent;
		this.token = result;
		this.arrange = arrange;

		Newtonsoft.Json.Linq.JToken unit_info = result;
		this.common = new UnitCommonModel();
		this.common.setUnitInfo(unit_info);
		this.nowTeam = parent.currentTeamName;

		if( this.common.unitId != null && this.common.unitId.Length > 0 )
		{
			string forkey = this.common.unitId + this.common.grade;
			this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[forkey];

			AttackModelManager attackModelManager = new AttackModelManager( forkey, null );
			this.common.calculateUnitStat(stat, attackModelManager);
			this.range = attackModelManager.normalAttackModel.attackRange;
			UnitFactory.setRangeDefaultProperty(this.common);
		}

		if( result != null && this.common != null && this.common.unitId != null && this.common.unitId.Length > 0 )
		{
			this.isNew = result.Value<int>("newcheck");

			this.isMaster = result.Value<bool>("master");
			if (isMaster || this.common.level >= ServerData.UNITMAXLEVEL_ARRAY[this.common.transcendance])
				this.masterObj.SetActive(true);
			else
				this.masterObj.SetActive(false);

			if( this.isNew == 0 )
				this.newSprite.enabled = true;
			else
				this.newSprite.enabled = false;

			int limitPoint = 0;
			
			if (this.common.isAccOpen1)
				limitPoint ++;
			if (this.common.isAccOpen2)
				limitPoint ++;
			if (this.common.isAccOpen3)
				limitPoint ++;

			// 악세 해방여부 갯수에따라 카드배경 스프라이트를 변경한다.
			if (limitPoint > 0)
			{
				unitCardBgSprite.spriteName = "LimitBG"+limitPoint;
			}
			
			this.gameObject.SetActive(true);

			this.unitId = this.common.unitId;
			this.myName = stat.unitName;
			this.level = this.common.level;

			this.levelLabel.text = "Lv." + this.level.ToString();
			// The name colour here comes from getUnitNameColor rather than getUnitGradeColor.
			this.f_nameLabel.text = ServerData.getUnitNameColor( this.common.grade ) + this.myName;

			this.unitTitleLabel.text = ServerData.getUnitNicknameColor( this.common.grade ) + this.stat.unitnickname;

			if( this.common.weapon_enchantLevel == 0 )
				this.upgradeLabel.text = string.Empty;
			else
				this.upgradeLabel.text = "+" + this.common.weapon_enchantLevel;

			// The DisciplesBG marker is set only for cards that have a unit, unlike UnitItem,
			// which sets it during the stat lookup.
			if (string.IsNullOrEmpty(stat.apo_buf1) == false)
			{
				specialAddSpriteObj.gameObject.SetActive(true);
			}
			else
			{
				specialAddSpriteObj.gameObject.SetActive(false);
			}

			this.teduriSprite.spriteName = "unitcard" + this.common.grade;

			if(arrange == 1)
			{
                selectSprite.SetActive(true);
			}
			else if( this.arrange == 2 )		// 주력 아레나 고용병
			{
				this.teduriSprite.spriteName = "unitcard7";
				this.selectSprite.SetActive( false );
				GameObject go 	= NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/TeamDialog/MercenaryAddItem") as GameObject );
				go.transform.localPosition = new Vector3(0f, 81f, 0f);
				this.isMercenery	= true;
				this.arrange = 0;
			}
			else
			{       
				this.selectSprite.SetActive( false );
			}

			string costume_id = this.stat.prefabs;
			
			playerCostume useCostumes = ServerData.getUseCostume( this.common.serverId );
			if( useCostumes != null )
			{
				costume_id = useCostumes.costume_id;
			}
			
			this.typeSprite.spriteName = this.common.type;
			this.unitSprite.atlas = ServerData.changeStringToAtlas( costume_id );
			this.unitSprite.spriteName = costume_id;

			int maxgrade = this.common.maxGrade;
			int currentgrade = this.common.grade;

			// maxGrade is raised to the current grade, so maxGrade 3 with grade 4 gives 4Star4;
			// any transcendance above 0 switches to the 7Star series instead.
			if( maxgrade < currentgrade )
			{
				maxgrade = currentgrade;
			}

			if(this.common.transcendance == 0)
			{
				this.starSprite.spriteName = maxgrade + "Star" + currentgrade;
			}
			else
			{
				this.starSprite.spriteName = "7Star" + this.common.transcendance;
			}

			if( this.common.isToggleControlUnit  || this.common.isSkillToggleControlUnit)
				this.skillTypeSprite.spriteName = "toggle";
			else if( this.common.isAimControlUnit )
				this.skillTypeSprite.spriteName = "aim";
			else if( this.common.isChargingUnit )
				this.skillTypeSprite.spriteName = "charge";
			else
				this.skillTypeSprite.gameObject.SetActive( false );

			if(!string.IsNullOrEmpty(this.common.currentTeam) && this.common.currentTeam.CompareTo("TRAINING") == 0)
				this.trainingSprite.SetActive(true);
				else
				this.trainingSprite.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Toggles between 0 and 1 and shows the highlight to match.
	/// </summary>
	public void changeArrange()
	{
		if( this.arrange == 0 )
		{
			this.arrange = 1;
			this.selectSprite.SetActive( true );
		}
		else
		{
			this.arrange = 0;
			this.selectSprite.SetActive( false );
		}
	}
	
	/// <summary>
	/// Any non-zero value shows the highlight.
	/// </summary>
	public void setArrange( int arrange )
	{
		this.arrange = arrange;	

		if( this.arrange == 0 )
		{
			this.selectSprite.SetActive( false );
		}
		else
		{
			this.selectSprite.SetActive( true );
		}
	}

	private bool isPress;
	private float pressTime;

	private bool isMaster;
	private GameObject masterObj;

	[SkipRename]
	void press()
	{
		this.isPress = true;
		this.pressTime = 0.0f;
	}

	[SkipRename]
	void release()
	{
		// Long Press Bug fix // 2014-01-20
		if (this.isPress && this.pressTime < ServerData.LONG_PRESS_DELAY)
		{
			this.clicked();
			this.resetPress();
		}
	}

	[SkipRename]
	void OnDrag(Vector2 delta)
	{
		if( delta.y - 5.0f >= currentPosition.y || delta.y + 5.0f <= currentPosition.y )
		{
			this.resetPress();
			this.currentPosition = this.transform.localPosition;
		}
	}

	void Update()
	{
		// Long press advances only after the tutorial is complete. During the tutorial pressTime
		// stays 0, so a held press is still released as a click.
		if( this.isPress == true && TutorialManager.tutorialmanager.getTutorialComplete())
		{
			this.pressTime += Time.deltaTime;
			if( this.pressTime >= ServerData.LONG_PRESS_DELAY )
			{					
				this.isPress = false;
				GameObject PopUp = GameObject.Find("PopUp");
				if(PopUp)
				{
					// Skips opening when a preview instance already exists under PopUp, found by
					// the name Unity gives an instantiated copy of that prefab.
					Transform popupchild = PopUp.transform.Find("unitPreviewPopup(Clone)");
						if( !popupchild )
						{				
							GameObject unitPreviewPopup = NGUITools.AddChild(PopUp, ResourceFactory.Load("prefabs/ConfirmDialog/unitPreviewPopup") as GameObject );
				
							unitPreviewPopup.GetComponent<UnitPreviewManager>().init(this.common, true);
						}
				}
			}
		}
	}

	[SkipRename]
	void resetPress()
	{
		this.isPress = false;
		this.pressTime = 0.0f;
	}

	/// <summary>
	/// Training units are refused before event units here. arrange 1 unselects the card through the
	/// parent; otherwise the card is selected while the team is below maxTeamCount, and a full team
	/// gets the CL00068 toast.
	/// </summary>
	[SkipRename]
	void clicked()
	{
		this.teamparent.isFirstLoaded = false;
		if( this.teamparent != null )
		{
			//육성중인 유닛은 출전 불가
			if(!string.IsNullOrEmpty(this.common.currentTeam) && this.common.currentTeam.CompareTo("TRAINING") == 0)
			{
				// 육성중임을 토스트 메세지로 출력해 준다.
				ServerData.showToast(Lang.getString("CL01431"), false);
				return;
			}

			if( this.common.isEventUnit == true )
			{
				ServerData.showToast(Lang.getString( "CL01334" ), false );
				return;
			}

			if( this.arrange == 1 )
			{
				this.teamparent.unitUnselectCallback( this.token, this.isMercenery );
			}
			else
			{
				if( this.teamparent.teamUnitList.Count < this.teamparent.maxTeamCount )
				{				
					this.teamparent.unitSelectCallback( this.token, this.isMercenery );
				}
				else
				{
						ServerData.showToast( Lang.getString( "CL00068" ), false );
				}
			}
		}
	}
}
