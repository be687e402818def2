/*
 * Shows the result popup after a daily stage battle. Awake caches the child widgets; then either
 * init fills the win view from a server result token or defeatInit shows the defeat view. Both
 * store the two unit lists that battleInfoClicked later passes to a detail dialog. The button
 * handlers set ServerData flags, delete the "PopUp" object and load the "town" scene, and Start
 * plays the scale-up animation.
 */
using UnityEngine;
using LitJson;
using Battle;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using LegacyWOS;
using WOSBattleInterface;
using WOSDataTable;
using CodeStage.AntiCheat.ObscuredTypes;
using BestHTTP;
using Beebyte.Obfuscator;
using EVNEREN;

public class DailyResultManager : MonoBehaviour {

	private Transform winTrans;
	private Transform defeatTrans;
	private Transform rewardItemTrans;
	private Transform bonusItemTrans;
	private UISprite itemSprite;
	private UILabel countLabel;
	private UISprite bonusSprite;
	private UILabel bonusLabel;
	private GameObject dialogPanel;
	private UILabel descLabel;
    private BetterList<UnitManager> totalMyUnitList;
	private BetterList<UnitManager> totalEnemyUnitList;

    /// <summary>
    /// Expects Awake to have run already, since it uses the cached widgets. Reward and bonus ids
    /// are each handled the same way. An id starting with 'C' is looked up as a unit, and its last
    /// character is parsed as the evolve count (an id ending in "3" gives 3). Any other id is
    /// looked up as an item and labelled with its name and count: name "Gem" with count 5 gives
    /// "Gem x5". An empty id throws at the first-character check.
    /// </summary>
    public void init(JToken result, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList) {
		winTrans.gameObject.SetActive(true);
		defeatTrans.gameObject.SetActive(false);
		
		
		string rewardItem = result.Value<string>("rewarditem");
		int rewardCount = result.Value<int>("rewardcount");
		string bonusItem = result.Value<string>("bonusitem");
		int bonusCount = result.Value<int>("bonuscount");
		
		bool isRewardBonus = result.Value<bool>("isrewardbonus");
		
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
	
		if(rewardItem.ToCharArray()[0] == 'C') {
			// In this unit branch, rewardCount is not shown.
			UnitBaseStatModel unitModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[rewardItem];
			int evolveCount = int.Parse(rewardItem.Substring(rewardItem.Length - 1));
			itemSprite.atlas = ServerData.changeStringToAtlas(rewardItem);
			itemSprite.spriteName = unitModel.prefabs;
			countLabel.text = LangFormatString.formatString(Lang.getString("CL01183", false), new string[]{evolveCount.ToString(), unitModel.unitName});
		} else {
			BaseItemModel itemModel = (BaseItemModel)ServerData.itemId2BaseItemModelHash[rewardItem];
			itemSprite.atlas = ServerData.changeStringToAtlas(rewardItem);
			itemSprite.spriteName = rewardItem;
			countLabel.text= itemModel.itemName + " x" + rewardCount;
		}
		
		
		// When there is a bonus, the reward moves left to make room for it. Otherwise neither the
		// reward position nor the bonus object's active state is changed here.
		if(isRewardBonus) {
			rewardItemTrans.localPosition = new Vector3(-135.0f, -10.0f, 0.0f);
			bonusItemTrans.gameObject.SetActive(true);
			
			if(bonusItem.ToCharArray()[0] == 'C') {
				UnitBaseStatModel unitModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[bonusItem];
				int evolveCount = int.Parse(bonusItem.Substring(bonusItem.Length - 1));
				bonusSprite.atlas = ServerData.changeStringToAtlas(bonusItem);
				bonusSprite.spriteName = unitModel.prefabs;
				bonusLabel.text = LangFormatString.formatString(Lang.getString("CL01183", false), new string[]{evolveCount.ToString(), unitModel.unitName});
			} else {
				BaseItemModel itemModel = (BaseItemModel)ServerData.itemId2BaseItemModelHash[bonusItem];
				bonusSprite.atlas = ServerData.changeStringToAtlas(bonusItem);
				bonusSprite.spriteName = bonusItem;
				bonusLabel.text = itemModel.itemName + " x" + bonusCount;
			}
		}
		
		CCLog.Log ("difficulty is : " + ServerData.currentDifficulty);
		
		ServerData.addGuideMissionProgress();
		
		// The description is set on a later frame by the coroutine.
		StartCoroutine(delaySetDesc());
	}
	
	/// <summary>
	/// Waits one frame, then replaces the description only for difficulty 5. Any other difficulty
	/// keeps the label's existing text.
	/// </summary>
	IEnumerator delaySetDesc() {
		yield return null;
		if(ServerData.currentDifficulty == 5) {
			descLabel.text = Lang.getString("CL00994", false);
		}
	}
	
    /// <summary>
    /// This handler and the next two differ only in which load flag they set. Each also clears
    /// TOWERCHECK before going back to town.
    /// </summary>
    [SkipRename]
	private void summon() {

		ServerData.SUMMONLOAD = true;
        ServerData.TOWERCHECK = false;
	
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3.0f, "town", true);
	}
	
    [SkipRename]
	private void hero() {
	
		ServerData.UNITLOAD = true;
        ServerData.TOWERCHECK = false;
		
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3.0f, "town", true);
	}
	
    [SkipRename]
	private void inven() {
	
		ServerData.INVENLOAD = true;
		ServerData.TOWERCHECK = false;
		
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3.0f, "town", true);
	}

    /// <summary>
    /// Only swaps which view is visible. The reward and bonus widgets are left as they are.
    /// </summary>
    [SkipRename]
    public void defeatInit(BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList) {
        this.totalMyUnitList = totalMyUnitList;
        this.totalEnemyUnitList = totalEnemyUnitList;

        winTrans.gameObject.SetActive(false);
        defeatTrans.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears INFINITYCHECK without setting any load flag. close does the same but also sets
    /// INFINITYLOAD.
    /// </summary>
    [SkipRename]
	private void town() {

		ServerData.INFINITYCHECK = false;
	
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3.0f, "town", true);
	}
	
    [SkipRename]
	private void close() {
	
		ServerData.INFINITYLOAD = true;
		ServerData.INFINITYCHECK = false;
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3.0f, "town", true);
	}

    [SkipRename]
	private void battleInfoClicked() {
        // The dialog is added under this popup's parent, so it becomes a sibling of the popup. It
        // is placed at z -50.
        GameObject battleInfoDialog = NGUITools.AddChild(this.transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
        battleInfoDialog.transform.localPosition = new Vector3 (0.0f, 0.0f, -50.0f);
		BattleDetailViewDialog battleDetailViewDialog = battleInfoDialog.GetComponent<BattleDetailViewDialog>();
		battleDetailViewDialog.init(totalMyUnitList, totalEnemyUnitList);
	}
	
	/// <summary>
	/// Sets the layer on the given transform first, then walks its children depth-first. All
	/// descendants end up on the same named layer.
	/// </summary>
	public void ChangeLayersRecursively(Transform trans, string name) {
		trans.gameObject.layer = LayerMask.NameToLayer(name);
		foreach (Transform child in trans) {
			ChangeLayersRecursively(child, name);
		}
	}
	
    void Start() {
		// The popup starts at 10% size on x and y, and the animation call then scales it up.
		transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
		
		if(ServerData.stageClearVibration) {
			Handheld.Vibrate();
		}
	}

    /// <summary>
    /// These child paths must exist in the prefab. If one is missing, FindChild returns null and
    /// the GetComponent call that follows throws.
    /// </summary>
    void Awake() {
		winTrans = this.transform.FindChild("Win");
		defeatTrans = this.transform.FindChild("Defeat");
		rewardItemTrans = winTrans.FindChild("RewardItem");
		itemSprite = rewardItemTrans.FindChild("itemSprite").GetComponent<UISprite>();
		countLabel = rewardItemTrans.FindChild("countLabel").GetComponent<UILabel>();
		bonusItemTrans = winTrans.FindChild("BonusItem");
		bonusSprite = bonusItemTrans.FindChild("itemSprite2").GetComponent<UISprite>();
		bonusLabel = bonusItemTrans.FindChild("countLabel2").GetComponent<UILabel>();
		descLabel = winTrans.FindChild("labelPanel/descLabel").GetComponent<UILabel>();
	}
}
