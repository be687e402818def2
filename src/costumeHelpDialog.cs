/*
 * Drives a four-tab help panel. Awake caches four pages under HelpPanel and four button labels
 * under ButtonPanel. Each click handler calls buttonReset to hide every page and whiten every
 * label, then shows its own page and tints its label orange, so after any click exactly one page
 * shows. init stores an object that close notifies before destroying the dialog; if init was never
 * called, close only destroys.
 */
using Beebyte.Obfuscator;


using UnityEngine;

using SimpleJSON;


[Skip]
public class costumeHelpDialog : MonoBehaviour
{
    #region Page
    GameObject costumeUsePage;
    GameObject costumePage;
    GameObject costumeDetailPage;
    GameObject costumeEquipPage;
    #endregion

    #region Button
    UILabel costumeUseButtonLabel;
    UILabel costumeButtonLabel;
    UILabel costumeDetailButtonLabel;
    UILabel costumeEquipButton;
    #endregion

    GameObject parentObj;

    /// <summary>
    /// Every path must exist under this object. If FindChild returns null, the following
    /// .gameObject or GetComponent call throws NullReferenceException during Awake.
    /// </summary>
    void Awake()
    {
        /// ### Page ### ///
        this.costumeUsePage = this.transform.FindChild ("HelpPanel").FindChild ("CostumeUsePage").gameObject;
        this.costumePage = this.transform.FindChild ("HelpPanel").FindChild ("CostumePage").gameObject;
        this.costumeDetailPage = this.transform.FindChild ("HelpPanel").FindChild ("CostumeDetailPage").gameObject;
        this.costumeEquipPage = this.transform.FindChild ("HelpPanel").FindChild ("CostumeEquipPage").gameObject;

        /// ### Button ### ///
        this.costumeUseButtonLabel = this.transform.FindChild ("ButtonPanel/CostumeUseButton/Label").GetComponent<UILabel> ();
        this.costumeButtonLabel = this.transform.FindChild ("ButtonPanel/CostumeButton/Label").GetComponent<UILabel> ();
        this.costumeDetailButtonLabel = this.transform.FindChild ("ButtonPanel/CostumeDetailButton/Label").GetComponent<UILabel> ();
        this.costumeEquipButton = this.transform.FindChild ("ButtonPanel/CostumeEquipButton/Label").GetComponent<UILabel> ();
    }

    public void init(GameObject obj)
    {
        this.parentObj = obj;
    }

    /// <summary>
    /// Handlers call this first because none of them hides the other pages itself. Without it, an
    /// earlier page would stay visible and its label would stay orange next to the new one.
    /// </summary>
    void buttonReset()
    {
        this.costumeUsePage.SetActive(false);
        this.costumePage.SetActive(false);
        this.costumeDetailPage.SetActive(false);
        this.costumeEquipPage.SetActive(false);

        this.costumeUseButtonLabel.color = Color.white;
        this.costumeButtonLabel.color = Color.white;
        this.costumeDetailButtonLabel.color = Color.white;
        this.costumeEquipButton.color = Color.white;
    }
    [SkipRename]
    void useButtonClick()
    {
        buttonReset ();

        this.costumeUsePage.SetActive(true);
        // The three-argument Color keeps alpha at 1. 255/255f gives red 1, 175/255f gives green
        // ≈0.686, and blue is 0, an orange. The same value is repeated in all four handlers, so a
        // colour change must be made in each one.
        this.costumeUseButtonLabel.color = new Color(255 / 255f, 175/255f, 0);
    }
    [SkipRename]
    void pageButtonClick()
    {
        buttonReset ();

        this.costumePage.SetActive(true);
        this.costumeButtonLabel.color = new Color(255 / 255f, 175/255f, 0);
    }
    [SkipRename]
    void detailButtonClick()
    {
        buttonReset ();

        this.costumeDetailPage.SetActive(true);
        this.costumeDetailButtonLabel.color = new Color(255 / 255f, 175/255f, 0);
    }
    [SkipRename]
    void equipButtonClick()
    {
        buttonReset ();

        this.costumeEquipPage.SetActive(true);
        this.costumeEquipButton.color = new Color(255 / 255f, 175/255f, 0);
    }

    [SkipRename]
    void close()
    {
        // A Unity object converts to false when it is null or destroyed, so the message is skipped
        // then. DontRequireReceiver keeps Unity from logging an error when the parent has no show
        // method.
        if (this.parentObj)
            this.parentObj.SendMessage ("show", SendMessageOptions.DontRequireReceiver);
        
        Destroy(this.gameObject);
    }
}
