/*
 * Drives a four-page mileage help dialog. The type field names the selected page, and setcontent
 * turns that single value into UI state. The selected button's icon and help page are shown and
 * its label turns orange, while the other buttons and pages are hidden and their labels set to
 * white. Awake looks up all children by path and shows the first page, because the enum field
 * starts at its zero value, MILEAGE. Each button handler sets type and then calls setcontent; the
 * reward handler may also request ad placements, and the item handler fills the four grade lists
 * first.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

public class MileageHelpDialog : MonoBehaviour {
	private GameObject mileageObj = null;
	private GameObject mileageUseObj = null;
	private GameObject mileageRewardObj = null;
	private GameObject mileageItemObj = null;

	private UILabel mileageLabel = null;
	private UILabel mileageUseLabel = null;
	private UILabel mileageRewardLabel = null;
	private UILabel mileageItemLabel = null;

	private UILabel mileageItemLabelA;
	private UILabel mileageItemLabelB;
	private UILabel mileageItemLabelC;
	private UILabel mileageItemLabelS;

	private GameObject mileageDescObj;
	private GameObject mileageUseDescObj;
	private GameObject mileageRewardDescObj;
	private GameObject mileageItemDescObj;

	/// <summary>
	/// The order matters because MILEAGE, the zero value, is what the type field holds before any
	/// button is pressed.
	/// </summary>
	enum HelpType {
		MILEAGE,
		MILEAGE_USE,
		MILEAGE_REWARD,
		MILEAGE_ITEM
	}

	private HelpType type;

	/// <summary>
	/// Each of the twelve assignments compares against type, so exactly one icon, one page and one
	/// highlighted label are active after each call.
	/// </summary>
	void setcontent() {
		mileageObj.SetActive(type == HelpType.MILEAGE);
		mileageUseObj.SetActive(type == HelpType.MILEAGE_USE);
		mileageRewardObj.SetActive(type == HelpType.MILEAGE_REWARD);
		mileageItemObj.SetActive(type == HelpType.MILEAGE_ITEM);

		mileageDescObj.SetActive(type == HelpType.MILEAGE);
		mileageUseDescObj.SetActive(type == HelpType.MILEAGE_USE);
		mileageRewardDescObj.SetActive(type == HelpType.MILEAGE_REWARD);
		mileageItemDescObj.SetActive(type == HelpType.MILEAGE_ITEM);

		// The same highlight colour literal is repeated for each of the four labels, so changing
		// it means editing all four lines.
		mileageLabel.color = type == HelpType.MILEAGE ? new Color(1.0f,0.69f,0) : Color.white;
		mileageUseLabel.color = type == HelpType.MILEAGE_USE ? new Color(1.0f,0.69f,0) : Color.white;
		mileageRewardLabel.color = type == HelpType.MILEAGE_REWARD ? new Color(1.0f,0.69f,0) : Color.white;
		mileageItemLabel.color = type == HelpType.MILEAGE_ITEM ? new Color(1.0f,0.69f,0) : Color.white;
	}
	
	[SkipRename]
	void mileage() {
		type = HelpType.MILEAGE;
		setcontent();
	}
	
	[SkipRename]
	void mileageUse() {
		type = HelpType.MILEAGE_USE;
		setcontent();
	}
	
	/// <summary>
	/// The two placement checks are independent, so when isRecommend and isHeroItem are both true,
	/// one click requests two placements. Nothing is requested unless isTapjoyOn is set.
	/// </summary>
	[SkipRename]
	void mileageReward() {
		type = HelpType.MILEAGE_REWARD;

		if(ServerData.isTapjoyOn) {
			if(ServerData.isRecommend) {
				CCLog.Log("call Show Placement Shop_Recommendes_Mileage_Reward");
				TapjoyUnityManager.showPlacement("Shop_Recommendes_Mileage_Reward");
			}
			if(ServerData.isHeroItem) {
				CCLog.Log("call Show Placement Shop_Hero&item_Mileage_Reward");
				TapjoyUnityManager.showPlacement("Shop_Hero&item_Mileage_Reward");
			}
		}

		setcontent();
	}
	
	/// <summary>
	/// Rebuilds the four grade labels from language keys joined with ", " on every call, so the
	/// text follows the current language whenever this page is opened. Until then the labels keep
	/// their prefab text.
	/// </summary>
	[SkipRename]
	void mileageItem() {
		type = HelpType.MILEAGE_ITEM;
		
		// Grade C gets the 22 keys used for A and B, followed by 15 more, for 37 in all.
		mileageItemLabelC.text = Lang.getString("SU00007") + ", " + Lang.getString("SU00050") + ", " + Lang.getString("SU00047") + ", " + Lang.getString("SU00001") + ", " + 
						Lang.getString("SU00116") + ", " + Lang.getString("SU00045") + ", " + Lang.getString("SU00079") + ", " + Lang.getString("SU00037") + ", " + 
						Lang.getString("SU00774") + ", " + Lang.getString("SU00112") + ", " + Lang.getString("SU00027") + ", " + Lang.getString("SU00034") + ", " + 
						Lang.getString("SU00773") + ", " + Lang.getString("SU00044") + ", " + Lang.getString("SU00770") + ", " + Lang.getString("SU00029") + ", " + 
						Lang.getString("SU00769") + ", " + Lang.getString("SU00005") + ", " + Lang.getString("SU00777") + ", " + Lang.getString("SU00839") + ", " + 
						Lang.getString("SU00004") + ", " + Lang.getString("SU00026") + ", " + Lang.getString("SU00021") + ", " + Lang.getString("SU00024") + ", " + 
						Lang.getString("SU00032") + ", " + Lang.getString("SU00061") + ", " + Lang.getString("SU00085") + ", " + Lang.getString("SU00119") + ", " + 
						Lang.getString("SU00123") + ", " + Lang.getString("SU00148") + ", " + Lang.getString("SU00155") + ", " + Lang.getString("SU00003") + ", " + 
						Lang.getString("SU00008") + ", " + Lang.getString("SU00010") + ", " + Lang.getString("SU00771") + ", " + Lang.getString("SU00832") + ", " + 
						Lang.getString("SU00772");
		
		// Grades B and A receive the same 22 keys in the same order.
		mileageItemLabelB.text = Lang.getString("SU00007") + ", " + Lang.getString("SU00050") + ", " + Lang.getString("SU00047") + ", " + Lang.getString("SU00001") + ", " + 
						Lang.getString("SU00116") + ", " + Lang.getString("SU00045") + ", " + Lang.getString("SU00079") + ", " + Lang.getString("SU00037") + ", " + 
						Lang.getString("SU00774") + ", " + Lang.getString("SU00112") + ", " + Lang.getString("SU00027") + ", " + Lang.getString("SU00034") + ", " + 
						Lang.getString("SU00773") + ", " + Lang.getString("SU00044") + ", " + Lang.getString("SU00770") + ", " + Lang.getString("SU00029") + ", " + 
						Lang.getString("SU00769") + ", " + Lang.getString("SU00005") + ", " + Lang.getString("SU00777") + ", " + Lang.getString("SU00839") + ", " + 
						Lang.getString("SU00004") + ", " + Lang.getString("SU00026");
		
		mileageItemLabelA.text = Lang.getString("SU00007") + ", " + Lang.getString("SU00050") + ", " + Lang.getString("SU00047") + ", " + Lang.getString("SU00001") + ", " + 
						Lang.getString("SU00116") + ", " + Lang.getString("SU00045") + ", " + Lang.getString("SU00079") + ", " + Lang.getString("SU00037") + ", " + 
						Lang.getString("SU00774") + ", " + Lang.getString("SU00112") + ", " + Lang.getString("SU00027") + ", " + Lang.getString("SU00034") + ", " + 
						Lang.getString("SU00773") + ", " + Lang.getString("SU00044") + ", " + Lang.getString("SU00770") + ", " + Lang.getString("SU00029") + ", " + 
						Lang.getString("SU00769") + ", " + Lang.getString("SU00005") + ", " + Lang.getString("SU00777") + ", " + Lang.getString("SU00839") + ", " + 
						Lang.getString("SU00004") + ", " + Lang.getString("SU00026");
		
		// Grade S uses its own list of 8 keys, none of which appear in the other three lists.
		mileageItemLabelS.text = Lang.getString("SU00009") + ", " + Lang.getString("SU00033") + ", " + Lang.getString("SU00036") + ", " + Lang.getString("SU00006") + ", " + 
						Lang.getString("SU00012") + ", " + Lang.getString("SU00853") + ", " + Lang.getString("SU00013") + ", " + Lang.getString("SU00154");
		
		setcontent();
	}
	
	/// <summary>
	/// Destroys the whole dialog and does no other cleanup.
	/// </summary>
	[SkipRename]
	void close() {
		Destroy(gameObject);
	}
	
	// Use this for initialization
	void Awake () {
		// These paths are relative to this object. If a child is renamed, FindChild returns null
		// and the following .gameObject or GetComponent access throws, so the prefab hierarchy
		// must keep these names.
		mileageObj = transform.FindChild("ButtonPanel/MileageButton/Sprite (MainCloseIcon)").gameObject;
		mileageUseObj = transform.FindChild("ButtonPanel/MileageUseButton/Sprite (MainCloseIcon)").gameObject;
		mileageRewardObj = transform.FindChild("ButtonPanel/MileageRewardButton/Sprite (MainCloseIcon)").gameObject;
		mileageItemObj = transform.FindChild("ButtonPanel/RewardItemButton/Sprite (MainCloseIcon)").gameObject;

		mileageLabel = transform.FindChild("ButtonPanel/MileageButton/Label").GetComponent<UILabel>();
		mileageUseLabel = transform.FindChild("ButtonPanel/MileageUseButton/Label").GetComponent<UILabel>();
		mileageRewardLabel = transform.FindChild("ButtonPanel/MileageRewardButton/Label").GetComponent<UILabel>();
		mileageItemLabel = transform.FindChild("ButtonPanel/RewardItemButton/Label").GetComponent<UILabel>();

		// The grade labels are only cached here; they are filled by mileageItem.
		mileageItemLabelC = transform.FindChild("HelpPanel/RewardItemPage/Label/gradeC").GetComponent<UILabel>();
		mileageItemLabelB = transform.FindChild("HelpPanel/RewardItemPage/Label/gradeB").GetComponent<UILabel>();
		mileageItemLabelA = transform.FindChild("HelpPanel/RewardItemPage/Label/gradeA").GetComponent<UILabel>();
		mileageItemLabelS = transform.FindChild("HelpPanel/RewardItemPage/Label/gradeS").GetComponent<UILabel>();
		mileageDescObj = transform.FindChild("HelpPanel/MileagePage").gameObject;
		mileageUseDescObj = transform.FindChild("HelpPanel/MileageUsePage").gameObject;
		mileageRewardDescObj = transform.FindChild("HelpPanel/MileageRewardPage").gameObject;
		mileageItemDescObj = transform.FindChild("HelpPanel/RewardItemPage").gameObject;

		// Shows the MILEAGE page, because type has not been assigned yet.
		setcontent();
	}

}
