/*
 * One rune cell in the trade list. A short press selects or deselects its rune in
 * RuneTradeManager, and a long press asks the manager to show the rune's options. The active state
 * of sellSelectPanel is the cell's own record of whether it is selected. press starts a timer that
 * Update advances, a release before LONG_PRESS_DELAY counts as a click, and a vertical drag
 * cancels the press.
 */
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class RuneTradeItemButton : MonoBehaviour
{
	public RuneTradeManager runeTradeManager;

	public long serverid;

	public RuneModel model;

	private UISprite itemSprite;

	private UISprite bgSprite;

	private UILabel upgradeLabel;

	private GameObject sellSelectPanel;

	private bool isPress;

	private float pressTime;

	private Vector3 currentPosition;

	public void init(RuneTradeManager runeTradeManager, RuneModel model)
	{
		this.runeTradeManager = runeTradeManager;
		this.model = model;
		serverid = model.serverid;
		itemSprite.spriteName = model.runeId;
		bgSprite.spriteName = "grade" + model.grade;
		if (model.runeLevel > 0)
		{
			upgradeLabel.text = "+" + model.runeLevel;
		}
		else
		{
			upgradeLabel.text = string.Empty;
		}
		// Restores the highlight when the list is rebuilt while this rune is the manager's current
		// selection.
		if (runeTradeManager.currentSelectRuneModel != null && runeTradeManager.currentSelectRuneModel.serverid == serverid)
		{
			sellSelectPanel.SetActive(true);
		}
	}

	/// <summary>
	/// The action depends on the manager's dialog type; in any other type a click does nothing.
	/// </summary>
	private void clicked()
	{
		if (runeTradeManager.currentDialogType == RuneTradeManager.DAILOG_TYPE.STUFF_SELECT)
		{
			if (!sellSelectPanel.activeSelf)
			{
				runeTradeManager.selectStuffRune(model);
				sellSelectPanel.SetActive(true);
			}
			else
			{
				runeTradeManager.cancelStuffRune();
				sellSelectPanel.SetActive(false);
			}
		}
		else if (runeTradeManager.currentDialogType == RuneTradeManager.DAILOG_TYPE.MAIN_SELECT)
		{
			if (sellSelectPanel.activeSelf)
			{
				runeTradeManager.mainSelectCancel();
				sellSelectPanel.SetActive(false);
			}
			else
			{
				runeTradeManager.selectMainRune(model);
				sellSelectPanel.SetActive(true);
			}
		}
	}

	public void resetSelectObj()
	{
		sellSelectPanel.SetActive(false);
	}

	private void Awake()
	{
		itemSprite = base.transform.Find("childObj/SpriteBG/ItemSprite").GetComponent<UISprite>();
		bgSprite = base.transform.Find("childObj/SpriteBG/ItemBG").GetComponent<UISprite>();
		upgradeLabel = base.transform.Find("childObj/SpriteBG/UpgradeLabel").GetComponent<UILabel>();
		sellSelectPanel = base.transform.Find("childObj/SellSelectPanel").gameObject;
	}

	[SkipRename]
	private void press()
	{
		isPress = true;
		pressTime = 0f;
	}

	[SkipRename]
	private void release()
	{
		if (isPress && pressTime < ServerData.LONG_PRESS_DELAY)
		{
			clicked();
			resetPress();
		}
	}

	[SkipRename]
	private void OnDrag(Vector2 delta)
	{
		// Fires when delta.y is at least 5 away from the stored position's y, cancelling the press
		// so that a scroll does not select.
		if (delta.y - 5f >= currentPosition.y || delta.y + 5f <= currentPosition.y)
		{
			resetPress();
			currentPosition = base.transform.localPosition;
		}
	}

	[SkipRename]
	private void resetPress()
	{
		isPress = false;
		pressTime = 0f;
	}

	private void Update()
	{
		// The timer advances only once the tutorial is complete, so during the tutorial pressTime
		// stays 0 and every release counts as a click. resetPress after a long press stops the
		// later release from also clicking.
		if (isPress && TutorialManager.tutorialmanager.getTutorialComplete())
		{
			pressTime += Time.deltaTime;
			if (pressTime >= ServerData.LONG_PRESS_DELAY)
			{
				runeTradeManager.showOptionDesc(model);
				resetPress();
			}
		}
	}
}
