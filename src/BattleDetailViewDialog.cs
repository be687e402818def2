/*
 * Shows a post-battle breakdown of both teams with three tabs: damage dealt, damage taken and
 * healing. init stores the two unit lists, sums each stat per side once and opens the damage tab.
 * Each tab handler then highlights its button, writes the two totals, sets the slider to this
 * side's share and refills the per-unit rows through setUnitListAndTitle. The rows are
 * BattleDetailViewItem instances made from one loaded prefab, and each is given its side's total
 * so it can show its own percentage. The first display also plays the pop-up animation.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

public class BattleDetailViewDialog : MonoBehaviour {

	private UIGrid myTeamGrid;
	private UIGrid enemyTeamGrid;
	private UIScrollView enemyTeamScroll;
	private UILabel myTotalDealLabel;
	private UILabel enemyTotalDealLabel;
	private UILabel totaldealtitle1;
	private UILabel totaldealtitle2;
	private GameObject attackButtonBG;
	private GameObject defenceButtonBG;
	private GameObject healButtonBG;
	private UISlider slider;
	
	/// <summary>
	/// Unit lists passed to init; every total and every row reads its numbers from their
	/// ResultModel values.
	/// </summary>
	protected BetterList<UnitManager> totalMyUnitList;
	protected BetterList<UnitManager> totalEnemyUnitList;
	
	/// <summary>
	/// Per-side sums filled by caculateTotalAmount; they are the denominators for each row's
	/// percentage and for the slider.
	/// </summary>
	private long myTotalDamage = 0;
	private long myTotalHittedDamage = 0;
	private long myTotalHeal = 0;

	private long enemyTotalDamage = 0;
	private long enemyTotalHittedDamage = 0;
	private long enemyTotalHeal = 0;

	/// <summary>
	/// isNeedEvent limits the pop-up animation to the first display; isfirst limits the prefab load
	/// and the creation of enemy rows to the first call of setUnitListAndTitle.
	/// </summary>
	private bool isNeedEvent = true;
	private bool isfirst = true;
	private GameObject itemPrefab = null;
	/// <summary>
	/// Enemy rows are created once and kept here, so later tab switches reuse them by index instead
	/// of building new ones.
	/// </summary>
	private BetterList<GameObject> enemyItemlist = new BetterList<GameObject>();
	
	private void Awake(){
		// Every widget is looked up by its child path in the dialog prefab, so a renamed or moved
		// child breaks these lookup chains.
		Transform trans = this.transform;
		this.myTeamGrid = trans.FindChild("Grid1Panel").GetChild(0).GetComponent<UIGrid>();
		this.enemyTeamGrid = trans.FindChild("Grid2Panel").GetChild(0).GetComponent<UIGrid>();
		this.enemyTeamScroll = trans.FindChild("Grid2Panel").GetComponent<UIScrollView>();
		this.myTotalDealLabel = trans.FindChild("Label").FindChild("totaldealvalue1").GetComponent<UILabel>();
		this.enemyTotalDealLabel = trans.FindChild("Label").FindChild("totaldealvalue2").GetComponent<UILabel>();
		this.totaldealtitle1 = trans.FindChild("Label").FindChild("totaldealtitle1").GetComponent<UILabel>();
		this.totaldealtitle2 = trans.FindChild("Label").FindChild("totaldealtitle2").GetComponent<UILabel>();
		
		this.attackButtonBG = trans.FindChild("ButtonPanel").FindChild("_ButtonBG").FindChild("AttackButton").gameObject;
		this.defenceButtonBG = trans.FindChild("ButtonPanel").FindChild("_ButtonBG").FindChild("DefenceButton").gameObject;
		this.healButtonBG = trans.FindChild("ButtonPanel").FindChild("_ButtonBG").FindChild("HealButton").gameObject;
		
		this.slider = trans.FindChild("Slider").GetComponent<UISlider>();
	}
	
	/// <summary>
	/// Call this once after the dialog is instantiated; the totals must be summed before
	/// attackAmountClick shows them, which fixes the order of the two calls.
	/// </summary>
	public void init(BetterList<UnitManager> myUnitList,BetterList<UnitManager> enemyList){
		this.totalMyUnitList = myUnitList;
		this.totalEnemyUnitList = enemyList;
		this.caculateTotalAmount();
		this.attackAmountClick();
	}
	
	/// <summary>
	/// Adds each unit's ResultModel value into the matching side total, kept as long; an empty list
	/// leaves that side's totals at zero.
	/// </summary>
	private void caculateTotalAmount(){
		for(int i = 0 ; i<this.totalMyUnitList.size ; i++){
			this.myTotalDamage += this.totalMyUnitList[i].ResultModel.attackDamage;
		}
		for(int i = 0 ; i<this.totalEnemyUnitList.size ; i++){
			this.enemyTotalDamage += this.totalEnemyUnitList[i].ResultModel.attackDamage;
		}
		for(int i = 0 ; i<this.totalMyUnitList.size ; i++){
			this.myTotalHittedDamage += this.totalMyUnitList[i].ResultModel.hittedDamage;
		}
		for(int i = 0 ; i<this.totalEnemyUnitList.size ; i++){
			this.enemyTotalHittedDamage += this.totalEnemyUnitList[i].ResultModel.hittedDamage;
		}
		for(int i = 0 ; i<this.totalMyUnitList.size ; i++){
			this.myTotalHeal += this.totalMyUnitList[i].ResultModel.healValue;
		}
		for(int i = 0 ; i<this.totalEnemyUnitList.size ; i++){
			this.enemyTotalHeal += this.totalEnemyUnitList[i].ResultModel.healValue;
		}
	}
	
	private void setAmoutUI(long myTotalAmount, long enemyTotalAmount){
		this.myTotalDealLabel.text = myTotalAmount.ToString();
		this.enemyTotalDealLabel.text = enemyTotalAmount.ToString();
	}
	
	/// <summary>
	/// On every call the my-team grid is passed to ServerData.deleteItem and gets a fresh row per
	/// unit, while enemy rows are made only on the first call and are indexed by i afterwards, so
	/// the enemy list must keep its size after init. Each column title is written inside its loop,
	/// so a side with no units keeps its previous title.
	/// </summary>
	private void setUnitListAndTitle(selectedBattleDialogInfo.Type infoType){
		CCLog.Log("Total Unit List Count is : " + this.totalEnemyUnitList.size.ToString());
		ServerData.deleteItem(this.myTeamGrid.gameObject);
		
		if(this.isfirst){
			this.itemPrefab = ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewitem") as GameObject;
		}
		
		for(int i = 0 ; i < this.totalMyUnitList.size; i ++){
			GameObject obj = NGUITools.AddChild(this.myTeamGrid.gameObject,this.itemPrefab);
			switch (infoType){
				case selectedBattleDialogInfo.Type.DAMAGE:
					obj.GetComponent<BattleDetailViewItem>().setData(this.totalMyUnitList[i],myTotalDamage, infoType);
					this.totaldealtitle1.text = LangFormatString.formatString(Lang.getString("CL02578"),Lang.getString("CL02580"));
					break;
				case selectedBattleDialogInfo.Type.HITEDDAMAGE:
					obj.GetComponent<BattleDetailViewItem>().setData(this.totalMyUnitList[i],myTotalHittedDamage, infoType);
					this.totaldealtitle1.text = LangFormatString.formatString(Lang.getString("CL02578"),Lang.getString("CL02581"));
					break;
				case selectedBattleDialogInfo.Type.HEAL:
					obj.GetComponent<BattleDetailViewItem>().setData(this.totalMyUnitList[i],myTotalHeal, infoType);
					this.totaldealtitle1.text = LangFormatString.formatString(Lang.getString("CL02578"),Lang.getString("CL02582"));
					break;
			}
		}
		// repositionNow makes the grid lay out the newly added rows again.
		myTeamGrid.repositionNow = true;
		
		for(int i = 0 ; i < this.totalEnemyUnitList.size; i ++){
			if(this.isfirst){
				this.enemyItemlist.Add( NGUITools.AddChild(this.enemyTeamGrid.gameObject,this.itemPrefab));
			}
			switch (infoType){
				case selectedBattleDialogInfo.Type.DAMAGE:
					this.enemyItemlist[i].GetComponent<BattleDetailViewItem>().setData(this.totalEnemyUnitList[i],enemyTotalDamage, infoType, true);
					this.totaldealtitle2.text = LangFormatString.formatString(Lang.getString("CL02579"),Lang.getString("CL02580"));
					break;
				case selectedBattleDialogInfo.Type.HITEDDAMAGE:
					this.enemyItemlist[i].GetComponent<BattleDetailViewItem>().setData(this.totalEnemyUnitList[i],enemyTotalHittedDamage, infoType, true);
					this.totaldealtitle2.text = LangFormatString.formatString(Lang.getString("CL02579"),Lang.getString("CL02581"));
					break;
				case selectedBattleDialogInfo.Type.HEAL:
					this.enemyItemlist[i].GetComponent<BattleDetailViewItem>().setData(this.totalEnemyUnitList[i],enemyTotalHeal, infoType, true);
					this.totaldealtitle2.text = LangFormatString.formatString(Lang.getString("CL02579"),Lang.getString("CL02582"));
					break;
			
			}
		}
		enemyTeamGrid.repositionNow = true;
		// Moves the enemy scroll view back to its start after its rows change.
		enemyTeamScroll.ResetPosition();
		
		if(this.isNeedEvent){
			this.isNeedEvent = false;
			// The dialog starts at a tenth of its size before DialogPopUpAnimation.scaleUpDialog
			// runs, and only on the first display.
			this.transform.localScale = new Vector3(0.1f,0.1f,1.0f);
			DialogPopUpAnimation.scaleUpDialog(this.gameObject, true, false);
		}
		this.isfirst = false;
	}
	
	/// <summary>
	/// Gives the slider this side's share: 300 against 100 gives 300 / 400 = 0.75. When both are
	/// zero the share would be 0 / 0, so the slider is set to 0.5 instead; the division runs in
	/// double before it is narrowed to float.
	/// </summary>
	private void setSlider(long myValue, long enemyValue){
		if(myValue == 0 && enemyValue == 0){
			this.slider.value = 0.5f;
		}else{
			this.slider.value = (float)(myValue/ (double)(myValue + enemyValue));
		}
	}
	

	/// <summary>
	/// Damage-dealt tab: only its button background stays active and the dealt totals are shown;
	/// init also calls it to choose the starting tab.
	/// </summary>
	[SkipRename]
	private void attackAmountClick(){
		this.attackButtonBG.SetActive(true);
		this.defenceButtonBG.SetActive(false);
		this.healButtonBG.SetActive(false);
		this.setAmoutUI(this.myTotalDamage, this.enemyTotalDamage);
		this.setSlider(this.myTotalDamage,this.enemyTotalDamage);
		this.setUnitListAndTitle(selectedBattleDialogInfo.Type.DAMAGE);
	}
	
	/// <summary>
	/// Damage-taken tab, fed from the hittedDamage totals and the HITEDDAMAGE row type.
	/// </summary>
	[SkipRename]
	private void damageAmountClick(){
		this.attackButtonBG.SetActive(false);
		this.defenceButtonBG.SetActive(true);
		this.healButtonBG.SetActive(false);
		this.setAmoutUI(this.myTotalHittedDamage, this.enemyTotalHittedDamage);
		this.setSlider(this.myTotalHittedDamage,this.enemyTotalHittedDamage);
		this.setUnitListAndTitle(selectedBattleDialogInfo.Type.HITEDDAMAGE);
	}
	
	/// <summary>
	/// Healing tab, fed from the healValue totals and the HEAL row type.
	/// </summary>
	[SkipRename]
	private void healAmountClick(){
		this.attackButtonBG.SetActive(false);
		this.defenceButtonBG.SetActive(false);
		this.healButtonBG.SetActive(true);
		this.setAmoutUI(this.myTotalHeal, this.enemyTotalHeal);
		this.setSlider(this.myTotalHeal,this.enemyTotalHeal);
		this.setUnitListAndTitle(selectedBattleDialogInfo.Type.HEAL);
	}
	
	/// <summary>
	/// Destroys the whole dialog, including its rows.
	/// </summary>
	[SkipRename]
	private void close(){
		Destroy(this.gameObject);
	}
}
