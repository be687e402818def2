/*
 * Scrollable grid of a friend's units, opened from FriendDetailDialog. Awake localizes the
 * type-filter labels, builds a drag-camera view and resets the star and type filters to ALL. init
 * then takes the unit list and creates one FriendUnitItemButton per entry inside that view, so it
 * depends on the drag setup done in Awake. panelView shows or hides the grid and the button panel
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using HTTPREQUEST;

using EVNEREN;
using JsonFx.Json;

using Beebyte.Obfuscator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[SkipAttribute]
public class FriendInvenHeroDialog : MonoBehaviour
{

	/// <summary>
	/// Star filter state. Only ALL is assigned in this class.
	/// </summary>
	public enum SORT{
		ALL,
		STAR2,
		STAR4,
		STAR6
	}
	
	public enum TYPE{
		ALL,TANKER,SHORT,LONG,SUPPORT
	}
	
	private JArray unitlist;
	
	private Transform unitPanelTrans;
	private Transform buttonPanelTrans;
	private UIPanel unitPanel;
	
	private Transform ScrollCameraTrans;
	private CameraDragSet cameraDragSet;
	private GameObject viewDragObj;

	private UILabel allButtonLabel;
	private UILabel longButtonLabel;
	private UILabel shortButtonLabel;
	private UILabel supportButtonLabel;
	private UILabel tankerButtonLabel;

	private GameObject allObj;
	private GameObject starObj2;
	private GameObject starObj4;
	private GameObject starObj6;

	private GameObject gridItem;
	
	private Transform cameraTransPos;
	
	public int unitMaxGrade{get;set;}
	public int unitMaxEnchantLevel{get;set;}

	public List<UnitItem> sortItemList{get;set;}

	public SORT sorting{get;set;}
	public TYPE typeView{get;set;}

	void Awake()
	{
		unitPanelTrans = transform.FindChild("UnitPanel").transform;
		
		buttonPanelTrans = this.transform.FindChild("ButtonPanel");
				
		Transform tempTrans = buttonPanelTrans.FindChild("_ButtonLabel");
		allButtonLabel = tempTrans.transform.FindChild("All").GetComponent<UILabel>();
		longButtonLabel = tempTrans.transform.FindChild("Long").GetComponent<UILabel>();
		shortButtonLabel = tempTrans.transform.FindChild("Short").GetComponent<UILabel>();
		supportButtonLabel = tempTrans.transform.FindChild("Support").GetComponent<UILabel>();
		tankerButtonLabel = tempTrans.transform.FindChild("Tanker").GetComponent<UILabel>();

		allButtonLabel.text = EVNEREN.Lang.getString("CL00228", false);
		longButtonLabel.text = EVNEREN.Lang.getString("CL00225", false);
		shortButtonLabel.text = EVNEREN.Lang.getString("CL00226", false);
		supportButtonLabel.text = EVNEREN.Lang.getString("CL00227", false);
		tankerButtonLabel.text = EVNEREN.Lang.getString("CL00229", false);

		transform.FindChild("LabelPanel").FindChild("ETC").FindChild("Hero").GetComponent<UILabel>().text = EVNEREN.Lang.getString("CL00630", false);
		
		unitPanelTrans = transform.FindChild("UnitPanel");
		
		ScrollCameraTrans = unitPanelTrans.FindChild("ScrollCameraButton");
		
		viewDragObj = transform.FindChild("ViewDrag").gameObject;
		// Drag area built from the TeamUnitAddDrag prefab. Its CameraDragSet supplies the panel
		// that items are parented to, the drag camera and the table that lays them out.
		GameObject cameraDragObj = NGUITools.AddChild(viewDragObj, ResourceFactory.Load("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
		cameraDragSet = cameraDragObj.GetComponent<CameraDragSet>();
		cameraDragSet.Setting(ScrollCameraTrans);


		Transform temp = buttonPanelTrans.FindChild("List_Button").FindChild("List");
		allObj = temp.FindChild("All").gameObject;
		starObj2 = temp.FindChild("Star2").gameObject;
		starObj4 = temp.FindChild("Star4").gameObject;
		starObj6 = temp.FindChild("Star6").gameObject;

		// Filter defaults: the ALL marker is visible and the star markers are hidden.
		sorting = SORT.ALL;
		allObj.SetActive(true);
		if(starObj2 != null)
			starObj2.SetActive(false);
		if(starObj4 != null)
			starObj4.SetActive(false);
		if(starObj6 != null)
			starObj6.SetActive(false);

		typeView = TYPE.ALL;
	}
	
	public void init(JArray list){
		unitlist = list;
		gridItem = ResourceFactory.Load("prefabs/FriendDialog/FriendUnitItemButton") as GameObject;
		setGridItem();
	}
	
	private void setGridItem(){
		int k = 0;
		// Each item gets this dialog and its JSON entry. Its UIDragCamera is bound to the shared
		// drag camera so that dragging an item scrolls the grid. Each name carries the list index,
		// for example "0InvenUnitItemButton".
		foreach(JToken jToken in unitlist){
			GameObject _item = NGUITools.AddChild(cameraDragSet.panelObj, gridItem);
			_item.GetComponent<FriendUnitItemButton>().init(this, jToken);
			_item.GetComponent<UIDragCamera>().draggableCamera = cameraDragSet.myDragCamera;
			_item.name = k.ToString() + "InvenUnitItemButton";
			k++;
		}
		
		// The camera is reset to a fixed start position, and repositionNow makes the table lay out
		// the newly added children.
		cameraTransPos = cameraDragSet.myDragCamera.transform;
		cameraTransPos.localPosition = new Vector3(495.9924f,-282.9768f,0);
		cameraDragSet.ui_table.repositionNow = true;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void panelView(bool check) {
		if(!check) {
			viewDragObj.SetActive(false);
			buttonPanelTrans.gameObject.SetActive(false);
		}else {
			viewDragObj.SetActive(true);
			buttonPanelTrans.gameObject.SetActive(true);
		}
	}
	
	void close(){
		// Destroys the dialog immediately, without the fade that FriendDetailDialog uses.
		Destroy (gameObject);
	}
}
