/*
 * Runs a two-stage rune upgrade dialog. First the player picks one unequipped rune below its max
 * level (MAIN_SELECT). Then the player picks other unequipped runes to feed into it
 * (STUFF_SELECT), and upgradeRune sends both to ZodiacManager.runeUpgrade. init takes the rune
 * lists, sorts runeList by grade and level and replays the last tab handler; tab, sort and cancel
 * actions all end in setRuneList, which filters runeList by stage, tab and equip state. The main
 * rune is held in currentSelectServerid and the picked runes in upgradeStuffDic, kept in step with
 * RuneUpgradeInfo through addExp and subExp. tweenUpgradeItem animates the picked runes away,
 * plays an effect and calls ZodiacManager.getInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using EVNEREN;
using UnityEngine;

public class RuneLevelUpManager : MonoBehaviour
{
	/// <summary>
	/// Stage of the dialog: MAIN_SELECT lists runes that can still level up, for choosing the
	/// target; STUFF_SELECT lists the other unequipped runes that can be fed into it.
	/// </summary>
	public enum DAILOG_TYPE
	{
		MAIN_SELECT,
		STUFF_SELECT
	}

	/// <summary>
	/// Order used by runeGradeSort; sortClicked toggles between the two values, and the field
	/// starts at GRADE_DESC, the enum's default value.
	/// </summary>
	private enum RUNE_SORT_TYPE
	{
		GRADE_DESC,
		GRADE_ASC
	}

	/// <summary>
	/// Pairs a parsed RuneModel with its position in the source JArray, so the sorted result can be
	/// built from the original tokens instead of from the models.
	/// </summary>
	private struct SortObj
	{
		public RuneModel model;
		public int index;
	}

	public RuneLevelUpManager.DAILOG_TYPE currentDialogType;
	private RuneLevelUpManager.RUNE_SORT_TYPE currentSortType;
	private ZodiacManager zodiacManager;
	private Transform gridPanel;
	private UIGrid grid;
	private GameObject gridObject;
	private UIScrollView scrollView;
	private GameObject optionDescPopupObj;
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
	private Color activeColor = new Color(0.9647059f, 0.8117647f, 0.39215687f);
	private Color enableColor = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// Selected tab filter: -1 shows every rune type, and 1 to 4 keep only runes whose runeType
	/// string equals this number; init reads it to replay the last tab.
	/// </summary>
	private int currentRuneType;
	private GameObject runeInfoPrefab;
	private GameObject runeItem;
	private RuneUpgradeInfo runeUpgradeInfo;
	private GameObject selectButtonObj;
	private GameObject upgradeButtonObj;
	private GameObject tweenitemPanel;
	/// <summary>
	/// Runes picked in STUFF_SELECT, keyed by serverid; every reset of the selection replaces it
	/// with a new empty dictionary.
	/// </summary>
	private Dictionary<long, RuneModel> upgradeStuffDic = new Dictionary<long, RuneModel>();
	/// <summary>
	/// -1 means no main rune is chosen; setRuneList and mainSelectComplete test for values above
	/// -1.
	/// </summary>
	public long currentSelectServerid = -1L;
	/// <summary>
	/// True only while init runs, so the tab handlers it calls keep the picked runes instead of
	/// clearing them through stuffAllCancel.
	/// </summary>
	private bool isLoad;

	/// <summary>
	/// When true, specialClicked refuses the special tab; mainSelectCancel sets it and
	/// mainSelectComplete clears it on entering STUFF_SELECT.
	/// </summary>
	private bool isLevelUpWindow;

	public GameObject zodiacEffect;

	/// <summary>
	/// Kept because GameObject.Find only returns active objects, so the loading panel hidden in
	/// delayTween could not be found again when PanelOn reactivates it.
	/// </summary>
	private GameObject tmppanel;
	/// <summary>
	/// Invisible plane that keeps its collider; it exists from tweenUpgradeItem until PanelOn calls
	/// removewall.
	/// </summary>
	private GameObject Glasswall;

	/// <summary>
	/// Shows the info panel for the chosen rune and clears the highlight on each grid button;
	/// isLevelUp is passed unchanged to RuneUpgradeInfo.init.
	/// </summary>
	public void selectMainRune(RuneModel model, bool isLevelUp)
	{
		this.runeInfoPrefab.SetActive(true);
		this.runeUpgradeInfo.init(model, this.zodiacManager, isLevelUp);
		this.currentSelectServerid = model.serverid;
		// Without includeInactive, GetComponentsInChildren skips inactive buttons.
		RuneUpgradeItemButton[] componentsInChildren = this.gridObject.GetComponentsInChildren<RuneUpgradeItemButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].resetSelectObj();
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	public void tweenUpgradeItem()
	{
		// The wall is created before the coroutine starts, so it is in place for the whole timed
		// sequence until PanelOn removes it.
		setwall();
		StartCoroutine(this.delayTween());
	}

	/// <summary>
	/// Each grid button whose rune is in upgradeStuffDic gets a tween copy in tweenitemPanel, then
	/// the button is destroyed and the grid repositioned 0.1 s later. Afterwards the loading panel
	/// is hidden, 1.5 s pass, the picks are dropped, the effect starts and ZodiacManager reloads.
	/// With three picked runes the effect starts about 1.8 s after the call.
	/// </summary>
	private IEnumerator delayTween()
	{
		RuneUpgradeItemButton[] list = this.gridObject.GetComponentsInChildren<RuneUpgradeItemButton>();
		var item = ResourceFactory.Load("prefabs/ZodiacDialog/zodiacRuneTweenItem") as GameObject;
		for (int i = 0; i < list.Length; i++)
		{
			if (this.upgradeStuffDic.ContainsKey(list[i].serverid))
			{
				NGUITools.AddChild(this.tweenitemPanel, item).GetComponent<RuneTweenItem>().init(list[i].model);
				Destroy(list[i].gameObject);
				// Destroy only takes effect at the end of the frame, so Reposition runs after the
				// wait to close the gap the button leaves.
				yield return new WaitForSeconds(0.1f);
				this.grid.Reposition();
			}
		}
		// Found only if it is currently active; the reference is kept for PanelOn.
		tmppanel = GameObject.Find("ServerLoadingPanel");
		if (tmppanel != null)
		{
			tmppanel.SetActive(false);
		}

		yield return new WaitForSeconds(1.5f);
		// The picks are dropped before getInfo, so spent runes are not carried into the next
		// selection.
		this.upgradeStuffDic = new Dictionary<long, RuneModel>();
		this.runeUpgradeEffect();
		this.zodiacManager.getInfo();
	}
	/// <summary>
	/// Spawns the upgrade effect on the rune icon, has Unity destroy it after 2 s, and starts
	/// PanelOn, which ends the sequence a second after that.
	/// </summary>
	void runeUpgradeEffect()
	{
		zodiacEffect = NGUITools.AddChild(runeItem, ResourceFactory.Load("prefabs/ZodiacDialog/zodiacRuneUpgradeEffect") as GameObject);
		Destroy(zodiacEffect, 2f);
		StartCoroutine(PanelOn());
	}
	IEnumerator PanelOn()
	{
		// Three seconds outlasts the 2 s effect before the loading panel returns and the wall is
		// removed.
		yield return new WaitForSeconds(3);
		if (tmppanel != null)
		{
			tmppanel.SetActive(true);
		}
		removewall();

		ServerData.ServerLoadingDelete();
		yield break;
	}
	[Beebyte.Obfuscator.SkipRename]
	private void mainSelectComplete()
	{
		if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT && this.currentSelectServerid < 0L)
		{
			ServerData.showToast(Lang.getString("CL02945"), false);
			return;
		}
		if (!this.runeUpgradeInfo.CheckSpecialRune())
		{
			if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
			{
				if (this.currentSelectServerid > -1L)
				{
					this.currentDialogType = RuneLevelUpManager.DAILOG_TYPE.STUFF_SELECT;
					this.selectButtonObj.SetActive(false);
					this.upgradeButtonObj.SetActive(true);
					this.goldPanel.SetActive(true);
					this.setRuneList();
					this.descLabel.text = Lang.getString("CL02623");
					this.isLevelUpWindow = false;
				}
				else
				{
					ServerData.showToast(Lang.getString("CL02945"), false);
				}
			}
		}
		else
		{
			ServerData.showToast(Lang.getString("CL02652"), false);
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	private void upgrade()
	{
		Dictionary<long, RuneModel>.Enumerator enumerator = this.upgradeStuffDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.rare >= 4)
			{
				ServerData.ConfirmDialog(base.gameObject, "upgradeRune", Lang.getString("CL02655"), null, 0);
				return;
			}
		}
		this.upgradeRune();
	}
	[Beebyte.Obfuscator.SkipRename]
	private void upgradeRune()
	{
		// Passes the dictionary itself together with the main rune's serverid.
		this.zodiacManager.runeUpgrade(this.upgradeStuffDic, this.currentSelectServerid);
	}
	[Beebyte.Obfuscator.SkipRename]
	public void mainSelectCancel()
	{
		this.currentDialogType = RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT;
		this.selectButtonObj.SetActive(true);
		this.upgradeButtonObj.SetActive(false);
		this.runeInfoPrefab.SetActive(false);
		this.goldPanel.SetActive(false);
		this.runeUpgradeInfo.reset();
		this.currentSelectServerid = -1L;
		this.isLevelUpWindow = true;
		this.setRuneList();
		this.upgradeStuffDic = new Dictionary<long, RuneModel>();
		this.descLabel.text = Lang.getString("CL02622");
		if (this.currentRuneType == 4)
		{
			this.allButtonSprite.spriteName = "SubTap2";
			this.redButtonSprite.spriteName = "SubTap1";
			this.blueButtonSprite.spriteName = "SubTap1";
			this.yellowButtonSprite.spriteName = "SubTap1";
			this.specialButtonSprite.spriteName = "SubTap1";
			this.allButtonLabel.color = this.activeColor;
			this.redButtonLabel.color = this.enableColor;
			this.blueButtonLabel.color = this.enableColor;
			this.yellowButtonLabel.color = this.enableColor;
			this.specialButtonLabel.color = this.enableColor;
			this.currentRuneType = -1;
			if (!this.isLoad)
			{
				this.stuffAllCancel();
			}
			this.setRuneList();
		}
	}
	/// <summary>
	/// Runs only in STUFF_SELECT. It drops every picked rune and re-inits RuneUpgradeInfo from a
	/// fresh model of the main rune, so exp added by earlier addExp calls is no longer shown. The
	/// rune is looked for in runeList first, then in equipRuneList; if neither holds it,
	/// RuneUpgradeInfo is not re-initialised.
	/// </summary>
	private void stuffAllCancel()
	{
		if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.STUFF_SELECT)
		{
			this.upgradeStuffDic = new Dictionary<long, RuneModel>();
			bool flag = false;
			for (int i = 0; i < this.runeList.Count; i++)
			{
				RuneModel runeModel = new RuneModel(this.runeList[i]);
				if (runeModel.serverid == this.currentSelectServerid)
				{
					flag = true;
					this.runeUpgradeInfo.init(runeModel, this.zodiacManager, false);
					break;
				}
			}
			if (!flag)
			{
				for (int j = 0; j < this.equipRuneList.Count; j++)
				{
					RuneModel runeModel2 = new RuneModel(this.equipRuneList[j]);
					if (runeModel2.serverid == this.currentSelectServerid)
					{
						flag = true;
						this.runeUpgradeInfo.init(runeModel2, this.zodiacManager, false);
					}
				}
			}
		}
	}
	/// <summary>
	/// RuneUpgradeInfo decides whether the rune can be added, and the rune is recorded only on
	/// success. Dictionary.Add throws if the same serverid is added twice, so a rune that is
	/// already picked must not be added again.
	/// </summary>
	public bool addExp(RuneModel model)
	{
		bool flag = this.runeUpgradeInfo.addExp(model);
		if (flag)
		{
			this.upgradeStuffDic.Add(model.serverid, model);
		}
		return flag;
	}
	/// <summary>
	/// Mirror of addExp; Remove on a serverid that is not present just returns false.
	/// </summary>
	public bool subExp(RuneModel model)
	{
		bool flag = this.runeUpgradeInfo.subExp(model);
		if (flag)
		{
			this.upgradeStuffDic.Remove(model.serverid);
		}
		return flag;
	}
	/// <summary>
	/// Caches every UI reference by hierarchy path, so a renamed child makes FindChild return null
	/// and the following GetComponent call throw. It leaves the dialog in its MAIN_SELECT look:
	/// info panel hidden, select button shown, upgrade button hidden, and the all tab implied by
	/// currentRuneType -1.
	/// </summary>
	private void Awake()
	{
		this.gridPanel = base.transform.FindChild("ItemPanel/GridPanel");
		this.grid = this.gridPanel.FindChild("Grid").GetComponent<UIGrid>();
		this.gridObject = this.grid.gameObject;
		this.scrollView = this.gridPanel.GetComponent<UIScrollView>();
		this.allButtonSprite = base.transform.FindChild("ItemPanel/TapButton/AllButton/sprite").GetComponent<UISprite>();
		this.redButtonSprite = base.transform.FindChild("ItemPanel/TapButton/RedButton/sprite").GetComponent<UISprite>();
		this.blueButtonSprite = base.transform.FindChild("ItemPanel/TapButton/BlueButton/sprite").GetComponent<UISprite>();
		this.yellowButtonSprite = base.transform.FindChild("ItemPanel/TapButton/YellowButton/sprite").GetComponent<UISprite>();
		this.specialButtonSprite = base.transform.FindChild("ItemPanel/TapButton/SpecialButton/sprite").GetComponent<UISprite>();
		this.allButtonLabel = base.transform.FindChild("ItemPanel/TapButton/AllButton/label").GetComponent<UILabel>();
		this.redButtonLabel = base.transform.FindChild("ItemPanel/TapButton/RedButton/label").GetComponent<UILabel>();
		this.blueButtonLabel = base.transform.FindChild("ItemPanel/TapButton/BlueButton/label").GetComponent<UILabel>();
		this.yellowButtonLabel = base.transform.FindChild("ItemPanel/TapButton/YellowButton/label").GetComponent<UILabel>();
		this.specialButtonLabel = base.transform.FindChild("ItemPanel/TapButton/SpecialButton/label").GetComponent<UILabel>();
		this.countLabel = base.transform.FindChild("ItemPanel/ButtonPanel/RuneAddButton/countLabel").GetComponent<UILabel>();
		this.sortLabel = base.transform.FindChild("ItemPanel/ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel>();
		this.sortLabel.text = Lang.getString("CL02559");
		this.descLabel = base.transform.FindChild("ItemPanel/LabelPanel/RuneLabel").GetComponent<UILabel>();
		this.descLabel.text = Lang.getString("CL02622");
		this.arrowIconTrans = base.transform.FindChild("ItemPanel/ButtonPanel/GradeSortButton/ArrowIcon");
		this.runeItem = base.transform.FindChild("runeInfoPrefab/runeItem").gameObject;
		this.runeInfoPrefab = base.transform.FindChild("runeInfoPrefab").gameObject;
		this.runeUpgradeInfo = this.runeInfoPrefab.GetComponent<RuneUpgradeInfo>();
		this.runeInfoPrefab.SetActive(false);
		this.selectButtonObj = base.transform.FindChild("ItemPanel/ButtonPanel/SelectButton").gameObject;
		this.selectButtonObj.SetActive(true);
		this.upgradeButtonObj = base.transform.FindChild("ItemPanel/ButtonPanel/UpgradeButton").gameObject;
		this.upgradeButtonObj.SetActive(false);
		this.tweenitemPanel = base.transform.FindChild("ItemPanel/tweenitemPanel").gameObject;
		this.optionDescPopupObj = base.transform.FindChild("ItemPanel/OptionPanel").gameObject;
		this.goldPanel = base.transform.FindChild("runeInfoPrefab/GoldPanel").gameObject;
		Transform transform = this.optionDescPopupObj.transform.FindChild("State");
		this.stateNameLabel1 = transform.FindChild("State1").GetComponent<UILabel>();
		this.stateNameLabel2 = transform.FindChild("State2").GetComponent<UILabel>();
		this.stateNameLabel3 = transform.FindChild("State3").GetComponent<UILabel>();
		this.stateNameLabel4 = transform.FindChild("State4").GetComponent<UILabel>();
		this.stateNameLabel5 = transform.FindChild("State5").GetComponent<UILabel>();
		this.stateValueLabel1 = transform.FindChild("State1Value").GetComponent<UILabel>();
		this.stateValueLabel2 = transform.FindChild("State2Value").GetComponent<UILabel>();
		this.stateValueLabel3 = transform.FindChild("State3Value").GetComponent<UILabel>();
		this.stateValueLabel4 = transform.FindChild("State4Value").GetComponent<UILabel>();
		this.stateValueLabel5 = transform.FindChild("State5Value").GetComponent<UILabel>();
		this.currentRuneType = -1;
	}

	void setwall()
	{
		// The primitive only serves as a template: AddChild copies it under PopUp and the template
		// is destroyed.
		GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		Glasswall = NGUITools.AddChild(GameObject.Find("PopUp"), plane);
		Destroy(plane);
		// A plane is 10 units per side, so the copy spans 10000 by 10000 units; the -90 degree
		// turn about x makes it face along negative z.
		Glasswall.transform.localScale = new Vector3(1000f, 1f, 1000f);
		Glasswall.transform.Rotate(-90f, 0f, 0f);
		Glasswall.name = "Glasswall";
		// Removing the renderer makes it invisible while its collider stays.
		Destroy(Glasswall.GetComponent<MeshRenderer>());

	}
	void removewall()
	{
		Destroy(Glasswall);
	}

	private void setCountLabel()
	{
		// Shows ZodiacManager's current and maximum rune counts, for example 35/100.
		this.countLabel.text = this.zodiacManager.getCurrentRuneCount() + "/" + this.zodiacManager.getMaxRuneCount();
	}
	/// <summary>
	/// Called each time the rune lists arrive: stores them, sorts runeList, replays the last tab
	/// handler and, if the info panel is open, looks up the main rune again by serverid in the new
	/// lists. In MAIN_SELECT the tab handler calls mainSelectCancel, which hides runeInfoPrefab, so
	/// that lookup is skipped and only an explicit selectRuneModel is applied.
	/// </summary>
	public void init(ZodiacManager zodiacManager, JArray runeLsit, JArray equipRuneList, RuneModel selectRuneModel = null, bool isLevelUpWindow = false)
	{
		this.isLoad = true;
		this.isLevelUpWindow = isLevelUpWindow;
		this.zodiacManager = zodiacManager;
		this.runeList = runeLsit;
		this.equipRuneList = equipRuneList;
		this.setCountLabel();
		this.runeList = this.runeGradeSort(this.runeList);
		if (this.currentRuneType == -1)
		{
			this.allClicked();
		}
		else
		{
			if (this.currentRuneType == 1)
			{
				this.redClicked();
			}
			else
			{
				if (this.currentRuneType == 2)
				{
					this.blueClicked();
				}
				else
				{
					if (this.currentRuneType == 3)
					{
						this.yellowClicked();
					}
					else
					{
						if (this.currentRuneType == 4)
						{
							this.specialClicked();
						}
					}
				}
			}
		}
		bool flag = false;
		if (this.runeInfoPrefab.activeSelf)
		{
			// There is no break, so if a serverid repeats the last match wins; flag records that
			// the rune came from the reloaded lists and is passed on as isLevelUp.
			for (int i = 0; i < this.runeList.Count; i++)
			{
				RuneModel runeModel = new RuneModel(this.runeList[i]);
				if (runeModel.serverid == this.currentSelectServerid)
				{
					selectRuneModel = runeModel;
					flag = true;
				}
			}
			// The equipped list is searched only when runeList had no match and no model was
			// passed in.
			if (selectRuneModel == null)
			{
				for (int j = 0; j < this.equipRuneList.Count; j++)
				{
					RuneModel runeModel2 = new RuneModel(this.equipRuneList[j]);
					if (runeModel2.serverid == this.currentSelectServerid)
					{
						selectRuneModel = runeModel2;
						flag = true;
					}
				}
			}
		}
		if (selectRuneModel != null)
		{
			// Deferred, then selectMainRune and mainSelectComplete run as if the player had picked
			// the rune and pressed select.
			StartCoroutine(this.delaySetting(selectRuneModel, flag));
		}
		this.isLoad = false;
	}

	IEnumerator delaySetting(RuneModel selectRuneModel, bool isLevelUp)
	{
		// Waits one frame, so the selection is applied after init has returned.
		yield return null;

			this.selectMainRune(selectRuneModel, isLevelUp);
			this.mainSelectComplete();

	}
	[Beebyte.Obfuscator.SkipRename]
	private void allClicked()
	{
		if (!this.runeUpgradeInfo.getIsTween())
		{
			this.allButtonSprite.spriteName = "SubTap2";
			this.redButtonSprite.spriteName = "SubTap1";
			this.blueButtonSprite.spriteName = "SubTap1";
			this.yellowButtonSprite.spriteName = "SubTap1";
			this.specialButtonSprite.spriteName = "SubTap1";
			this.allButtonLabel.color = this.activeColor;
			this.redButtonLabel.color = this.enableColor;
			this.blueButtonLabel.color = this.enableColor;
			this.yellowButtonLabel.color = this.enableColor;
			this.specialButtonLabel.color = this.enableColor;
			this.currentRuneType = -1;
			if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
			{
				this.mainSelectCancel();
			}
			else
			{
				if (!this.isLoad)
				{
					this.stuffAllCancel();
				}
			}
			this.setRuneList();
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void redClicked()
	{
		if (!this.runeUpgradeInfo.getIsTween())
		{
			this.allButtonSprite.spriteName = "SubTap1";
			this.redButtonSprite.spriteName = "SubTap2";
			this.blueButtonSprite.spriteName = "SubTap1";
			this.yellowButtonSprite.spriteName = "SubTap1";
			this.specialButtonSprite.spriteName = "SubTap1";
			this.allButtonLabel.color = this.enableColor;
			this.redButtonLabel.color = this.activeColor;
			this.blueButtonLabel.color = this.enableColor;
			this.yellowButtonLabel.color = this.enableColor;
			this.specialButtonLabel.color = this.enableColor;
			this.currentRuneType = 1;
			if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
			{
				this.mainSelectCancel();
			}
			else
			{
				if (!this.isLoad)
				{
					this.stuffAllCancel();
				}
			}
			this.setRuneList();
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	private void blueClicked()
	{
		if (!this.runeUpgradeInfo.getIsTween())
		{
			this.allButtonSprite.spriteName = "SubTap1";
			this.redButtonSprite.spriteName = "SubTap1";
			this.blueButtonSprite.spriteName = "SubTap2";
			this.yellowButtonSprite.spriteName = "SubTap1";
			this.specialButtonSprite.spriteName = "SubTap1";
			this.allButtonLabel.color = this.enableColor;
			this.redButtonLabel.color = this.enableColor;
			this.blueButtonLabel.color = this.activeColor;
			this.yellowButtonLabel.color = this.enableColor;
			this.specialButtonLabel.color = this.enableColor;
			this.currentRuneType = 2;
			if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
			{
				this.mainSelectCancel();
			}
			else
			{
				if (!this.isLoad)
				{
					this.stuffAllCancel();
				}
			}
			this.setRuneList();
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	private void yellowClicked()
	{
		if (!this.runeUpgradeInfo.getIsTween())
		{
			this.allButtonSprite.spriteName = "SubTap1";
			this.redButtonSprite.spriteName = "SubTap1";
			this.blueButtonSprite.spriteName = "SubTap1";
			this.yellowButtonSprite.spriteName = "SubTap2";
			this.specialButtonSprite.spriteName = "SubTap1";
			this.allButtonLabel.color = this.enableColor;
			this.redButtonLabel.color = this.enableColor;
			this.blueButtonLabel.color = this.enableColor;
			this.yellowButtonLabel.color = this.activeColor;
			this.specialButtonLabel.color = this.enableColor;
			this.currentRuneType = 3;
			if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
			{
				this.mainSelectCancel();
			}
			else
			{
				if (!this.isLoad)
				{
					this.stuffAllCancel();
				}
			}
			this.setRuneList();
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	private void specialClicked()
	{
		if (this.isLevelUpWindow)
		{
			ServerData.showToast(Lang.getString("CL02652"), false);
			return;
		}
		if (!this.runeUpgradeInfo.getIsTween())
		{
			this.allButtonSprite.spriteName = "SubTap1";
			this.redButtonSprite.spriteName = "SubTap1";
			this.blueButtonSprite.spriteName = "SubTap1";
			this.yellowButtonSprite.spriteName = "SubTap1";
			this.specialButtonSprite.spriteName = "SubTap2";
			this.allButtonLabel.color = this.enableColor;
			this.redButtonLabel.color = this.enableColor;
			this.blueButtonLabel.color = this.enableColor;
			this.yellowButtonLabel.color = this.enableColor;
			this.specialButtonLabel.color = this.activeColor;
			this.currentRuneType = 4;
			if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
			{
				this.mainSelectCancel();
			}
			else
			{
				if (!this.isLoad)
				{
					this.stuffAllCancel();
				}
			}
			this.setRuneList();
		}
	}
	/// <summary>
	/// Rebuilds the grid on the next frame. Each call in the same frame starts its own rebuild, and
	/// each rebuild begins by calling ServerData.deleteItem on the grid.
	/// </summary>
	private void setRuneList()
	{
		StartCoroutine(this.delaySetRuneList());
	}

	private IEnumerator delaySetRuneList()
	{
		yield return null;
		ServerData.deleteItem(this.gridObject);
		var item = ResourceFactory.Load("prefabs/ZodiacDialog/runeUpgradeItemButton") as GameObject;
		for (int i = 0; i < this.runeList.Count; i++)
		{
			RuneModel model = new RuneModel(this.runeList[i]);
			// MAIN_SELECT skips runeType 4. Equipped runes (equipPlayerunitId of 0 or more) are
			// never listed, and equipRuneList is not read here.
			if (this.currentDialogType != RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT || !model.runeType.Equals("4"))
			{
				if (model.equipPlayerunitId < 0L)
				{
					if (this.currentRuneType == -1 || model.runeType.Equals(this.currentRuneType.ToString()))
					{
						// MAIN_SELECT keeps runes below maxLevel; STUFF_SELECT needs a chosen main
						// rune and leaves that rune out. Example: tab 2 in STUFF_SELECT with main
						// rune 17 lists every unequipped runeType "2" rune except serverid 17.
						if ((this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT && model.runeLevel < model.maxLevel) || (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.STUFF_SELECT && this.currentSelectServerid > -1L && this.currentSelectServerid != model.serverid))
						{
							NGUITools.AddChild(this.gridObject, item).GetComponent<RuneUpgradeItemButton>().init(this, model);
						}
					}
				}
			}

		}
		this.grid.Reposition();
		// After the grid is refilled, the press is simulated and a frame passes before the panel
		// goes back to localPosition (0, -90, 0) with a zero clip offset, resetting the scroll
		// position.
		this.scrollView.Press(true);
		yield return null;
		this.gridPanel.localPosition = new Vector3(0f, -90f, 0f);
		this.gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		this.scrollView.UpdateScrollbars();
	}
	[Beebyte.Obfuscator.SkipRename]
	private void sortClicked()
	{
		if (this.currentSortType == RuneLevelUpManager.RUNE_SORT_TYPE.GRADE_DESC)
		{
			this.currentSortType = RuneLevelUpManager.RUNE_SORT_TYPE.GRADE_ASC;
			this.arrowIconTrans.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
		}
		else
		{
			this.currentSortType = RuneLevelUpManager.RUNE_SORT_TYPE.GRADE_DESC;
			this.arrowIconTrans.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
		}
		this.runeList = this.runeGradeSort(this.runeList);
		if (this.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT)
		{
			this.mainSelectCancel();
		}
		else
		{
			if (!this.isLoad)
			{
				this.stuffAllCancel();
			}
		}
		this.setRuneList();
	}
	/// <summary>
	/// Insertion sort into betterList2, returning a new JArray in the sorted order built from the
	/// input's tokens. A rune is inserted after every entry it ties with on both grade and
	/// runeLevel, so ties keep their input order. The cost is quadratic in the number of runes.
	/// </summary>
	private JArray runeGradeSort(JArray array)
	{
		BetterList<RuneLevelUpManager.SortObj> betterList = new BetterList<RuneLevelUpManager.SortObj>();
		for (int i = 0; i < array.Count; i++)
		{
			JToken jToken = array[i];
			RuneLevelUpManager.SortObj item;
			item = default(RuneLevelUpManager.SortObj);
			RuneModel runeModel = new RuneModel(jToken);
			item.model = runeModel;
			item.index = i;
			betterList.Add(item);
		}
		BetterList<RuneLevelUpManager.SortObj> betterList2 = new BetterList<RuneLevelUpManager.SortObj>();
		if (this.currentSortType == RuneLevelUpManager.RUNE_SORT_TYPE.GRADE_DESC)
		{
			// Under GRADE_DESC a rune goes before the first entry with a higher grade, or with the
			// same grade and a lower runeLevel: grade rises along the result and runeLevel falls
			// within a grade. Example: inserting (grade 3, level 2) into [(3,5),(5,1)] stops at
			// (5,1), giving [(3,5),(3,2),(5,1)].
			for (int j = 0; j < betterList.size; j++)
			{
				int num = 0;
				for (int k = 0; k < betterList2.size; k++)
				{
					if (betterList[j].model.grade < betterList2[k].model.grade)
					{
						break;
					}
					if (betterList[j].model.grade == betterList2[k].model.grade)
					{
						if (betterList[j].model.runeLevel > betterList2[k].model.runeLevel)
						{
							break;
						}
					}
					num++;
				}
				betterList2.Insert(num, betterList[j]);
			}
		}
		else
		{
			if (this.currentSortType == RuneLevelUpManager.RUNE_SORT_TYPE.GRADE_ASC)
			{
				// Here the grade test is reversed: grade falls along the result and runeLevel
				// still falls within a grade, so the same runes come out as [(5,1),(3,5),(3,2)].
				for (int l = 0; l < betterList.size; l++)
				{
					int num2 = 0;
					for (int m = 0; m < betterList2.size; m++)
					{
						if (betterList[l].model.grade > betterList2[m].model.grade)
						{
							break;
						}
						if (betterList[l].model.grade == betterList2[m].model.grade)
						{
							if (betterList[l].model.runeLevel > betterList2[m].model.runeLevel)
							{
								break;
							}
						}
						num2++;
					}
					betterList2.Insert(num2, betterList[l]);
				}
			}
		}
		JArray jArray = new JArray();
		for (int n = 0; n < betterList2.size; n++)
		{
			// Each token is taken from the input array by its saved index.
			jArray.Add(array[betterList2[n].index]);
		}
		betterList2.Clear();
		return jArray;
	}
	/// <summary>
	/// Opens the option popup and fills five rows: row 1 is the main option with its per-level
	/// bonus, and rows 2 to 5 are the four random options. ServerData supplies names, converted
	/// values and whether a stat is a percentage; an empty option id blanks its row.
	/// </summary>
	public void showOptionDesc(RuneModel model)
	{
		this.optionDescPopupObj.SetActive(true);
		if (!string.IsNullOrEmpty(model.optionId))
		{
			this.stateNameLabel1.text = ServerData.changeStateName(model.optionId);
			string stateName = model.optionId;
			float num = ServerData.changeStateValue(stateName, model.optionValue);
			float num2 = 0f;
			bool flag = ServerData.statePercent(stateName);
			StringBuilder stringBuilder = new StringBuilder();
			if (flag)
			{
				stringBuilder.Append(string.Format("{0:F1}", num));
			}
			else
			{
				stringBuilder.Append(num);
			}
			// The bonus is appended only when runeLevel is above 0, after a markup string. For a
			// percent stat with value 12.5 and bonus 3 the text is 12.5[cffe14]+3.0%, with the %
			// placed after the bonus.
			if (model.runeLevel > 0)
			{
				num2 = ServerData.changeStateIncValue(stateName, model.optionIncValue);
				stringBuilder.Append("[cffe14]+");
				if (flag)
				{
					stringBuilder.Append(string.Format("{0:F1}", num2));
				}
				else
				{
					stringBuilder.Append(num2);
				}
			}
			if (flag)
			{
				stringBuilder.Append("%");
			}
			this.stateValueLabel1.text = stringBuilder.ToString();
		}
		else
		{
			this.stateNameLabel1.text = string.Empty;
			this.stateValueLabel1.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption1))
		{
			this.stateNameLabel2.text = ServerData.changeStateName(model.randomOption1);
			string stateName2 = model.randomOption1;
			float num3 = ServerData.changeStateValue(stateName2, model.randomOptionValue1);
			bool flag2 = ServerData.statePercent(stateName2);
			StringBuilder stringBuilder2 = new StringBuilder();
			if (flag2)
			{
				stringBuilder2.Append(string.Format("{0:F1}", num3));
			}
			else
			{
				stringBuilder2.Append(num3);
			}
			if (flag2)
			{
				stringBuilder2.Append("%");
			}
			// A random option whose converted value is 0 or less keeps its name but shows no
			// value.
			if (num3 > 0f)
			{
				this.stateValueLabel2.text = stringBuilder2.ToString();
			}
			else
			{
				this.stateValueLabel2.text = string.Empty;
			}
		}
		else
		{
			this.stateNameLabel2.text = string.Empty;
			this.stateValueLabel2.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption2))
		{
			this.stateNameLabel3.text = ServerData.changeStateName(model.randomOption2);
			string stateName3 = model.randomOption2;
			float num4 = ServerData.changeStateValue(stateName3, model.randomOptionValue2);
			bool flag3 = ServerData.statePercent(stateName3);
			StringBuilder stringBuilder3 = new StringBuilder();
			if (flag3)
			{
				stringBuilder3.Append(string.Format("{0:F1}", num4));
			}
			else
			{
				stringBuilder3.Append(num4);
			}
			if (flag3)
			{
				stringBuilder3.Append("%");
			}
			if (num4 > 0f)
			{
				this.stateValueLabel3.text = stringBuilder3.ToString();
			}
			else
			{
				this.stateValueLabel3.text = string.Empty;
			}
		}
		else
		{
			this.stateNameLabel3.text = string.Empty;
			this.stateValueLabel3.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption3))
		{
			this.stateNameLabel4.text = ServerData.changeStateName(model.randomOption3);
			string stateName4 = model.randomOption3;
			float num5 = ServerData.changeStateValue(stateName4, model.randomOptionValue3);
			bool flag4 = ServerData.statePercent(stateName4);
			StringBuilder stringBuilder4 = new StringBuilder();
			if (flag4)
			{
				stringBuilder4.Append(string.Format("{0:F1}", num5));
			}
			else
			{
				stringBuilder4.Append(num5);
			}
			if (flag4)
			{
				stringBuilder4.Append("%");
			}
			if (num5 > 0f)
			{
				this.stateValueLabel4.text = stringBuilder4.ToString();
			}
			else
			{
				this.stateValueLabel4.text = string.Empty;
			}
		}
		else
		{
			this.stateNameLabel4.text = string.Empty;
			this.stateValueLabel4.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(model.randomOption4))
		{
			this.stateNameLabel5.text = ServerData.changeStateName(model.randomOption4);
			string stateName5 = model.randomOption4;
			float num6 = ServerData.changeStateValue(stateName5, model.randomOptionValue4);
			bool flag5 = ServerData.statePercent(stateName5);
			StringBuilder stringBuilder5 = new StringBuilder();
			if (flag5)
			{
				stringBuilder5.Append(string.Format("{0:F1}", num6));
			}
			else
			{
				stringBuilder5.Append(num6);
			}
			if (flag5)
			{
				stringBuilder5.Append("%");
			}
			if (num6 > 0f)
			{
				this.stateValueLabel5.text = stringBuilder5.ToString();
			}
			else
			{
				this.stateValueLabel5.text = string.Empty;
			}
		}
		else
		{
			this.stateNameLabel5.text = string.Empty;
			this.stateValueLabel5.text = string.Empty;
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	private void disableOptionPanel()
	{
		// Only hides the popup; the row texts stay until the next showOptionDesc call overwrites
		// them.
		this.optionDescPopupObj.SetActive(false);
	}
}
