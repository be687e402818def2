/*
 * Runs a unit trade screen. init takes the unit shown by an EquipPanel, fills the labels and
 * builds a grid of other units that may be given up as material, and setSelect shows the picked
 * one beside it. upgradeClicked calls requestTrade, after a confirm when the base unit wears
 * accessories, and requestTrade passes both server ids and this dialog to the inventory object.
 * tradeStart runs a coroutine that plays the trade animation, opens a result dialog and calls the
 * parent panel's closeCallback. reTradeComfirm and reTradeExe send a "retrade" request whose reply
 * reaches ServerConnect, which replays a shorter animation and then closes. isTrade, set by
 * tradeStart, blocks the help, shop and instant-close buttons once a trade is under way.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using EVNEREN;
using UnitSystemBasicAPI;
using Beebyte.Obfuscator;

[Skip]
public class UnitTradeDialog : MonoBehaviour {

	private Transform girdPanel;
	private UIGrid grid;
	private GameObject gridObject;

	private UnitCommonModel common;
	private UnitBaseStatModel stat;
	/// <summary>
	/// Inventory units taken from invenParent.sortedList in init; setGrid walks it, and itemList is
	/// sized to match so their indexes line up.
	/// </summary>
	private JArray list;

	private Transform upgradePanelTrans, ScrollCameraTrans;

	private List<JToken> allTokenList;
	private Transform anim1Trans, anim2Trans,leftAnimPanel,unitBoxTrans;

	/// <summary>
	/// baseAnim is the skeleton of the unit being traded from and is built once in init; stuffAnim
	/// is the picked material unit and is replaced on every pick in setStuffUnit.
	/// </summary>
	private SkeletonAnimation baseAnim,stuffAnim;


	private UILabel titleLabel;
	private GameObject screencaptureButton;

	private UILabel  mygoldLabel, mycashLabel, goldLabel, base_nameLabel, base_upCountLabel, buttonLabel;


	private GameObject baseTypeShort;
	private GameObject baseTypeLong;
	private GameObject baseTypeTanker;
	private GameObject baseTypeSupport;
	private GameObject baseTypeMage;

	private UILabel  stuff_nameLabel, stuff_upCountLabel;

	private GameObject stuffTypeShort;
	private GameObject stuffTypeLong;
	private GameObject stuffTypeTanker;
	private GameObject stuffTypeSupport;
	private GameObject stuffTypeMage;

	private UISprite stuffStarSprite;
	public EquipPanel equipParent
	{get;set;}

	private UISprite starSprite;

	private GameObject effectTrade;
	
	private InvenItemModel itemModel;
	private string itemid;


	/// <summary>
	/// Empty until a material unit is picked, and upgradeClicked does nothing while it is empty, so
	/// it also serves as the "material chosen" flag.
	/// </summary>
	private string selectType;

	private Transform textPanelTrans;
	private UILabel textLabel;

	private Transform unitAnimPanel;

	/// <summary>
	/// Server id of the picked material unit, sent together with the base unit's id in
	/// requestTrade.
	/// </summary>
	private long stuffid;

	/// <summary>
	/// One slot per entry of list; slots whose units fail the filter in setGrid stay null, which is
	/// why every loop over it checks for null.
	/// </summary>
	private UnitTradeItemButton[] itemList;
	private GameObject tradeUnitBgObj;
	public bool buttonFlag
	{get;set;}
	/// <summary>
	/// Lets touchClicked act only once: the text panel slides away and the unit box slides in on
	/// the first touch only.
	/// </summary>
	private bool isClicked = false;

	private SkeletonAnimation heroAnim;

	/// <summary>
	/// Caches every widget by a fixed child path, so renaming a child in the prefab makes FindChild
	/// return null and the next call throw. It also parks the text panel at y -500 and the hero
	/// panel at x -1500, off screen, so that appearTextPanel and appearHero can slide them in.
	/// </summary>
	void Awake()
	{
        Transform transform = this.transform;

		textPanelTrans = transform.FindChild("TextPanel");
		textPanelTrans.localPosition = new Vector3(0f, -500f, -3f);
		textLabel = textPanelTrans.GetComponentInChildren<UILabel>();


        leftAnimPanel = transform.FindChild("leftAnimPanel");
		leftAnimPanel.localPosition = new Vector3(-1500f,-25f,-2f);
		// The hero illustration is picked by ServerData.firstHero and drawn one sorting order
		// above this dialog's UIPanel so it shows over the dialog.
		GameObject heroObj = NGUITools.AddChild(leftAnimPanel.gameObject, ResourceFactory.Load("prefabs/Heroillust/"+ServerData.firstHero) as GameObject);
		heroObj.GetComponentInChildren<Renderer>().sortingOrder = this.GetComponent<UIPanel>().sortingOrder + 1;
		heroAnim = heroObj.GetComponentInChildren<SkeletonAnimation>();



		Transform tradeTrans = transform.FindChild("_TradePanel");
		tradeUnitBgObj = tradeTrans.FindChild("BG_SpritePanel").gameObject;
		this.effectTrade = transform.FindChild("Effect").gameObject;
		// The trade effect stays hidden until startTradeAnimation or startReTradeAnimation turns
		// it on.
		this.effectTrade.SetActive(false);
		
		Transform btnPanel = tradeTrans.FindChild("ButtonPanel");
		mygoldLabel = btnPanel.FindChild("GoldButton").FindChild("GoldLabel").GetComponent<UILabel>();
		mycashLabel = btnPanel.FindChild("CashButton").FindChild("CashLabel").GetComponent<UILabel>();
        
        Transform MainBG = transform.FindChild("MainBG");
		unitBoxTrans = MainBG.FindChild("UnitBox");

		upgradePanelTrans = unitBoxTrans.FindChild("UpgradePanel");
		ScrollCameraTrans = upgradePanelTrans.FindChild("ScrollCameraButton");

		
		Transform goldTrans = unitBoxTrans.FindChild("LabelChild");
		goldLabel = goldTrans.FindChild("GOLD").GetComponent<UILabel>();

		Transform labelPanel = tradeTrans.FindChild("LabelPanel");	
		titleLabel = this.transform.FindChild("ButtonPanel").FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>();
		titleLabel.text = Lang.getString("CL00816");

		// The capture button is added only when UtilFactory.CheckGooglerecordingAPI returns true;
		// otherwise screencaptureButton stays null.
		if(UtilFactory.CheckGooglerecordingAPI())
		{
			screencaptureButton = NGUITools.AddChild(transform.FindChild("ButtonPanel").gameObject, ResourceFactory.Load("prefabs/INTERFACE/ScreencaptureButton") as GameObject);
			screencaptureButton.transform.localPosition = new Vector3(-593f,-311f,0f);
		}

		buttonLabel = unitBoxTrans.FindChild("ButtonChild").FindChild("TradeButton").FindChild("Label").GetComponent<UILabel>();
		buttonLabel.text = Lang.getString("CL00815");
		

		unitAnimPanel = tradeTrans.FindChild("unitAnimPanel");
		
		Transform unit1Trans = tradeTrans.FindChild("BG_SpritePanel");
		anim1Trans = unit1Trans.FindChild("Unit1");
		Transform label1Trans = anim1Trans.FindChild("Label");
		base_nameLabel = label1Trans.FindChild("Name").GetComponent<UILabel>();
		base_upCountLabel= label1Trans.FindChild("UpgradeCount").GetComponent<UILabel>();
		
		Transform baseTypeTrans = anim1Trans.FindChild("Positon");
		baseTypeLong = baseTypeTrans.FindChild("Long").gameObject;
		baseTypeShort = baseTypeTrans.FindChild("Short").gameObject;
		baseTypeTanker = baseTypeTrans.FindChild("Tanker").gameObject;
		baseTypeSupport = baseTypeTrans.FindChild("Support").gameObject;
		baseTypeMage = baseTypeTrans.FindChild("Mage").gameObject;
		
		this.starSprite = anim1Trans.FindChild("Star").GetComponentInChildren<UISprite>();
		
		anim2Trans = unit1Trans.FindChild("Unit2");
		
		Transform label2Trans = anim2Trans.FindChild("Label");
		stuff_nameLabel = label2Trans.FindChild("Name").GetComponent<UILabel>();
		stuff_upCountLabel = label2Trans.FindChild("UpgradeCount").GetComponent<UILabel>();
		
		Transform stuffTypeTrans = anim2Trans.FindChild("Positon");
		stuffTypeLong = stuffTypeTrans.FindChild("Long").gameObject;
		stuffTypeShort = stuffTypeTrans.FindChild("Short").gameObject;
		stuffTypeTanker = stuffTypeTrans.FindChild("Tanker").gameObject;
		stuffTypeSupport = stuffTypeTrans.FindChild("Support").gameObject;
		stuffTypeMage = stuffTypeTrans.FindChild("Mage").gameObject;
		
		stuffStarSprite = anim2Trans.FindChild("Star").GetComponentInChildren<UISprite>();
		selectType = string.Empty;
		
		girdPanel = unitBoxTrans.FindChild("dragPanel");
		grid = girdPanel.FindChild("grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		
		ServerData.setVisibleTown(true);
	}
	private void appearHero()
	{
		// Slides the hero panel from the x of -1500 set in Awake to -380 over half a second.
		iTween.MoveTo(leftAnimPanel.gameObject, iTween.Hash("x",-380, "time", 0.5f, "islocal", true));
	}

	/// <summary>
	/// Sets the text from a Lang key and slides the panel up to y -80; disappearTextPanel later
	/// sends it to y -860, lower than its starting y of -500.
	/// </summary>
	private void appearTextPanel(string txt)
	{ 
		this.textLabel.text = Lang.getString(txt);
		iTween.MoveTo(this.textPanelTrans.gameObject, iTween.Hash("y", -80, "time", 0.5f, "islocal", true)); 
	}
	
	private void disappearTextPanel()
	{
		
		iTween.MoveTo(this.textPanelTrans.gameObject, iTween.Hash("y", -860, "time", 1f, "islocal", true));
	}
	
	/// <summary>
	/// The unit box moves between y 0 (shown) and y -860 (hidden), and each move takes one second.
	/// </summary>
	private void appearUnitBox()
	{
		iTween.MoveTo(this.unitBoxTrans.gameObject, iTween.Hash("y", 0, "time", 1f, "islocal", true));
	}
	
	private void disappearUnitBox()
	{
		iTween.MoveTo(this.unitBoxTrans.gameObject, iTween.Hash("y",-860, "time", 1f, "islocal", true));
	}

	[SkipRename]
	private void touchClicked()
	{
		// Reached from a screen touch and also from init at tutorial step T40; isClicked stops
		// repeated touches from restarting the slides.
		if(!this.isClicked)
		{
			this.isClicked = true;
			disappearTextPanel();
			appearUnitBox();
		}
	}

	[SkipRename]
	private void upgradeClicked()
	{
		// Needs a picked material, meaning a non-empty selectType. If any of the base unit's six
		// accessory ids is above zero, a confirm dialog is opened with this object and the method
		// name "requestTrade", which is how requestTrade is reached in that case. When all six are
		// zero or below, the trade is requested at once.
		if(this.selectType.Length>0)
		{	
			if(common.accessory_id1 > 0 || common.accessory_id2 > 0 || common.accessory_id3 > 0
			   || common.accessory_id4 > 0 || common.accessory_id5 > 0  || common.accessory_id6 > 0 )
			{
				ServerData.ConfirmDialog(this.gameObject, "requestTrade", Lang.getString("CL01275"));
			}
			else
			{	
				requestTrade();
			}
		}
	}

	[SkipRename]
	private void help()
	{
		// Opens the unit help dialog on its trade page, but not once a trade has started.
		if(!this.isTrade)
		{
			GameObject go = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/unitHelpDialog") as GameObject);
			UnitHelpDialog dialog = go.GetComponent<UnitHelpDialog>();
			dialog.tradeClicked();
		}
	}
	[SkipRename]
	private void requestTrade()
	{
		// At tutorial step T41 the tutorial is advanced first and isTutorial is passed on.
		// isBackKeyLock is set here and cleared only near the end of startTradeAnimation, so the
		// back key stays locked for the whole trade sequence.
		bool isTutorial = false;
		if(TutorialManager.tutorialmanager!=null && 
		   TutorialManager.tutorialmanager.getCurrentStep()== TutorialFactory.TUTORIALSTEP.T41 
		   )
		{
			ServerData.nextTutorial(gameObject.name);
			isTutorial = true;
		}
		
		ServerData.isBackKeyLock = true;
		equipParent.unitParent.invenParent.requestTrade(this.common.serverId, this.stuffid, this, isTutorial);
	}

	/// <summary>
	/// isTrade turns true in tradeStart and is never reset here. tradeServerid and tradeRefcol keep
	/// that trade's ids for the re-trade request and for its ruby price lookup.
	/// </summary>
	private bool isTrade = false;
	private string tradeServerid, tradeRefcol;
	/// <summary>
	/// Stores the trade's ids and starts startTradeAnimation. tradeRefcol is a key into
	/// ServerData.unitidGrade2UnitBaseStatModelHash, and its last character is read as a digit.
	/// </summary>
	public void tradeStart(string tradeRefcol, string tradeServerid)
	{	
		this.tradeServerid = tradeServerid;
		this.tradeRefcol = tradeRefcol;
		isTrade = true;
		StartCoroutine(startTradeAnimation(tradeRefcol));
	}





	/// <summary>
	/// A timed sequence with 4.85 s of waits in total. Both units run off to x 1200 over 2 s, and
	/// the background is hidden. The result unit is spawned at x 1300, mirrored and drawn black,
	/// and then the hero fades out. With the effect on, the result unit moves to (5, 75). After
	/// that the result dialog opens, the spawned unit is hidden, the back key is unlocked and the
	/// parent panel's closeCallback runs.
	/// </summary>
	private IEnumerator startTradeAnimation(string tradeRefcol)
	{
		appearTextPanel("CL00876");
		disappearUnitBox();
		tradeUnitBgObj.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		baseAnim.state.SetAnimation(0,"run",true);
		iTween.MoveTo(baseAnim.gameObject, iTween.Hash("x", 1200, "islocal", true , "time", 2f , "easetype",iTween.EaseType.easeInCubic));
		stuffAnim.state.SetAnimation(0,"run",true);
		iTween.MoveTo(this.stuffAnim.gameObject, iTween.Hash("x", 1200, "islocal", true , "time", 2f , "easetype",iTween.EaseType.easeInCubic));


		SkeletonAnimation resultAnim = null;
		UnitBaseStatModel resultStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tradeRefcol];
		GameObject animObj = ResourceFactory.Load("prefabs/battle/UNIT/"+resultStat.prefabs) as GameObject;
		GameObject resultRoot = null;
		if(animObj != null)
		{
			resultRoot = NGUITools.AddChild(unitAnimPanel.gameObject , animObj);
			// The battle prefab's UnitManager component is removed; only its animMon/anim skeleton
			// is driven from this dialog.
			Destroy(resultRoot.GetComponent<UnitManager>());
			resultRoot.transform.localPosition= new Vector3(1300f,135f,0f);
			
			resultAnim = resultRoot.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			resultAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			resultRoot.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		}
		resultAnim.state.SetAnimation(0,"run",true);
		// Rotating 180 degrees about y mirrors the unit, and setting r, g and b to zero draws it
		// black with its alpha unchanged.
		resultAnim.transform.localRotation = Quaternion.Euler(new Vector3(0, 180,0));

		resultAnim.skeleton.r = 0;
		resultAnim.skeleton.g = 0;
		resultAnim.skeleton.b = 0;

		yield return new WaitForSeconds(1.2f);

		disappearTextPanel();
		// Tweens a value from 1 down to 0 over half a second and hands each step to
		// heroUnitFadeout, which writes it into the hero skeleton's alpha.
		iTween.ValueTo(gameObject, iTween.Hash("from",1, "to",0.0f, "time", 0.5f, "onupdatetarget", gameObject, "onupdate","heroUnitFadeout"));

		yield return new WaitForSeconds(0.3f);
		
		this.effectTrade.SetActive(true);
		iTween.MoveTo(resultRoot, iTween.Hash("x", 5, "y", 75, "islocal", true , "time", 2.5f , "easetype",iTween.EaseType.easeInCubic));
		// 트레이드 가로 원대위치 5 세로 원대위치 75
	

		yield return new WaitForSeconds(2.55f);//2.55

		
		// Opened once the 2.5 s move has had 2.55 s to finish. resultObj is kept so that a
		// successful re-trade can destroy this dialog.
		resultObj = ServerData.add_NewDialog(ServerData.dialogPanel,  ResourceFactory.Load("prefabs/UnitDialog/UnitTradeResultDialog") as UnityEngine.GameObject , 50f , new Vector3());
		
		UnitTradeResultDialog de = resultObj.GetComponent<UnitTradeResultDialog>();
		// The star count is the last character of tradeRefcol parsed as an int, so a key ending in
		// 5 gives 5. A key ending in a non-digit makes int.Parse throw.
		de.init(resultStat, int.Parse(tradeRefcol.Substring(tradeRefcol.Length-1)), this);

		yield return new WaitForSeconds(0.2f);
		resultRoot.SetActive(false);


		yield return new WaitForSeconds(0.1f);
		// Unlocks the back key that requestTrade locked, then runs the parent panel's close
		// callback.
		ServerData.isBackKeyLock = false;
		equipParent.unitParent.closeCallback();




	}


	/// <summary>
	/// A shorter version of startTradeAnimation, with no run-off of the old units and no hero fade.
	/// The new unit is spawned black at x 1300 and moved to (5, 75) with the effect on, and a fresh
	/// result dialog opens. close() then destroys this dialog 0.3 s later. The id passed in is the
	/// server's "unitid" reply, so the star digit comes from that id.
	/// </summary>
	private IEnumerator startReTradeAnimation(string tradeRefcol)
	{
			SkeletonAnimation resultAnim = null;
			UnitBaseStatModel resultStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tradeRefcol];
			GameObject animObj = ResourceFactory.Load("prefabs/battle/UNIT/"+resultStat.prefabs) as GameObject;
			GameObject resultRoot = null;
			if(animObj != null)
			{
			resultRoot = NGUITools.AddChild(unitAnimPanel.gameObject , animObj);
			Destroy(resultRoot.GetComponent<UnitManager>());
			resultRoot.transform.localPosition= new Vector3(1300f,135f,0f);
			
			resultAnim = resultRoot.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			resultAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			resultRoot.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);


			}
			resultAnim.state.SetAnimation(0,"run",true);
			resultAnim.transform.localRotation = Quaternion.Euler(new Vector3(0, 180,0));
			resultAnim.skeleton.r = 0;
			resultAnim.skeleton.g = 0;
			resultAnim.skeleton.b = 0;
			yield return new WaitForSeconds(0.5f);
			
			this.effectTrade.SetActive(true);
			iTween.MoveTo(resultRoot, iTween.Hash("x", 5, "y", 75, "islocal", true , "time", 2.5f , "easetype",iTween.EaseType.easeInCubic));
			// 트레이드 가로 원대위치 5 세로 원대위치 75
			
			
			yield return new WaitForSeconds(2.55f);
			
			
			resultObj = ServerData.add_NewDialog(ServerData.dialogPanel,  ResourceFactory.Load("prefabs/UnitDialog/UnitTradeResultDialog") as UnityEngine.GameObject , 50f , new Vector3());
			
			UnitTradeResultDialog de = resultObj.GetComponent<UnitTradeResultDialog>();
		de.init(resultStat, int.Parse(tradeRefcol.Substring(tradeRefcol.Length-1)), this);
			
			yield return new WaitForSeconds(0.2f);
			resultRoot.SetActive(false);
			
			
			yield return new WaitForSeconds(0.1f);
			close();

		}


	/// <summary>
	/// Receives each step of the tween started in startTradeAnimation, from 1 down to 0, as the
	/// hero skeleton's alpha.
	/// </summary>
	private void heroUnitFadeout(float temp)
	{
	
		this.heroAnim.skeleton.a = temp;

	}


	/// <summary>
	/// Must run after Awake, because it writes into the widgets Awake looked up. It copies the
	/// unit's models from equipParent and shows the trade's gold cost, the player's gold and cash
	/// with thousands separators, and the unit's name, enchant level, class icon and stars.
	/// </summary>
	public void init(EquipPanel equipParent)
	{
		this.equipParent = equipParent;
		this.common = equipParent.common;
		this.stat = equipParent.stat;
		this.list = equipParent.unitParent.invenParent.sortedList;

		// tradeGoldTable is indexed by common.grade, so the grade has to be a valid index into it.
		goldLabel.text = ServerData.getWealthFormatComma( equipParent.unitParent.invenParent.tradeGoldTable[common.grade]);
		mygoldLabel.text = String.Format("{0:N0}", ServerData.gold);
		mycashLabel.text = String.Format("{0:N0}",ServerData.cash);

		base_nameLabel.text = stat.unitName;

		// An enchant level of 0 shows nothing; a level of 7 shows "+7".
		if(common.weapon_enchantLevel==0)
		{
			base_upCountLabel.text = string.Empty;
		}
		else
		{
			base_upCountLabel.text = "+"+common.weapon_enchantLevel;
		}

		
		// Exactly one of the five class icons is turned on, chosen by whether stat.type equals
		// "tanker", "long", "short", "support" or "mage". A type matching none of them leaves the
		// icons as they were.
		if(stat.type.CompareTo("tanker") ==0)
		{
			baseTypeTanker.SetActive(true);
			if(baseTypeLong!=null)	baseTypeLong.SetActive(false);
			if(baseTypeShort!=null)	baseTypeShort.SetActive(false);
			if(baseTypeSupport!=null)	baseTypeSupport.SetActive(false);
			if(baseTypeMage!=null)	baseTypeMage.SetActive(false);
		}
		else if(stat.type.CompareTo("long") ==0)
		{
			baseTypeLong.SetActive(true);
			if(baseTypeTanker!=null)	baseTypeTanker.SetActive(false);
			if(baseTypeShort!=null)	baseTypeShort.SetActive(false);
			if(baseTypeSupport!=null)	baseTypeSupport.SetActive(false);
			if(baseTypeMage!=null)	baseTypeMage.SetActive(false);
		}
		else if(stat.type.CompareTo("short") ==0)
		{
			baseTypeShort.SetActive(true);
			if(baseTypeTanker!=null)	baseTypeTanker.SetActive(false);
			if(baseTypeLong!=null)	baseTypeLong.SetActive(false);
			if(baseTypeSupport!=null)	baseTypeSupport.SetActive(false);
			if(baseTypeMage!=null)	baseTypeMage.SetActive(false);
		}

		else if(stat.type.CompareTo("support") ==0)
		{
			baseTypeSupport.SetActive(true);
			if(baseTypeTanker!=null)	baseTypeTanker.SetActive(false);
			if(baseTypeLong!=null)	baseTypeLong.SetActive(false);
			if(baseTypeShort!=null)	baseTypeShort.SetActive(false);
			if(baseTypeMage!=null)	baseTypeMage.SetActive(false);
		}
		else if(stat.type.CompareTo("mage") ==0)
		{
			baseTypeMage.SetActive(true);
			if(baseTypeSupport!=null)	baseTypeSupport.SetActive(false);
			if(baseTypeTanker!=null)	baseTypeTanker.SetActive(false);
			if(baseTypeLong!=null)	baseTypeLong.SetActive(false);
			if(baseTypeShort!=null)	baseTypeShort.SetActive(false);
		}

		
	
		


		// The base unit's skeleton is built only on the first init. A worn costume's id replaces
		// the stat's prefab name as the resource to load, and the unit stands at x 60 in
		// unitAnimPanel.
		if(baseAnim==null)
		{
			string costumeId = null;
			playerCostume cost = ServerData.getUseCostume(common.serverId);
			if(cost != null)
			{
				costumeId = cost.modelData.costume_id;
			}
			else
			{
				costumeId = stat.prefabs;
			}

			GameObject animObj = ResourceFactory.Load("prefabs/battle/UNIT/"+ costumeId) as GameObject;
			if(animObj != null)
			{
				GameObject heroObj = NGUITools.AddChild(unitAnimPanel.gameObject , animObj);
				Destroy(heroObj.GetComponent<UnitManager>());
				heroObj.transform.localPosition= new Vector3(60f,135f,0f);

				baseAnim = heroObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				baseAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			}
			baseAnim.state.SetAnimation(0,"stand",true);
		}

		titleLabel.GetComponent<UILabel>().text = Lang.getString("CL00817");
		buttonLabel.GetComponent<UILabel>().text = Lang.getString("CL00815");
 
		// The star sprite name joins maxGrade, "Star" and grade, so a maxGrade of 6 and a grade of
		// 4 give "6Star4".
		this.starSprite.spriteName = stat.maxGrade + "Star" + common.grade;


		// Clears any earlier pick and hides the material slot, so upgradeClicked stays inert until
		// setSelect runs again.
		selectType = string.Empty;

		anim2Trans.gameObject.SetActive(false);
		appearHero();
		appearTextPanel("CL00875");
		setGrid();

		// At tutorial step T40 the first touch is simulated and the tutorial advances.
		if(TutorialManager.tutorialmanager!=null && TutorialManager.tutorialmanager.getCurrentStep()==TutorialFactory.TUTORIALSTEP.T40)
		{
			touchClicked();
			ServerData.nextTutorial(gameObject.name);
		}

		
		// The hot-time grid is emptied and rebuilt on each init. Only the "specifictrade" event is
		// checked, and its button is added only while the event is on.
		UIGrid grid = transform.FindChild("HotTimePanel/GridPanel/grid").GetComponent<UIGrid>();
		ServerData.deleteItem(grid.gameObject);
		
		string[] typeList = {"specifictrade"};

		for(int i=0; i<typeList.Length; i++)  
		{
			HotTimeModel model = ServerData.getHotTimeModel(typeList[i]);
			if(model!=null && model.isOn)
			{
				GameObject button = NGUITools.AddChild(grid.gameObject , ResourceFactory.Load("prefabs/INTERFACE/hotTimeItemButton") as GameObject);
				button.GetComponent<HotTimeItemButton>().init(model, HotTimeItemButton.POPUP_ALIGN.RIGHT);
			}
		}
		grid.Reposition();
		
	}

	/// <summary>
	/// Adds a button for each inventory unit that can be traded away with the base unit. The unit
	/// must not be used in GUILDWARDEFENSE or STAGE contents and must not be the base unit itself.
	/// It must have the same grade, a level of at least UNITMAXLEVEL and a weapon enchant of at
	/// least UNITENCHANTMAX, and it must not be locked.
	/// </summary>
	private void setGrid()
	{
		GameObject item = ResourceFactory.Load("prefabs/UnitDialog/UnitTradeItemButton") as GameObject;

		this.itemList = new UnitTradeItemButton[this.list.Count];


		for(int i=0 ; i<this.list.Count; i++)
		{
			JToken itemToken = this.list[i];
			// Only the exact string "true" locks an entry; a missing or any other value counts as
			// unlocked.
			bool islock = itemToken.Value<string>("islock")!=null && itemToken.Value<string>("islock").CompareTo("true")==0 ? true : false;
			bool isNotVisible = itemToken.Value<string>("contents")!=null && 
				(itemToken.Value<string>("contents").Equals("GUILDWARDEFENSE") ||
				itemToken.Value<string>("contents").Equals("STAGE")
				);
			
			if(!isNotVisible &&
				itemToken.Value<long>("id") != common.serverId 
			   && itemToken.Value<int>("grade") == common.grade 
			   && itemToken.Value<int>("level") >= ServerData.UNITMAXLEVEL
			   && itemToken.Value<int>("weaponenlev") >= ServerData.UNITENCHANTMAX 
			   && !islock)
			{
				GameObject obj = NGUITools.AddChild(this.gridObject , item);
				UnitTradeItemButton script = obj.GetComponent<UnitTradeItemButton>();
				script.init(this, itemToken);

				// Stored at the list index rather than packed, so entries that are filtered out
				// leave null slots.
				this.itemList[i] = script;

				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			}
		}

		this.grid.Reposition();
	}


	/// <summary>
	/// Takes a material unit's server id. Every other non-null button gets notSelect, the matching
	/// one is left as it is, and then setStuffUnit shows the pick.
	/// </summary>
	public void setSelect(long serverid)
	{	
		for(int i=0; i<itemList.Length; i++)
		{
			if(itemList[i]!=null && itemList[i].common.serverId !=  serverid)
			{
				itemList[i].notSelect();
			}
		}		

		setStuffUnit(serverid);		
		
	} 








	
	/// <summary>
	/// Advances tutorial step T41 if it is current. It then replaces the previous material skeleton
	/// with the picked unit's skeleton at x 420 and fills the second slot the same way init fills
	/// the base slot. If no button has this id, the slot is shown but left empty, and stuffid and
	/// selectType keep their earlier values.
	/// </summary>
	private void setStuffUnit(long serverid)
	{
		
		if(TutorialManager.tutorialmanager!=null && TutorialManager.tutorialmanager.getCurrentStep()==TutorialFactory.TUTORIALSTEP.T41)
		{
			ServerData.nextTutorial(gameObject.name);
		}

		this.anim2Trans.gameObject.SetActive(true);

		// Destroy here removes the previous pick's whole unit object from unitAnimPanel before a
		// new one is added.
		if(this.stuffAnim != null)
		{
			Destroy(this.stuffAnim.transform.parent.parent.gameObject);
			this.stuffAnim = null;
		}

		UnitTradeItemButton selectbtn = null;
		for(int i=0; i<itemList.Length; i++)
		{
			if(itemList[i]!=null && itemList[i].common.serverId == serverid)
			{
				selectbtn = itemList[i];
				break;
			}
		}


		if(selectbtn != null)
		{
			string costumeId = null;
			playerCostume cost = ServerData.getUseCostume(selectbtn.common.serverId);
			if(cost != null)
			{
				costumeId = cost.modelData.costume_id;
			}
			else
			{
				costumeId = selectbtn.stat.prefabs;
			}

			GameObject animObj = ResourceFactory.Load("prefabs/battle/UNIT/"+ costumeId) as GameObject;
			if(animObj != null)
			{
				GameObject heroObj = NGUITools.AddChild(unitAnimPanel.gameObject , animObj);
				Destroy(heroObj.GetComponent<UnitManager>());
				heroObj.transform.localPosition= new Vector3(420f,135f,-0f);
				
				stuffAnim = heroObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				stuffAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
			}


			stuffid = serverid;

			stuffAnim.state.SetAnimation(0,"stand",true);
			// selectType is filled from the base unit's stat.category, not the picked unit's; an
			// empty category keeps upgradeClicked inert.
			selectType = stat.category;
			
			stuffStarSprite.spriteName = selectbtn.stat.maxGrade + "Star" + selectbtn.common.grade;
			stuff_nameLabel.text = selectbtn.stat.unitName;
			
			
			if(selectbtn.common.weapon_enchantLevel==0)
			{
				stuff_upCountLabel.text = string.Empty;
			}
			else
			{
				stuff_upCountLabel.text = "+"+selectbtn.common.weapon_enchantLevel;
			}
			
			
			
			if(selectbtn.stat.type.CompareTo("tanker") ==0)
			{
				stuffTypeTanker.SetActive(true);
				if(stuffTypeLong!=null)	stuffTypeLong.SetActive(false);
				if(stuffTypeShort!=null)	stuffTypeShort.SetActive(false);
				if(stuffTypeSupport!=null)	stuffTypeSupport.SetActive(false);
				if(stuffTypeMage!=null)	stuffTypeMage.SetActive(false);
			}
			else if(selectbtn.stat.type.CompareTo("long") ==0)
			{
				stuffTypeLong.SetActive(true);
				if(stuffTypeTanker!=null)	stuffTypeTanker.SetActive(false);
				if(stuffTypeShort!=null)	stuffTypeShort.SetActive(false);
				if(stuffTypeSupport!=null)	stuffTypeSupport.SetActive(false);
				if(stuffTypeMage!=null)	stuffTypeMage.SetActive(false);
			}
			else if(selectbtn.stat.type.CompareTo("short") ==0)
			{
				stuffTypeShort.SetActive(true);
				if(stuffTypeTanker!=null)	stuffTypeTanker.SetActive(false);
				if(stuffTypeLong!=null)	stuffTypeLong.SetActive(false);
				if(stuffTypeSupport!=null)	stuffTypeSupport.SetActive(false);
				if(stuffTypeMage!=null)	stuffTypeMage.SetActive(false);
			}

			else if(selectbtn.stat.type.CompareTo("support") ==0)
			{
				stuffTypeSupport.SetActive(true);
				if(stuffTypeTanker!=null)	stuffTypeTanker.SetActive(false);
				if(stuffTypeLong!=null)	stuffTypeLong.SetActive(false);
				if(stuffTypeShort!=null)	stuffTypeShort.SetActive(false);
				if(stuffTypeMage!=null)	stuffTypeMage.SetActive(false);
			}
			else if(selectbtn.stat.type.CompareTo("mage") ==0)
			{
				stuffTypeMage.SetActive(true);
				if(stuffTypeSupport!=null)	stuffTypeSupport.SetActive(false);
				if(stuffTypeTanker!=null)	stuffTypeTanker.SetActive(false);
				if(stuffTypeLong!=null)	stuffTypeLong.SetActive(false);
				if(stuffTypeShort!=null)	stuffTypeShort.SetActive(false);
			}
		}
	}

	/// <summary>
	/// isReTrade turns true after a successful re-trade reply, and reTradeComfirm ignores later
	/// calls once it is set.
	/// </summary>
	public bool isReTrade = false;
	private GameObject resultObj = null;
	[SkipRename]
	public void reTradeComfirm()
	{
		if(!isReTrade)
		{
			// Opens a ruby-cost confirm whose price is the entry of reTradeRubyTale indexed by the
			// last digit of tradeRefcol; a tradeRefcol ending in 3 reads entry 3. The method name
			// "reTradeExe" is passed to the confirm dialog.
			ServerData.consumeDialog(this.gameObject, "reTradeExe", Lang.getString("CL02160"), "ruby"
			                         , equipParent.unitParent.invenParent.reTradeRubyTale[int.Parse(tradeRefcol.Substring(tradeRefcol.Length-1,1))].ToString()
			                         , string.Empty, Lang.getString("CL02203"), null);
		}
	}

	[SkipRename]
	private void reTradeExe()
	{

		
		// Shows the loading overlay, then serializes the session fields, tradeServerid and the
		// "retrade" command as JSON and sends them to the UNIT endpoint. The method name
		// "ServerConnect" is given as the handler for the reply.
		ServerData.ServerLoading();
		Hashtable param = new Hashtable();
		param.Add("lang" , ServerData.lang);
		param.Add("svr" , ServerData.svr);
		param.Add("platform" , ServerData.platform);
		param.Add("uid" , ServerData.uid);
		param.Add("tradeServerid" , tradeServerid);
		param.Add("langchannel" , ServerData.channel+ServerData.langChannel);
		
		param.Add("command" , "retrade");
		string body = JsonFx.Json.JsonWriter.Serialize(param);
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, 
		                                                              this.gameObject, 
		                                                              body, 
		                                                              1, 
		                                                              0, 
		                                                              "ServerConnect");
		StartCoroutine(request.send());
	}
	
	[SkipRename]
	public void ServerConnect(string text)
	{
		// Removes the loading overlay and branches on the reply's "command". For a successful
		// "retrade" it destroys the previous result dialog and marks the re-trade done. It then
		// shows any family mission toasts, stores the new cash, refreshes the displays, logs
		// Tapjoy events when they are on and replays the result animation for the returned
		// "unitid". A failed result, or a "notice", shows the server's message key as a toast.
		ServerData.ServerLoadingDelete();
		var jo = JObject.Parse(text);

		switch(jo.Value<string>("command"))
		{
		case "retrade":
		{
			ServerData.ServerLoadingDelete();
			if(jo.Value<string>("result").Equals("success"))
			{
				Destroy(resultObj);
				isReTrade = true;
				JArray mission = jo.Value<JArray>("familycomple");
				if(mission != null)
				{
					MissionCompleteToastFactory.showFamillyMissionToast(mission, 0.0f);
				}

				ServerData.cash = jo.Value<int>("resultCash");
				ServerData.refreshGoldNCash();

				mycashLabel.text = String.Format("{0:N0}",ServerData.cash);
				if(ServerData.isTapjoyOn)
				{
					ServerData.myUnitCountLog = jo.Value<int>("unitCount");
					string levelStr = ServerData.level.ToString();
					JToken tapjoyData = jo.Value<JToken>("tapjoydata");
					string target = TapjoyUnityManager.getReTradeParameter(tapjoyData);
					TapjoyUnityManager.trackEvent("Hero", "re_트레이드", levelStr, target);
					
					string baseGrade = jo.Value<string>("baseGrade");
					int hero = 0;
					if(baseGrade!=null)
					{
						// baseGrade is parsed and lowered by one for the event label, so "5" gives
						// 4. An unparsable value leaves hero at 0, which the subtraction then
						// makes -1.
						int.TryParse(baseGrade, out hero);
						hero -= 1;
					}

					// 재트레이드에 사용된 루비 획득을 위한 태잡 이벤트
					JToken tapjoyRubyData = jo.Value<JToken>("tapjoyrubydata");
					levelStr = "트레이드_"+hero+"성";
					target = TapjoyUnityManager.getCashParameter(tapjoyRubyData);
					TapjoyUnityManager.trackEvent("Currency", "루비", levelStr, target);
				}



				StartCoroutine(startReTradeAnimation(jo.Value<string>("unitid")));
			}
			else
			{
				ServerData.showToast(Lang.getString(jo.Value<string>("msg")));
			}
		}
			break;
			
		case "notice":
		{
			ServerData.showToast(Lang.getString(jo.Value<string>("msg")));
		}
			break;
		}

	}


	private void goldClicked()
	{
		// Opens the shop on its gold page, passing this object, but not once a trade has started;
		// cashClicked does the same for cash.
		if(!isTrade)
		{
			GameObject gameObject1 = ServerData.add_NewDialog(GameObject.Find("DialogPanel"),  ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as UnityEngine.GameObject , 50f , new Vector3());
			ShopDialog dialog1 = gameObject1.GetComponent<ShopDialog>();
			dialog1.initbuy("gold", this.gameObject);
		}
	}

	private void cashClicked()
	{
		if(!isTrade)
		{
			GameObject gameObject1 = ServerData.add_NewDialog(GameObject.Find("DialogPanel"),  ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as UnityEngine.GameObject , 50f , new Vector3());
			ShopDialog dialog1 = gameObject1.GetComponent<ShopDialog>();
			dialog1.initbuy("cash", this.gameObject);
		}
	}

	private void goldReset()
	{
		// Rewrites both wallet labels from ServerData using the N0 format, so 1234567 shows as
		// "1,234,567" under a culture that uses commas.
		mygoldLabel.text = String.Format("{0:N0}", ServerData.gold);
		mycashLabel.text = String.Format("{0:N0}",ServerData.cash);
	}

	private void immediClose()
	{
		// Destroys the dialog at once, unless a trade has started.
		if(!isTrade)
		{
			Destroy(this.gameObject);
		}
	}

	public void close()
	{
		// Destroys the dialog after 0.3 s; startReTradeAnimation ends by calling it.
		StartCoroutine(delayClose());
	}

	private IEnumerator delayClose()
	{
		yield return new WaitForSeconds(0.3f);
		Destroy(gameObject);
	}
}
