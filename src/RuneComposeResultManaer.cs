/*
 * Fills a rune result dialog from a server JToken and then plays a timed reveal. Awake finds every
 * label, sprite and effect child by path. init, which must run after that, converts the token to a
 * RuneModel, writes the rune's sprites, labels and up to five option rows, hides the panel and
 * starts effectStart. That coroutine shows the effects, sets the header text chosen by targetUI
 * and fades the panel in. close fades everything out, calls zodiacManager.tradeCloseCallback and
 * destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

/// <summary>
/// 상성트라이 결과/강화 버튼 결과창 (스킬메뉴 - 강화)
/// </summary>
[Skip]
public class RuneComposeResultManaer : MonoBehaviour {
    /// <summary>
    /// Read only by effectStart, which picks the header text for upgradetext from it; init uses
    /// TRADE when the caller gives no value.
    /// </summary>
    public enum TargetUI {
        EVOLVE, // 강화
        TRADE     // 트라이
    }

    /// <summary>
    /// Set by init and used by delayDestroy, so closing before init has run throws a
    /// NullReferenceException at the callback.
    /// </summary>
    private ZodiacManager zodiacManager;


    /// <summary>
    /// Active for the first 1.5 seconds of effectStart and switched off when evolveFlashObj turns
    /// on.
    /// </summary>
    private GameObject evolveEffectObj;     // 이펙트 오브젝트
    private GameObject evolveFlashObj;          // 하얀색 이펙트 오브젝트
    private GameObject evolveFlashObj2;          // 하얀색 이펙트 오브젝트2
    private Transform mainPanelTran;            // 메인 배경 UI

    /// <summary>
    /// Its spriteName is the rune id, and effectStart also uses its GameObject as the parent of the
    /// completion effect.
    /// </summary>
    private UISprite runeSprite;                // 룬 스프라이트
    private UISprite bgSprite;                  // 룬 등급별 배경 스프라이트
    private UILabel typeLabel;                  // 타입
    private UILabel nameLabel;                  // 룬 이름
    private UILabel rareLabel;                  // 희귀도
    private UILabel gradeLabel;                 // 단계

    // 옵션 이름 레이블 스트링
    private UILabel stateNameLabel1;
    private UILabel stateNameLabel2;
    private UILabel stateNameLabel3;
    private UILabel stateNameLabel4;
    private UILabel stateNameLabel5;

    // 옵션값 레이블 스트링
    private UILabel stateValueLabel1;
    private UILabel stateValueLabel2;
    private UILabel stateValueLabel3;
    private UILabel stateValueLabel4;
    private UILabel stateValueLabel5;

    /// <summary>
    /// Header text, written by effectStart 1.5 seconds after init and never by init itself.
    /// </summary>
    private UILabel upgradetext;

    /// <summary>
    /// The UIPanel on the PanelButton child. init sets its alpha to 0, effectStart fades it to 1
    /// and delayDestroy fades it back to 0.
    /// </summary>
    private UIPanel resultDialogPanel;
    private TargetUI targetUI = TargetUI.TRADE;

    /// <summary>
    /// Expects Awake to have cached every reference. It parses the token once into a RuneModel,
    /// fills the dialog while it is still invisible, and starts the reveal last.
    /// </summary>
    public void init(JToken result, ZodiacManager zodiacManager, TargetUI targetUI = TargetUI.TRADE) {
        Debug.Log("result : " + result);
        this.targetUI = targetUI;
        this.zodiacManager = zodiacManager;

        RuneModel rune = new RuneModel(result);
        // Keeps the filled-in dialog hidden until effectStart fades it in, 1.8 seconds later.
        resultDialogPanel.alpha = 0;

        // 룬정보기입
        runeSprite.spriteName = rune.runeId;
        // The background sprite name is built from the grade, so grade 3 selects "grade3".
        bgSprite.spriteName = "grade" + rune.grade;
        typeLabel.text = getTypeLang(rune);
        nameLabel.text = rune.runeName;
        rareLabel.text = getRareLang(rune);
        gradeLabel.text = LangFormatString.formatString(Lang.getString("CL01248"), new string[] { rune.grade.ToString() });

        // 옵션 1번 x 1
        if (!string.IsNullOrEmpty(rune.optionId)) {
            stateNameLabel1.text = ServerData.changeStateName(rune.optionId);
            string beforeStringId = rune.optionId;
            float beforeFloatValue = ServerData.changeStateValue(beforeStringId, rune.optionValue);
            // Stays 0 and unused at level 0, because the increase is only read inside the level
            // check below.
            float optionChangeValue = 0;
            bool percent = ServerData.statePercent(beforeStringId);
            StringBuilder sb = new StringBuilder();
            if (percent == true) {
                // Percent values always show one decimal, so 12 becomes "12.0". Flat values use
                // the float's default text, so 12 stays "12".
                sb.Append(string.Format("{0:F1}", beforeFloatValue));
            } else {
                sb.Append(beforeFloatValue);
            }

            // 레벨 0단계에서는 변경상태치가 없다.
            if (rune.runeLevel > 0) {
                optionChangeValue = ServerData.changeStateValue(beforeStringId, rune.optionIncValue);
                sb.Append("[cffe14]+");
                if(percent == true){
                    sb.Append(string.Format("{0:F1}", optionChangeValue));
                }else{
                    sb.Append(optionChangeValue);
                }
            }

            // The % comes after both numbers, so it follows the increase when one is present.
            if(percent == true){
                sb.Append("%");
            }
            stateValueLabel1.text = sb.ToString();
        } else {
            // An empty option id blanks both labels, so the row shows nothing instead of whatever
            // the label already held.
            stateNameLabel1.text = string.Empty;
            stateValueLabel1.text = string.Empty;
        }

        // 옵션 1번 6
        if (!string.IsNullOrEmpty(rune.randomOption1)) {
            stateNameLabel2.text = ServerData.changeStateName(rune.randomOption1);
            string beforeStringId = rune.randomOption1;
            float beforeFloatValue = ServerData.changeStateValue(beforeStringId, rune.randomOptionValue1);
            bool percent = ServerData.statePercent(beforeStringId);
            StringBuilder sb = new StringBuilder();
            if (percent == true) {
                sb.Append(string.Format("{0:F1}", beforeFloatValue));
            } else {
                sb.Append(beforeFloatValue);
            }

            if(percent == true){
                sb.Append("%");
            }

            // The value is tested after conversion, so an option that converts to 0 or less shows
            // its name but no number.
            if (beforeFloatValue > 0) {
                stateValueLabel2.text = sb.ToString();
            } else {
                stateValueLabel2.text = string.Empty;
            }
        } else {
            stateNameLabel2.text = string.Empty;
            stateValueLabel2.text = string.Empty;
        }

        // 옵션 2번 7
        if (!string.IsNullOrEmpty(rune.randomOption2)) {
            stateNameLabel3.text = ServerData.changeStateName(rune.randomOption2);
            string beforeStringId = rune.randomOption2;
            float beforeFloatValue = ServerData.changeStateValue(beforeStringId, rune.randomOptionValue2);
            bool percent = ServerData.statePercent(beforeStringId);
            StringBuilder sb = new StringBuilder();
            if (percent == true) {;
                sb.Append(string.Format("{0:F1}", beforeFloatValue));
            } else {
                sb.Append(beforeFloatValue);
            }
            if(percent == true){
                sb.Append("%");
            }

            if (beforeFloatValue > 0) {
                stateValueLabel3.text = sb.ToString();
            } else {
                stateValueLabel3.text = string.Empty;
            }
        } else {
            stateNameLabel3.text = string.Empty;
            stateValueLabel3.text = string.Empty;
        }

        // 옵션 2번 8
        if (!string.IsNullOrEmpty(rune.randomOption3)) {
            stateNameLabel4.text = ServerData.changeStateName(rune.randomOption3);
            string beforeStringId = rune.randomOption3;
            float beforeFloatValue = ServerData.changeStateValue(beforeStringId, rune.randomOptionValue3);
            bool percent = ServerData.statePercent(beforeStringId);
            StringBuilder sb = new StringBuilder();
            if (percent == true) {
                sb.Append(string.Format("{0:F1}", beforeFloatValue));
            } else {
                sb.Append(beforeFloatValue);
            }
            if(percent == true){
                sb.Append("%");
            }

            if (beforeFloatValue > 0) {
                stateValueLabel4.text = sb.ToString();
            } else {
                stateValueLabel4.text = string.Empty;
            }
        } else {
            stateNameLabel4.text = string.Empty;
            stateValueLabel4.text = string.Empty;
        }

        // 옵션 2번 9
        if (!string.IsNullOrEmpty(rune.randomOption4)) {
            stateNameLabel5.text = ServerData.changeStateName(rune.randomOption4);
            string beforeStringId = rune.randomOption4;
            float beforeFloatValue = ServerData.changeStateValue(beforeStringId, rune.randomOptionValue4);
            bool percent = ServerData.statePercent(beforeStringId);
            StringBuilder sb = new StringBuilder();
            if (percent == true) {
                sb.Append(string.Format("{0:F1}", beforeFloatValue));
            } else {
                sb.Append(beforeFloatValue);
            }
            if(percent == true){
                sb.Append("%");
            }

            if (beforeFloatValue > 0) {
                stateValueLabel5.text = sb.ToString();
            } else {
                stateValueLabel5.text = string.Empty;
            }
        } else {
            stateNameLabel5.text = string.Empty;
            stateValueLabel5.text = string.Empty;
        }

        // 연출 시작
        StartCoroutine(effectStart());
    }

    /// <summary>
    /// 연출시작
    /// </summary>
    /// <returns></returns>
    private IEnumerator effectStart() {
        // Timeline from the start: effect on at 0 s, flash and header at 1.5 s, second flash and a
        // 0.3 s panel fade-in at 1.8 s, then the completion effect and sound at 2.3 s.
        evolveEffectObj.SetActive(true);

        // 0.5 × 3 gives a 1.5-second wait.
        yield return new WaitForSeconds(0.5f * 3);

        evolveEffectObj.SetActive(false);
        evolveFlashObj.SetActive(true);

        // The header depends only on the targetUI passed to init, and each enum value has its own
        // string.
        if (targetUI == TargetUI.EVOLVE) {
            upgradetext.text = Lang.getString("CL02576");
        } else if (targetUI == TargetUI.TRADE) {
            upgradetext.text = Lang.getString("CL01333");
        }

        yield return new WaitForSeconds(0.3f);

        evolveFlashObj2.SetActive(true);

        // Fades the panel from the 0 that init set up to full alpha over 0.3 seconds.
        TweenAlpha.Begin(resultDialogPanel.gameObject, 0.3f, 1);

        yield return new WaitForSeconds(0.5f);

        // NGUITools.AddChild makes the loaded prefab a child of the rune sprite, so the effect
        // plays on the rune. It is destroyed one second later.
        GameObject completeEffectObj = NGUITools.AddChild(runeSprite.gameObject,
                ResourceFactory.Load("prefabs/InvenItem/InvenAcceUpgradeEffect") as GameObject);
        ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/" + "equip_enhance") as AudioClip, 1f);
        Destroy(completeEffectObj, 1f);
    }

    [SkipRename]
    private void close() {
        // The fade and destroy run as a coroutine so the object stays alive through the 0.3-second
        // fade before the callback runs.
        StartCoroutine(delayDestroy());
    }

    private IEnumerator delayDestroy() {
        // The dialog panel and the root both fade to 0 over 0.3 seconds, matching the wait below.
        TweenAlpha.Begin(resultDialogPanel.gameObject, 0.3f, 0);
        TweenAlpha.Begin(gameObject, 0.3f, 0);

        yield return new WaitForSeconds(0.3f);

        // The callback runs for both targetUI values, before this object is destroyed.
        zodiacManager.tradeCloseCallback();
        Destroy(gameObject);
    }

    private string getTypeLang(RuneModel model) {
        // runeType is a string, and only "1" to "4" map to a localized name. Any other value, null
        // included, falls to default and gives an empty label.
        switch (model.runeType) {
            case "1": return Lang.getString("CL02555");
            case "2": return Lang.getString("CL02556");
            case "3": return Lang.getString("CL02557");
            case "4": return Lang.getString("CL02558");
            default: return string.Empty;
        }
    }

    private string getRareLang(RuneModel model) {
        // rare is an int, and only 1 to 5 get a localized name. Any other value gives an empty
        // label.
        switch (model.rare) {
            case 1: return Lang.getString("CL01033");
            case 2: return Lang.getString("CL01034");
            case 3: return Lang.getString("CL01035");
            case 4: return Lang.getString("CL01037");
            case 5: return Lang.getString("CL01038");
            default: return string.Empty;
        }
    }

    private void Awake() {
        // Caches every child by path so that init can use the references. A path that does not
        // exist makes FindChild return null, and the chained GetComponent then throws.
        mainPanelTran = transform.FindChild("PanelButton");
        resultDialogPanel = mainPanelTran.GetComponent<UIPanel>();
        runeSprite = transform.FindChild("PanelButton/SpritePanel/Item/RuneItem").GetComponent<UISprite>();
        bgSprite = transform.FindChild("PanelButton/SpritePanel/Item/ItemBG").GetComponent<UISprite>();
        typeLabel = transform.FindChild("PanelButton/LabelPanel/TypeLabel").GetComponent<UILabel>();
        nameLabel = transform.FindChild("PanelButton/LabelPanel/Name").GetComponent<UILabel>();
        rareLabel = transform.FindChild("PanelButton/LabelPanel/RareLabel").GetComponent<UILabel>();
        gradeLabel = transform.FindChild("PanelButton/LabelPanel/GradeLabel").GetComponent<UILabel>();

        stateNameLabel1 = transform.FindChild("PanelButton/LabelPanel/State/State1").GetComponent<UILabel>();
        stateNameLabel2 = transform.FindChild("PanelButton/LabelPanel/State/State2").GetComponent<UILabel>();
        stateNameLabel3 = transform.FindChild("PanelButton/LabelPanel/State/State3").GetComponent<UILabel>();
        stateNameLabel4 = transform.FindChild("PanelButton/LabelPanel/State/State4").GetComponent<UILabel>();
        stateNameLabel5 = transform.FindChild("PanelButton/LabelPanel/State/State5").GetComponent<UILabel>();

        stateValueLabel1 = transform.FindChild("PanelButton/LabelPanel/State/State1Value").GetComponent<UILabel>();
        stateValueLabel2 = transform.FindChild("PanelButton/LabelPanel/State/State2Value").GetComponent<UILabel>();
        stateValueLabel3 = transform.FindChild("PanelButton/LabelPanel/State/State3Value").GetComponent<UILabel>();
        stateValueLabel4 = transform.FindChild("PanelButton/LabelPanel/State/State4Value").GetComponent<UILabel>();
        stateValueLabel5 = transform.FindChild("PanelButton/LabelPanel/State/State5Value").GetComponent<UILabel>();

        upgradetext = transform.FindChild("PanelButton/LabelPanel/upgradetext").gameObject.GetComponent<UILabel>();

        // These effect objects are direct children of the root, not of PanelButton.
        evolveEffectObj = transform.FindChild("evolution").gameObject;
        evolveFlashObj = transform.FindChild("evolutionLight1").gameObject;
        evolveFlashObj2 = transform.FindChild("EcBackground1").gameObject;
    }
}
