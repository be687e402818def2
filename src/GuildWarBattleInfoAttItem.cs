/*
 * Fills one guild-war domain row in one of two modes. attInit shows attack mode: a percentage bar
 * and a countdown. occupationInit shows occupation mode: up to three rewards and, when allowed, a
 * give-up button. Awake caches every child by hierarchy path, so the prefab layout must match
 * those paths before either init runs. Both init methods read fixed keys from a server JToken,
 * store the area, detail-area and domain numbers, and compare them with the parent manager's
 * target to choose an arrow. Update counts remainTime down every frame. The attack button opens a
 * domain detail dialog after a short fade, and the give-up button hands the decision to the
 * parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

#region ***** class definition *****
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using EVNEREN;
using HTTPREQUEST;
using ExitGames.Client.Photon;
using PN;

public class GuildWarBattleInfoAttItem : MonoBehaviour {
    private GuildWarOccupationManager parent;
    
    private GameObject occupationPanel;
    private GameObject attackPanel;
    
    private GameObject occupationButton;
    private GameObject attackButton;
    
    //ocupation
    private UILabel areaNameLabel;
    private UILabel domainNameLabel;
    private UISlider occupationBar;
    private UILabel occupationLabel;

    private UISprite rewardSprite1;
    private UISprite rewardSprite2;
    private UISprite rewardSprite3;
    private UILabel rewardCountLabel1;
    private UILabel rewardCountLabel2;
    private UILabel rewardCountLabel3;

    //attack
    private UILabel occupationTimeLabel;

    private GameObject giveupButton;
    private GameObject arrowIcon;
    private GameObject arrowIcon2;


    /// <summary>
    /// These three numbers identify the domain together: they are matched against the parent's
    /// target and passed on to the parent and the detail dialog.
    /// </summary>
    private int areaNum;
    private int detailAreaNum;
    private int domainNum;


    /// <summary>
    /// Seconds left, set only by attInit and lowered each frame in Update; occupation rows keep it
    /// at 0, so their time label stays empty.
    /// </summary>
    private double remainTime;

    /// <summary>
    /// Stops repeated attack taps from stacking dialogs while delayLoad is still waiting.
    /// </summary>
    private bool isClicked = false;

    public void attInit(JToken result, GuildWarOccupationManager parent) {
        this.parent = parent;

        //이름 설정
        string areaName = Lang.getString(result.Value<string>("areaName"));
        string domainName = Lang.getString(result.Value<string>("domainName"));
        
        // per is a percentage from 0 to 100.
        float per = result.Value<float>("per");
        areaNum = result.Value<int>("areaNum");
        detailAreaNum = result.Value<int>("detailAreaNum");
        domainNum = result.Value<int>("domainNum");

        //UI셋팅
        areaNameLabel.text = areaName;
        // The localized domain name is a format string, and the raw "domainNum" value read as a
        // string fills its placeholder.
        domainNameLabel.text = LangFormatString.formatString(domainName, new string[] {result.Value<string>("domainNum") });
        // The slider expects 0 to 1, so a per of 75 gives a value of 0.75 and the label "75%".
        occupationBar.value = per / 100;
        occupationLabel.text = per + "%";

        remainTime = result.Value<double>("remainTime");
        
        // A row is the target only when all three numbers match. targetType 1 shows arrowIcon, any
        // other type shows arrowIcon2, and rows that are not the target hide both.
        if(areaNum == parent.targetAreaNum && detailAreaNum == parent.targetDetailAreaNum && domainNum == parent.targetDomainNum) {
            if(parent.targetType == 1) {
                arrowIcon.SetActive(true);
                arrowIcon2.SetActive(false);
            } else {
                arrowIcon.SetActive(false);
                arrowIcon2.SetActive(true);
            }
        } else {
            arrowIcon.SetActive(false);
            arrowIcon2.SetActive(false);
        }



        //on off 설정
        occupationPanel.SetActive(false);
        occupationButton.SetActive(false);

        attackPanel.SetActive(true);
        attackButton.SetActive(true);
    }
    public void occupationInit(JToken result, GuildWarOccupationManager parent) {
        this.parent = parent;

        areaNum = result.Value<int>("areaNum");
        detailAreaNum = result.Value<int>("detailAreaNum");
        domainNum = result.Value<int>("domainNum");


        string areaName = Lang.getString(result.Value<string>("areaName"));
        string domainName = Lang.getString(result.Value<string>("domainName"));
        string reward1 = result.Value<string>("reward1");
        string reward2 = result.Value<string>("reward2");
        string reward3 = result.Value<string>("reward3");
        int rewardcount1 = result.Value<int>("rewardcount1");
        int rewardcount2 = result.Value<int>("rewardcount2");
        int rewardcount3 = result.Value<int>("rewardcount3");

        //UI셋팅
        areaNameLabel.text = areaName;
        domainNameLabel.text = LangFormatString.formatString(domainName, new string[]{ result.Value<string>("domainNum") });

        // A reward with a name shows its sprite and an "x" count, so a count of 5 reads "x5". A
        // null or empty name hides the icon and blanks the count.
        if(!String.IsNullOrEmpty(reward1)) {
            rewardSprite1.spriteName = reward1;
            rewardCountLabel1.text = "x" + rewardcount1;
        } else {
            rewardSprite1.gameObject.SetActive(false);
            rewardCountLabel1.text = string.Empty;
        }
        if(!String.IsNullOrEmpty(reward2)) {
            rewardSprite2.spriteName = reward2;
            rewardCountLabel2.text = "x" + rewardcount2;
        } else {
            rewardSprite2.gameObject.SetActive(false);
            rewardCountLabel2.text = string.Empty;
        }
        if(!String.IsNullOrEmpty(reward3)) {
            rewardSprite3.spriteName = reward3;
            rewardCountLabel3.text = "x" + rewardcount3;
        } else {
            rewardSprite3.gameObject.SetActive(false);
            rewardCountLabel3.text = string.Empty;
        }
        //on off설정
        occupationPanel.SetActive(true);
        occupationButton.SetActive(true);

        attackPanel.SetActive(false);
        attackButton.SetActive(false);

        //버튼셋팅
        //멤버일때는 무조건 버튼 x
        giveupButton.SetActive(ServerData.guild_grade == 0 && parent.getDomainGiveUpButton());

        if(areaNum == parent.targetAreaNum && detailAreaNum == parent.targetDetailAreaNum && domainNum == parent.targetDomainNum) {
            if(parent.targetType == 1) {
                arrowIcon.SetActive(true);
                arrowIcon2.SetActive(false);
            } else {
                arrowIcon.SetActive(false);
                arrowIcon2.SetActive(true);
            }
        } else {
            arrowIcon.SetActive(false);
            arrowIcon2.SetActive(false);
        }

    }

    #region 버튼컨트롤

    [Beebyte.Obfuscator.SkipRename()]
    void giveup() {
        // The parent receives the domain numbers together with this row itself.
        parent.checkOccupation(areaNum, detailAreaNum, domainNum, this);
    }
   
    /// <summary>
    /// These getters expose the row's domain numbers to other code.
    /// </summary>
    public int getAreaNum() {
        return areaNum;
    }
    public int getDetailAreaNum() {
        return detailAreaNum;
    }
    public int getDomainNum() {
        return domainNum;
    }
    [Beebyte.Obfuscator.SkipRename()]
    void attack() {

        // isClicked stays true until delayLoad has created the dialog, so taps during the delay do
        // nothing.
        if(!isClicked) {
            isClicked = true;
            StartCoroutine(delayLoad());
        }
        
    }

    IEnumerator delayLoad() {
        ServerData.dialogFadeIn(true);

        // The fade starts first, and the dialog is added 0.3 seconds later.
        yield return new WaitForSeconds(0.3f);


        // The dialog is placed under the object named "DialogPanel".
        GameObject gobj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildwarDomainDetailDialog") as GameObject);
        gobj.GetComponent<GuildWarDomainDetailManager>().init(areaNum, detailAreaNum, domainNum);
        isClicked = false;

    }
    #endregion


    void Update () {
        // The countdown runs only while positive; at zero or below the label is cleared each
        // frame.
        if(remainTime > 0) {
            remainTime -= Time.deltaTime;

            // Hours are not wrapped, so 90000 seconds gives 25. For 3725.4 seconds: hour is 1,
            // remainTime % 3600 is 125.4, minute is 2, and second is 5.
            string hour = ((int)(remainTime/60 / 60)).ToString();
            string minute = ((int)((remainTime % 3600)/60)).ToString();
            string second = ((int)((remainTime % 3600) % 60)).ToString();

            occupationTimeLabel.text = LangFormatString.formatString(Lang.getString("CL02535"), 
                                        new string[] { LangFormatString.formatString(Lang.getString("CL02183"), new string[] { hour }),
                                                       LangFormatString.formatString(Lang.getString("CL02184"), new string[] { minute }),
                                                       LangFormatString.formatString(Lang.getString("CL02199"), new string[] { second })});

        } else {
            occupationTimeLabel.text = string.Empty;
        }

    }
    // Use this for initialization
    void Awake () {
        //패널
        occupationPanel = transform.FindChild("OccupationPanel").gameObject;
        attackPanel = transform.FindChild("AttackPanel").gameObject;

        occupationButton = transform.FindChild("ButtonPanel").FindChild("occupationButton").gameObject;
        attackButton = transform.FindChild("ButtonPanel").FindChild("AttackButton").gameObject;

        //ocupation
        areaNameLabel = transform.FindChild("LabelPanel").FindChild("AreaNameLabel").GetComponent<UILabel>();
        domainNameLabel = transform.FindChild("LabelPanel").FindChild("DomainNameLabel").GetComponent<UILabel>();
        // The progress bar is looked up under AttackPanel, not LabelPanel.
        occupationBar = transform.FindChild("AttackPanel").FindChild("ProgressBar").GetComponent<UISlider>();
        occupationLabel = occupationBar.transform.FindChild("Label").GetComponent<UILabel>();

        //스프라이트
        rewardSprite1 = occupationPanel.transform.FindChild("ItemPanel").FindChild("Item1").FindChild("ItemIcon").GetComponent<UISprite>();
        rewardSprite2 = occupationPanel.transform.FindChild("ItemPanel").FindChild("Item2").FindChild("ItemIcon").GetComponent<UISprite>();
        rewardSprite3 = occupationPanel.transform.FindChild("ItemPanel").FindChild("Item3").FindChild("ItemIcon").GetComponent<UISprite>();
        //라벨
        rewardCountLabel1 = occupationPanel.transform.FindChild("ItemPanel").FindChild("Item1").FindChild("AmountLabel").GetComponent<UILabel>();
        rewardCountLabel2 = occupationPanel.transform.FindChild("ItemPanel").FindChild("Item2").FindChild("AmountLabel").GetComponent<UILabel>();
        rewardCountLabel3 = occupationPanel.transform.FindChild("ItemPanel").FindChild("Item3").FindChild("AmountLabel").GetComponent<UILabel>();
 
        // These paths use slash-separated FindChild paths instead of chained calls, but they
        // resolve the same way.
        arrowIcon = transform.FindChild("AttackPanel/ArrowIcon").gameObject;
        arrowIcon2 = transform.FindChild("AttackPanel/ArrowIcon2").gameObject;
        occupationTimeLabel = transform.FindChild("LabelPanel/OccupationTimeLabel").GetComponent<UILabel>();
        giveupButton = transform.FindChild("ButtonPanel/CancelButton").gameObject;
        // The give-up button starts hidden; only occupationInit can turn it on.
        giveupButton.SetActive(false);

    }
    #endregion
}
