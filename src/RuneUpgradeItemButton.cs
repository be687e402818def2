/*
 * One tile in the rune list of the level-up screen. init shows the rune's icon, grade frame and
 * level, and turns on the selection overlay when the manager's current main rune has this
 * serverid. A press shorter than ServerData.LONG_PRESS_DELAY counts as a click; holding that long
 * makes Update ask the manager to show the option description. What a click does depends on the
 * manager's dialog type, and in material mode the overlay changes only when the manager accepts
 * the change.
 */
using UnityEngine;
using EVNEREN;

public class RuneUpgradeItemButton : MonoBehaviour {

	public RuneLevelUpManager runeLevelUpManager;
	
	public long serverid;
	public RuneModel model;
	
	private UISprite itemSprite;
	private UISprite bgSprite;
	
	private UILabel upgradeLabel;
	
	private GameObject sellSelectPanel;
	
	private bool isPress;
	private float pressTime;
	
	private Vector3 currentPosition;
	
// ================================================================================================================
// public ========================================================================================================
// ================================================================================================================	
	public void init(RuneLevelUpManager runeLevelUpManager, RuneModel model) {
		
		this.runeLevelUpManager = runeLevelUpManager;
		
		this.model = model;
		
		serverid = model.serverid;
		
		itemSprite.spriteName = model.runeId;
		bgSprite.spriteName = "grade" + model.grade;
		
		if (model.runeLevel > 0) {
			upgradeLabel.text = "+" + model.runeLevel;
		}
		else {
			upgradeLabel.text = string.Empty;
		}
		
		// init only turns the overlay on; resetSelectObj is the way to clear it.
		if (runeLevelUpManager.currentSelectServerid == serverid)
		{
			sellSelectPanel.SetActive(true);
		}
	}	
	
	private void clicked() {
		
		// In material mode the overlay follows the manager. It flips only when addExp or subExp
		// returns true, so a busy or maxed rune stays as it was.
		if (runeLevelUpManager.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.STUFF_SELECT) {
			
			if (sellSelectPanel.activeSelf) {
				if (runeLevelUpManager.subExp(model)) {
					sellSelectPanel.SetActive(false);
				}
			} else {
				if (runeLevelUpManager.addExp(model)) {
					sellSelectPanel.SetActive(true);
				}
			}
		} else if (runeLevelUpManager.currentDialogType == RuneLevelUpManager.DAILOG_TYPE.MAIN_SELECT) {
			if (sellSelectPanel.activeSelf) {
				runeLevelUpManager.mainSelectCancel();
				sellSelectPanel.SetActive(false);
			} else {
				runeLevelUpManager.selectMainRune(model, false);
				sellSelectPanel.SetActive(true);
			}
		}
	}
	
	public void resetSelectObj() {
		sellSelectPanel.SetActive(false);
	}

	void Awake() {
		itemSprite = transform.FindChild("childObj/SpriteBG/ItemSprite").GetComponent<UISprite>();
		bgSprite = transform.FindChild("childObj/SpriteBG/ItemBG").GetComponent<UISprite>();
		
		upgradeLabel = transform.FindChild("childObj/SpriteBG/UpgradeLabel").GetComponent<UILabel>();
		
		sellSelectPanel = transform.FindChild("childObj/SellSelectPanel").gameObject;
	}

	#region input event
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void press() {
		isPress = true;
		pressTime = 0;
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void release() {
		if (isPress)
		{
			// A long press has already fired and been reset in Update, so only short presses reach
			// here. While the tutorial is incomplete, Update never advances pressTime, so every
			// release is a click.
			if (pressTime < ServerData.LONG_PRESS_DELAY)
			{		
				clicked();
				
				resetPress();
			}
		}
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnDrag(Vector2 delta)
	{
		// A drag cancels the pending press unless delta.y lies within 5 units of the stored y,
		// then stores the tile's local position.
		if (delta.y - 5.0f >= currentPosition.y || delta.y + 5.0f <= currentPosition.y)
		{
			resetPress();
			currentPosition = transform.localPosition;
		}
	}
		
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void resetPress() {
		isPress = false;
		pressTime = 0;
	}
	#endregion input event

	private void Update() {
		if (isPress && TutorialManager.tutorialmanager.getTutorialComplete()) {
			pressTime = pressTime + Time.deltaTime;
			if (pressTime >= ServerData.LONG_PRESS_DELAY) {
				runeLevelUpManager.showOptionDesc(model);
				resetPress();
			}
		}
	}
}
