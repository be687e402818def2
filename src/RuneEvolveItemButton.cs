/*
 * Shows one rune as a slot in the rune evolve list and turns touch input into either a selection
 * toggle or a long-press request for the rune's option description. press starts a timer that
 * Update advances; reaching ServerData.LONG_PRESS_DELAY shows the description and clears the press
 * so the later release does nothing, while an earlier release counts as a click. The
 * SellSelectPanel's active state doubles as the selection flag that clicked toggles.
 */
using UnityEngine;
using EVNEREN;

public class RuneEvolveItemButton : MonoBehaviour {
  public RuneEvolveManager runeEvolveManager;
  public long serverid;
  public RuneModel model;

  private UISprite itemSprite;
  private UISprite bgSprite;
  private UILabel upgradeLabel;

  private GameObject sellSelectPanel;

  private bool isPress = false;
  private float pressTime = 0f;
  private Vector3 currentPosition;

  public void init(RuneEvolveManager runeEvolveManager, RuneModel model) {
    this.runeEvolveManager = runeEvolveManager;
    this.model = model;
    serverid = model.serverid;
    itemSprite.spriteName = model.runeId;
    bgSprite.spriteName = "grade" + model.grade;

    if (model.runeLevel > 0) {
      upgradeLabel.text = "+" + model.runeLevel;
    } else {
      upgradeLabel.text = string.Empty;
    }

    // Restores the highlight when the manager already has this rune selected.
    if (runeEvolveManager.currentSelectServerid == serverid) {
      sellSelectPanel.SetActive(true);
    }
  }

  /// <summary>
  /// Depending on the dialog mode the slot selects or cancels a stuff rune or the main rune; any
  /// other mode ignores the click.
  /// </summary>
  private void clicked() {
    if (runeEvolveManager.currentDialogType == RuneEvolveManager.DAILOG_TYPE.STUFF_SELECT) {
      if (!sellSelectPanel.activeSelf) {
        runeEvolveManager.selectStuffRune(model);
        sellSelectPanel.SetActive(true);
      } else {
        runeEvolveManager.cancelStuffRune();
        sellSelectPanel.SetActive(false);
      }
    } else if (runeEvolveManager.currentDialogType == RuneEvolveManager.DAILOG_TYPE.MAIN_SELECT) {
      if (!sellSelectPanel.activeSelf) {
        runeEvolveManager.selectMainRune(model);
        sellSelectPanel.SetActive(true);
      } else {
        runeEvolveManager.mainSelectCancel();
        sellSelectPanel.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Lets the manager clear this slot's highlight.
  /// </summary>
  public void resetSelectObj() {
    sellSelectPanel.SetActive(false);
  }

  private void Awake() {
    itemSprite = transform.FindChild("childObj/SpriteBG/ItemSprite").GetComponent<UISprite>();
    bgSprite = transform.FindChild("childObj/SpriteBG/ItemBG").GetComponent<UISprite>();
    upgradeLabel = transform.FindChild("childObj/SpriteBG/UpgradeLabel").GetComponent<UILabel>();

    sellSelectPanel = transform.FindChild("childObj/SellSelectPanel").gameObject;
  }

  [Beebyte.Obfuscator.SkipRenameAttribute]
  private void press() {
    isPress = true;
    pressTime = 0f;
  }

  [Beebyte.Obfuscator.SkipRenameAttribute]
  private void release() {
    // Short presses only; a long press has already reset isPress in Update, so its release does
    // not also click.
    if (isPress && pressTime < ServerData.LONG_PRESS_DELAY) {
      clicked();
      resetPress();
    }
  }

  [Beebyte.Obfuscator.SkipRenameAttribute]
  private void OnDrag(Vector2 delta) {
    // Cancels the pending press when the drag's y delta falls 5 or more away from the stored
    // currentPosition.y, then stores the slot's current local position.
    if (delta.y - 5f >= currentPosition.y || delta.y + 5f <= currentPosition.y) {
      resetPress();
      currentPosition = transform.localPosition;
    }
  }

  [Beebyte.Obfuscator.SkipRenameAttribute]
  private void resetPress() {
    isPress = false;
    pressTime = 0f;
  }

  private void Update() {
    // Before the tutorial is complete pressTime never advances, so a long press never fires and
    // every release is a click.
    if (isPress && TutorialManager.tutorialmanager.getTutorialComplete()) {
      pressTime += Time.deltaTime;
      if (pressTime >= ServerData.LONG_PRESS_DELAY) {
        runeEvolveManager.showOptionDesc(model);
        resetPress();
      }
    }
  }
}
