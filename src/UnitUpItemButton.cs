/*
 * Renders one unit card in the unit upgrade dialog and adds it to or removes it from the parent's
 * selected materials. Awake caches the child objects and hides the marks; init then parses the
 * token into a UnitCommonModel and looks up base stats. It restores selection when the token's
 * "id" is in the parent's selectTokenList and scans the team list for entries with this server ID.
 * clicked refuses team units in STAGE, TRAINING or GUILDWARDEFENSE, deselects a selected card
 * through exitItem, and otherwise goes to clickedConfirm, directly or after a confirm dialog,
 * which calls inputItem. Getters expose the unit ID, model, token and participation mark.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;


[Beebyte.Obfuscator.Skip]
public class UnitUpItemButton : MonoBehaviour
{
	public UnitUpgradeDialog unitUpParent 		{ get; set; }

	public JToken token 						{get;set;}
	private JArray teamlist;
	
	/// <summary>
	/// The active state of this frame is the card's selection state; clicked reads it to choose
	/// between exitItem and inputItem.
	/// </summary>
	public GameObject selectedFrameObj			{ get; set; }
	
	private UnitCommonModel common;
	private UnitBaseStatModel stat;

	private UISprite unitSprite = null;
	private UILabel levelLabel = null;
	private UILabel enchantLabel = null;
	private UILabel nameLabel = null;
	private UILabel titleLabel = null;
	private UISprite frameSprite = null;
	private UISprite starSprite = null;
	private UISprite typeSprite = null;
	private UISprite unitCardBgSprite = null;
	private GameObject participationObj = null;

	/// <summary>
	/// teamInputCheck is set when any team entry carries this server ID, and contentName then holds
	/// the content_name of the last such entry, which is what clicked tests.
	/// </summary>
	private bool teamInputCheck;
	private StringBuilder teamSB;
	private string contentName;

	private GameObject specialAddSpriteObj;

	void Awake()
	{
		unitSprite = transform.FindChild("Sprite").GetComponent<UISprite>();

		Transform LabelPanelObject = transform.FindChild("LabelPanel");
		levelLabel = LabelPanelObject.FindChild("Level").GetComponent<UILabel>();
		enchantLabel = LabelPanelObject.FindChild("Upgrade").GetComponent<UILabel>();
		nameLabel = LabelPanelObject.FindChild("Name").GetComponent<UILabel>();

		frameSprite = transform.FindChild("CardBg").GetComponent<UISprite>();
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		typeSprite = transform.FindChild("UnitType").GetComponent<UISprite>();
		selectedFrameObj = transform.FindChild("addpanel").FindChild("SelectSprite").gameObject;

		titleLabel = transform.FindChild("LabelPanel").FindChild("NameTitle").GetComponent<UILabel>();
		unitCardBgSprite = transform.FindChild("UnitcardBG").GetComponent<UISprite>();

		// The selection and participation marks start hidden; init turns them on when they apply.
		if (selectedFrameObj != null)
		{
			selectedFrameObj.SetActive(false);
		}

		participationObj = transform.FindChild("addpanel").FindChild("ParticipationSprite").gameObject;
		if (participationObj != null)
		{
			participationObj.SetActive(false);
		}

		masterObj = transform.FindChild("MaxLevelSprite").gameObject;

		// 제자 보조 스킬
		specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;
	}

	private void clicked() 
	{
		// Each refusal clears the parent's buttonFlag; a team unit in any other content name falls
		// through with no action and no toast.
		if( teamInputCheck )
		{
			if( contentName.CompareTo("STAGE") == 0 ) 
			{
				ServerData.showToast(Lang.getString("CL03133"), false);
				
				unitUpParent.buttonFlag = false;
				return;
			}
			else if( contentName.CompareTo("TRAINING") == 0 ) 
			{
				ServerData.showToast(Lang.getString("CL03133"), false);
				unitUpParent.buttonFlag = false;
				return;
			}
			else if( contentName.CompareTo("GUILDWARDEFENSE") == 0 ) 
			{
				ServerData.showToast(Lang.getString("CL03133"), false);
				unitUpParent.buttonFlag = false;
				return;
			}
		}
		else if( selectedFrameObj.activeSelf  ) 
		{
			// A card that is already selected is handed to exitItem and its frame is hidden, so a
			// second click undoes the first.
			ServerData.nextTutorial("selectObj.activeSelf");
			unitUpParent.exitItem(this);
			selectedFrameObj.SetActive( false );
		} 
		else 
		{
			bool isDiscipleUnit = unitUpParent.getIsDiscipleUnit();

			// Two listed unit IDs are refused with a toast, and a third asks for confirmation only
			// while the parent reports a disciple unit.
			if( common.unitId.CompareTo("C0135") == 0 || common.unitId.CompareTo("C0136") == 0 )
			{
				ServerData.showToast( Lang.getString("CL02887"), false );
			}
			else if( isDiscipleUnit &&  common.unitId.CompareTo("C0137") == 0 )
			{
				// The confirm dialog is given the method name "clickedConfirm", so the input
				// happens only through it.
				ServerData.ConfirmDialog( gameObject , "clickedConfirm", Lang.getString("CL02922") );  
			}
			else 
				clickedConfirm();			
		}
		
	}// end of clicked()

	private void clickedConfirm()
	{
		ServerData.nextTutorial("UnitUpItemButton_Close");		// 넘어갈 튜토리얼
		// The five listed IDs pass true to inputItem and all others pass false; what the flag
		// means is decided by the parent.
		if( common.unitId.CompareTo("C0094") == 0 || common.unitId.CompareTo("C00941") == 0 || common.unitId.CompareTo("C00942") == 0 || 
			common.unitId.CompareTo("C00943") == 0 || common.unitId.CompareTo("C00944") == 0 ) 
		{
			unitUpParent.inputItem( this, true );
		}
		else 
			unitUpParent.inputItem( this, false );

		ServerData.nextTutorial( gameObject.name );
	}

	/// <summary>
	/// "유닛 제련" 화면에서 유닛카드의 Unit ID를 반환한다.
	/// </summary>
	/// <returns>The unit id.</returns>
	public string getUnitId()
	{
		// Returns null until init has created the model.
		if(common == null)
			return null;

		return common.unitId;
	}
	public UnitCommonModel getCommonModel()
	{
		return common;
	}
	
	public bool isTeamUnit()
	{
		// The participation mark is also forced on for the two unit IDs refused in clicked, so
		// this is not only team membership.
		return participationObj.activeSelf;
	}
    
    public JToken getToken()
    {
        return token;
    }
	
	public void init(UnitUpgradeDialog unitUpParent, JToken token)
	{
		this.unitUpParent = unitUpParent;

		this.token = token;
		teamlist = unitUpParent.equipParent.unitParent.invenParent.teamlist;

		// The loop does not stop at a match, so duplicate ids in selectTokenList add this card to
		// selectItemList more than once.
		foreach( JToken selectToken in unitUpParent.selectTokenList )
		{
			if( selectToken.Value<long>("id") == token.Value<long>("id") )
			{
				selectedFrameObj.SetActive(true);
				unitUpParent.selectItemList.Add( this );
			}
		}

		common = new UnitCommonModel();	
		stat = new UnitBaseStatModel();

		common.setUnitInfo(token);
		
		// With an empty unit ID, stat stays blank and the assist marker keeps the state it had
		// from the prefab.
		if (common.unitId != null && common.unitId.Length > 0) 
		{
			string unitIdGrade 	= common.unitId + common.grade;
			stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitIdGrade];
			
			AttackModelManager attackModelManager = new AttackModelManager( unitIdGrade, null );
			common.calculateUnitStat(stat, attackModelManager,false);
			
			if (!string.IsNullOrEmpty( stat.apo_buf1 ))
			{
				specialAddSpriteObj.gameObject.SetActive(true);
			}
			else
			{
				specialAddSpriteObj.gameObject.SetActive(false);
			}
		}

		teamInputCheck = false;
		bool isFirst = false;
		
		teamSB = new StringBuilder();
		
		// isFirst inserts ", " between names; entries STAGE then TRAINING give the CL00032 text,
		// ", ", the CL01271 text, and any non-STAGE content uses CL01271.
		foreach (JToken json in teamlist)
		{
			if (json.Value<long>("serverid").Equals(common.serverId))
			{
				contentName = json.Value<string>("content_name");
				teamInputCheck = true;
				
				if( isFirst )
					teamSB.Append(", ");
				
				isFirst = true;
				
				if( contentName .CompareTo("STAGE") == 0 )
				{
					teamSB.Append( Lang.getString("CL00032") );		// 스테이지
				}
				else
				{
					teamSB.Append( Lang.getString("CL01271") );		// 훈련소
				}
			}
		}
		
		// Two open slots out of three give "LimitBG2"; with none the prefab's background stays.
		int accessoryOpenCount = 0;
		
		if( common.isAccOpen1 ) 
			accessoryOpenCount ++;
		if( common.isAccOpen2 ) 
			accessoryOpenCount ++;
		if( common.isAccOpen3 ) 
			accessoryOpenCount ++;
		
		if( accessoryOpenCount > 0 ) 
			unitCardBgSprite.spriteName = "LimitBG" + accessoryOpenCount;
		
		if( teamInputCheck )
		{
			participationObj.SetActive(true);
		}
		else
		{
			participationObj.SetActive(false);
		}
		
		if( common.unitId.CompareTo("C0135") == 0 || common.unitId.CompareTo("C0136") == 0 )
		{
			participationObj.SetActive(true);
		}
		
		// The suffix is appended even when no team entry matched, leaving only the suffix.
		teamSB.Append( Lang.getString("CL00830") );		// 에 참가중
		
		unitSprite.atlas = ServerData.changeStringToAtlas( common.unitId );
		string spriteString = null;
		
		// An equipped costume replaces the base portrait from stat.prefabs.
		playerCostume cosInfo = ServerData.getUseCostume( common.serverId);
		if( cosInfo != null ) {
			spriteString = cosInfo.modelData.costume_id;				
		}else {
			spriteString = stat.prefabs;
		}			
		
		unitSprite.spriteName = spriteString;
		
		
		int maxGrade = common.maxGrade;
		int grade = common.grade;
		frameSprite.spriteName = ("unitcard" + grade);
		
		nameLabel.text = ServerData.getUnitGradeColor(grade) + stat.unitName;
		titleLabel.text = ServerData.getUnitNicknameColor(common.grade) + stat.unitnickname;
		
		if( maxGrade < grade ) 
			maxGrade = grade;
		// maxGrade is raised to at least grade; max 6, grade 4 gives "6Star4", and transcendence 3
		// gives "7Star3".
		starSprite.spriteName = common.transcendance == 0 ? maxGrade + "Star" + grade : "7Star" + common.transcendance;
		typeSprite.spriteName = common.type;
		levelLabel.text = "Lv." + common.level;
		if (common.weapon_enchantLevel == 0) {
			enchantLabel.text = string.Empty;
		} else {
			enchantLabel.text = "+" + common.weapon_enchantLevel;
		}
		isMaster = token.Value<bool>("master");
		// The max-level mark shows when the token's "master" flag is set or the level has reached
		// ServerData.UNITMAXLEVEL.
		if( isMaster || common.level >= ServerData.UNITMAXLEVEL  )
			masterObj.SetActive(true);
		else
			masterObj.SetActive(false);
	}
	private GameObject masterObj;
	private bool isMaster = false;
}
