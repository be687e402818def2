/*
 * Drives a four-tab help screen for accessories. Awake finds a "select" marker, a label and a
 * description page for each of the four topics. Each tab handler sets the shared type field and
 * calls setcontent, which shows the marker and page of the current type only and tints its label.
 * type starts at its default, UPGRADE, so that tab is shown first. close destroys the whole screen
 * object.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;

public class AccessoryHelpManager : MonoBehaviour
{
    Transform buttonPanel;
    Transform helpPanel;

    GameObject upgradeObj;
    GameObject evolveObj;
    GameObject releaseObj;
    GameObject grindingObj;

    UILabel upgradeLabel;
    UILabel evolveLabel;
    UILabel releaseLabel;
    UILabel grindingLable;

    GameObject upgradeDescObj;
    GameObject evolveDescObj;
    GameObject releaseDescObj;
    GameObject grindingDescObj;

    /// <summary>
    /// Names the tab shown; the handlers set it and setcontent compares every marker, page and
    /// label against it.
    /// </summary>
    enum HelpType
    {
        UPGRADE,
        EVOLVE,
        RELEASE,
        GRINDING
    }

    HelpType type;

    void Awake()
    {
        // All lookups depend on the exact child names in the prefab, and each result is used
        // directly in the chained calls that follow.
        buttonPanel = transform.FindChild("buttonPanel");
        helpPanel = transform.FindChild("helpPanel");

        upgradeObj  = buttonPanel.FindChild("AccessoryUpgradeButton").FindChild("select").gameObject;
        evolveObj   = buttonPanel.FindChild("AccessoryEvolveButton").FindChild("select").gameObject;
        releaseObj  = buttonPanel.FindChild("AccessoryReleaseButton").FindChild("select").gameObject;
        grindingObj = buttonPanel.FindChild("AccessoryGrindingButton").FindChild("select").gameObject;

        upgradeLabel  = buttonPanel.FindChild("AccessoryUpgradeButton").FindChild("Label").GetComponent<UILabel>();
        evolveLabel   = buttonPanel.FindChild("AccessoryEvolveButton").FindChild("Label").GetComponent<UILabel>();
        releaseLabel  = buttonPanel.FindChild("AccessoryReleaseButton").FindChild("Label").GetComponent<UILabel>();
        grindingLable = buttonPanel.FindChild("AccessoryGrindingButton").FindChild("Label").GetComponent<UILabel>();

        upgradeDescObj  = helpPanel.FindChild("AccessoryUpgradePage").gameObject;
        evolveDescObj   = helpPanel.FindChild("AccessoryEvolvePage").gameObject;
        releaseDescObj  = helpPanel.FindChild("AccessoryReleasePage").gameObject;
        grindingDescObj = helpPanel.FindChild("AccessoryGrindingPage").gameObject;

        // Applied once here so the view matches the default type before any tab is pressed.
        setcontent();
    }
    
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void upgrade()
    {
        type = HelpType.UPGRADE;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void evolve()
    {
        type = HelpType.EVOLVE;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void release()
    {
        type = HelpType.RELEASE;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void grinding()
    {
        type = HelpType.GRINDING;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void close()
    {
        // Destroys this screen's own GameObject, taking every cached child reference with it.
        Destroy(gameObject);
    }

    /// <summary>
    /// Rebuilds the whole view from type on every call instead of toggling only the old and new
    /// tab. The result is one active marker and one active page whatever order the handlers run in.
    /// </summary>
    void setcontent()
    {
        upgradeObj.SetActive(type == HelpType.UPGRADE);
        evolveObj.SetActive(type == HelpType.EVOLVE);
        releaseObj.SetActive(type == HelpType.RELEASE);
        grindingObj.SetActive(type == HelpType.GRINDING);

        upgradeDescObj.SetActive(type == HelpType.UPGRADE);
        evolveDescObj.SetActive(type == HelpType.EVOLVE);
        releaseDescObj.SetActive(type == HelpType.RELEASE);
        grindingDescObj.SetActive(type == HelpType.GRINDING);

        // The selected tab's label gets the colour (1, 0.69, 0); every other label goes back to
        // white.
        upgradeLabel.color = type == HelpType.UPGRADE ? new Color(1, 0.69f, 0) : Color.white;
        evolveLabel.color = type == HelpType.EVOLVE ? new Color(1, 0.69f, 0) : Color.white;
        releaseLabel.color = type == HelpType.RELEASE ? new Color(1, 0.69f, 0) : Color.white;
        grindingLable.color = type == HelpType.GRINDING ? new Color(1, 0.69f, 0) : Color.white;
    }
}
