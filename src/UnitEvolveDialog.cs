/*
 * Runs the unit evolution dialog. Awake caches the labels, sprites and animations under the
 * prefab, and init then fills them from the EquipPanel's unit model and stat and from the
 * inventory's gold and medal tables. The evolve button goes through upgradeClicked, which checks
 * gold and medal count before handing this dialog to the inventory's evolve request. The public
 * evolveStart plays a timed sequence of effects, swaps in the next-grade model, updates the star
 * and medal display and opens UnitEvolveResultDialog, whose close comes back through
 * closeCallback. While the sequence runs, isClicked blocks help, shop and close.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Skip]
public class UnitEvolveDialog : MonoBehaviour {

	/// <summary>
	/// Sorting order given to the unit model mesh and to every aura renderer, so they share one
	/// draw layer.
	/// </summary>
	private const int ANIM_ORDER = 5;

	/// <summary>
	/// Unit data taken from the EquipPanel in init; UnitEvolveDialog reads it for grade, id and
	/// server id, and UnitEvolveResultDialog reads it through its parent reference.
	/// </summary>
	public UnitCommonModel common;

	/// <summary>
	/// Assigned in init; gold and medal tables, unit reload and gold label refresh are all reached
	/// through it, so init must run before any button handler.
	/// </summary>
	public EquipPanel equipParent
	{
		set;
		get;
	}

	public bool buttonFlag
	{
		set;
		get;
	}

	private UnitBaseStatModel stat;
	private List<Newtonsoft.Json.Linq.JToken> allTokenList;

	private Transform anim1Trans;
	private SkeletonAnimation base_anim;

	private UILabel titleLabel;
	private UILabel mygoldLabel;
	private UILabel mycashLabel;
	private UILabel goldLabel;

	private UILabel base_nameLabel;
	private UILabel stuff_nameLabel;
	private UILabel base_upCountLabel;
	private UILabel stuff_upCountLabel;
	private UILabel etcLabel;
	private UILabel buttonLabel;

	// 장군 타입
	private GameObject base_typeShort;
	private GameObject base_typeLong;
	private GameObject base_typeTanker;
	private GameObject base_typeSupport;
	private GameObject base_typeMage;

	private UISprite starSprite;
	private SkeletonAnimation stoneAnim;
	private SkeletonAnimation backEffectAnim;
	private SkeletonAnimation starAnim;
	private GameObject auraEffectObj;
	private GameObject starParentObj;

	/// <summary>
	/// Medals of the selected type the player holds, and medals the current grade needs;
	/// setMedalPanel sets both.
	/// </summary>
	private int stoneCount = 0;
	private int makeStoneCount = 0;

	private UIButton evolveButton;
	private GameObject stoneButton;
	private GameObject evolveObj;
	private UISlider medalSlider;
	private UISprite medalSprite;
	private UILabel medalLabel;
	private UILabel typeLabel;

	private string itemid;
	private string selectType;

	private bool isClicked;	// animation plays, dialog is closing
	private bool isUpgrading; // server transaction not finished

	/// <summary>
	/// Finds each child by a fixed path, so a renamed or missing child makes the matching FindChild
	/// or GetComponent call fail here.
	/// </summary>
	void Awake()
	{
		Transform posGo = transform.FindChild("_EvolvePanel");
		anim1Trans = posGo.FindChild("Anim1Panel");
		auraEffectObj = anim1Trans.FindChild("unitevolvefeather").gameObject;

		Transform effectGo = transform.FindChild("Effect");
		stoneAnim = effectGo.FindChild("spineAnim").GetComponent<SkeletonAnimation>();
		backEffectAnim = effectGo.FindChild("spineBackAnim").GetComponent<SkeletonAnimation>();
		starParentObj = effectGo.FindChild("starParent").gameObject;
		starAnim = starParentObj.transform.FindChild("starAnim").GetComponent<SkeletonAnimation>();

		Transform pannelGo = posGo.FindChild("LabelPanel");
		mygoldLabel = pannelGo.FindChild("GoldLabel").GetComponent<UILabel>();
		mycashLabel = pannelGo.FindChild("CashLabel").GetComponent<UILabel>();
		goldLabel = pannelGo.FindChild("GOLD").GetComponent<UILabel>();
		base_nameLabel = pannelGo.FindChild("Name1").GetComponent<UILabel>();
		stuff_nameLabel = pannelGo.FindChild("Name2").GetComponent<UILabel>();
		base_upCountLabel = pannelGo.FindChild("UpgradeCount1").GetComponent<UILabel>();
		stuff_upCountLabel = pannelGo.FindChild("UpgradeCount2").GetComponent<UILabel>();
		titleLabel = transform.FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>();
		titleLabel.text = Lang.getString("CL00816");

		etcLabel = pannelGo.FindChild("Label").GetComponent<UILabel>();
		etcLabel.text = Lang.getString("CL00813");

		evolveButton = posGo.FindChild("ButtonPanel").FindChild("EvolveButton").GetComponent<UIButton>();
		buttonLabel = posGo.FindChild("ButtonPanel").FindChild("EvolveButton").FindChild("Label").GetComponent<UILabel>();
		buttonLabel.text = Lang.getString("CL00340");

		Transform bgPanelTrans = posGo.FindChild("BG_SpritePanel");
		Transform posTrans1 = bgPanelTrans.FindChild("Positon1");

		base_typeLong = posTrans1.FindChild("Long").gameObject;
		base_typeShort = posTrans1.FindChild("Short").gameObject;
		base_typeTanker = posTrans1.FindChild("Tanker").gameObject;
		base_typeSupport = posTrans1.FindChild("Support").gameObject;
		base_typeMage = posTrans1.FindChild("Mage").gameObject;

		Transform starTrans = bgPanelTrans.FindChild("Star1");
		starSprite = starTrans.FindChild("star").GetComponent<UISprite>();

		evolveObj = posGo.FindChild("TypePanel").gameObject;
		medalSprite = evolveObj.transform.FindChild("MedalSprite").GetComponent<UISprite>();
		medalLabel = evolveObj.transform.FindChild("Label").GetComponent<UILabel>();
		medalSlider = evolveObj.transform.FindChild("Progress Bar").GetComponent<UISlider>();
		typeLabel = evolveObj.transform.FindChild("TypeLabel").GetComponent<UILabel>();
		
		
		stoneButton = posGo.FindChild("ButtonPanel/StoneButton").gameObject;
		stoneButton.SetActive(true);
		typeLabel.text = Lang.getString("CL00814");
		// Medal panel stays hidden until init fills it.
		evolveObj.SetActive(false);
		
		// selectType stays empty until init copies the stat category into it.
		selectType = "";
		stuffReset();

		ServerData.setVisibleTown(true);
	}

	/// <summary>
	/// Shows or hides the second unit's name and upgrade-count labels together.
	/// </summary>
	private void bgView(bool isTrigger)
	{
		if(isTrigger)
		{
			stuff_nameLabel.gameObject.SetActive(true);
			stuff_upCountLabel.gameObject.SetActive(true);
		}
		else
		{
			stuff_nameLabel.gameObject.SetActive(false);
			stuff_upCountLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks run in order: pending request, then gold cost for the current grade, then medals. For
	/// example, 10 needed and 7 held gives a toast with 3.
	/// </summary>
	private void upgradeClicked()
	{
		if (isUpgrading)
		{
			return;
		}

		if (equipParent.unitParent.invenParent.evolveGoldTable[ common.grade ] <= ServerData.gold) 
		{
			if(stoneCount >= makeStoneCount)
			{
				// Set before the request so further taps return at the top instead of sending a
				// second request.
				isUpgrading = true;
				equipParent.unitParent.invenParent.requestEvolve(common.serverId,this);
			}
			else
			{
				int needCount = makeStoneCount -  stoneCount;
				string replaceString = LangFormatString.formatString(Lang.getString("CL02975"), new string[] { needCount.ToString() });
				ServerData.showToast(replaceString, false);
			}
		}
		else
		{
			// Not enough gold: the confirm dialog gets this object and goldPurchase as the
			// callback name.
			ServerData.ShopConfirmDialog(gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));
		}
	}

	[SkipRename]
	private void goStoneMix()
	{
		if (!isUpgrading)
		{
			StartCoroutine(showFragementCom());
		}
	}

	/// <summary>
	/// Fades in, waits 0.7 s, fades out, then adds the combination dialog at depth 50 and
	/// initialises it with this object.
	/// </summary>
	IEnumerator showFragementCom()
	{

		ServerData.dialogFadeIn (true);
		yield return new WaitForSeconds(0.7f);
		ServerData.dialogFadeIn (false);

		GameObject combiObj;
		combiObj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/fragmentsCombinationDialog") as GameObject, 50, Vector3.zero);

		CCLog.Log ("chk delete obj is : " + transform.parent.parent.parent.gameObject.name);
		combiObj.GetComponent<FragmentsCombinationDialog>().init(gameObject,true,true);
	}

	[SkipRename]
	private void goldPurchase()
	{
		ServerData.townmanager.info.goldClicked(gameObject);
	}

	public void evolveStart()
	{
		StartCoroutine(startEvolveAnimation());
	}

	/// <summary>
	/// Each step waits for the previous effect, so the result dialog opens after 1.5 + 1.8 + 0.2 +
	/// 0.8 + 0.3 + 0.5 + 1.4 = 6.5 s.
	/// </summary>
	IEnumerator startEvolveAnimation()
	{
		isClicked = true;
		evolveButton.isEnabled = false;
		evolveButton.UpdateColor (false);
		buttonLabel.color = UnityEngine.Color.grey;
		equipParent.unitParent.requestOneUnitLoad();
		stoneAnim.gameObject.SetActive(true);
		// Category "1" to "5" picks stone skins "1", "3", "5", "2" and "4"; any other value leaves
		// the current skin.
		switch (selectType) {
		case "1":
			stoneAnim.skeleton.SetSkin("1");
			break;
		case "2":
			stoneAnim.skeleton.SetSkin("3");
			break;
		case "3":
			stoneAnim.skeleton.SetSkin("5");
			break;
		case "4":
			stoneAnim.skeleton.SetSkin("2");
			break;
		case "5":
			stoneAnim.skeleton.SetSkin("4");
			break;
		}
		stoneAnim.state.SetAnimation(0, "att", false);
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_evol") as AudioClip);
		yield return new WaitForSeconds(1.5f);

		backEffectAnim.gameObject.SetActive(true);
		backEffectAnim.state.SetAnimation( 0, "effect", false );
		yield return new WaitForSeconds(1.8f);

		auraEffectObj.SetActive(true);
		Renderer[] rderObjs = auraEffectObj.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < rderObjs.Length; i++) {
			rderObjs[i].sortingOrder = ANIM_ORDER; ;
		}
		yield return new WaitForSeconds(0.2f);


		// The next-grade key is the unit id followed by grade + 1; for example, id "U10" at grade
		// 2 gives "U103".
		int resultGrade = common.grade + 1;
		string refcol = common.unitId+resultGrade;
		UnitBaseStatModel upgradeStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[refcol];
		
		
		// 애니매이션 초기화 후 재생.
		if (base_anim != null) {
			// base_anim sits at charObj/animMon/anim, so its grandparent is the whole model copy
			// created earlier.
			Destroy(base_anim.transform.parent.parent.gameObject);
		}
		base_anim = null;
		
		string prefabName = null;
		// An equipped costume's model overrides the next-grade prefab.
		playerCostume costume = ServerData.getUseCostume(common.serverId);
		if (costume != null) {
			prefabName = costume.modelData.costume_id;
		} else {
			prefabName = upgradeStat.prefabs;
		}
		
		GameObject animObj = ResourceFactory.Load("prefabs/battle/UNIT/"+prefabName) as GameObject;
		if(animObj != null)
		{
			GameObject charObj = NGUITools.AddChild(anim1Trans.gameObject, animObj);
			// Strips UnitManager from the battle prefab copy, leaving only its model and
			// animation.
			Destroy(charObj.GetComponent<UnitManager>());
			charObj.transform.localScale = charObj.transform.localScale * 1.3f;
			base_anim = charObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			base_anim.GetComponentInChildren<MeshRenderer>().sortingOrder = ANIM_ORDER; ;
		}
		base_anim.state.SetAnimation(0, "stand", true);
		yield return new WaitForSeconds(0.8f);

		starParentObj.SetActive(true);;
		starAnim.state.SetAnimation(0, "star", false);
		yield return new WaitForSeconds(0.3f);

		iTween.ScaleTo(starAnim.gameObject, iTween.Hash("x", 2f , "y", 2f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
		yield return new WaitForSeconds(0.5f);

		// Each result grade moves the star 31 units right, and each max grade shifts the row 16
		// left; maxGrade 5 and resultGrade 3 give 2 - 64 + 62 = 0.
		float moveX = 2 - 16 * ( common.maxGrade - 1 ) + 31 * (resultGrade - 1 );
		iTween.MoveTo(starParentObj, iTween.Hash ("x", moveX, "y", -162f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
		iTween.ScaleTo(starAnim.gameObject, iTween.Hash("x", 1f , "y", 1f, "time", 0.4f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
		yield return new WaitForSeconds(1.4f);

		starParentObj.SetActive(false);
		// Star sprite name follows the pattern maxGrade + "Star" + grade, for example "5Star3".
		starSprite.spriteName = upgradeStat.maxGrade+"Star"+resultGrade;
		// Shows the medals left after paying makeStoneCount; 12 held with 10 needed shows "2/10"
		// and a slider of 0.2, and any non-positive remainder leaves the slider at 0.
		medalLabel.text = (stoneCount-makeStoneCount)+"/"+makeStoneCount;
		medalSlider.value = ( stoneCount - makeStoneCount ) > 0 ? ( stoneCount - makeStoneCount ) / (float)makeStoneCount : 0;
		base_upCountLabel.text = "+" + "0";
		mygoldLabel.text = string.Format(ServerData.gold.ToString("N0"));
		GameObject resultDlg = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/UnitEvolveResultDialog") as GameObject, 100, Vector3.zero);
		// Passes the key for the grade before evolution; the result dialog compares that stat with
		// grade + 1 itself.
		resultDlg.GetComponent<UnitEvolveResultDialog>().init(common.unitId+common.grade,this);
		equipParent.unitParent.refreshUnitAnimation();
		// Cleared last so the result dialog's closeCallback is not ignored by close.
		isClicked = false;
	}

	/// <summary>
	/// Empties and hides the second unit's labels.
	/// </summary>
	private void stuffReset()
	{
		stuff_nameLabel.text = "";
		stuff_upCountLabel.text = "";
		bgView(false);
	}

	/// <summary>
	/// Called after Awake has cached the controls; shows the gold cost for the current grade, the
	/// player's gold and cash, the name and the enchant level.
	/// </summary>
	public void init(EquipPanel equipParent)
	{
		this.equipParent = equipParent;
		common = equipParent.common;
		stat = equipParent.stat;
		goldLabel.text = ServerData.getNumberFormatComma(equipParent.unitParent.invenParent.evolveGoldTable[common.grade]);
		mygoldLabel.text = string.Format(ServerData.gold.ToString("N0"));
		mycashLabel.text = string.Format(ServerData.cash.ToString("N0"));
		base_nameLabel.text = stat.unitName;

		// Enchant level 0 shows nothing instead of "+0".
		if (common.weapon_enchantLevel == 0) {
			base_upCountLabel.text = "";
		} else {
			base_upCountLabel.text = "+" + common.weapon_enchantLevel.ToString();
		}


		// Turns on the icon matching stat.type and hides the other four; an unmatched type leaves
		// all five as they were.
		if (stat.type == "tanker") {
			base_typeTanker.SetActive (true);

			if (base_typeLong != null) {
				base_typeLong.SetActive (false);
			}
			if (base_typeShort != null) {
				base_typeShort.SetActive (false);
			}
			if (base_typeSupport != null) {
				base_typeSupport.SetActive (false);
			}
			if (base_typeMage != null) {
				base_typeMage.SetActive (false);
			}
		} else if (stat.type == "long") {
			base_typeLong.SetActive (true);

			if (base_typeTanker != null) {
				base_typeTanker.SetActive (false);
			}
			
			if (base_typeShort != null) {
				base_typeShort.SetActive (false);
			}
			if (base_typeSupport != null) {
				base_typeSupport.SetActive (false);
			}
			if (base_typeMage != null) {
				base_typeMage.SetActive (false);
			}
		} else if (stat.type == "short") {
			base_typeShort.SetActive (true);

			if (base_typeTanker != null) {
				base_typeTanker.SetActive (false);
			}
			if (base_typeLong != null) {
				base_typeLong.SetActive (false);
			}
			if (base_typeSupport != null) {
				base_typeSupport.SetActive (false);
			}
			if (base_typeMage != null) {
				base_typeMage.SetActive (false);
			}
		} else if (stat.type == "support") {
			base_typeSupport.SetActive (true);

			if (base_typeTanker != null) {
				base_typeTanker.SetActive (false);
			}
			if (base_typeLong != null) {
				base_typeLong.SetActive (false);
			}
			if (base_typeShort != null) {
				base_typeShort.SetActive (false);
			}
			if (base_typeMage != null) {
				base_typeMage.SetActive (false);
			}
		} else if (stat.type == "mage") {
			base_typeMage.SetActive (true);

			if (base_typeSupport != null) {
				base_typeSupport.SetActive (false);
			}
			if (base_typeTanker != null) {
				base_typeTanker.SetActive (false);
			}
			if (base_typeLong != null) {
				base_typeLong.SetActive (false);
			}
			if (base_typeShort != null) {
				base_typeShort.SetActive (false);
			}
		}


		// The model is built only once, so a repeated init keeps the existing model.
		if(base_anim == null)
		{
			string prefabName = null;
			playerCostume costume = ServerData.getUseCostume(common.serverId);

			if (costume != null) {
				prefabName = costume.modelData.costume_id;
			} else {
				prefabName = stat.prefabs;
			}

			GameObject animObj = ResourceFactory.Load ("prefabs/battle/UNIT/" + prefabName) as GameObject;
			if (animObj != null) {
				GameObject charObj = NGUITools.AddChild (anim1Trans.gameObject, animObj);
				Destroy (charObj.GetComponent<UnitManager> ());
				charObj.transform.localScale = charObj.transform.localScale * 1.3f;
				base_anim = charObj.transform.FindChild ("animMon").FindChild ("anim").GetComponent<SkeletonAnimation> ();
				base_anim.GetComponentInChildren<MeshRenderer> ().sortingOrder = ANIM_ORDER;
			}
			base_anim.state.SetAnimation (0, "stand", true);
		}

		evolveObj.SetActive(true);
		starSprite.spriteName = stat.maxGrade+"Star"+common.grade;
		// The category chooses the medal item in setMedalPanel and the stone skin in
		// startEvolveAnimation.
		selectType = stat.category;
		setMedalPanel();
	}

	/// <summary>
	/// Maps selectType to a medal item, shows its icon and name, and reads the count needed for the
	/// current grade and the count held; 4 held with 10 needed shows "4/10" and a slider of 0.4.
	/// </summary>
	public void setMedalPanel()
	{
		itemid = changeTypeToItemid(selectType);
		medalSprite.atlas = ServerData.changeStringToAtlas (itemid);
		medalSprite.spriteName = itemid;

		makeStoneCount = equipParent.unitParent.invenParent.evolveMedalTable[ common.grade ];
		
		// If the item is not in the inventory, the label and slider show zero.
		if(ServerData.myInvenHash[itemid] != null)
		{
			InvenItemModel invenitem = ServerData.myInvenHash[itemid] as InvenItemModel;
			stoneCount = invenitem.count;
			medalLabel.text = stoneCount+"/"+makeStoneCount;
			medalSlider.value = stoneCount / (float)makeStoneCount;

		}
		else
		{
			medalLabel.text = "0/"+equipParent.unitParent.invenParent.evolveMedalTable[ common.grade ];
			medalSlider.value = 0;
		}

		BaseItemModel bim = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
		typeLabel.text = bim.itemName;
		mygoldLabel.text = string.Format(ServerData.gold.ToString("N0"));
		mycashLabel.text = string.Format(ServerData.cash.ToString("N0"));
	}

	/// <summary>
	/// Category "1" to "5" maps to "E3001" to "E3005"; any other value returns an empty string.
	/// </summary>
	private string changeTypeToItemid(string type)
	{
		string itemid = "";
		switch(type)
		{
		case "1":
			itemid = "E3001";
			break;
		case "2":
			itemid = "E3002";
			break;
		case "3":
			itemid = "E3003";
			break;
		case "4":
			itemid = "E3004";
			break;
		case "5":
			itemid = "E3005";
			break;
		}

		return itemid;
	}

	/// <summary>
	/// Ignored while the animation runs; otherwise opens the unit help dialog on its evolve
	/// section.
	/// </summary>
	private void help()
	{
		if (!isClicked) {
			GameObject popUp = NGUITools.AddChild(GameObject.Find ("PopUp"), ResourceFactory.Load ("prefabs/HelpDialog/unitHelpDialog") as GameObject);
			UnitHelpDialog helpDialog = popUp.GetComponent<UnitHelpDialog>();
			helpDialog.evolveClicked();
		}
	}

	/// <summary>
	/// Opens the shop on its gold or cash page with this object as the parent; ignored while the
	/// animation runs.
	/// </summary>
	private void goldClicked()
	{
		if (!isClicked) {
			GameObject dialog = ServerData.add_NewDialog (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/ShopDialog/ShopDialog") as GameObject, 50, new Vector3 (0f, 0f, 0f));
			ShopDialog shopDlg = dialog.GetComponent<ShopDialog> ();
			shopDlg.initbuy ("gold", gameObject);
		}
	}
	
	private void cashClicked()
	{
		if (!isClicked) {
			GameObject dialog = ServerData.add_NewDialog (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/ShopDialog/ShopDialog") as GameObject, 50, new Vector3 (0f, 0f, 0f));
			ShopDialog shopDlg = dialog.GetComponent<ShopDialog> ();
			shopDlg.initbuy ("cash", gameObject);
		}
	}
	
	/// <summary>
	/// Rewrites the gold and cash labels from ServerData.
	/// </summary>
	private void goldReset()
	{
		mygoldLabel.text = string.Format(ServerData.gold.ToString("N0"));
		mycashLabel.text = string.Format(ServerData.cash.ToString("N0"));
	}
	
	/// <summary>
	/// Opens the message dialog at y -800; this one is not blocked by isClicked.
	/// </summary>
	private void messageButtonClicked()
	{
		GameObject dialogScreen = ServerData.add_NewDialog (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/MessageDialog/MessageDialog") as GameObject, 0, new Vector3 (0f, -800f, 0f));
		dialogScreen.GetComponent<MessageDialog> ().parentObjectInit (gameObject);
	}

	/// <summary>
	/// Refreshes the unit panel's gold label before the delayed destroy.
	/// </summary>
	private void close()
	{
		if (!isClicked) {
			equipParent.unitParent.setGoldLabel ();
			StartCoroutine (delayClose ());
		}
	}

	/// <summary>
	/// Public entry used by UnitEvolveResultDialog; it keeps the same isClicked guard.
	/// </summary>
	public void closeCallback()
	{
		close();
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the fade-out call after it still runs.
	/// </summary>
	IEnumerator delayClose()
	{
		ServerData.dialogFadeIn (true);
		yield return new WaitForSeconds(0.3f);
		Destroy(gameObject);
		ServerData.dialogFadeIn (false);
	}
}
