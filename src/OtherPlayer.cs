/*
 * Shows one other player in the town: a unit model, name and guild labels, an optional
 * transcendence aura, chat bubbles and a popup button. init builds the model from the first server
 * record, and init_move applies later records, rebuilding the model when the leader changes,
 * starting a walk or destroying the object when the player is no longer connected. setMove turns a
 * target point into per-axis speeds, and Update steps the position each frame until x reaches the
 * target. setChat runs a timed bubble coroutine alongside any walk, and the trigger callbacks show
 * the popup button only while a town character's collider overlaps this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EVNEREN;

public class OtherPlayer : MonoBehaviour {

    TownBG3DManager townBGManager;

    /// <summary>
    /// Last record passed to init or init_move; popupClicked hands it to the popup unchanged.
    /// </summary>
    JToken myToken;
    string myName;
    string guild;

    string leaderid;
    string costumeId;
    /// <summary>
    /// Transcendence level last applied; it starts at 0, so in init a first positive level always
    /// counts as a change and builds the aura.
    /// </summary>
    int leaderTranscendance = 0;
    /// <summary>
    /// Aura instance under AnimPanel; each rebuild destroys and nulls the old one first, so at most
    /// one exists at a time.
    /// </summary>
    GameObject transcendanceEffectObj;

    SkeletonAnimation anim;
    Transform playerTrans;
    Vector3 playerVector3;
    public string uid { get; set; }
    
    GameObject popupButtonObj;
    UIButtonScale popupButtonScale;

    Transform animTrans;
    GameObject chatItem;
    GameObject currentChatObj;

    /// <summary>
    /// True from a setMove that starts a walk until Update snaps to the target; setMove reads it so
    /// the run loop is not restarted mid-walk.
    /// </summary>
    bool isMove = false;

    GameObject animObj;

    UILabel nameLabel;
    UILabel guildLabel;

    /// <summary>
    /// Server position parts: x is clamped to the map limit vector and multiplied by moveLength, px
    /// is clamped to the background's x limits and added, and py is used as given.
    /// </summary>
    float x;
    float px;
    float py;

    float distanceX;
    float distanceY;

    float targetX;
    float targetY;

    /// <summary>
    /// Units per second on each axis, set by setMove and applied by Update with Time.deltaTime.
    /// </summary>
    float speedX;
    float speedY;

    /// <summary>
    /// speed is the background manager's speed times moveLength, the same factor that scales server
    /// x, so walking speed and positions share one scale.
    /// </summary>
    float speed;
    float moveLength;

    void Awake()
    {
        // Children are found by name; if one is missing, the GetComponent call on the null result
        // throws here, before init can run.
        animTrans = transform.FindChild("AnimPanel");
        nameLabel = animTrans.FindChild("NameLabel").GetComponent<UILabel>();
        guildLabel = animTrans.FindChild("GuildLabel").GetComponent<UILabel>();

        playerTrans = transform;

        townBGManager = ServerData.townBG3DManager;
        moveLength = townBGManager.getMarkerSpeed();
        speed = townBGManager.getSpeed() * moveLength;

        popupButtonObj = animTrans.FindChild("PopupButton").gameObject;
        popupButtonScale = popupButtonObj.GetComponent<UIButtonScale>();

        // The chat bubble prefab is loaded once here and instantiated for each message in
        // chatProgress.
        UnityEngine.Object resourece = ResourceFactory.Load("prefabs/TOWN/town_characters/ChattingPanel");
        chatItem = resourece as GameObject;
        
    }

    /// <summary>
    /// Faces the model forward with no rotation; setRear turns it 180 degrees about Y to face the
    /// other way.
    /// </summary>
    void setFront()
    {
		anim.transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
    }

    void setRear()
    {
		anim.transform.rotation = Quaternion.Euler(new Vector3(0,180,0));
    }

    public string getName()
    {
        return myName;
    }

    public void init(JToken result)
    {
        myToken = result;

        // Each key is read as a string first to test presence; an absent key leaves the field's
        // previous value.
        if (result.Value<string>("uid") != null)
            uid = result.Value<string>("uid");

        if (result.Value<string>("name") != null)
            myName = result.Value<string>("name");

        if (result.Value<string>("x") != null)
        {
            x = result.Value<float>("x");

            // mapLimitSize.x and .y are the lower and upper bounds for x; with bounds 0 and 20, an
            // x of 25 becomes 20 and -3 becomes 0.
            Vector4 mapLimitSize = ServerData.townmanager.getMapLimitSize();

            if (x < mapLimitSize.x)
            {
                x = mapLimitSize.x;
            }

            if (x > mapLimitSize.y)
            {
                x = mapLimitSize.y;
            }
        }

        if (result.Value<string>("px") != null)
        {
            px = result.Value<float>("px");

            if (px < townBGManager.getLimit_StartX())
            {
                px = townBGManager.getLimit_StartX();
            }
            if (px > townBGManager.getLimit_EndX())
            {
                px = townBGManager.getLimit_EndX();
            }
        }

        if (result.Value<string>("py") != null)
            py = result.Value<float>("py");

        if (result.Value<string>("guild") != null)
            guild = result.Value<string>("guild");

        if (result.Value<string>("leaderid") != null)
            leaderid = result.Value<string>("leaderid");

        if (result.Value<string>("costume") != null)
            costumeId = result.Value<string>("costume");

        bool checkTranscendanceUpdate = false;
        // Only a positive level that differs from the stored one marks an update; a zero or
        // missing level keeps the stored value.
        if (result.Value<int>("transcendance") > 0)
        {
            int tempTranscendance = result.Value<int>("transcendance");
            if (leaderTranscendance != tempTranscendance)
            {
                leaderTranscendance = tempTranscendance;
                checkTranscendanceUpdate = true;
            }
        }

        string animName = null;

        // A costume id wins; otherwise the prefab name comes from the stat table keyed by
        // leaderid, which must hold that key, since a null result is dereferenced on the next
        // line.
        if (costumeId != null)
        {
            animName = costumeId;
        }
        else
        {
            UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[leaderid] as UnitBaseStatModel;
            animName = stat.prefabs;
        }

        // The battle unit prefab is reused here; the town copy keeps the model hierarchy but has
        // its UnitManager component removed.
        animObj = NGUITools.AddChild(animTrans.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + animName) as GameObject);
        Destroy(animObj.GetComponent<UnitManager>());

        anim = animObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
        // A sorting order of -1 draws the model mesh behind renderers at order 0 in the same
        // sorting layer.
        anim.gameObject.GetComponent<MeshRenderer>().sortingOrder = -1;
        anim.state.SetAnimation(0, "stand", true);

        // The aura is rebuilt only when the level changed; in init every other case removes any
        // existing aura.
        if (leaderTranscendance > 0 && checkTranscendanceUpdate == true)
        {
            if (transcendanceEffectObj != null)
            {
                Destroy(transcendanceEffectObj);
                transcendanceEffectObj = null;
            }

            string transcendanceAuraPath = UnitFactory.getTranscendanceAuraPathTown(leaderTranscendance);
            transcendanceEffectObj = NGUITools.AddChild(animTrans.gameObject, ResourceFactory.Load(transcendanceAuraPath) as GameObject);
            SkeletonAnimation transcendanceEffectAni = transcendanceEffectObj.transform.GetComponentInChildren<SkeletonAnimation>();

            // Spine animation names "1" to "5" match the level; other levels load their aura but
            // get no animation set here.
            if (leaderTranscendance == 1)
                transcendanceEffectAni.state.SetAnimation(0, "1", true);
            if (leaderTranscendance == 2)
                transcendanceEffectAni.state.SetAnimation(0, "2", true);
            if (leaderTranscendance == 3)
                transcendanceEffectAni.state.SetAnimation(0, "3", true);
            if (leaderTranscendance == 4)
                transcendanceEffectAni.state.SetAnimation(0, "4", true);
            if (leaderTranscendance == 5)
                transcendanceEffectAni.state.SetAnimation(0, "5", true);
        }
        else
        {
            if (transcendanceEffectObj != null)
            {
                Destroy(transcendanceEffectObj);
                transcendanceEffectObj = null;
            }
        }
        
        nameLabel.text = myName;

        // A null or empty guild shows the localized fallback text instead.
        if (guild != null && !guild.Equals(string.Empty) && !string.IsNullOrEmpty(guild))
        {
            guildLabel.text = guild;
        }
        else
        {
			guildLabel.text = EVNEREN.Lang.getString("CL00163", false);
        }

        // Popup button width follows the name: label width plus 30, capped at 215, so a 120-wide
        // name gives 150 and a 200-wide name gives 215.
        float edditX = nameLabel.width;
        edditX += 30;
        if (edditX > 215)
            edditX = 215;

        popupButtonObj.GetComponent<UISprite>().SetDimensions((int)edditX, 60);


        // Hidden until OnTriggerEnter reports an overlapping town character.
        popupButtonObj.SetActive(false);


        // The integer Random.Range overload is used, so x is a whole number from -400 to 399; z
        // follows y, with y -100 giving z -9 and y 20 giving z 3.
        float minX = UnityEngine.Random.Range(-400, 400);
        float minY = UnityEngine.Random.Range(20, -150);
        playerTrans.localPosition = new Vector3(minX, minY, (minY/10) + 1);

        // About half of the players start facing the rear.
        if (UnityEngine.Random.value > 0.5f)
        {
            setRear();
        }
    }

    /// <summary>
    /// Applies a later server record to this player; any connection value other than On ends in the
    /// else branch below.
    /// </summary>
    public void init_move(JToken result)
    {
        myToken = result;

        int connection = result.Value<int>("connection");

        if (connection == (int)ConnectionState.On)
        {
            string temp_guild = result.Value<string>("guild");
        // This local shadows the field; the two are compared below to detect a leader change.
        string leaderid = result.Value<string>("leaderid");
            int tempTranscendance = 0;
            // The level is read as a string first, so a missing or empty value counts as 0.
            if (!string.IsNullOrEmpty(result.Value<string>("transcendance")))
            {
                tempTranscendance = result.Value<int>("transcendance");
            }

            bool checkTranscendanceUpdate = false;
            if (tempTranscendance != leaderTranscendance)
            {
                leaderTranscendance = tempTranscendance;
                checkTranscendanceUpdate = true;
            }
            // Unlike init, an empty guild clears the label instead of showing the fallback text.
            if (temp_guild != null && !temp_guild.Equals(string.Empty))
            {
                guildLabel.text = temp_guild;
            }
            else
            {
                guildLabel.text = string.Empty;
            }


            // The model and aura are rebuilt only when the leader id changes; a new costume or
            // level with the same leader leaves both as they are, although the new level is still
            // stored above.
            if(this.leaderid != leaderid)
            {
                this.leaderid = leaderid;
                // anim is set whenever a model has been built, so this removes the previous model
                // before the new one is added.
                if (anim != null)
                {
                    Destroy(animObj);
                }

                CCLog.Log("leaderid : " + this.leaderid);
                UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[this.leaderid] as UnitBaseStatModel;
                string animName = stat.prefabs;
                // This player's own costume id wins over the leader's prefab.
                if (result.Value<string>("costume") != null)
                    costumeId = result.Value<string>("costume");
                // costumeId keeps its earlier value when the record has no costume, so an earlier
                // costume still applies after a leader change.
                if(!string.IsNullOrEmpty(costumeId))
                    animName = costumeId;

                animObj = NGUITools.AddChild(animTrans.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + animName) as GameObject);
                Destroy(animObj.GetComponent<UnitManager>());

                anim = animObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
                anim.gameObject.GetComponent<MeshRenderer>().sortingOrder = -1;
                anim.state.SetAnimation(0, "stand", true);

                // A positive level that did not change keeps the existing aura object; only a
                // level of 0 or below removes it.
                if (leaderTranscendance > 0 && checkTranscendanceUpdate == true)
                {
                    if (transcendanceEffectObj != null)
                    {
                        Destroy(transcendanceEffectObj);
                        transcendanceEffectObj = null;
                    }

                    string transcendanceAuraPath = UnitFactory.getTranscendanceAuraPathTown(leaderTranscendance);
                    transcendanceEffectObj = NGUITools.AddChild(animTrans.gameObject, ResourceFactory.Load(transcendanceAuraPath) as GameObject);
                    SkeletonAnimation transcendanceEffectAni = transcendanceEffectObj.transform.GetComponentInChildren<SkeletonAnimation>();

                    if (leaderTranscendance == 1)
                        transcendanceEffectAni.state.SetAnimation(0, "1", true);
                    if (leaderTranscendance == 2)
                        transcendanceEffectAni.state.SetAnimation(0, "2", true);
                    if (leaderTranscendance == 3)
                        transcendanceEffectAni.state.SetAnimation(0, "3", true);
                    if (leaderTranscendance == 4)
                        transcendanceEffectAni.state.SetAnimation(0, "4", true);
                    if (leaderTranscendance == 5)
                        transcendanceEffectAni.state.SetAnimation(0, "5", true);
                }
                else if (leaderTranscendance <= 0)
                {
                    if (transcendanceEffectObj != null)
                    {
                        Destroy(transcendanceEffectObj);
                        transcendanceEffectObj = null;
                    }
                }
            }

            // An idle player outside GUILDWARTOWN wanders: Range(0, 4) yields 0 to 3, so about one
            // idle update in four starts a walk to a random point.
            if (result.Value<int>("moving") == (int)MoveState.Idle && !ServerData.CurrentTown.Equals("GUILDWARTOWN"))
            {
                int moveLimit = UnityEngine.Random.Range(0, 4);
                if (moveLimit == 0)
                {
                    // The x range uses the same form as server positions: startX and endX scaled
                    // by moveLength plus the background's start and end limits; py gets a random
                    // value between topY and bottomY.
                    float minX = UnityEngine.Random.Range(ServerData.startX * moveLength + townBGManager.getLimit_StartX(), ServerData.endX * moveLength + townBGManager.getLimit_EndX());
                    py = UnityEngine.Random.Range(ServerData.topY, ServerData.bottomY);
                    setMove(minX, py);
                }
            }
            else
            {

                if (result.Value<string>("x") != null)
                {
                    x = result.Value<float>("x");

                    Vector4 mapLimitSize = ServerData.townmanager.getMapLimitSize();

                    if (x < mapLimitSize.x)
                    {
                        x = mapLimitSize.x;
                    }

                    if (x > mapLimitSize.y)
                    {
                        x = mapLimitSize.y;
                    }
                }

                if (result.Value<string>("px") != null)
                {
                    px = result.Value<float>("px");

                    if (px < townBGManager.getLimit_StartX())
                    {
                        px = townBGManager.getLimit_StartX();
                    }
                    if (px > townBGManager.getLimit_EndX())
                    {
                        px = townBGManager.getLimit_EndX();
                    }
                }

                if (result.Value<string>("py") != null)
                    py = result.Value<float>("py");

                // Example: x 3, moveLength 2 and px 10 give a target x of 16.
                setMove(x * moveLength + px, py);
            }
        }
        else
        {
            // Once the object is destroyed, Unity's overloaded null comparison makes the manager's
            // slot read as empty, so that slot can be filled again.
            Destroy(gameObject);
        }
    }

    public void setChatData(string content)
    {
        setChat(content);
    }

    /// <summary>
    /// A new message replaces the current bubble: the old bubble object is destroyed and the
    /// running coroutine stopped before a new one starts; StopCoroutine with a name only stops
    /// coroutines started by that name, so both calls use the string.
    /// </summary>
    public void setChat(string content)
    {
        if (currentChatObj != null)
        {
            Destroy(currentChatObj);
            currentChatObj = null;
        }

        StopCoroutine("chatProgress");
        StartCoroutine("chatProgress", content);
    }

    /// <summary>
    /// Timeline of about 3.9 seconds: the bubble plays "78" once, the text appears after 0.2 s, the
    /// bubble animation is frozen for 2 s and then resumed, the text is cleared 1.2 s later, and
    /// the object is destroyed 0.5 s after that.
    /// </summary>
    IEnumerator chatProgress(string content)
    {
        currentChatObj = NGUITools.AddChild(gameObject, chatItem);
        Transform chatTrans = currentChatObj.transform;
        chatTrans.localPosition = new Vector3(0, 0, -5.0f);
        SkeletonAnimation chatAnim = chatTrans.FindChild("ChatAnim").GetComponent<SkeletonAnimation>();
        UILabel chatLabel = chatTrans.FindChild("ChatLabel").GetComponent<UILabel>();
        chatAnim.gameObject.SetActive(true);
        chatAnim.state.SetAnimation(0, "78", false);

        // The character's reaction animation starts together with the bubble.
        setAnimPlay(content);

        yield return new WaitForSeconds(0.2f);
        chatLabel.text = content;
        chatAnim.timeScale = 0.0f;

        yield return new WaitForSeconds(2f);
        chatAnim.timeScale = 1f;

        yield return new WaitForSeconds(1.2f);

        chatLabel.text = string.Empty;

        yield return new WaitForSeconds(0.5f);

        Destroy(currentChatObj);
        currentChatObj = null;
    }

    /// <summary>
    /// ChatAnimPlay.setAnim maps the text to an animation name, or null for no reaction; the
    /// reaction plays once and "stand" is queued to loop after it, except after "down", which
    /// queues nothing.
    /// </summary>
    void setAnimPlay(string content)
    {
         string animStr = ChatAnimPlay.setAnim(content);
        if(animStr != null)
        {
            anim.state.SetAnimation(0, animStr, false);
            if(animStr != "down")
            {

                anim.state.AddAnimation(0, "stand", true, 0);
                }
            }
    }

    /// <summary>
    /// Sets a per-axis speed so the longer axis moves at full speed and the other in proportion;
    /// a proportional y speed is cut down to a whole number.
    /// </summary>
    public void setMove(float x, float y)
    {
        // Stored so Update can snap exactly to the target once x has been reached.
        targetX = x;
        targetY = y;

        distanceX = x - playerTrans.localPosition.x;
        distanceY = y - playerTrans.localPosition.y;


        float temp_X = distanceX;
        float temp_Y = distanceY;
        int direction = 0;

        if (temp_X < 0)
        {
            temp_X *= -1;
            direction = (int)EVNEREN.ActionState.REAR;
        }
        else
        {
            direction = (int)EVNEREN.ActionState.FRONT;
        }

        if (temp_Y < 0)
        {
            temp_Y *= -1;
        }

        // Distances of 4 or less on both axes are ignored: the facing, speeds and isMove keep
        // their previous values.
        if (temp_X > 4 || temp_Y > 4)
        {
            if(direction == (int)EVNEREN.ActionState.REAR)
            {
                setRear();
            }
            else
            {
                setFront();
            }

            // Example: speed 100, distance x -200 and y 50: x is longer, so speedX is -100 and
            // speedY is (int)(100 * 0.25) = 25; a ratio giving 12.7 would become 12.
            if (temp_X > temp_Y)
            {
                if (distanceX < 0)
                {
                    speedX = -speed;
                }
                else
                {
                    speedX = speed;
                }

                if (distanceY < 0)
                {
                    speedY = ((int)(speed * (temp_Y / temp_X))) * -1;
                }
                else
                {
                    speedY = (int)(speed * (temp_Y / temp_X));
                }
            }
            else
            {
                if (distanceX < 0)
                {
                    speedX = (speed * (temp_X / temp_Y)) * -1;
                }
                else
                {
                    speedX = speed * (temp_X / temp_Y);
                }

                if (distanceY < 0)
                {
                    speedY = -speed;
                }
                else
                {
                    speedY = speed;
                }
            }

            // "run" is set only when starting from a standstill, so a new target during a walk
            // does not restart the loop.
            if(isMove == false)
                anim.state.SetAnimation(0, "run", true);
            isMove = true;
        }
    }

    /// <summary>
    /// The popup button is shown while a collider whose object name contains "Town_Character"
    /// overlaps this one, and hidden again on exit.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Contains("Town_Character"))
        {
            popupButtonObj.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name.Contains("Town_Character"))
        {
            popupButtonObj.SetActive(false);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void popupClicked()
    {
        // The popup receives the last full server record for this player.
        GameObject popupObj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/INTERFACE/CharacterPopupButton") as GameObject, 50f);
        popupObj.GetComponent<CharacterPopupButton>().init(myToken);
    }

    void Update()
    {
        // Position advances by speed times deltaTime, and z is kept at y/10 so depth stays tied to
        // height.
        if (isMove)
        {
            playerVector3 = playerTrans.localPosition;
            playerVector3.x += Time.deltaTime * speedX;
            playerVector3.y += Time.deltaTime * speedY;
            playerVector3.z = playerVector3.y / 10;
            playerTrans.localPosition = playerVector3;

            // In every branch arrival is judged on x alone: once x passes targetX in the direction
            // of travel, x and y are set to the target and "stand" loops again, which also closes
            // any y gap left by the truncated y speed.
            if (speedX >= 0 && speedY >= 0)
            {
                if (playerVector3.x >= targetX)
                {
                    isMove = false;
                    playerVector3 = playerTrans.localPosition;
                    playerVector3.x = targetX;
                    playerVector3.y = targetY;
                    playerVector3.z = playerVector3.y / 10;
                    playerTrans.localPosition = playerVector3;
                    anim.state.SetAnimation(0, "stand", true);
                }
            }
            else if (speedX >= 0 && speedY <= 0)
            {
                if (playerVector3.x >= targetX)
                {
                    isMove = false;
                    playerVector3 = playerTrans.localPosition;
                    playerVector3.x = targetX;
                    playerVector3.y = targetY;
                    playerVector3.z = playerVector3.y / 10;
                    playerTrans.localPosition = playerVector3;
                    anim.state.SetAnimation(0, "stand", true);
                }
            }
            else if (speedX <= 0 && speedY >= 0)
            {
                if (playerVector3.x <= targetX)
                {
                    isMove = false;
                    playerVector3 = playerTrans.localPosition;
                    playerVector3.x = targetX;
                    playerVector3.y = targetY;
                    playerVector3.z = playerVector3.y / 10;
                    playerTrans.localPosition = playerVector3;
                    anim.state.SetAnimation(0, "stand", true);
                }
            }
            else if (speedX <= 0 && speedY <= 0)
            {
                if (playerVector3.x <= targetX)
                {
                    isMove = false;
                    playerVector3 = playerTrans.localPosition;
                    playerVector3.x = targetX;
                    playerVector3.y = targetY;
                    playerVector3.z = playerVector3.y / 10;
                    playerTrans.localPosition = playerVector3;
                    anim.state.SetAnimation(0, "stand", true);
                }
            }
        }
    }
}
