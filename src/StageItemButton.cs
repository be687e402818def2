/*
 * Shows an item icon in a stage dialog and, when clicked, opens an item detail popup under the
 * parent dialog's panel. init must run before clicked, since clicked uses the stored parent and
 * item model.
 */
using UnityEngine;
using EVNEREN;
 
public class StageItemButton : MonoBehaviour {
	
	private StageInfoDialog stageParent;
	
	private UISprite itemsprite;
	private BaseItemModel baseItem;
	// Use this for initialization
	void Awake(){
		itemsprite = transform.FindChild("Sprite").GetComponent<UISprite>();
	}
	
	public void init(string itemid, StageInfoDialog stageParent){
		this.stageParent = stageParent;
		
		itemsprite.spriteName = itemid;
		// An id missing from the table leaves baseItem null, and the null is passed on to the
		// popup's init.
		baseItem = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemid];
	}
	[Beebyte.Obfuscator.SkipRename]
	void clicked(){
		// The popup is parented to the stage dialog's addPanelTrans, not to this button.
		GameObject infoDialog = NGUITools.AddChild(stageParent.addPanelTrans.gameObject, ResourceFactory.Load("prefabs/StageInfoDialog/StageItemInfoDialog") as GameObject);
		infoDialog.GetComponent<StageItemInfoDialog>().init(baseItem);
	}
}
