/*
 * Shows and drives one equipment stat row in an equip panel, using an EquipPanel for the actual
 * level-up actions. Awake caches the row's child widgets by hierarchy name, and init then fills
 * them from a UnitStatUpModel. The level-up button tells a short tap from a hold: a tap makes one
 * manager.levelup call on release, while a hold of 0.3 seconds or more switches the manager into
 * press mode until release. setLevelupTrue and setLevelupFalse show or hide the detail panel and
 * the selection highlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using Beebyte.Obfuscator;


[Skip]
public class UnitEquipmentItem : MonoBehaviour {

	/// <summary>
	/// Set only by init; every handler below dereferences both model and manager, so init must run
	/// before any button input arrives.
	/// </summary>
	private UnitStatUpModel model;
	private EquipPanel manager;

	private Transform statUpgradePrefab;
	private UISlider levelBar;
	private UILabel levelBarLabel;
	private UILabel levelCostLabel;
	private UILabel maxCostLabel;
	private UILabel levelLabel;
	private UILabel titleLabel;
	private UISprite itemSprite;
	private UISprite itemSprite2;
	private GameObject selectSprite;
	private GameObject upgradeButton;

	private float time = 0;
	/// <summary>
	/// True once a press has been held for 0.3 seconds; it stops the release from also counting as
	/// a single tap.
	/// </summary>
	private bool isPress = false;
	private bool checkPress = false;
	/// <summary>
	/// Blocks a new press from the moment one starts until 0.2 seconds after it is released.
	/// </summary>
	private bool isClicked = false;

	private UISprite levelupButtonSprite;
	private UISprite maxLevelupButtonSprite;
	private GameObject effectObj;

	private Coroutine pressCoroutine;

	// Use this for initialization
	public void init (UnitStatUpModel model, EquipPanel manager) {

		this.model = model;
		this.manager = manager;

		levelLabel.text = "Lv."+ model.level;
		// Only equipnum values 1, 2, 3 and 5 set icons; any other value leaves both sprites as
		// they are.
		switch(model.equipnum){
		case 1:
			itemSprite.spriteName = "attack";
			itemSprite2.spriteName = "attack";
			break;
		case 2:
			itemSprite.spriteName = "defense";
			itemSprite2.spriteName = "defense";
			break;
		case 3:
			itemSprite.spriteName = "defenseM";
			itemSprite2.spriteName = "defenseM";
			break;
		case 5:
			itemSprite.spriteName = "heart";
			itemSprite2.spriteName = "heart";
			break;
		}
		if(model.isLevelUp()){
			upgradeButton.gameObject.SetActive(true);
		}else{
			upgradeButton.gameObject.SetActive(false);
		}

		titleLabel.text = ServerData.changeStateName(model.option1);
		levelCostLabel.text = ServerData.getNumberFormatComma(model.getLevelUpPrice());
		maxCostLabel.text = ServerData.getNumberFormatComma(model.getMaxLevelUpprice());
		// Fraction of the maximum level, for example level 10 with a maximum of 50 gives 0.2.
		levelBar.value = model.level/(float)ServerData.UNITMAXLEVEL;
		levelBarLabel.text = "Lv. "+model.level+"/"+ServerData.UNITMAXLEVEL;
		
		if(model.isLevelUp()){
			levelupButtonSprite.spriteName = "OrangeButton_135x60";
			maxLevelupButtonSprite.spriteName = "RedButton_135x60";
		}else{
			levelupButtonSprite.spriteName = "GrayButton2";
			maxLevelupButtonSprite.spriteName = "GrayButton2";
		}
		// Runs after the labels are set, so any pending stat-gain popup appears over the refreshed
		// row.
		viewStatUp();

		StartCoroutine(delayPosition());
	}

	public void setEffect(){
		GameObject obj =  NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/UnitDialog/UnitEquipLevelUpEffect") as GameObject);
		obj.transform.localScale = Vector3.one*0.8f;
		var animation = obj.GetComponentInChildren<SkeletonAnimation>();
		if(animation != null){
			animation.state.GetCurrent(0).TimeScale = 2f;
		}
	}

	private IEnumerator delayPosition(){
		// Waits one frame before reading this item's localPosition, then offsets the child so it
		// sits at x of -125 in the parent's space (with unit scale). For example, an item at x of
		// 200 gives a local x of -325.
		yield return null;
		statUpgradePrefab.localPosition = new Vector3(-125 - transform.localPosition.x, -10, 0);
	}

	public void setLevelupTrue(){
		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT){
			ServerData.nextTutorial(gameObject.name);
		}
		statUpgradePrefab.gameObject.SetActive(true);
		selectSprite.SetActive(true);

		if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT){
			ServerData.nextTutorial(gameObject.name);
		}
	}
	public void setLevelupFalse(){
		ServerData.deleteItem(effectObj);
		statUpgradePrefab.gameObject.SetActive(false);
		selectSprite.SetActive(false);
	}

	private void levelupClicked(){
		manager.setEquipLevelUp(model.equipnum);

	}
	private void maxLevelUp(){
		// The gold check happens here; when gold is short, no level-up call is made and the shop
		// dialog opens.
		if(ServerData.gold >= model.getMaxLevelUpprice()){
			manager.selectLevelUp(model.equipnum);
			manager.maxLevelup();
		}else{
			ServerData.ShopConfirmDialog(manager.unitParent.gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));
			
		}
	}

	private void viewStatUp(){
		// Clearing upStat afterwards means each pending gain shows its popup and sound only once.
		if(model != null && !string.IsNullOrEmpty(model.upStat)){
			string strPopup = ServerData.changeStateName(model.upStat) +" +" + ServerData.changeStateValue(model.upStat, model.upStatValue);
			var label = (NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/UnitDialog/StatUpLabel2") as GameObject));
			label.GetComponent<StatUpLabel2>().init(strPopup);
			model.clearUpStat();
			ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/enhance_ability_up") as AudioClip, 1f);
		}
	}

	private void levelup(){

		if(!isClicked){
			isClicked = true;
			checkPress = true;
			// Selects this equipment before any tap or hold, so later manager calls act on it.
			manager.selectLevelUp(model.equipnum);
			
			pressCoroutine = StartCoroutine(delayPress());
		}
	}
	private IEnumerator delayPress(){
		yield return new WaitForSeconds(0.3f);
		// Still held after 0.3 seconds, so this becomes a hold rather than a tap.
		if(checkPress){
			isPress = true;
			manager.setLevelUpPress(isPress);
		}
	}
	private void release(){
		if(checkPress){
			checkPress = false;
			StartCoroutine(delayClicked());
			// Stops the pending hold check so that a quick tap never turns into press mode.
			if(pressCoroutine != null){
				StopCoroutine(pressCoroutine);
				pressCoroutine = null;
			}
			StartCoroutine(delayRelease());
		}
	}
	
	private IEnumerator delayClicked(){
		yield return new WaitForSeconds(0.2f);
		isClicked = false;
	}
	
	private IEnumerator delayRelease(){
		yield return null;
		// isPress is still false only for a tap, which gets exactly one level-up. A hold has
		// already been handled by the manager's press mode.
		if(!isPress){
			manager.levelup();
		}
		isPress = false;
		
		manager.setLevelUpPress(isPress);
	}

	void Awake(){
		// Every FindChild path must exist in the prefab; a missing child leaves a null here, and
		// the lookup chained on it then throws.
		Transform itemPanel = this.transform.FindChild("ItemPanel");
		Transform goldPanel = this.transform.FindChild("GoldPanel");
		levelLabel = itemPanel.FindChild("levelLabel").GetComponent<UILabel>();
		itemSprite = itemPanel.FindChild("itemSprite").GetComponent<UISprite>();
		upgradeButton = transform.FindChild("UpgradeButton").gameObject;
		selectSprite = itemPanel.FindChild("SelectSprite").gameObject;
		statUpgradePrefab = transform.FindChild("statUpgradePrefab");
		levelBar = statUpgradePrefab.FindChild("Progress Bar").GetComponent<UISlider>();
		levelBarLabel = levelBar.transform.FindChild("LevelLavel").GetComponent<UILabel>();
		levelCostLabel = goldPanel.FindChild("goldLabel").GetComponent<UILabel>();
		maxCostLabel = statUpgradePrefab.FindChild("LabelPanel").FindChild("maxCostLabel").GetComponent<UILabel>();
		titleLabel = statUpgradePrefab.FindChild("LabelPanel").FindChild("TitleLabel").GetComponent<UILabel>();
		levelupButtonSprite = statUpgradePrefab.FindChild("ButtonPanel").FindChild("LevelupButton").FindChild("Sprite").GetComponent<UISprite>();
		maxLevelupButtonSprite = statUpgradePrefab.FindChild("ButtonPanel").FindChild("MaxLevelupButton").FindChild("Sprite").GetComponent<UISprite>();
		itemSprite2 = statUpgradePrefab.FindChild("StateItemPanel").FindChild("itemSprite").GetComponent<UISprite>();
		effectObj = statUpgradePrefab.FindChild("StateItemPanel").FindChild("effectObj").gameObject;
	}
}
