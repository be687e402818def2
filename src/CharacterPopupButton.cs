/// <summary> 해당 유저 관련 목록 팝업 버튼 스크립트 </summary>
/// <remarks> 전투력 클릭시 등장합니다 </remarks>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// Popup card for another user: init fills it from a JSON token, and the button handlers (whisper,
/// view, invite, close) act on the stored name and uid.
/// </summary>
public class CharacterPopupButton : MonoBehaviour {
    UISprite unitSprite;
    UISprite frameSprite;
    UILabel nameLabel;
    UILabel levelLabel;
    UILabel guildLabel;
    GameObject specialAddSpriteObj;
    
    /// <summary>
    /// Unit model built from the same token in init.
    /// </summary>
    public UnitCommonModel common { get; set; }
    /// <summary>
    /// Filled by init only when the token has the matching key; otherwise they keep their earlier
    /// value, which is null on a fresh popup.
    /// </summary>
    string myName;
    int mylevel;
    string guild;// 길드명
    string leaderid;// 리더유닛
    string costumeId;// 코스튬
    string userUid; // 유저 uid

    /// <summary>
    /// Caches child widgets by path, so the prefab needs Label/name, Label/Level, Label/Guildname,
    /// Profile/Sprite, Profile/frame and Profile/DisciplesBG; a missing child makes FindChild
    /// return null and the following call throw.
    /// </summary>
    void Awake () {
        Transform label = transform.FindChild ("Label");
        nameLabel = label.FindChild ("name").GetComponent<UILabel> ();
        levelLabel = label.FindChild ("Level").GetComponent<UILabel> ();
        guildLabel = label.FindChild ("Guildname").GetComponent<UILabel> ();

        unitSprite = transform.FindChild ("Profile").FindChild ("Sprite").GetComponent<UISprite> ();
        frameSprite = transform.FindChild ("Profile").FindChild ("frame").GetComponent<UISprite> ();

        specialAddSpriteObj = transform.FindChild ("Profile/DisciplesBG").gameObject;
    }

    public void init (JToken token) {
        JToken body = token;
        common = new UnitCommonModel ();
        common.setUnitInfo (body, false, 0);

        // Starts at 30% scale and grows to full size over 0.3 s with an overshooting ease, the
        // reverse of close.
        transform.localScale = new Vector3 (0.3f, 0.3f, 1f);
        iTween.ScaleTo (gameObject, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 0.3f,
            "islocal", true, "easetype", iTween.EaseType.easeOutBack));

        if (token.Value<string> ("name") != null)
            myName = token.Value<string> ("name");

        if (token.Value<string> ("uid") != null)
            userUid = token.Value<string> ("uid");

        if (token.Value<string> ("guild") != null)
            guild = token.Value<string> ("guild");

        if (token.Value<string> ("leaderid") != null)
            leaderid = token.Value<string> ("leaderid");

        if (token.Value<string> ("costume") != null)
            costumeId = token.Value<string> ("costume");

        // The leader unit id picks both the atlas and the base stat entry; the sprite name comes
        // from the costume when one was sent, else from the unit's prefab name, and stays
        // unchanged when no stat entry exists.
        UIAtlas atlas = ServerData.changeStringToAtlas (leaderid);
        unitSprite.atlas = atlas;
        UnitBaseStatModel compareModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[leaderid];
        if (compareModel != null) {
            string prefabFileName = compareModel.prefabs;
            if (costumeId != null) {
                unitSprite.spriteName = costumeId;
            } else {
                unitSprite.spriteName = compareModel.prefabs;
            }

        }
        
        // 제자 스킬이 있을경우 
        if (compareModel != null && !string.IsNullOrEmpty(compareModel.apo_buf1))
        {
            // The DisciplesBG decoration shows only when the leader's stat entry exists and has a
            // non-empty apo_buf1; a missing entry hides it.
            specialAddSpriteObj.gameObject.SetActive(true);
        }
        else
        {
            specialAddSpriteObj.gameObject.SetActive(false);
        }

        // The grade is the last character of the leader id, so an id ending in "5" gives grade 5
        // and frame sprite "unitcard5"; a non-digit last character makes int.Parse throw.
        int grade = int.Parse (leaderid.Substring (leaderid.Length - 1, 1));
        Color outLine = ServerData.getUnitOutLineColor (grade);
        frameSprite.spriteName = "unitcard" + grade;

        // Level is read without a presence check, unlike the string fields above.
        mylevel = token.Value<int> ("level");
        levelLabel.text = "Lv." + mylevel;
        nameLabel.text = myName;

        // A set guild shows as the localized label, " : " and the name; a null or empty guild
        // clears the label.
        if (guild != null && !guild.Equals(string.Empty)) {
            StringBuilder sb = new StringBuilder();
            sb.Append(Lang.getString("CL00821", false));
            sb.Append(" : ");
            sb.Append(guild);

            guildLabel.text = sb.ToString();
        }
        else {
            guildLabel.text = string.Empty;
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void whisperClicked () {
        // Finds the chat panel by object name, starts a whisper to this user's name, then plays
        // the closing animation.
        Chat chat = GameObject.Find("ChatPanel").GetComponent<Chat>();
        chat.characterPopupWhisper(myName);

        close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void view() {
        // Runs as a coroutine so the fade can play before the dialog appears.
        StartCoroutine(delayShowFriendDetail());

    }

    /// <summary>
    /// Fades in, waits 0.3 s, adds the FriendDetailDialog prefab to the dialog panel for userUid
    /// with "STAGE", fades back, then destroys this popup at once without the close animation.
    /// </summary>
    IEnumerator delayShowFriendDetail() {
        ServerData.dialogFadeIn(true, true);
        yield return new WaitForSeconds(0.3f);
        GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject, 50, new Vector3());
        obj.GetComponent<FriendDetailDialog>().init(userUid, "STAGE");
        ServerData.dialogFadeIn(false, true);
        UnityEngine.Object.Destroy(gameObject);
    }

    [Beebyte.Obfuscator.SkipRename]
    void inviteClicked () {
        // No request is sent when the token had no uid.
        if (userUid != null) {
            requestFriendWaitAdd(userUid);
        }
    }

    /// <summary>
    /// Shows the loading indicator, serializes the session fields plus friendid and the command
    /// name to JSON, and sends it to the friend endpoint; the reply is passed by name to
    /// ServerConnect on this object.
    /// </summary>
    void requestFriendWaitAdd(string friendid) {
        ServerData.ServerLoading();
        Hashtable data = new Hashtable();
        data.Add("lang", ServerData.lang);
        data.Add("svr", ServerData.svr);
        data.Add("platform", ServerData.platform);
        data.Add("uid", ServerData.uid);
        data.Add("friendid", friendid);
        data.Add("command", "friendwaitingadd");
        string s = JsonWriter.Serialize(data);
        HttpRequest request = new HttpRequest(HttpUrlFactory.FRIEND, gameObject, s, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }


    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text) {

        ServerData.ServerLoadingDelete();

        string commend;
        JToken N = JsonConvert.DeserializeObject<JToken>(text);
        commend = N.Value<string>("command");

        switch (commend) {

            case "friendwaitingadd": {
                    string url = N.Value<string>("result");
                    string msg = N.Value<string>("msg");

                    if (url.CompareTo("success") == 0) {
                        ServerData.showToast(msg, false);
                    }
                    else {
                        ServerData.showToast(msg, false);
                    }
                }
                break;

        }

    }

    [Beebyte.Obfuscator.SkipRename]
    void close() {
        // Shrinks back to 30% over 0.3 s and calls destroyObj when the tween completes.
        iTween.ScaleTo(gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.3f,
            "islocal", true, "easetype", iTween.EaseType.easeInBack, "oncomplete", "destroyObj"));
    }

    [Beebyte.Obfuscator.SkipRename]
    void destroyObj() {
        UnityEngine.Object.Destroy(gameObject);
    }
}
