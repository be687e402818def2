/*
 * Shows the result popup after an equipment level-up. init fills the level, name, icon, frame,
 * stars and up to four options from the upgraded model, then starts a timed effect sequence.
 * Partway through that sequence the popup calls the upgrade dialog's close, so the dialog is
 * destroyed if it is not busy. About a second later the popup allows its own close.
 */
using System;
using System.Collections;
using HTTPREQUEST;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitEquipUpgradeResultManager : UnityEngine.MonoBehaviour
{
    private UnitEquipUpgradeManager manager;
    private UnitStatUpModel model;
    private UnityEngine.Transform itemPanel;
    private UnityEngine.Transform labelPanel;
    private UnityEngine.Transform spritePanel;
    private UILabel optionTitleLabel1;
    private UILabel optionTitleLabel2;
    private UILabel optionTitleLabel3;
    private UILabel optionTitleLabel4;
    private UILabel optionLabel1;
    private UILabel optionLabel2;
    private UILabel optionLabel3;
    private UILabel optionLabel4;
    private UILabel gradeLabel;
    private UILabel nameLabel;
    private UILabel levelLabel;
    private UISprite itemSprite;
    private UISprite frameSprite;
    private UISprite starSprite;
    private UnityEngine.GameObject effect1;
    private UnityEngine.GameObject effect2;
    private UnityEngine.GameObject effect3;
    /// <summary>
    /// Set only at the end of effectStep; close() does nothing until then.
    /// </summary>
    private bool isClose;

    void Awake()
    {
        this.itemPanel = this.transform.FindChild("itemPanel");
        this.labelPanel = this.itemPanel.FindChild("labelPanel");
        this.spritePanel = this.itemPanel.FindChild("SpritePanel");
        this.optionTitleLabel1 = this.labelPanel.FindChild("optionTitleLabel1").GetComponent<UILabel>();
        this.optionTitleLabel2 = this.labelPanel.FindChild("optionTitleLabel2").GetComponent<UILabel>();
        this.optionTitleLabel3 = this.labelPanel.FindChild("optionTitleLabel3").GetComponent<UILabel>();
        this.optionTitleLabel4 = this.labelPanel.FindChild("optionTitleLabel4").GetComponent<UILabel>();

        this.optionLabel1 = this.labelPanel.FindChild("optionLabel1").GetComponent<UILabel>();
        this.optionLabel2 = this.labelPanel.FindChild("optionLabel2").GetComponent<UILabel>();
        this.optionLabel3 = this.labelPanel.FindChild("optionLabel3").GetComponent<UILabel>();
        this.optionLabel4 = this.labelPanel.FindChild("optionLabel4").GetComponent<UILabel>();

        this.gradeLabel = this.labelPanel.FindChild("gradeLabel").GetComponent<UILabel>();
        this.nameLabel = this.labelPanel.FindChild("nameLabel").GetComponent<UILabel>();
        this.levelLabel = this.labelPanel.FindChild("levelLabel").GetComponent<UILabel>();

        this.itemSprite = this.spritePanel.FindChild("itemSprite").GetComponent<UISprite>();
        this.frameSprite = this.spritePanel.FindChild("frameSprite").GetComponent<UISprite>();
        this.starSprite = this.spritePanel.FindChild("starSprite").GetComponent<UISprite>();

        effect1 = transform.FindChild("evolution").gameObject;
        effect2 = transform.FindChild("evolutionLight1").gameObject;
        effect3 = transform.FindChild("EcBackground1").gameObject;

    }

    /// <summary>
    /// init must be called right after the prefab is instantiated, because effectStep calls
    /// manager.close(). Each option row, including option 1, is blanked when that option is null or
    /// empty.
    /// </summary>
    public void init(UnitEquipUpgradeManager manager, UnitStatUpModel model)
    {
        this.manager = manager;
        this.model = model;

        this.levelLabel.text = "Lv." + model.level;
        this.nameLabel.text = model.name;
        this.itemSprite.spriteName = model.icon;
        ServerData.setOutLineCol(this.frameSprite, model.grade);
        if (model.option1 != null && model.option1.Length > 0)
        {
            this.optionTitleLabel1.text = ServerData.changeStateName(model.option1);
            this.optionLabel1.text = model.getOptionValue1().ToString();
        }
        else
        {
            this.optionTitleLabel1.text = String.Empty;
            this.optionLabel1.text = String.Empty;
        }

        if (model.option2 != null && model.option2.Length > 0)
        {
            this.optionTitleLabel2.text = ServerData.changeStateName(model.option2);
            this.optionLabel2.text = model.getOptionValue2().ToString();
        }
        else
        {
            this.optionTitleLabel2.text = String.Empty;
            this.optionLabel2.text = String.Empty;
        }

        if (model.option3 != null && model.option3.Length > 0)
        {
            this.optionTitleLabel3.text = ServerData.changeStateName(model.option3);
            this.optionLabel3.text = model.getOptionValue3().ToString();
        }
        else
        {
            this.optionTitleLabel3.text = String.Empty;
            this.optionLabel3.text = String.Empty;
        }

        if (model.option4 != null && model.option4.Length > 0)
        {
            this.optionTitleLabel4.text = ServerData.changeStateName(model.option4);
            this.optionLabel4.text = model.getOptionValue4().ToString();
        }
        else
        {
            this.optionTitleLabel4.text = String.Empty;
            this.optionLabel4.text = String.Empty;
        }
        starSprite.spriteName = "6Star" + model.grade;

        StartCoroutine(effectStep());
    }
    /// <summary>
    /// Timeline: effect1 starts at 0 s, effect2 at 1.3 s, and effect1 stops at 1.6 s. At 2.1 s the
    /// item panel appears and scales up, the background effect starts and the dialog is asked to
    /// close. Closing this popup is allowed from 3.1 s.
    /// </summary>
    private IEnumerator effectStep()
    {
        this.effect1.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(1.3f);
        this.effect2.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(0.3f);
        this.effect1.SetActive(false);
        yield return new UnityEngine.WaitForSeconds(0.5f);
        this.itemPanel.gameObject.SetActive(true);
        // Animates the panel from a local scale of 0.1 up to its current scale over 0.5 s.
        iTween.ScaleFrom(itemPanel.gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "islocal", true));
        this.effect3.SetActive(true);
        // The dialog's close only takes effect if its isUpgrade flag is set at this moment.
        manager.close();
        yield return new UnityEngine.WaitForSeconds(1f);
        isClose = true;
    }
    private void close()
    {
        if (isClose)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
