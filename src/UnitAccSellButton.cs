/*
 * Drives one accessory slot in a sell list. init shows the accessory's icon, grade star, frame and
 * level. A short press toggles the slot in or out of the parent's sell list, and a long press
 * opens the parent's option panel for the accessory. press, release and resetPress share isPress
 * and pressTime with Update, which counts hold time only once the tutorial is complete.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class UnitAccSellButton : MonoBehaviour {
	private UnitAccSellManager parent;
	private InvenAccessoryModel model;
	private GameObject selecteSprite;

	private UILabel levelLabel;
	private UISprite itemSprite;
	private UISprite teduri;
	private UISprite starSprite;

	private int currentAccessoryType;

	private bool isSell;

	private bool isPress;
	private float pressTime;

	private Vector3 currentPosition;

	void Awake () {
		Transform buttonTrans = transform;
		Transform SpriteBG = buttonTrans.FindChild("SpriteBG");
		itemSprite = SpriteBG.FindChild("itemSprite").GetComponent<UISprite>();
		teduri = SpriteBG.FindChild("Sprite_outline").GetComponent<UISprite>();

		starSprite = buttonTrans.FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();
		selecteSprite = buttonTrans.FindChild("SellSelectPanel").gameObject;

		Transform LabelPanel = transform.FindChild("LabelPanel");
		levelLabel = LabelPanel.FindChild("Level").GetComponent<UILabel>();

		currentAccessoryType = 0;
	}

	public void init(UnitAccSellManager parent, InvenAccessoryModel model) {
		this.parent = parent;
		this.model = model;

		// An accessory with no itemid is treated as an empty slot: model becomes null, so clicked
		// ignores it.
		if(model.itemid != null) {
			itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
			itemSprite.spriteName = model.itemid + model.grade;
			starSprite.spriteName = "Star" + model.grade;
			// At or above ServerData.ACCESSORYMAXLEVEL the label shows MAX, a positive level shows
			// with a plus sign such as +3, and zero or below shows nothing.
			if(model.level >= ServerData.ACCESSORYMAXLEVEL) {
				levelLabel.text = "MAX";
			} else if(model.level > 0) {
				levelLabel.text = "+" + model.level;
			} else {
				levelLabel.text = string.Empty;
			}
			teduri.spriteName = ServerData.getItemGradeFrame(model.itemid);
		} else {
			this.model = null;
			itemSprite.spriteName = "default";
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void press() {
		isPress = true;
		pressTime = 0;
	}

	[Beebyte.Obfuscator.SkipRename]
	void release() {
		// A release counts as a click only if the press is still active and shorter than the
		// long-press delay. After a long press, Update has already cleared isPress, so no click
		// follows.
		if(isPress && pressTime < ServerData.LONG_PRESS_DELAY) {
			clicked();
			resetPress();
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void OnDrag(Vector2 delta) {
		if(delta.y - 5f >= currentPosition.y || delta.y + 5f <= currentPosition.y) {
			resetPress();
			currentPosition = transform.localPosition;
		}
	}

	void Update() {
		if(isPress && TutorialManager.tutorialmanager.getTutorialComplete()) {
			float ln_pressValue = 0f;

			pressTime += Time.deltaTime;
			// Once the hold reaches the delay, the option panel opens and isPress is cleared,
			// which stops further counting and the click on release.
			if(pressTime >= ServerData.LONG_PRESS_DELAY  || ln_pressValue > 1) {
				parent.setOptionPanel(model);
				isPress = false;
			}
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void resetPress() {
		isPress = false;
		pressTime = 0;
	}

	public void clicked() {
		if (model == null) {
			return;
		}
		// isSell tracks whether this accessory's serverid was added to the parent's sell list.
		// Each click flips it, updates the list and shows or hides the selection overlay.
		if (isSell) {
			isSell = false;
		
			//판매창에 선택한 악세서리 반영
			parent.subSellList(model.serverid);
		
			selecteSprite.SetActive(false);
		} else {
			isSell = true;
			parent.addSellList(model.serverid);
			selecteSprite.SetActive(true);
		}
	}
}
