/*
 * Runs a two-step rune evolve screen: the player first picks a main rune from a filtered and
 * sorted grid, then picks a matching stuff rune, and evolve sends both server ids to
 * ZodiacManager. init stores the owned and equipped rune arrays, sorts the owned list and replays
 * the active colour tab. Tab, sort and cancel actions end in setRuneList, which rebuilds the grid
 * one frame later from runeList, currentDialogType, currentRuneType and currentSelectRuneModel.
 * The public select, addExp and subExp methods keep the selection fields, upgradeStuffDic and the
 * RuneEvolveInfo panel in step.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class RuneEvolveManager : MonoBehaviour {

	/// <summary>
	/// MAIN_SELECT while the rune to evolve is being chosen; STUFF_SELECT after mainSelectComplete,
	/// when the grid lists only runes that can be consumed for that rune.
	/// </summary>
	public enum DAILOG_TYPE
	{
		MAIN_SELECT,
		STUFF_SELECT
	}
	
	/// <summary>
	/// The field is never initialised, so GRADE_DESC, the default value, is the starting order;
	/// sortClicked flips between the two.
	/// </summary>
	private enum RUNE_SORT_TYPE
	{
		GRADE_DESC,
		GRADE_ASC
	}
	
	public RuneEvolveManager.DAILOG_TYPE currentDialogType;
	private RuneEvolveManager.RUNE_SORT_TYPE currentSortType;
	private ZodiacManager zodiacManager;
	private Transform gridPanel;
	private UIGrid grid;
	private GameObject gridObject;
	private UIScrollView scrollView;
	private GameObject optionDescPopupObj;
	/// <summary>
	/// runeList is re-sorted by runeGradeSort on init and on every sort toggle; equipRuneList is
	/// read only by stuffAllCancel.
	/// </summary>
	private JArray runeList;
	private JArray equipRuneList;

	private UISprite allButtonSprite;
	private UISprite redButtonSprite;
	private UISprite blueButtonSprite;
	private UISprite yellowButtonSprite;
	private UISprite specialButtonSprite;

	private UILabel allButtonLabel;
	private UILabel redButtonLabel;
	private UILabel blueButtonLabel;
	private UILabel yellowButtonLabel;
	private UILabel specialButtonLabel;

	private UILabel countLabel;
	private UILabel upgradeGoldLabel;
	private UILabel descLabel;

	private UILabel stateNameLabel1;
	private UILabel stateNameLabel2;
	private UILabel stateNameLabel3;
	private UILabel stateNameLabel4;
	private UILabel stateNameLabel5;
	private UILabel stateValueLabel1;
	private UILabel stateValueLabel2;
	private UILabel stateValueLabel3;
	private UILabel stateValueLabel4;
	private UILabel stateValueLabel5;
	
	private GameObject goldPanel;
	private UILabel sortLabel;
	private Transform arrowIconTrans;

	/// <summary>
	/// activeColor tints the label of the selected tab and enableColor (white) the other four.
	/// </summary>
	private Color activeColor = new Color(246/255.0f, 207/255.0f, 100/255.0f);
	private Color enableColor = new Color(1, 1, 1, 1);

	public RuneModel currentSelectRuneModel;
	public RuneModel currentStuffRuneModel;

	/// <summary>
	/// Stuff runes registered through addExp, keyed by serverid; replaced with an empty dictionary
	/// on cancel, on tab or sort changes in stuff mode, and after the evolve tween.
	/// </summary>
	private Dictionary<long, RuneModel> upgradeStuffDic = new Dictionary<long, RuneModel>();

	/// <summary>
	/// Starts at -1; stuffAllCancel matches it against each rune's serverid to reload the main
	/// rune's info.
	/// </summary>
	public long currentSelectServerid = -1;

	/// <summary>
	/// -1 means all types; 1 to 4 are compared as strings with model.runeType in delaySetRuneList,
	/// so a value of 2 matches runeType "2".
	/// </summary>
	private int currentRuneType;
	private GameObject runeInfoPrefab;
	private RuneEvolveInfo runeEvolveInfo;

	private GameObject selectButtonObj;
	private GameObject evolveButtonObj;
	private GameObject tweenitemPanel;

	/// <summary>
	/// True only while init runs, so the tab handler it replays skips stuffAllCancel and keeps the
	/// current stuff selection.
	/// </summary>
	private bool isLoad;
	
	/// <summary>
	/// Shows the info panel for the chosen rune and clears the selection mark on every item button
	/// in the grid, so at most the newly marked button stays highlighted.
	/// </summary>
	public void selectMainRune(RuneModel model)
	{
		runeInfoPrefab.SetActive(true);
		runeEvolveInfo.init(model, zodiacManager);
		currentSelectRuneModel = model;
		
		RuneEvolveItemButton[] temp = gridObject.GetComponentsInChildren<RuneEvolveItemButton>();
		for(int i = 0; i < temp.Length; i++)
		{
			temp[i].resetSelectObj();
		}
	}
	
	/// <summary>
	/// Only stores the stuff rune; RuneEvolveInfo is not touched here, and evolve is the only shown
	/// reader of currentStuffRuneModel.
	/// </summary>
	public void selectStuffRune(RuneModel model)
	{
		currentStuffRuneModel = model;
		
		RuneEvolveItemButton[] temp = gridObject.GetComponentsInChildren<RuneEvolveItemButton>();
		for(int i = 0; i < temp.Length; i++)
		{
			temp[i].resetSelectObj();
		}
	}
	
	public void cancelStuffRune()
	{
		currentStuffRuneModel = null;
	}
	
	/// <summary>
	/// Runs as a coroutine so items can be removed one after another instead of all at once.
	/// </summary>
	[SkipRename]
	public void tweenEvolveItem()
	{
		StartCoroutine(delayTween());
	}
	
	private IEnumerator delayTween()
	{
		RuneUpgradeItemButton[] list = gridObject.GetComponentsInChildren<RuneUpgradeItemButton>();
		GameObject item = ResourceFactory.Load("prefabs/ZodiacDialog/zodiacRuneTweenItem") as GameObject;
		for(int i = 0; i < list.Length; i++)
		{
			// Only buttons whose serverid was registered through addExp get a tween copy and are
			// removed.
			if(upgradeStuffDic.ContainsKey(list[i].serverid))
			{
				GameObject obj = NGUITools.AddChild(tweenitemPanel, item);
				obj.GetComponent<RuneTweenItem>().init(list[i].model);
				// Destroy takes effect at the end of the frame, so the 0.1 second wait lets
				// grid.Reposition close the gap without the removed item.
				Destroy(list[i].gameObject);
				yield return new WaitForSeconds(0.1f);
				grid.Reposition();
			}
		}
		// After the last item the coroutine waits 1.4 seconds, then empties the stuff dictionary
		// and asks ZodiacManager for fresh data through getInfo.
		yield return new WaitForSeconds(1.4f);
		upgradeStuffDic = new Dictionary<long, RuneModel>();
		zodiacManager.getInfo();
	}
	
	/// <summary>
	/// Moves from main to stuff selection only when a main rune is chosen; otherwise it shows a
	/// toast and stays in MAIN_SELECT, which keeps currentSelectRuneModel non-null whenever the
	/// grid is built in STUFF_SELECT.
	/// </summary>
	[SkipRename]
	private void mainSelectComplete()
	{
		if(currentDialogType == DAILOG_TYPE.MAIN_SELECT)
		{
			if(currentSelectRuneModel != null)
			{
				currentDialogType = DAILOG_TYPE.STUFF_SELECT;
				selectButtonObj.SetActive(false);
				evolveButtonObj.SetActive(true);
				goldPanel.SetActive(true);
				setRuneList();
				descLabel.text = Lang.getString("CL02626");
			} 
			else 
			{
				ServerData.showToast(Lang.getString("CL02946"), false);
			}
		}                
	}

	/// <summary>
	/// Needs both runes: with no main rune it toasts CL02626, with a main rune but no stuff rune it
	/// toasts CL02946, and only with both does it send the two serverids.
	/// </summary>
	[SkipRename]
	private void evolve()
	{
		if(currentSelectRuneModel != null)
		{
			if(currentStuffRuneModel != null)
			{
				zodiacManager.runeEvlove(currentSelectRuneModel.serverid, currentStuffRuneModel.serverid);
			}
			else
			{
				ServerData.showToast(Lang.getString("CL02946"), false);
			}
		} 
		else
		{
			ServerData.showToast(Lang.getString("CL02626"), false);
		}
	}

	/// <summary>
	/// Returns the screen to its starting state: buttons, panels, selections, stuff dictionary and
	/// description text are reset, and the grid is rebuilt unfiltered by main rune.
	/// </summary>
	[SkipRename]
	public void mainSelectCancel()
	{
		currentDialogType = DAILOG_TYPE.MAIN_SELECT;
		selectButtonObj.SetActive(true);
		evolveButtonObj.SetActive(false);
		runeInfoPrefab.SetActive(false);
		goldPanel.SetActive(false);
		currentSelectRuneModel = null;
		currentStuffRuneModel = null;
		runeEvolveInfo.reset();
		setRuneList();
		upgradeStuffDic = new Dictionary<long, RuneModel>();
		descLabel.text = Lang.getString("CL02696");
	}

	/// <summary>
	/// In stuff mode, drops all stuff choices and re-creates the main rune's model from JSON so
	/// RuneEvolveInfo loses any added experience; owned runes are searched first and equipped ones
	/// only when no match is found.
	/// </summary>
	private void stuffAllCancel()
	{
		if(currentDialogType == DAILOG_TYPE.STUFF_SELECT)
		{
			upgradeStuffDic = new Dictionary<long, RuneModel>();
			bool flag = false;
			for(int i = 0;i < runeList.Count;i++){
				RuneModel model = new RuneModel(runeList[i]);
				if(model.serverid == currentSelectServerid){
					flag = true;
					runeEvolveInfo.init(model, zodiacManager);
					break;
				}
			}
			// If neither list holds currentSelectServerid, the info panel keeps its current
			// contents.
			if(flag == false){
				for(int i = 0;i < equipRuneList.Count;i++){
					RuneModel model = new RuneModel(equipRuneList[i]);
					if(model.serverid == currentSelectServerid){
						flag = true;
						runeEvolveInfo.init(model, zodiacManager);
					}
				}
			}
			cancelStuffRune();
		}
	}

	/// <summary>
	/// Registers the rune only when RuneEvolveInfo accepts it; Dictionary.Add throws if the same
	/// serverid is added twice without a subExp in between.
	/// </summary>
	public bool addExp(RuneModel model)
	{
		bool flag = runeEvolveInfo.addExp(model);
		if(flag)
		{
			upgradeStuffDic.Add(model.serverid, model);
		}
		return flag;
	}
	
	/// <summary>
	/// Dictionary.Remove on a serverid that is not present returns false without throwing.
	/// </summary>
	public bool subExp(RuneModel model)
	{
		bool flag = runeEvolveInfo.subExp(model);
		if(flag)
		{
			upgradeStuffDic.Remove(model.serverid);
		}
		return flag;
	}

	/// <summary>
	/// Every child is found by a fixed hierarchy path, so renaming or moving a child in the prefab
	/// makes GetComponent or gameObject throw a NullReferenceException here.
	/// </summary>
	private void Awake()
	{
		gridPanel = transform.FindChild("ItemPanel/GridPanel");
		grid = gridPanel.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		scrollView = gridPanel.GetComponent<UIScrollView>();

		allButtonSprite = transform.FindChild("ItemPanel/TapButton/AllButton/sprite").GetComponent<UISprite>();
		redButtonSprite = transform.FindChild("ItemPanel/TapButton/RedButton/sprite").GetComponent<UISprite>();
		blueButtonSprite = transform.FindChild("ItemPanel/TapButton/BlueButton/sprite").GetComponent<UISprite>();
		yellowButtonSprite = transform.FindChild("ItemPanel/TapButton/YellowButton/sprite").GetComponent<UISprite>();
		specialButtonSprite = transform.FindChild("ItemPanel/TapButton/SpecialButton/sprite").GetComponent<UISprite>();

		allButtonLabel = transform.FindChild("ItemPanel/TapButton/AllButton/label").GetComponent<UILabel>();
		redButtonLabel = transform.FindChild("ItemPanel/TapButton/RedButton/label").GetComponent<UILabel>();
		blueButtonLabel = transform.FindChild("ItemPanel/TapButton/BlueButton/label").GetComponent<UILabel>();
		yellowButtonLabel = transform.FindChild("ItemPanel/TapButton/YellowButton/label").GetComponent<UILabel>();
		specialButtonLabel = transform.FindChild("ItemPanel/TapButton/SpecialButton/label").GetComponent<UILabel>();
		
		countLabel = transform.FindChild("ItemPanel/ButtonPanel/RuneAddButton/countLabel").GetComponent<UILabel>();
		
		sortLabel = transform.FindChild("ItemPanel/ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel>();
		sortLabel.text = Lang.getString ("CL02559");
		descLabel = transform.FindChild("ItemPanel/LabelPanel/RuneLabel").GetComponent<UILabel>();
		arrowIconTrans = transform.FindChild("ItemPanel/ButtonPanel/GradeSortButton/ArrowIcon");

		runeInfoPrefab = transform.FindChild("runeInfoPrefab").gameObject;
		runeEvolveInfo = runeInfoPrefab.GetComponent<RuneEvolveInfo>();
		runeInfoPrefab.SetActive(false);

		selectButtonObj = transform.FindChild("ItemPanel/ButtonPanel/SelectButton").gameObject;
		selectButtonObj.SetActive(true);
		evolveButtonObj = transform.FindChild("ItemPanel/ButtonPanel/EvolveButton").gameObject;
		evolveButtonObj.SetActive(false);

		tweenitemPanel = transform.FindChild("ItemPanel/tweenitemPanel").gameObject;
		
		optionDescPopupObj = transform.FindChild("ItemPanel/OptionPanel").gameObject;

		goldPanel = transform.FindChild("runeInfoPrefab/GoldPanel").gameObject;

		Transform statePanelTrans = optionDescPopupObj.transform.FindChild("State");
		stateNameLabel1 = statePanelTrans.FindChild("State1").GetComponent<UILabel>();
		stateNameLabel2 = statePanelTrans.FindChild("State2").GetComponent<UILabel>();
		stateNameLabel3 = statePanelTrans.FindChild("State3").GetComponent<UILabel>();
		stateNameLabel4 = statePanelTrans.FindChild("State4").GetComponent<UILabel>();
		stateNameLabel5 = statePanelTrans.FindChild("State5").GetComponent<UILabel>();
		
		stateValueLabel1 = statePanelTrans.FindChild("State1Value").GetComponent<UILabel>();
		stateValueLabel2 = statePanelTrans.FindChild("State2Value").GetComponent<UILabel>();
		stateValueLabel3 = statePanelTrans.FindChild("State3Value").GetComponent<UILabel>();
		stateValueLabel4 = statePanelTrans.FindChild("State4Value").GetComponent<UILabel>();
		stateValueLabel5 = statePanelTrans.FindChild("State5Value").GetComponent<UILabel>();

		currentRuneType = -1;

		// The description text is written one frame after Awake rather than inside it.
		StartCoroutine(delaysetLabel());
	}

	private IEnumerator delaysetLabel()
	{
		yield return null;
		descLabel.text = Lang.getString("CL02696");
	}

	/// <summary>
	/// Shows current over maximum rune count from ZodiacManager, for example "37/100".
	/// </summary>
	private void setCountLabel()
	{
		countLabel.text = zodiacManager.getCurrentRuneCount() + "/" + zodiacManager.getMaxRuneCount(); 
	}
	
	/// <summary>
	/// Expected call order: init before any tab, sort or select action, because those read
	/// zodiacManager and runeList.
	/// </summary>
	public void init(ZodiacManager zodiacManager, JArray runeLsit, JArray equipRuneList, RuneModel selectRuneModel = null)
	{
		this.zodiacManager = zodiacManager;
		this.runeList = runeLsit;
		this.equipRuneList = equipRuneList;
		// The incoming array is replaced with a sorted copy in the current sort order.
		runeList = runeGradeSort(runeList);
		isLoad = true;
		// Replays the tab that was active before the refresh; -1 also covers the first call, since
		// Awake sets that value.
		if(currentRuneType == -1)
		{
			allClicked();
		}
		else if(currentRuneType == 1)
		{
			redClicked();
		}
		else if(currentRuneType == 2)
		{
			blueClicked();
		}
		else if(currentRuneType == 3)
		{
			yellowClicked();
		}
		else if(currentRuneType == 4)
		{
			specialClicked();
		}
		// With a preselected rune the screen is reset and then driven straight into stuff
		// selection for that rune.
		if(selectRuneModel != null)
		{
			mainSelectCancel();
			selectMainRune(selectRuneModel);
			mainSelectComplete();
		}
		isLoad = false;
	}

	/// <summary>
	/// Same preselection as in init, but one frame later.
	/// </summary>
	private IEnumerator delaySetting(RuneModel selectRuneModel)
	{
		yield return null;
		selectMainRune(selectRuneModel);
		mainSelectComplete();
	}

	/// <summary>
	/// Each tab handler, this one included, is ignored while RuneEvolveInfo is tweening, marks its
	/// own tab active, stores its type in currentRuneType, resets the selection for the current
	/// mode and rebuilds the grid.
	/// </summary>
	[SkipRename]
	private void allClicked()
	{
		if(!runeEvolveInfo.getIsTween())
		{
			allButtonSprite.spriteName = "SubTap2";
			redButtonSprite.spriteName = "SubTap1";
			blueButtonSprite.spriteName = "SubTap1";
			yellowButtonSprite.spriteName = "SubTap1";
			specialButtonSprite.spriteName = "SubTap1";
			
			allButtonLabel.color = activeColor;
			redButtonLabel.color = enableColor;
			blueButtonLabel.color = enableColor;
			yellowButtonLabel.color = enableColor;
			specialButtonLabel.color = enableColor;
			
			currentRuneType = -1;
			// In main mode the whole selection is cleared; in stuff mode only the stuff choices
			// are, and not during init.
			if(currentDialogType == DAILOG_TYPE.MAIN_SELECT){
				mainSelectCancel();
			} else {
				if(isLoad == false){
					stuffAllCancel();
				}
			}
			setRuneList();
		}
	}

	[SkipRename]
	private void redClicked()
	{
		if(!runeEvolveInfo.getIsTween())
		{
			allButtonSprite.spriteName = "SubTap1";
			redButtonSprite.spriteName = "SubTap2";
			blueButtonSprite.spriteName = "SubTap1";
			yellowButtonSprite.spriteName = "SubTap1";
			specialButtonSprite.spriteName = "SubTap1";
			
			allButtonLabel.color = enableColor;
			redButtonLabel.color = activeColor;
			blueButtonLabel.color = enableColor;
			yellowButtonLabel.color = enableColor;
			specialButtonLabel.color = enableColor;
			
			currentRuneType = 1;
			if(currentDialogType == DAILOG_TYPE.MAIN_SELECT){
				mainSelectCancel();
			} else {
				if(isLoad == false){
					stuffAllCancel();
				}
			}
			setRuneList();
		}
	}

	[SkipRename]
	private void blueClicked()
	{
		if(!runeEvolveInfo.getIsTween())
		{
			allButtonSprite.spriteName = "SubTap1";
			redButtonSprite.spriteName = "SubTap1";
			blueButtonSprite.spriteName = "SubTap2";
			yellowButtonSprite.spriteName = "SubTap1";
			specialButtonSprite.spriteName = "SubTap1";
			
			allButtonLabel.color = enableColor;
			redButtonLabel.color = enableColor;
			blueButtonLabel.color = activeColor;
			yellowButtonLabel.color = enableColor;
			specialButtonLabel.color = enableColor;
			
			currentRuneType = 2;
			if(currentDialogType == DAILOG_TYPE.MAIN_SELECT){
				mainSelectCancel();
			} else {
				if(isLoad == false){
					stuffAllCancel();
				}
			}
			setRuneList();
		}
	}
	
	[SkipRename]
	private void yellowClicked()
	{
		if(!runeEvolveInfo.getIsTween())
		{
			allButtonSprite.spriteName = "SubTap1";
			redButtonSprite.spriteName = "SubTap1";
			blueButtonSprite.spriteName = "SubTap1";
			yellowButtonSprite.spriteName = "SubTap2";
			specialButtonSprite.spriteName = "SubTap1";
			
			allButtonLabel.color = enableColor;
			redButtonLabel.color = enableColor;
			blueButtonLabel.color = enableColor;
			yellowButtonLabel.color = activeColor;
			specialButtonLabel.color = enableColor;
			
			currentRuneType = 3;
			if(currentDialogType == DAILOG_TYPE.MAIN_SELECT){
				mainSelectCancel();
			} else {
				if(isLoad == false){
					stuffAllCancel();
				}
			}
			setRuneList();
		}
	}
	
	[SkipRename]
	private void specialClicked()
	{
		if(!runeEvolveInfo.getIsTween())
		{
			allButtonSprite.spriteName = "SubTap1";
			redButtonSprite.spriteName = "SubTap1";
			blueButtonSprite.spriteName = "SubTap1";
			yellowButtonSprite.spriteName = "SubTap1";
			specialButtonSprite.spriteName = "SubTap2";
			
			allButtonLabel.color = enableColor;
			redButtonLabel.color = enableColor;
			blueButtonLabel.color = enableColor;
			yellowButtonLabel.color = enableColor;
			specialButtonLabel.color = activeColor;
			
			currentRuneType = 4;
			if(currentDialogType == DAILOG_TYPE.MAIN_SELECT){
				mainSelectCancel();
			} else {
				if(isLoad == false){
					stuffAllCancel();
				}
			}
			setRuneList();
		}
	}

	/// <summary>
	/// The rebuild is deferred by a coroutine, so callers see the old grid for one more frame.
	/// </summary>
	private void setRuneList()
	{
		StartCoroutine(delaySetRuneList());
	}
	
	/// <summary>
	/// Rebuilds the grid from runeList after ServerData.deleteItem is run on the grid object; only
	/// runes with grade below 6 and equipPlayerunitId below 0 are listed.
	/// </summary>
	private IEnumerator delaySetRuneList()
	{
		yield return null;
		ServerData.deleteItem(gridObject);
		GameObject item = ResourceFactory.Load("prefabs/ZodiacDialog/runeEvolveItemButton") as GameObject;
		for (int i = 0; i < runeList.Count; i++)
		{
			RuneModel model = new RuneModel(runeList[i]);
			// Type filter: -1 lets every type through, otherwise the tab number must equal
			// runeType as a string.
			if(currentRuneType == -1 || model.runeType.Equals(currentRuneType.ToString())){
				// Type "4" runes are listed in main mode at any level; in stuff mode they must
				// share grade, rare, runeType and runeName with the main rune and have a different
				// serverid.
				if(model.grade < 6 && model.equipPlayerunitId < 0 && model.runeType == "4") {
					if(currentDialogType == DAILOG_TYPE.MAIN_SELECT || (currentDialogType == DAILOG_TYPE.STUFF_SELECT && currentSelectRuneModel.serverid != model.serverid && currentSelectRuneModel.grade == model.grade && currentSelectRuneModel.rare == model.rare && currentSelectRuneModel.runeType == model.runeType && currentSelectRuneModel.runeName.Equals(model.runeName))){
						CCLog.Log("rune name is : " + model.runeName);
						GameObject obj = NGUITools.AddChild(gridObject, item);
						RuneEvolveItemButton evolveItem = obj.GetComponent<RuneEvolveItemButton>();
						evolveItem.init(this, model);
					}
				}
				// The two type tests exclude each other, so a rune adds at most one button; other
				// types must also have runeLevel at least maxLevel in both modes.
				if(model.grade < 6 && model.equipPlayerunitId < 0 && model.runeType != "4"){
					if((currentDialogType == DAILOG_TYPE.MAIN_SELECT && model.runeLevel >= model.maxLevel) || (currentDialogType == DAILOG_TYPE.STUFF_SELECT && currentSelectRuneModel.serverid != model.serverid && currentSelectRuneModel.grade == model.grade && model.runeLevel >= model.maxLevel && currentSelectRuneModel.rare == model.rare && currentSelectRuneModel.runeType == model.runeType && currentSelectRuneModel.runeName.Equals(model.runeName))){
						GameObject obj = NGUITools.AddChild(gridObject, item);
						RuneEvolveItemButton evolveItem = obj.GetComponent<RuneEvolveItemButton>();
						evolveItem.init(this, model);
					}
				}
			}
		}
		grid.Reposition();
		setCountLabel();

		// The scroll view is pressed, one frame passes, and the panel is then moved back to its
		// fixed position with zero clip offset, so the rebuilt list starts at the top.
		scrollView.Press(true);
		yield return null;
		gridPanel.localPosition = new Vector3(0, -90, 0);
		gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		scrollView.UpdateScrollbars();
	}

	/// <summary>
	/// Flips the sort order and the arrow icon, re-sorts runeList, resets the selection like a tab
	/// change and rebuilds the grid.
	/// </summary>
	[SkipRename]
	private void sortClicked()
	{
		if(currentSortType == RUNE_SORT_TYPE.GRADE_DESC)
		{
			currentSortType = RUNE_SORT_TYPE.GRADE_ASC;
			arrowIconTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
		}
		else
		{
			currentSortType = RUNE_SORT_TYPE.GRADE_DESC;
			arrowIconTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
		}
		runeList = runeGradeSort(runeList);
		if(currentDialogType == DAILOG_TYPE.MAIN_SELECT){
			mainSelectCancel();
		} else {
			if(isLoad == false){
				stuffAllCancel();
			}
		}
		setRuneList();
	}

	/// <summary>
	/// Pairs a parsed model with its position in the source array, so the sorted result can reuse
	/// the original JSON tokens.
	/// </summary>
	private struct SortObj
	{
		public RuneModel model;
		public int index;
	}
	
	/// <summary>
	/// Insertion sort: each rune is placed before the first already-placed rune it should precede,
	/// and ties on both grade and level keep their input order, so the sort is stable.
	/// </summary>
	private JArray runeGradeSort(JArray array)
	{
		BetterList<SortObj> tempList = new BetterList<SortObj>();
		for(int i = 0;i < array.Count; i ++){
			JToken tempStuff = array[i];
			SortObj temp;
			temp = new SortObj();
			RuneModel tempModel = new RuneModel(tempStuff);
			temp.model = tempModel;
			temp.index = i;
			tempList.Add (temp);
		}		
		BetterList<SortObj> tempList2 = new BetterList<SortObj>();		
		// In this branch a rune goes before a higher grade, giving grades in rising numeric order,
		// and within one grade higher runeLevel first; for example grade/level 3/2, 2/5, 3/7
		// become 2/5, 3/7, 3/2.
		if(currentSortType == RUNE_SORT_TYPE.GRADE_DESC){
			for(int i = 0; i < tempList.size; i ++ ){
				int k = 0;
				for(int j = 0; j < tempList2.size; j++){
					if(tempList[i].model.grade < tempList2[j].model.grade){
						break;
					} else if(tempList[i].model.grade == tempList2[j].model.grade){
						if(tempList[i].model.runeLevel > tempList2[j].model.runeLevel){
							break;	
						}
					}
					k ++;
				}
				tempList2.Insert(k,tempList[i]);
			}
		} else if(currentSortType == RUNE_SORT_TYPE.GRADE_ASC) {
			// Here a rune goes before a lower grade, giving grades in falling numeric order, and
			// within one grade higher runeLevel still comes first; the same input becomes 3/7,
			// 3/2, 2/5.
			for(int i = 0; i < tempList.size; i ++ ){
				int k = 0;
				for(int j = 0; j < tempList2.size; j++){
					if(tempList[i].model.grade > tempList2[j].model.grade){
						break;
					} else if(tempList[i].model.grade == tempList2[j].model.grade) {
						if(tempList[i].model.runeLevel > tempList2[j].model.runeLevel){
							break;
						}
					}
					k ++;
				}
				tempList2.Insert(k, tempList[i]);
			}
		}
		// The output holds the source tokens, picked by the stored indexes, in sorted order.
		JArray tempArray = new JArray();
		for(int i = 0; i < tempList2.size; i ++){
			tempArray.Add (array[tempList2[i].index]);
		}
		tempList2.Clear();
		return tempArray;
	}

	/// <summary>
	/// Fills five label rows: row 1 holds the fixed option and rows 2 to 5 hold random options 1 to
	/// 4; a row whose option id is null or empty is cleared.
	/// </summary>
	public void showOptionDesc(RuneModel model)
	{
		optionDescPopupObj.SetActive(true);
		if(!String.IsNullOrEmpty(model.optionId))
		{
			stateNameLabel1.text = ServerData.changeStateName(model.optionId);
			string stateId = model.optionId;
			float opValue = ServerData.changeStateValue(stateId, model.optionValue);
			float incValue = 0;
			bool isPer = ServerData.statePercent(stateId);
			StringBuilder str = new StringBuilder();
			// Percent stats use one decimal place and end with "%"; other stats use the default
			// float text.
			if(isPer){
				str.Append (string.Format("{0:F1}", opValue));
			} else {
				str.Append (opValue);
			}
			// Above level 0 the increment is appended after an NGUI colour tag, for example 12.5
			// and 3 as percents give "12.5[cffe14]+3.0%".
			if(model.runeLevel > 0){
				incValue = ServerData.changeStateIncValue(stateId, model.optionIncValue);			
				str.Append ("[cffe14]+");
				if(isPer){
					str.Append (string.Format("{0:F1}", incValue));
				} else {
					str.Append(incValue);
				}
			}
			if(isPer){
				str.Append ("%");
			}
			stateValueLabel1.text = str.ToString();
		}
		else
		{
			stateNameLabel1.text = string.Empty;
			stateValueLabel1.text = string.Empty;
		}
		
		if(!String.IsNullOrEmpty(model.randomOption1))
		{
			stateNameLabel2.text = ServerData.changeStateName(model.randomOption1);
			string stateId = model.randomOption1;
			float opValue = ServerData.changeStateValue(stateId, model.randomOptionValue1);
			bool isPer = ServerData.statePercent(stateId);
			StringBuilder str = new StringBuilder();
			if(isPer){
				str.Append (string.Format("{0:F1}", opValue));
			} else {
				str.Append (opValue);
			}			
			if(isPer){
				str.Append ("%");
			}
			// Random options with a value of 0 or less keep their name but show an empty value.
			if(opValue > 0){
				stateValueLabel2.text = str.ToString();
			} else {
				stateValueLabel2.text = string.Empty;
			}
		}
		else
		{
			stateNameLabel2.text = string.Empty;
			stateValueLabel2.text = string.Empty;
		}
		
		if(!String.IsNullOrEmpty(model.randomOption2))
		{
			stateNameLabel3.text = ServerData.changeStateName(model.randomOption2);
			string stateId = model.randomOption2;
			float opValue = ServerData.changeStateValue(stateId, model.randomOptionValue2);
			bool isPer = ServerData.statePercent(stateId);
			StringBuilder str = new StringBuilder();
			if(isPer){
				str.Append (string.Format("{0:F1}", opValue));
			} else {
				str.Append (opValue);
			}		
			if(isPer){
				str.Append ("%");
			}
			if(opValue > 0){
				stateValueLabel3.text = str.ToString();
			} else {
				stateValueLabel3.text = string.Empty;
			}
		}
		else
		{
			stateNameLabel3.text = string.Empty;
			stateValueLabel3.text = string.Empty;
		}
		
		if(!String.IsNullOrEmpty(model.randomOption3))
		{
			stateNameLabel4.text = ServerData.changeStateName(model.randomOption3);
			string stateId = model.randomOption3;
			float opValue = ServerData.changeStateValue(stateId, model.randomOptionValue3);
			bool isPer = ServerData.statePercent(stateId);
			StringBuilder str = new StringBuilder();
			if(isPer){
				str.Append (string.Format("{0:F1}", opValue));
			} else {
				str.Append (opValue);
			}			
			if(isPer){
				str.Append ("%");
			}
			if(opValue > 0){
				stateValueLabel4.text = str.ToString();
			} else {
				stateValueLabel4.text = string.Empty;
			}
		}
		else
		{
			stateNameLabel4.text = string.Empty;
			stateValueLabel4.text = string.Empty;
		}
		
		if(!String.IsNullOrEmpty(model.randomOption4))
		{
			stateNameLabel5.text = ServerData.changeStateName(model.randomOption4);
			string stateId = model.randomOption4;
			float opValue = ServerData.changeStateValue(stateId, model.randomOptionValue4);
			bool isPer = ServerData.statePercent(stateId);
			StringBuilder str = new StringBuilder();
			if(isPer){
				str.Append (string.Format("{0:F1}", opValue));
			} else {
				str.Append(opValue);
			}		
			if(isPer){
				str.Append ("%");
			}
			if(opValue > 0){
				stateValueLabel5.text = str.ToString();
			} else {
				stateValueLabel5.text = string.Empty;
			}
		}
		else
		{
			stateNameLabel5.text = string.Empty;
			stateValueLabel5.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Hides the option popup that showOptionDesc opened.
	/// </summary>
	[SkipRename]
	private void disableOptionPanel()
	{
		optionDescPopupObj.SetActive(false);
	}
}
