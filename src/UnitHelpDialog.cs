/*
 * Shows a tabbed help popup in which at most one help page is visible at a time. Awake caches the
 * nine tab buttons under ButtonPanel and the nine pages under HelpPanel, then opens the level-up
 * page. Each public click handler only forwards a HelpType to changeMenu, which sets every page
 * and restyles every tab from that one value. Start shrinks the dialog and plays the pop-up scale
 * animation, and close advances the tutorial before destroying the dialog.
 */
using UnityEngine;
using EVNEREN;

/**
* @description 도움말 팝업
* @see
*/
public class UnitHelpDialog : MonoBehaviour
{
    private UILabel textLabel;
    private Transform textButton;
    private Transform grid;

    private GameObject levelupObj;
    private GameObject assistanceObj;
    private GameObject assistanceMakeObj;
    private GameObject tradeObj;
    private GameObject evolveObj;
    private GameObject soulObj;
    private GameObject stateObj;
    private GameObject transcendanceObj;
    private GameObject unitLockObj;

    private Transform levelupButton;
    private Transform assistanceButton;
    private Transform assistanceMakeButton;
    private Transform tradeButton;
    private Transform evolveEnchantButton;
    private Transform soulMakeButton;
    private Transform stateButton;
    private Transform transcendanceButton;
    private Transform unitLockButton;

    /// <summary>
    /// One key per help topic; changeMenu compares each page and each tab against the chosen key.
    /// </summary>
    private enum HelpType { LEVELUP, ASSISTANCE, ASSISTANCE_MAKE, ASSISTANCE_ENCHANT, TRADE, EVOLVE, SOUL, STATE_LEVELUP, TRANSCENDANCE, UNIT_LOCK};
    void Start()
    {
        // Starts at one tenth of full size so the scale-up animation that follows grows the dialog
        // into place; the z scale stays 1.
        this.transform.localScale= new Vector3(0.1f,0.1f,1);
        DialogPopUpAnimation.scaleUpDialog (gameObject, true, false);
    }

    /// <summary>
    /// Runs before Start, so every cached reference exists before any click handler or changeMenu
    /// uses it. Each FindChild name must match the prefab hierarchy, or a null reference is left
    /// behind.
    /// </summary>
    void Awake()
    {
        //초기화.
        Transform ButtonPanel = transform.FindChild ("ButtonPanel");

        levelupButton = ButtonPanel.FindChild ("LevelupButton");
        assistanceButton = ButtonPanel.FindChild ("AssistanceButton");
        assistanceMakeButton = ButtonPanel.FindChild ("AssistanceMakeButton");
        tradeButton = ButtonPanel.FindChild ("TradeButton");
        // The evolve tab is found under the name "UpgradeButton", and its page below under
        // "UpgradePage".
        evolveEnchantButton = ButtonPanel.FindChild ("UpgradeButton");
        soulMakeButton = ButtonPanel.FindChild ("SoulItemButton");
        stateButton = ButtonPanel.FindChild("StateLevelUpButton");
        transcendanceButton = ButtonPanel.FindChild("TranscendanceButton");
        unitLockButton = ButtonPanel.FindChild("UnitLockButton");

        Transform HelpPanel = transform.FindChild ("HelpPanel");

        levelupObj = HelpPanel.FindChild ("LevelupPage").gameObject;
        assistanceObj = HelpPanel.FindChild ("AssistanceItemPage").gameObject;
        assistanceMakeObj = HelpPanel.FindChild ("AssistanceItemManufacturePage").gameObject;
        tradeObj = HelpPanel.FindChild ("TradePage").gameObject;
        evolveObj = HelpPanel.FindChild ("UpgradePage").gameObject;
        soulObj = HelpPanel.FindChild ("SoulItemPage").gameObject;
        stateObj = HelpPanel.FindChild("StatePage").gameObject;
        transcendanceObj = HelpPanel.FindChild("TranscendancePage").gameObject;
        unitLockObj = HelpPanel.FindChild("UnitLockPage").gameObject;

        // Opens on the level-up page with the other eight pages hidden, whatever their active
        // state in the prefab.
        levelupClicked ();
    }

    /*
     * 상태 변화도움말
     */ 
    [Beebyte.Obfuscator.SkipRename]
    public void stateLevelUp() 
    {
        changeMenu (HelpType.STATE_LEVELUP);
    }
       
    /*
     * 레벨업 도움말
     */ 
    [Beebyte.Obfuscator.SkipRename]
    public void levelupClicked()
    {
        changeMenu (HelpType.LEVELUP);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void assistanceClicked()
    {
        changeMenu (HelpType.ASSISTANCE);
    }

    /// <summary>
    /// With ASSISTANCE_ENCHANT, changeMenu matches no page or tab, so every page is hidden and
    /// every tab is unhighlighted.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void assistanceEnchantClicked()
    {
        changeMenu (HelpType.ASSISTANCE_ENCHANT);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void assistanceMakeClicked()
    {
        changeMenu (HelpType.ASSISTANCE_MAKE);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void tradeClicked()
    {
        changeMenu (HelpType.TRADE);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void evolveClicked()
    {
        changeMenu (HelpType.EVOLVE);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void soulClicked()
    {
        changeMenu (HelpType.SOUL);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void transcendanceClicked()
    {
        changeMenu (HelpType.TRANSCENDANCE);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void unitLockClicked()
    {
        changeMenu (HelpType.UNIT_LOCK);
    }

    /// <summary>
    /// Sets each page and tab from a single comparison, so switching needs no record of the
    /// previous selection. For example, TRADE activates only TradePage and the trade tab's marker,
    /// while the other eight revert.
    /// </summary>
    private void changeMenu(HelpType type) 
    {
        levelupObj.SetActive (type == HelpType.LEVELUP);
        assistanceObj.SetActive (type == HelpType.ASSISTANCE);
        assistanceMakeObj.SetActive (type == HelpType.ASSISTANCE_MAKE);
        tradeObj.SetActive (type == HelpType.TRADE);
        evolveObj.SetActive (type == HelpType.EVOLVE);
        soulObj.SetActive (type == HelpType.SOUL);
        stateObj.SetActive (type == HelpType.STATE_LEVELUP);
        transcendanceObj.SetActive (type == HelpType.TRANSCENDANCE);
        unitLockObj.SetActive (type == HelpType.UNIT_LOCK);


        // The first three tabs mark selection with a "Sprite (MainCloseIcon)" child and the other
        // six with a "select" child. Either marker shows only on the chosen tab, whose label takes
        // the highlight colour while all other labels turn white.
        levelupButton.FindChild ("Sprite (MainCloseIcon)").gameObject.SetActive (type == HelpType.LEVELUP);
        levelupButton.FindChild ("Label").GetComponent<UILabel> ().color = type==HelpType.LEVELUP ? new Color(1.0f,0.69f,0.0f) : Color.white;

        assistanceButton.FindChild ("Sprite (MainCloseIcon)").gameObject.SetActive (type == HelpType.ASSISTANCE);
        assistanceButton.FindChild ("Label").GetComponent<UILabel> ().color = type==HelpType.ASSISTANCE ? new Color(1.0f,0.69f,0.0f) : Color.white;

        assistanceMakeButton.FindChild ("Sprite (MainCloseIcon)").gameObject.SetActive (type == HelpType.ASSISTANCE_MAKE);
        assistanceMakeButton.FindChild ("Label").GetComponent<UILabel> ().color = type==HelpType.ASSISTANCE_MAKE ? new Color(1.0f,0.69f,0.0f) : Color.white;

        tradeButton.FindChild ("select").gameObject.SetActive (type == HelpType.TRADE);
        tradeButton.FindChild ("Label").GetComponent<UILabel> ().color = type==HelpType.TRADE ? new Color(1.0f,0.69f,0.0f) : Color.white;

        evolveEnchantButton.FindChild ("select").gameObject.SetActive (type == HelpType.EVOLVE);
        evolveEnchantButton.FindChild ("Label").GetComponent<UILabel> ().color = type==HelpType.EVOLVE ? new Color(1.0f,0.69f,0.0f) : Color.white;

        soulMakeButton.FindChild("select").gameObject.SetActive(type == HelpType.SOUL);
        soulMakeButton.FindChild("Label").GetComponent<UILabel>().color = type == HelpType.SOUL ? new Color(1.0f, 0.69f, 0.0f) : Color.white;

        stateButton.FindChild("select").gameObject.SetActive(type == HelpType.STATE_LEVELUP);
        stateButton.FindChild("Label").GetComponent<UILabel>().color = type == HelpType.STATE_LEVELUP ? new Color(1.0f, 0.69f, 0.0f) : Color.white;

        transcendanceButton.FindChild("select").gameObject.SetActive(type == HelpType.TRANSCENDANCE);
        transcendanceButton.FindChild("Label").GetComponent<UILabel>().color = type == HelpType.TRANSCENDANCE ? new Color(1.0f, 0.69f, 0.0f) : Color.white;

        unitLockButton.FindChild("select").gameObject.SetActive(type == HelpType.UNIT_LOCK);
        unitLockButton.FindChild("Label").GetComponent<UILabel>().color = type == HelpType.UNIT_LOCK ? new Color(1.0f, 0.69f, 0.0f) : Color.white;

    }

    /*
     * 종료
     */ 
    [Beebyte.Obfuscator.SkipRename]
    public void close()
    {
        // Advances the tutorial using this dialog's object name before the object is destroyed.
        ServerData.nextTutorial(gameObject.name);
        Destroy(this.gameObject);

    }
}
