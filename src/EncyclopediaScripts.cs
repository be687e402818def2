/*
 * Builds the unit encyclopedia screens. A menu dialog asks the server which categories have new
 * entries and opens one category dialog, and each unit tile in that dialog shows one parsed entry.
 * EncyclopediaUnitModel.setModel turns one server JSON entry into fields, and
 * EncyclopediaUnitItemButton.init draws that model; a click on the tile fades in and opens a
 * detail dialog. A unit id of "update" marks a placeholder entry: the model keeps that id whole,
 * the tile shows its empty panel, and a click only shows a toast. The menu passes its own
 * GameObject and the method name ServerConnect to HttpRequest, and ServerConnect parses the
 * response text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JsonFx.Json;
using HTTPREQUEST;
using Beebyte.Obfuscator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// Tile for one encyclopedia entry. Awake caches the child widgets, so init can only draw after
/// Awake has run, and clicked uses the model that init stored.
/// </summary>
[Skip]
public class EncyclopediaUnitItemButton : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Assigned only by init for real entries; delayShowDialog hands its GameObject to the detail
    /// dialog.
    /// </summary>
    public EncyclopediaDialog encyParent{get;set;}
    private UnitBaseStatModel stat;
    private UnitCommonModel common;
    private EncyclopediaUnitModel model;
    private UISprite unitSprite;
    private UISprite unitBGSprite;
    private UISprite starSprite;
    private UISprite positionSprite;
    private UISprite frameSprite;
    private UISprite skillTypeSprite;
    private GameObject newIcon;
    private GameObject emptyPanel;
    private GameObject maxLevelObj;
    private GameObject disableObj;
    private GameObject specialAddSpriteObj;
    #endregion
    #region Mono Callbacks
    /// <summary>
    /// Children are found by fixed names, so renaming one in the prefab makes FindChild return null
    /// and the chained call throw.
    /// </summary>
    private void Awake()
    {
        unitSprite = transform.FindChild("unitSprite").GetComponent<UISprite>();
        unitBGSprite = transform.FindChild("unitBG").GetComponent<UISprite>();
        starSprite = transform.FindChild("starSprite").GetComponent<UISprite>();
        positionSprite = transform.FindChild("unitType").GetComponent<UISprite>();
        frameSprite = transform.FindChild("frameSprite").GetComponent<UISprite>();
        disableObj = transform.FindChild("disable").gameObject;
        skillTypeSprite = transform.FindChild("skillType").GetComponent<UISprite>();
        newIcon = transform.FindChild("newIcon").gameObject;
        emptyPanel = transform.FindChild("EmptyPanel").gameObject;
        maxLevelObj = transform.FindChild("MaxLevelSprite").gameObject;
        specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;
    }
    #endregion
    #region Other Logics
    /// <summary>
    /// For a null or placeholder model only the star and empty panel change, and no fields are
    /// assigned, so on a fresh tile clicked sees a null model and shows the toast.
    /// </summary>
    public void init(EncyclopediaDialog encyParent, EncyclopediaUnitModel model)
    {
        if(model != null && model.unitid.CompareTo("update") != 0)
        {
            this.encyParent = encyParent;
            stat = model.stat;
            this.model = model;
            starSprite.gameObject.SetActive(true);
            emptyPanel.SetActive(false);
            // The new UnitCommonModel gets only the unit id before
            // UnitFactory.setRangeDefaultProperty runs on it, and its control flags are read only
            // after that call.
            common = new UnitCommonModel();
            common.unitId = model.unitid;
            UnitFactory.setRangeDefaultProperty(common);
            // The atlas comes from the unit id and the sprite name from the stat, so a null stat
            // left by setModel makes the next line throw.
            unitSprite.atlas = ServerData.changeStringToAtlas(model.unitid);
            unitSprite.spriteName = stat.prefabs;
            frameSprite.color = ServerData.getUnitOutLineColor(model.grade);
            // The name joins max grade and grade, for example maxGrade 5 and grade 3 give
            // "5Star3".
            starSprite.spriteName = stat.maxGrade + "Star" + model.grade;
            positionSprite.spriteName = stat.type;

            if(model.isMaster)
            {
                maxLevelObj.SetActive(true);
            }
            else
            {
                maxLevelObj.SetActive(false);
            }

            // The extra background shows only when the stat's apo_buf1 is not null or empty.
            if(!String.IsNullOrEmpty(stat.apo_buf1))
            {
                specialAddSpriteObj.gameObject.SetActive(true);
            }
            else
            {
                specialAddSpriteObj.gameObject.SetActive(false);
            }
            
            // The first matching flag wins: either toggle flag gives "toggle", then aim, then
            // charge, and with none set the icon is hidden.
            if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
            {
                skillTypeSprite.gameObject.SetActive(true);
                skillTypeSprite.spriteName = "toggle";
            }
            else if(common.isAimControlUnit)
            {
                skillTypeSprite.gameObject.SetActive(true);
                skillTypeSprite.spriteName = "aim";
            }
            else if(common.isChargingUnit)
            {
                skillTypeSprite.gameObject.SetActive(true);
                skillTypeSprite.spriteName = "charge";
            }
            else if(common.isAimControlUnit)
            {
                skillTypeSprite.gameObject.SetActive(true);
                skillTypeSprite.spriteName = "aim";
            }
            else
            {
                skillTypeSprite.gameObject.SetActive(false);
            }
        
            // If anything here throws, the stack trace is logged and the tile is shown as
            // disabled.
            try
            {
                if(model.isGet)
                {
                    disableObj.SetActive(false);
                }
                else
                {
                    disableObj.SetActive(true);
                }
                if(model.isNew)
                {
                    newIcon.SetActive(true);
                }
                else
                {
                    newIcon.SetActive(false);
                }
            }
            catch(Exception e)
            {
                CCLog.LogError(e.StackTrace);
                disableObj.SetActive(true);
            }
        }
        else
        {
            starSprite.gameObject.SetActive(false);
            emptyPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Uses the same placeholder test as init, so placeholder or never-initialised tiles show a
    /// toast instead of details.
    /// </summary>
    private void clicked()
    {
        if(model != null && model.unitid.CompareTo("update") != 0)
        {
            StartCoroutine(delayShowDialog());
        }
        else
        {
            ServerData.showToast(Lang.getString("CL01305"),false); //준비중입니다.
        }
    }
    /// <summary>
    /// Fades in, waits 0.3 seconds, creates the detail dialog under ServerData.dialogPanel, waits
    /// one frame, then fades out; encyParent must already be set by init.
    /// </summary>
    private IEnumerator delayShowDialog()
    {
        ServerData.dialogFadeIn(true, true);
        yield return new WaitForSeconds(0.3f);
        GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaUnitDialog") as GameObject, 50.0f, new Vector3());
        obj.GetComponent<EncyclopediaUnitDialog>().init(encyParent.gameObject, model);
        yield return null;
        ServerData.dialogFadeIn(false, true);
    }
    #endregion
}
/// <summary>
/// Plain data for one encyclopedia entry, filled by setModel from one server JSON token.
/// </summary>
public class EncyclopediaUnitModel
{
    #region Variables
    public UnitBaseStatModel stat;
    public string unitid;
    public int grade;
    public int sequencenum;
    public string title;
    public int titleNum;
    public string name;
    public bool isGet;
    public string dropInfo;
    public bool isNew;
    public string unit_type;
    public bool isMaster;
    #endregion
    #region Initializations
    #endregion
    #region Other Logics
    /// <summary>
    /// For a normal id the last character is the grade and the rest is the unit id, so "ABC3" gives
    /// unitid "ABC" and grade 3; a non-digit last character makes int.Parse throw and an empty id
    /// makes Substring throw.
    /// </summary>
    public void setModel(JToken result)
    {
        string tmpUnitId = result.Value<string>("unitid");
        if(tmpUnitId.CompareTo("update") != 0)
        {
            unitid = tmpUnitId.Substring(0 , tmpUnitId.Length-1);
            grade = int.Parse(tmpUnitId.Substring(tmpUnitId.Length-1 , 1));
            title = Lang.getString(result.Value<string>("title"));
            name = result.Value<string>("name");
            sequencenum = result.Value<int>("sequencenum");
            titleNum = result.Value<int>("titleNum");
            isMaster = result.Value<bool>("master");
            unit_type = result.Value<string>("unit_type");
            dropInfo = Lang.getString(result.Value<string>("drop"));

            // The stat is looked up by id plus grade, "ABC3" in the example; if that yields null
            // only a log line is written and stat stays null.
            if(unitid != null)
            {
                this.stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitid+grade] as UnitBaseStatModel;
                if(this.stat == null)
                {
                    CCLog.Log(unitid+grade+" is null");
                }
            }

            // getunit and newunit mean true only when equal to 1; any other value gives false.
            if(result.Value<int>("getunit") == 1)
            {
                isGet = true;
            }
            else
            {
                isGet = false;
            }
            if(result.Value<int>("newunit") == 1)
            {
                isNew = true;
            }
            else
            {
                isNew = false;
            }
        }
        else
        {
            // The placeholder keeps the full id, gets a fixed grade of 1 and no stat; the tile and
            // its click handler treat this id as an empty entry.
            unitid = tmpUnitId;
            grade = 1;
            title = Lang.getString(result.Value<string>("title"));
            name = result.Value<string>("name");
            sequencenum = result.Value<int>("sequencenum");
            titleNum = result.Value<int>("titleNum");
            dropInfo = Lang.getString(result.Value<string>("drop"));
            isMaster = result.Value<bool>("master");
            unit_type = result.Value<string>("unit_type");
            if(result.Value<int>("getunit") == 1)
            {
                isGet = true;
            }
            else
            {
                isGet = false;
            }
            if(result.Value<int>("newunit") == 1)
            {
                isNew = true;
            }
            else
            {
                isNew = false;
            }
        }
    }
    #endregion
}
public class EncyclopediaManager : MonoBehaviour
{
    #region Variables
    #endregion
    #region Initializations
    #endregion
    #region Mono Callbacks
    private void Awake()
    {
    }
    #endregion
    #region Other Logics
    #endregion
}
/// <summary>
/// Category menu. Awake caches buttons and new-markers, Start requests the marker flags, and each
/// category button opens an EncyclopediaDialog for one category and deactivates this menu.
/// </summary>
public class EncyclopediaMenuDialog : MonoBehaviour
{
    #region Variables
    private GameObject newSpecial;
    private GameObject newNormal;
    private GameObject newEvent;
    private GameObject newEpisode;
    private GameObject specialObj;
    private GameObject normalObj;
    private GameObject eventObj;
    private GameObject episodeObj;
    private UILabel eventLabel;
    private UILabel specialLabel;
    private UILabel normalLabel;
    private UILabel episodeLabel;
    /// <summary>
    /// Set once in Awake; it hides the episode button and changes how closeClicked reports new
    /// entries.
    /// </summary>
    private bool isJapanUser; 
    #endregion
    #region Initializations
    
    #endregion
    #region Mono Callbacks
    private void Awake()
    {
        // Compares the country with the locale name after its first three characters; a null
        // country counts as not Japanese.
        isJapanUser = (ServerData.country != null && ServerData.country.Equals(NPA.NPLocale.JA_JP.ToString().Substring(3)));
        newSpecial = transform.FindChild("ButtonPanel/SpecialButton/newAnim").gameObject;
        newNormal = transform.FindChild("ButtonPanel/NomalButton/newAnim").gameObject;
        newEvent = transform.FindChild("ButtonPanel/EventButton/newAnim").gameObject;
        newEpisode = transform.FindChild("ButtonPanel/EpisodeButton/newAnim").gameObject;
        specialObj = transform.FindChild("ButtonPanel/SpecialButton").gameObject;
        normalObj = transform.FindChild("ButtonPanel/NomalButton").gameObject;
        eventObj = transform.FindChild("ButtonPanel/EventButton").gameObject;
        episodeObj = transform.FindChild("ButtonPanel/EpisodeButton").gameObject;
        specialLabel = transform.FindChild("ButtonPanel/SpecialButton/Label").GetComponent<UILabel>();
        normalLabel = transform.FindChild("ButtonPanel/NomalButton/Label").GetComponent<UILabel>();
        eventLabel = transform.FindChild("ButtonPanel/EventButton/Label").GetComponent<UILabel>();
        episodeLabel = transform.FindChild("ButtonPanel/EpisodeButton/Label").GetComponent<UILabel>();
        // With the episode button hidden, the other three are placed 360 units apart around the
        // centre.
        if(isJapanUser)
        {
            episodeObj.SetActive(false);
            specialObj.transform.localPosition = new Vector3(-360.0f,0.0f,0.0f);
            normalObj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
            eventObj.transform.localPosition = new Vector3(360.0f,0.0f,0.0f);
        }
    }
    /// <summary>
    /// getInfo runs at once, while the labels are filled a frame later by setLabel.
    /// </summary>
    private void Start()
    {
        StartCoroutine(setLabel());
        getInfo();
    }
    /// <summary>
    /// Waits one frame before writing the localized button texts.
    /// </summary>
    private IEnumerator setLabel()
    {
        yield return null;
        specialLabel.text = Lang.getString("CL02776");
        normalLabel.text = Lang.getString("CL02777");
        eventLabel.text = Lang.getString("CL03058");
        episodeLabel.text = Lang.getString("CL00043");
    }
    #endregion
    #region Other Logics
    /// <summary>
    /// Shows the loading indicator, which ServerConnect removes, and sends lang, svr, platform, uid
    /// and the command as one JSON string to the unit URL.
    /// </summary>
    public void getInfo()
    {
        ServerData.ServerLoading();
        
        Hashtable param = new Hashtable();
        param.Add("lang",ServerData.lang); //언어종류
        param.Add("svr",ServerData.svr); //서버종류
        param.Add("platform",ServerData.platform); // 플랫폼 (ANDROID / WINDOW)
        param.Add("uid",  ServerData.uid); //유저아이디
        param.Add("command",  "encyclopediamenuload");
    
        string strParam = JsonWriter.Serialize(param);
        
        HttpRequest request = new HttpRequest(HttpUrlFactory.UNIT, this.gameObject,
            strParam, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }

    [SkipRename]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        string command;
        // The command field of the reply picks the branch; any other command is ignored once the
        // loading indicator is removed.
        var json  = JsonConvert.DeserializeObject<JToken>(text);
        command = json.Value<string>("command");

        switch(command)
        {
            case "encyclopediamenuload":
            {
                CCLog.Log("result is : "+json.ToString());
                // Each flag equal to 1 shows its category's new-marker, and any other value hides
                // it.
                if(json.Value<int>("storynew") == 1)
                {
                    newEpisode.SetActive(true);
                }
                else
                {
                    newEpisode.SetActive(false);
                }
                if(json.Value<int>("normalnew") == 1)
                {
                    newNormal.SetActive(true);
                }
                else
                {
                    newNormal.SetActive(false);
                }
                if(json.Value<int>("eventnew") == 1)
                {
                    newEvent.SetActive(true);
                }
                else
                {
                    newEvent.SetActive(false);
                }
                if(json.Value<int>("specialnew") == 1)
                {
                    newSpecial.SetActive(true);
                }
                else
                {
                    newSpecial.SetActive(false);
                }
                // When ServerData.ENCYCLOPEDIALOAD is set, the episode category opens as soon as
                // the flags arrive, even when Awake hid the episode button.
                if(ServerData.ENCYCLOPEDIALOAD)
                {
                    episodeClicked();
                }
                break;
            }
            case "notice":
            {
                ServerData.showToast(json.Value<string>("msg"), false);
                break;
            }
        }
    }
    /// <summary>
    /// Shows the town again, sets the town's encyclopedia flag from the episode marker, or clears
    /// it for Japanese users, refreshes indicators and destroys the menu.
    /// </summary>
    [SkipRename]
    private void closeClicked()
    {
        ServerData.setVisibleTown(true);
        if(isJapanUser)
        {
            ServerData.newEncyclopedia = false;
        }
        else
        {
            ServerData.newEncyclopedia = newEpisode.activeSelf;
        }
        ServerData.refreshAllIndicator();
        GameObject.Destroy(gameObject);
    }
    /// <summary>
    /// The four category handlers differ only in the category string; the menu is passed in as this
    /// and only deactivated, not destroyed.
    /// </summary>
    [SkipRename]
    private void specialClicked()
    {
        GameObject obj = NGUITools.AddChild(ServerData.dialogPanel,ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaDialog") as GameObject);
        obj.GetComponent<EncyclopediaDialog>().init(this,"s_apostle");
        gameObject.SetActive(false);
    }
    [SkipRename]
    private void normalClicked()
    {
        GameObject obj = NGUITools.AddChild(ServerData.dialogPanel,ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaDialog") as GameObject);
        obj.GetComponent<EncyclopediaDialog>().init(this,"normal");
        gameObject.SetActive(false);
    }
    [SkipRename]
    private void eventClicked()
    {
        GameObject obj = NGUITools.AddChild(ServerData.dialogPanel,ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaDialog") as GameObject);
        obj.GetComponent<EncyclopediaDialog>().init(this,"event");
        gameObject.SetActive(false);
    }
    [SkipRename]
    private void episodeClicked()
    {
        GameObject obj = NGUITools.AddChild(ServerData.dialogPanel,ResourceFactory.Load("prefabs/EncyclopediaDialog/EncyclopediaDialog") as GameObject);
        obj.GetComponent<EncyclopediaDialog>().init(this,"episode");
        gameObject.SetActive(false);
    }
    #endregion
}
public class EpisodeEncyclopediaManager : MonoBehaviour
{
    #region Variables
    #endregion
    #region Initializations
    #endregion
    #region Mono Callbacks
    private void Awake()
    {
    }
    #endregion
    #region Other Logics
    #endregion
}
