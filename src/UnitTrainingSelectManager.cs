/*
 * Lists the player's units so one can be picked for training. init parks the window below the
 * screen and requests "trainingSelectLoad" from the server. ServerConnect then receives the reply,
 * orders the unit list with listJArraySort and builds the grid through setGridItem. The sort and
 * type buttons change CurrentSortType or currentSortUnitType and rebuild the grid from sortedList,
 * filtering on each unit's base-stat sex value. Picking a unit hands its token to the parent's
 * trainingStartConfirm and destroys the window.
 */
using UnityEngine;
using System.Collections;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitTrainingSelectManager : MonoBehaviour
{
	private UnitTrainingInfoManager parent;
	public InvenHeroDialog.eSortUpDown CurrentSortUPDwon { get; set; }
	public InvenHeroDialog.eSortType CurrentSortType { get; set; }
	public UNITTYPE currentSortUnitType { get; set; }
	private Transform ScrollCameraTrans;
	private Transform unitPanelTrans;
	private GameObject viewDragObj;
	private CameraDragSet cameraDragSet;
	// sorting
	private UILabel sortTypeChangeLebel;
	/// <summary>
	/// Source for every grid rebuild; the type filter is applied to it again on each setGridItem
	/// call.
	/// </summary>
	private Newtonsoft.Json.Linq.JArray sortedList { get; set; }
	
	private GameObject typeAddPanel;
	private UISprite sortTypeSprite;
	/// <summary>
	/// The server list in listJArraySort order. The Level/Grade sort button re-sorts from this
	/// copy, not from sortedList.
	/// </summary>
	private Newtonsoft.Json.Linq.JArray unitList;
	public int CurrentStageCount;
	/// <summary>
	/// Filtered result of the last setGridItem; grid button names are prefixed with indexes into
	/// this list.
	/// </summary>
	public JArray allunitJtokenList = new JArray ();
	/// <summary>
	/// ALL is not a unit type. setGridItem maps the others to stat.sex codes one lower than their
	/// enum value.
	/// </summary>
	public enum UNITTYPE
	{
		ALL = 0, // 전체
		MAN = 1, // 인간
		WOMAN, // Elf
		BEAST, // 짐승
		DEMON, // 악마
		SOUL, // 마법
		MACHINE, // 기계
	}

	[SkipRename]void OnClickSortTypeSelect ()
	{
		// Toggles between Level and Grade, re-sorting unitList in CurrentSortUPDwon order. Any
		// other current sort type leaves everything unchanged.
		switch (CurrentSortType) {
		case InvenHeroDialog.eSortType.Grade:
			
			this.CurrentSortType = InvenHeroDialog.eSortType.Level;
			this.sortTypeChangeLebel.text = Lang.getString ("CL01626");
			sortedList = SortUnitJArray.dynamicSortSellInvenHero (this.unitList, this.CurrentSortUPDwon, InvenHeroDialog.eSortType.Level);
			
			this.setGridItem ();
			break;
			
		case InvenHeroDialog.eSortType.Level:
			this.CurrentSortType = InvenHeroDialog.eSortType.Grade;
			this.sortTypeChangeLebel.text = Lang.getString ("CL01898");
			sortedList = SortUnitJArray.dynamicSortSellInvenHero (this.unitList, this.CurrentSortUPDwon, InvenHeroDialog.eSortType.Grade);
			
			this.setGridItem ();
			break;			
		}
	}

	[SkipRename]
	void sortClicked()
	{
		OnClickSortTypeSelect();
	}

	[SkipRename]
	void typeClicked()
	{
		// Toggles the type drop-down; each type handler below hides it again.
		this.typeAddPanel.SetActive(!this.typeAddPanel.activeSelf);
	}

	[SkipRename]
	void manTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Man";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.MAN;
		this.setGridItem();
	}

	[SkipRename]
	void womanTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Woman";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.WOMAN;
		this.setGridItem();
	}

	[SkipRename]
	void beastTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Beast";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.BEAST;
		this.setGridItem();
	}
	[SkipRename]
	void soulTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Soul";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.SOUL;
		this.setGridItem();
	}
	[SkipRename]
	void devilTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Demon";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.DEMON;
		this.setGridItem();
	}
	[SkipRename]
	void machineTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Machine";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.MACHINE;
		this.setGridItem();
	}
	[SkipRename]
	void allTypeClicked()
	{
		this.typeAddPanel.SetActive(false);
		
		this.sortTypeSprite.spriteName = "Icon_All";
		this.sortTypeSprite.MakePixelPerfect();
		this.currentSortUnitType = UNITTYPE.ALL;
		this.setGridItem();
	}
	
	private void setGridItem ()
	{
		// ALL maps to -1, meaning no filter; MAN through MACHINE map to 0 through 5 and are
		// compared against stat.sex.
		int unitType = 0;
		switch (currentSortUnitType) {
		case UNITTYPE.ALL:
			// 전체
			unitType = -1;
			break;
		case UNITTYPE.MAN:
			// 인간
			unitType = 0;
			break;
		case UNITTYPE.WOMAN:
			// Elf
			unitType = 1;
			break;
		case UNITTYPE.BEAST:
			// 짐승
			unitType = 2;
			break;
		case UNITTYPE.DEMON:
			// 악마
			unitType = 3;
			break;
		case UNITTYPE.SOUL:
			// 마법
			unitType = 4;
			break;
		case UNITTYPE.MACHINE:
			// 기계
			unitType = 5;
			break;
		}
		
		// Rebuilt from scratch on every call, so filters never stack.
		allunitJtokenList.Clear ();

			for (int i = 0; i < sortedList.Count; i++) {
				Newtonsoft.Json.Linq.JToken tmpUnitData = sortedList [i];
				string tmpUnitid = tmpUnitData.Value<string> ("unitid");
				int grade = tmpUnitData.Value<int> ("grade");
				UnitBaseStatModel stat = null;
				stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmpUnitid + grade];
				if (unitType == -1 || stat.sex == unitType) {
					allunitJtokenList.Add (sortedList [i]);
				}
		}

		Transform dragScroll = cameraDragSet.myDragCamera.transform;

		// Old buttons are removed from the scroll panel before the new ones are added.
		ServerData.deleteItem (cameraDragSet.panelObj);
		cameraDragSet.myDragCamera.Press (true);
		
		GameObject itemButton = ResourceFactory.Load ("prefabs/TrainingCamp/trainingUnitItemButton") as GameObject;
		for (int i = 0; i < allunitJtokenList.Count; i++)
		{
			CCLog.Log("my unit token is : " + allunitJtokenList[i].ToString());
			// Entries whose contents is "GUILDWARDEFENSE" stay in allunitJtokenList but get no
			// button, so the index prefixes on button names can skip numbers.
			if(!(allunitJtokenList[i].Value<string>("contents").Equals("GUILDWARDEFENSE")))
			{
					GameObject tempObj = NGUITools.AddChild (cameraDragSet.panelObj, itemButton);
					tempObj.GetComponent<UnitTrainingItemButton> ().init (allunitJtokenList [i], this, 0);
					tempObj.GetComponent<UIDragCamera> ().draggableCamera = cameraDragSet.myDragCamera;
					tempObj.name = i.ToString () + tempObj.name;	
				}			
		}

		// Lays out seven columns and resets the scroll camera to a fixed start position.
		cameraDragSet.ui_table.padding.x = 7;
		cameraDragSet.ui_table.columns = 7;	
		cameraDragSet.ui_table.repositionNow = true;
		dragScroll.localPosition = new Vector3 (564.29f, -220.0f, 0);
		
		StartCoroutine (delayAppear ());
	}
	
	/// <summary>
	/// Hides the list and waits a frame for layout. It then slides the window up from where init
	/// parked it to y 0 over 0.3 s, and after 0.2 s fades the list in over 0.15 s.
	/// </summary>
	IEnumerator delayAppear ()
	{
		UIPanel panel = viewDragObj.GetComponent<UIPanel> ();
		panel.alpha = 0;
		yield return null;
		
		iTween.MoveTo (gameObject, iTween.Hash ("y", 0, "islocal", true, "time", 0.3f));
		
		yield return new WaitForSeconds (0.2f);
		TweenAlpha.Begin (panel.gameObject, 0.15f, 1);
	}

	/// <summary>
	/// Forwards the chosen unit token to the parent's confirm step and destroys this window.
	/// </summary>
	public void setUnit (Newtonsoft.Json.Linq.JToken token)
	{
		parent.trainingStartConfirm(token);
		close ();
	}

	public void init (UnitTrainingInfoManager parent)
	{
		this.parent = parent;
		// Starts 800 units below so delayAppear can slide it in after the server reply.
		this.transform.localPosition = new Vector3 (0, -800, 0);
		getInfo ();
	}

	/// <summary>
	/// Named as the callback in getInfo's HttpRequest; receives the raw response text.
	/// </summary>
	[SkipRename]
	public void ServerConnect (string text)
	{
		
		ServerData.ServerLoadingDelete ();
		
		string command;
		Newtonsoft.Json.Linq.JToken token = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
		
		int stageunitcount = 0;
		
		
		command = token.Value<string> ("command");
		// stageUnitCount is read for every command, not only for the load reply.
		stageunitcount = token.Value<int>("stageUnitCount"); 
		
		switch (command)
		{
		case "trainingSelectLoad":
			cameraDragSet.myDragCamera.Press(true);
			CurrentStageCount = stageunitcount;
			
			unitList = token.Value<Newtonsoft.Json.Linq.JArray>("unitList");
			// unitList keeps this order for later re-sorting; sortedList is ordered again from it
			// for the first grid.
			unitList = listJArraySort(unitList);
			sortedList = listJArraySort (unitList);
			
			setGridItem();
			
			// In the training tutorial, loading advances the step, and until that tutorial is
			// complete the drag camera's scale is zeroed.
			if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.TRAINING)
			{
				ServerData.nextTutorial(gameObject.name);
				if (!TutorialManager.tutorialmanager.getTutorialComplete())
				{
				    this.cameraDragSet.myDragCamera.scale = Vector2.zero;
				}
			}
			
			break;
			
		case "notice":
			
			ServerData.showToast(token.Value<string>("msg"), false);
			break;
		}
	}

	private void getInfo ()
	{
		ServerData.ServerLoading ();	
		
		Hashtable hash = new Hashtable ();
		hash.Add ("lang", ServerData.lang);
		hash.Add ("svr", ServerData.svr);
		hash.Add ("platform", ServerData.platform);
		hash.Add ("uid", ServerData.uid);
		hash.Add ("command", "trainingSelectLoad");
		
		
		string json = JsonWriter.Serialize (hash);
		
		// The reply is delivered to ServerConnect on this object.
		HttpRequest req = new HttpRequest (HttpUrlFactory.UNIT, gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine (req.send ());
	}

	/// <summary>
	/// Four stable insertion passes, each keeping the previous order among equal keys. The result
	/// is ordered by maxgrade descending, then grade descending, then weaponenlev descending, then
	/// level ascending. Example with equal weaponenlev: A(maxgrade 5, grade 5, level 10), B(5, 5,
	/// 30) and C(6, 4, 1) end as C, A, B.
	/// </summary>
	Newtonsoft.Json.Linq.JArray listJArraySort (Newtonsoft.Json.Linq.JArray list)
	{
		Newtonsoft.Json.Linq.JArray temp1 = new Newtonsoft.Json.Linq.JArray ();
		Newtonsoft.Json.Linq.JArray temp2 = new Newtonsoft.Json.Linq.JArray ();
		Newtonsoft.Json.Linq.JArray temp3 = new Newtonsoft.Json.Linq.JArray ();
		
		for (int i = 0; i < list.Count; i++) 
		{
			int j = 0;
			// Level pass: each entry goes before the first entry whose level is not lower, giving
			// ascending levels; equal levels end in reverse input order.
			int level = list[i].Value<int>("level");
			foreach (Newtonsoft.Json.Linq.JToken tk in temp2) {
					if (tk.Value<int>("level") < level) {
							j++;
					} else {
							break;
					}
			}

			temp2.Insert(j, list[i]);
	}
		
		for (int i = 0; i < temp2.Count; i++) 
		{
			int j = 0;
			// This and the next two passes insert after every entry with an equal or higher key,
			// giving descending order that keeps ties as the previous pass left them.
			int enlev = temp2[i].Value<int>("weaponenlev");
			foreach (Newtonsoft.Json.Linq.JToken tk in temp3) {
					if (tk.Value<int>("weaponenlev") < enlev) {
							break;
					}
					j++;
			}
			temp3.Insert(j, temp2[i]);
	}
		
		temp2 = new Newtonsoft.Json.Linq.JArray();
		for (int i = 0; i < temp3.Count; i++) 
		{
			int j = 0;
			int grade = temp3[i].Value<int>("grade");
			foreach (Newtonsoft.Json.Linq.JToken tk in temp2) {
					if (tk.Value<int>("grade") < grade) {
							break;
					}
					j++;
			}
			temp2.Insert(j, temp3[i]);
		}
		
		
		temp3 = new Newtonsoft.Json.Linq.JArray();

		for (int i = 0; i < temp2.Count; i++)
		{
			int j = 0;
			int maxGrade = temp2[i].Value<int>("maxgrade");
			foreach (Newtonsoft.Json.Linq.JToken tk in temp1)
			{
				if (tk.Value<int>("maxgrade") < maxGrade)
					break;
				
				j++;
			}
			
			temp1.Insert (j, temp2[i]);
		}
		
		
		
		return temp1;
	}

	void close ()
	{
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Builds the drag-scroll list from a shared prefab and sets the defaults: Grade sort,
	/// descending, all types. The label text is the one OnClickSortTypeSelect uses for the Grade
	/// state.
	/// </summary>
	void Awake ()
	{
		
		Transform myTransform = this.transform;
		unitPanelTrans = myTransform.FindChild ("UnitPanel");
		ScrollCameraTrans = unitPanelTrans.FindChild ("ScrollCameraButton");
		
		
		viewDragObj = myTransform.FindChild ("ViewDrag").gameObject;
		
		GameObject obj = NGUITools.AddChild (viewDragObj, ResourceFactory.Load ("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
		cameraDragSet = obj.GetComponent<CameraDragSet> ();
		cameraDragSet.Setting (ScrollCameraTrans);
		cameraDragSet.panelObj.GetComponent<UIPanel>().sortingOrder = 6;
		
		
		sortTypeChangeLebel = this.transform.FindChild ("ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel> ();
		sortTypeChangeLebel.text = Lang.getString ("CL01898");
		
		typeAddPanel = this.transform.FindChild ("ButtonPanel/TypeButton/AddPanel").gameObject;
		sortTypeSprite = this.transform.FindChild ("ButtonPanel/TypeButton/TypeIcon").GetComponent<UISprite>();
		
		this.CurrentSortType = InvenHeroDialog.eSortType.Grade;
		this.CurrentSortUPDwon = InvenHeroDialog.eSortUpDown.DESC;		
		
		currentSortUnitType = UNITTYPE.ALL;
	}
}
