/*
 * Represents one material item in an upgrade list. Tapping or holding the item adds units of it
 * through UnitEquipUpgradeManager, and the minus button takes them back. subCount is the number
 * selected, kept between 0 and count, and each step reports the item id and its point value so the
 * manager's totals move in step. Press and release start and stop an accelerating auto-repeat
 * driven from Update, and a drag on the item or its minus button cancels it.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class UnitEquipStuffItem : MonoBehaviour {
	
	private UnitEquipUpgradeManager upgrademanager;
	
	private UISprite itemSprite;
	private UISprite selectSprite;
	private UILabel countLabel;
	private UISprite frameSprite;
	
	private GameObject stuffSelect;
	
	private string itemid;
	/// <summary>
	/// count is the number owned, point the value of one unit, and subCount the number currently
	/// selected.
	/// </summary>
	private int count;
	private int point;
	private int subCount;
	
	private bool isPress = false;
	private bool isSubPress = false;
	/// <summary>
	/// The add and subtract holds share one timer and one interval.
	/// </summary>
	private float pressTime = 0;
	private float pressInterval = 0;
	
	private Vector3 currentPosition = new Vector3();

	public void init(JToken result, UnitEquipUpgradeManager upgrademanager) {
		this.upgrademanager = upgrademanager;
		itemid = result.Value<string>("itemid");
		BaseItemModel bItemModel = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid];
		count = result.Value<int>("count");
		point = result.Value<int>("point");
		subCount = 0;
		itemSprite.spriteName = itemid;
		countLabel.text = count.ToString();
		selectSprite.gameObject.SetActive(false);
		stuffSelect.SetActive(false);
		
		// Frame outline colour follows the base item's grade.
		EVNEREN.ServerData.setOutLineCol(frameSprite, bItemModel.grade);
	}

	private void sub() {
		if(subCount > 0) {
			subCount--;
			// Dropping back to zero restores the right-aligned label layout that the first
			// selection changed.
			if (subCount == 0) {
				countLabel.pivot = UIWidget.Pivot.Right;
				countLabel.transform.localPosition = new Vector3(39,-30,-6);
				countLabel.text = count.ToString();
				stuffSelect.SetActive(false);
				selectSprite.gameObject.SetActive(false);
			}else {
				countLabel.text = subCount + "/" + count;
			}
			upgrademanager.subStuffFunc(itemid);
			upgrademanager.subPointFunc(point);
		}
	}

	/// <summary>
	/// Adds one unit only while the manager accepts more material and fewer than count are
	/// selected; the first unit also switches the item into its selected layout.
	/// </summary>
	private void clicked() {
		if(upgrademanager.isStuffAdd()) {
			if(subCount == 0) {
				stuffSelect.SetActive(true);
				selectSprite.gameObject.SetActive(true);
				countLabel.pivot = UIWidget.Pivot.Center;
				countLabel.transform.localPosition = new Vector3(0,-27.3f,-6);
				subCount++;
				countLabel.text = subCount + "/" + count;
				
				upgrademanager.addStuffFunc(itemid);
				upgrademanager.addPointFunc(point);
				
			}else if (subCount < count) {
				subCount++;
				countLabel.text = subCount + "/" + count;
				
				upgrademanager.addStuffFunc(itemid);
				upgrademanager.addPointFunc(point);
			}
		}
	}
	
	/// <summary>
	/// While held, a step fires each time the interval passes, and the interval shrinks by 0.05 s
	/// after each step: 0.5, 0.45, 0.40 and so on, clamped at 0.09 s after nine repeats.
	/// </summary>
	void Update() {
		if(isPress) {
			pressTime += Time.deltaTime;
			if(pressTime >= pressInterval) {
				clicked();
				pressInterval -= 0.05f;
				if(pressInterval < 0.09f) {
					pressInterval = 0.09f;
				}
				pressTime = 0;
			}
		}
		
		if(isSubPress) {
			pressTime += Time.deltaTime;
			if(pressTime >= pressInterval) {
				sub();
				pressInterval -= 0.05f;
				if(pressInterval < 0.09f) {
					pressInterval = 0.09f;
				}
				pressTime = 0;
			}
		}
	}
	
	private void press() {
		isPress = true;
		pressInterval = 0.5f;
	}

	private void release() {
		// An unchanged interval of 0.5 means no repeat has fired yet, so a short tap counts as
		// exactly one add; after a repeat, release adds nothing more.
		if(isPress && pressInterval == 0.5f) {
			clicked();	
		}
		
		isPress = false;
		pressTime = 0;
	}
	
	private void subPress() {
		isSubPress = true;
		pressInterval = 0.5f;
	}
	
	private void subRelease() {
		if(isSubPress && pressInterval == 0.5f) {
			sub();	
		}
		
		isSubPress = false;
		pressTime = 0;
	}
	
	void OnDrag(Vector2 delta) {
		// For ordinary numbers this test holds on every drag, so dragging cancels both holds and
		// records the current position.
		if(delta.x+5f >= currentPosition.x || delta.x+5f <= currentPosition.x || delta.y+5f >= currentPosition.y || delta.y+5f <= currentPosition.y) {
 			isPress = false;
			isSubPress = false;
			currentPosition = this.transform.localPosition;
		}
	}
	
	public void setRelease() {
		isPress = false;
		isSubPress = false;
	}

	void Awake() {
		itemSprite = transform.FindChild("itemSprite").GetComponent<UISprite> ();
		selectSprite = transform.FindChild ("selectSprite").GetComponent<UISprite> ();
		countLabel = transform.FindChild("countLabel").GetComponent<UILabel>();
		frameSprite = transform.FindChild ("frameSprite").GetComponent<UISprite> ();
		stuffSelect = transform.FindChild("stuffSelect").gameObject;
		// The minus button is given this item so that a drag on it can cancel the holds here.
		stuffSelect.transform.FindChild("MinusButton").GetComponent<UnitEquipStuffItemSub>().init(this);
		currentPosition = this.transform.localPosition;
	}
}
