/*
 * Builds and runs the battle mode menu: Awake caches child objects, hides the town and shows a
 * lock overlay on each mode whose progress threshold the player has not reached. Start asks the
 * server whether the legend arena is open, fades in the background, preloads dialog prefabs one
 * per frame and plays one-time unlock effects. Button handlers check the isTouch gate and the
 * threshold, then either show a toast or fade the screen, wait 0.35 s, destroy the menu and hand
 * off to InterfaceManager or add a dialog under DialogPanel. Server replies come back through
 * ServerConnect, which fills the arena fields that pvp, chkLTime and Update use. init must be
 * called before a handler that uses interfaceManager runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HTTPREQUEST;
using JsonFx.Json;
using EVNEREN;

public class BattleMenuManager : MonoBehaviour
{
    /// <summary>
    /// Set only by init. The raid, god jail, pvp, relay pvp, challenge and proto handlers call into
    /// it after the menu is destroyed.
    /// </summary>
    private InterfaceManager interfaceManager;
    private UIPanel bgPanel;

    /// <summary>
    /// Lock overlays. Each one is active while the player's progress is below that mode's
    /// threshold. Awake sets most of them, and Start sets the god jail and relay locks.
    /// </summary>
    private GameObject raidLock;
    private GameObject pvpLock;
    private GameObject challengeLock;
    private GameObject guildRaidLock;
    private GameObject godJailLock;
    private GameObject dailyDungeonLock;

    /// <summary>
    /// The pvp, raid and challenge roots are the objects that delayAppear and delayDispear slide
    /// around.
    /// </summary>
    private GameObject challengeObj;
    private GameObject pvpObj;
    private GameObject raidObj;
    private GameObject guildObj;
    private GameObject relaypvpObj;

    private GameObject relayPvpLock;

    private GameObject pvpProto01Obj;

    private GameObject dailyDungeonObj;

    private GameObject relayPvpButton;
    private GameObject relayUnLockEffect;
    
    private GameObject godJailButtonObj;
    private GameObject godjailUnLockEffect;
    private GameObject dailyDungeonLockEffect;

    private GameObject specialLockObj;
    private GameObject specialUnLockEffect;

    /// <summary>
    /// Active only when god jail is unlocked (stageNum at least 712) and godjailSeasonType is 1.
    /// </summary>
    private GameObject godjailFreeSeasonObj;
    /// <summary>
    /// Shown by delayShowlegendArena once the server reports the legend arena open. Nothing in this
    /// class hides it again.
    /// </summary>
    private GameObject legendArenaObj;

    /// <summary>
    /// Set only by close. delayPreLoad checks it after each load and stops. closeImmediate does not
    /// set it.
    /// </summary>
    private bool isClosed = false;

    /// <summary>
    /// Gate for most button handlers and for close. Each unlock effect coroutine sets it to false
    /// for 2.2 s, so taps and closing are ignored while an effect plays.
    /// </summary>
    private bool isTouch = true;

    /// <summary>
    /// Seconds left, taken from the server's remaintime. Update counts it down while isLegendArena
    /// is true, and chkLTime compares it to 180.
    /// </summary>
    private double remainTime = 0.0;

    private bool isLegendArena = false;

    /// <summary>
    /// arenaclose comes from the legendclose field of the legendopencheck reply. pvp blocks entry
    /// while the legend arena is open and this is false.
    /// </summary>
    private bool arenaclose = false;
    private bool preclose = false;

    /// <summary>
    /// Every path looked up here must exist in the prefab, because calling .gameObject on a missing
    /// child throws and stops Awake.
    /// </summary>
    private void Awake()
    {
        Transform t = this.transform;

        bgPanel = t.FindChild("bgpanel").GetComponent<UIPanel>();
        // The town stays hidden while this menu is open. close makes it visible again, but
        // closeImmediate does not.
        ServerData.setVisibleTown(false);

        Transform buttonpanel = t.transform.FindChild("buttonpanel");

        
        raidObj = t.FindChild("RaidButton").gameObject;
        pvpObj = t.transform.FindChild("PvpButton").gameObject;
        challengeObj = t.FindChild("ChallengeButton").gameObject;
        guildObj = t.FindChild("GuildRaidButton").gameObject;
        relaypvpObj = t.FindChild("relaypvp").gameObject;
        
        pvpProto01Obj = t.FindChild("pvpProto01").gameObject;
        godJailButtonObj = t.FindChild("GodjailButton").gameObject;
        godjailFreeSeasonObj = t.FindChild("GodjailButton/FreeSeason").gameObject;

        // These roots start hidden even though their handlers exist.
        relaypvpObj.SetActive(false);
        pvpProto01Obj.SetActive(false);

        guildObj.SetActive(false);

        raidLock = t.FindChild("RaidButton").FindChild("lock").gameObject;
        pvpLock = t.FindChild("PvpButton").FindChild("lock").gameObject;
        challengeLock = t.FindChild("ChallengeButton").FindChild("lock").gameObject;
        guildRaidLock = t.FindChild("GuildRaidButton").FindChild("lock").gameObject;
        godJailLock = t.FindChild("GodjailButton").FindChild("lock").gameObject;
        dailyDungeonLock = t.FindChild("DailyStageButton").FindChild("lock").gameObject;

        relayPvpButton = t.FindChild("relayPvpButton").gameObject;
        relayPvpLock = t.FindChild("relayPvpButton").FindChild("lock").gameObject;
        relayUnLockEffect = t.FindChild("relayUnLockEffect").gameObject;
        
        godjailUnLockEffect = t.FindChild("godjailUnLockEffect").gameObject;

        legendArenaObj = t.FindChild("PvpButton/ArenaPanel").gameObject;

        specialLockObj = t.FindChild("SpecialButton/lock").gameObject;
        specialUnLockEffect = t.FindChild("specialUnLockEffect").gameObject;

        isTouch = true;



        // Each lock uses a strict less-than test. If stageNum equals CHALLENGELOCK, for example,
        // the lock is hidden and challenge() lets the player in, because that handler tests
        // greater-or-equal.
        if (ServerData.stageNum < ServerData.CHALLENGELOCK)
        {
            challengeLock.SetActive(true);
        }
        else
        {
            challengeLock.SetActive(false);
        }

        if (ServerData.stageNum < ServerData.PVPLOCK)
        {
            pvpLock.SetActive(true);
        }
        else
        {
            pvpLock.SetActive(false);
        }

        if (ServerData.stageNum < ServerData.RAIDLOCK)
        {
            raidLock.SetActive(true);
        }
        else
        {
            raidLock.SetActive(false);
        }


        if (ServerData.stageNum < ServerData.DAILYLOCK)
        {
            dailyDungeonLock.SetActive(true);
        }
        else
        {
            dailyDungeonLock.SetActive(false);
        }

        // The guild raid lock is always on, and guildraid() only shows a toast.
        guildRaidLock.SetActive(true);
        
        // The special dungeon lock is driven by stageNumHard rather than stageNum, and
        // specialClicked uses the same test.
        if (ServerData.stageNumHard < ServerData.SPECIALDUNGEON_LOCK)
        {
            specialLockObj.SetActive(true);
        }
        else
        {
            specialLockObj.SetActive(false);
        }


        // All five Halloween objects are looked up whether or not the event is on, so their paths
        // must exist. They are only ever switched on here, never off, so the prefab's default
        // applies otherwise.
        GameObject halloweenBG1 = t.FindChild("MainBG/HalloweenBG").gameObject;
        GameObject halloweenBG2 = t.FindChild("ChallengeButton/MainBG/HalloweenButton").gameObject;
        GameObject halloweenBG3 = t.FindChild("PvpButton/MainBG/HalloweenButton").gameObject;
        GameObject halloweenBG4 = t.FindChild("RaidButton/MainBG/HalloweenButton").gameObject;
        GameObject halloweenBG5 = t.FindChild("GodjailButton/MainBG/HalloweenButton").gameObject;

        if (ServerData.isHalloween)
        {
            halloweenBG1.SetActive(true);
            halloweenBG2.SetActive(true);
            halloweenBG3.SetActive(true);
            halloweenBG4.SetActive(true);
            halloweenBG5.SetActive(true);
        }

	}

    /// <summary>
    /// Shows the loading overlay and posts the player identity with command legendopencheck,
    /// serialized by JsonFx, to the PVP endpoint. ServerConnect handles the reply by matching on
    /// its command field and clears the overlay.
    /// </summary>
    private void requestLegendOpenCheck()
    {
        ServerData.ServerLoading();
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("command", "legendopencheck");

        // The tutorial flag is added only while the PVP tutorial is active and not yet complete.
        if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP && TutorialManager.tutorialmanager.getTutorialComplete() == false)
        {
            CCLog.LogWarning("===pvp tuto check " + (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP) + "," + (TutorialManager.tutorialmanager.getTutorialComplete() == false));
            hash.Add("tutorial", 1);
        }

        string value = JsonWriter.Serialize(hash);
        HttpRequest r = new HttpRequest(HttpUrlFactory.PVP, this.gameObject, value, 1, 0, "ServerConnect");
        StartCoroutine(r.send());
    }

    /// <summary>
    /// Same request shape with command specialopencheck. It is sent from specialClicked rather than
    /// Start, and the reply decides whether the special dungeon dialog opens.
    /// </summary>
    private void requestSpecialOpenCheck()
    {
        ServerData.ServerLoading();
        Hashtable hash = new Hashtable();
        hash.Add("lang", ServerData.lang);
        hash.Add("svr", ServerData.svr);
        hash.Add("platform", ServerData.platform);
        hash.Add("uid", ServerData.uid);
        hash.Add("command", "specialopencheck");
        string value = JsonWriter.Serialize(hash);

        HttpRequest r = new HttpRequest(HttpUrlFactory.SPECIALDUNGEON, this.gameObject, value, 1, 0, "ServerConnect");
        StartCoroutine(r.send());
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();

        string command;
        var p = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JToken>(text);
        command = p.Value<string>("command");
        switch(command)
        {
            case "legendopencheck":
                // Stores the legend arena state used later: isLegendArena and arenaclose gate
                // pvp(), remainTime drives chkLTime, and isPvpJoined gates godjailClicked.
                isLegendArena = p.Value<bool>("legendopen");

                arenaclose = p.Value<bool>("legendclose");
                preclose = p.Value<bool>("preclose");


                remainTime = p.Value<double>("remaintime");
                ServerData.isPvpJoined = p.Value<bool>("pvpjoined");
                CCLog.Log("arenaclose is : " + arenaclose);
                // The arena panel is shown on the next frame rather than inside the callback.
                StartCoroutine(delayShowlegendArena());
                break;
            case "specialopencheck":
                // The server sends an integer. Only 1 opens the dialog, and any other value shows
                // the toast.
                bool isOpen = p.Value<int>("isopen") == 1;
                if (isOpen)
                {
                    ServerData.dialogFadeIn(true, true);
                    StartCoroutine(delaySpecialDungeon());
                }
                else
                {
                    ServerData.showToast(Lang.getString("CL02920"));
                }
                break;
            case "notice":
                {
                    ServerData.ServerLoadingDelete();
                    string message = p.Value<string>("msg");
                    ServerData.UserNotifyDialog(message, null, null);
                }
                break;
        }


    }

	/// <summary>
	/// Sends the arena request first so the reply can arrive while the fade and preload run. It
	/// then applies locks that depend on literal stage counts and triggers the one-time unlock
	/// effects.
	/// </summary>
	void Start () {

        requestLegendOpenCheck();

        ServerData.setCharacterInfoPanel(true);
        // Fades the background panel to alpha 1 over 0.5 s.
        TweenAlpha.Begin(this.bgPanel.gameObject, 0.5f, 1.0f);
        StartCoroutine(delayPreLoad());

        if (ServerData.isTapjoyOn)
        {
            TapjoyUnityManager.showPlacement("ClickBattle");
        }

        // Relay PvP unlocks at stageNum 512 here. The relaypvp() handler tests RELAYPVPLOCK
        // instead.
        if (ServerData.stageNum < 512)
        {
            relayPvpLock.SetActive(true);
        }
        else
        {
            relayPvpLock.SetActive(false);
            // The PlayerPrefs key is the prefix plus uid, so each account on a device sees the
            // unlock effect once. The flag is saved before the effect starts, so leaving
            // mid-effect does not replay it.
            int isOpen = PlayerPrefs.GetInt("relaypvpbutton" + ServerData.uid);
            if (isOpen == 0)
            {
                PlayerPrefs.SetInt("relaypvpbutton" + ServerData.uid, 1);
                PlayerPrefs.Save();
                StartCoroutine(setRelayPvPButton());
            }
        }

        // God jail uses the literal 712 here and in godjailClicked. Below it, the free season
        // badge is also hidden.
        if (ServerData.stageNum < 712)
        {
            godJailLock.SetActive(true);
            godjailFreeSeasonObj.SetActive(false);
        }
        else
        {
            godJailLock.SetActive(false);
            if (ServerData.godjailSeasonType == 1)
            {
                godjailFreeSeasonObj.SetActive(true);
            }
            else
            {
                godjailFreeSeasonObj.SetActive(false);
            }

            int isOpen = PlayerPrefs.GetInt("godjailbutton" + ServerData.uid);
            if (isOpen == 0)
            {
                PlayerPrefs.SetInt("godjailbutton" + ServerData.uid, 1);
                PlayerPrefs.Save();
                StartCoroutine(delayShowGodJailButtonEffect());
            }
        }


        if (ServerData.stageNumHard >= ServerData.SPECIALDUNGEON_LOCK)
        {
            int isOpen = PlayerPrefs.GetInt("specialbutton" + ServerData.uid);
            if (isOpen == 0)
            {
                PlayerPrefs.SetInt("specialbutton" + ServerData.uid, 1);
                PlayerPrefs.Save();
                StartCoroutine(delayShowSpecialButtonEffect());
            }
        }

        // When returning from the legend arena, the flag is cleared first and the menu closes
        // itself. close only acts while isTouch is true, so if an unlock effect was started above
        // in this same Start, the menu stays open.
        if(ServerData.legendExit)
        {
            CCLog.Log("here exit");
            ServerData.legendExit = false;
            close();
        }
  
    }

    /// <summary>
    /// Waits one frame. It only ever shows the panel.
    /// </summary>
    private IEnumerator delayShowlegendArena()
    {
        yield return null;
        if (isLegendArena)
        {
            legendArenaObj.SetActive(true);
        }
    }

    /// <summary>
    /// Each of the three effect coroutines blocks input for 2.2 s while its effect plays. The
    /// effect object is left active afterwards.
    /// </summary>
    private IEnumerator delayShowSpecialButtonEffect()
    {
        isTouch = false;
        specialUnLockEffect.SetActive(true);
        yield return new WaitForSeconds(2.2f);
        isTouch = true;
    }

    private IEnumerator delayShowGodJailButtonEffect()
    {
        isTouch = false;
        godjailUnLockEffect.SetActive(true);
        yield return new WaitForSeconds(2.2f);
        isTouch = true;
    }

    private IEnumerator setRelayPvPButton()
    {
        isTouch = false;
        relayUnLockEffect.SetActive(true);
        yield return new WaitForSeconds(2.2f);
        isTouch = true;
    }
    /// <summary>
    /// The countdown runs only while the legend arena is open and time is positive. The last frame
    /// can take remainTime a little below zero.
    /// </summary>
    private void Update()
    {
        if (isLegendArena)
        {
            if (remainTime > 0.0)
            {
                remainTime -= Time.deltaTime;
            }
        }
    }
    
    /// <summary>
    /// Returns true and closes the menu when the legend arena is open with under 180 s left. For
    /// example, remainTime 150 gives 2.5 minutes, which Ceil turns into 3. The toast is formatted
    /// with "3", close() runs, and pvp() stops.
    /// </summary>
    private bool chkLTime()
    {
        if (isLegendArena)
        {
            if (180.0 > (remainTime))
            {

                double remainMinute = (remainTime / 60.0);
                float remainMinuteIntValue = Mathf.Ceil((float)remainMinute);
                ServerData.showToast(LangFormatString.formatString(Lang.getString("CL02897"), new string[] { remainMinuteIntValue.ToString() }));
                close();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Starts after 0.55 s, once the 0.5 s background fade from Start has finished. It then loads
    /// one prefab per frame and quits as soon as close has set isClosed. The loaded objects are not
    /// kept here.
    /// </summary>
    private IEnumerator delayPreLoad()
    {
        yield return new WaitForSeconds(0.55f);
        ResourceFactory.Load("prefabs/ChallengeTower/ChallengeDialog");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/ChallengeTower/ChallengeItemFirst");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/ChallengeTower/ChallengeItemButton");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/ChallengeTower/challengeRewardPopup");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/ChallengeTower/challengeFriendsPrefab");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/PersonalRaid/personalRaidDialogPrefab");
        yield return null;
        if (isClosed) yield break;


        ResourceFactory.Load("prefabs/PVP/pvpDialog");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/Guild/unitSmallItem");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/BlackMarket/BlackMarketDialog");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/PVP/pvpRewardPopup");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/PVP/pvpRewardDialog");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/PVP/pvpRankingItemButton");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/PersonalRaid/personalRaidListPrefab");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/PersonalRaid/personalRaidJoinPrefab");
        yield return null;
        if (isClosed) yield break;

        ResourceFactory.Load("prefabs/TeamDialog/TeamDialog");
    }

    /// <summary>
    /// Slides pvp to local x 0 and raid to 380 over 0.3 s, then challenge to -380 after a 0.1 s
    /// stagger.
    /// </summary>
    private IEnumerator delayAppear()
    {
        float tweenTime = 0.3f;
        iTween.MoveTo(pvpObj, iTween.Hash("x", 0, "time", tweenTime, "islocal", true));
        iTween.MoveTo(raidObj, iTween.Hash("x", 380, "time", tweenTime, "islocal", true));

        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(challengeObj, iTween.Hash("x", -380, "time", tweenTime, "islocal", true));
    }

    /// <summary>
    /// The reverse slide, off to the sides with easeInBack. Challenge leaves first, and pvp and
    /// raid follow 0.1 s later.
    /// </summary>
    private IEnumerator delayDispear()
    {
        float tweenTime = 0.3f;
        iTween.MoveTo(challengeObj, iTween.Hash("x", -1076, "time", tweenTime, "islocal", true, "easetype", iTween.EaseType.easeInBack));

        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(pvpObj, iTween.Hash("x", -761, "time", tweenTime, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        iTween.MoveTo(raidObj, iTween.Hash("x", 755, "time", tweenTime, "islocal", true, "easetype", iTween.EaseType.easeInBack));
    }

    /// <summary>
    /// Stores the InterfaceManager that the delayed handlers call, and advances the tutorial when a
    /// raid, challenge tower or PVP tutorial is active. Other tutorial types do nothing.
    /// </summary>
    public void init(InterfaceManager interfaceManager)
    {
        this.interfaceManager = interfaceManager;
        if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
        {
            CCLog.Log("called battlemenu for raid tutorial");
            ServerData.nextTutorial(this.gameObject.name);
        }
        else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.CHALLENGETOWER)
        {
            ServerData.nextTutorial(this.gameObject.name);
        }
        else if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
        {
            ServerData.nextTutorial(this.gameObject.name);
        }

    }

    /// <summary>
    /// Handlers follow one pattern: ignore the tap while isTouch is false, toast a localized
    /// message below the threshold, and otherwise start the fade and a delayed coroutine that does
    /// the switch.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void raid()
    {
        if (isTouch)
        {
            if (ServerData.stageNum >= ServerData.RAIDLOCK)
            {
                ServerData.dialogFadeIn(true,true);
                StartCoroutine(delayRaid());
                
            }
            else
            {
                ServerData.showToast(Lang.getString("CL00451") );
            }
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void dailyClicked()
    {
        if (isTouch)
        {
            if (ServerData.stageNum >= ServerData.DAILYLOCK)
            {
                ServerData.dialogFadeIn(true, true);
                StartCoroutine(delayDailyDungeon());
            }
            else
            {
                ServerData.showToast(Lang.getString("CL00453"));
            }
        }
    }

    /// <summary>
    /// Needs two things: stageNum at least 712 and isPvpJoined. That flag is refreshed by the
    /// legendopencheck reply, so before the reply arrives it holds whatever ServerData already had.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void godjailClicked()
    {
        if (isTouch)
        {
            if (ServerData.stageNum >= 712)
            {
                if (ServerData.isPvpJoined)
                {
                    ServerData.dialogFadeIn(true, true);
                    StartCoroutine(delayGodJail());
                }
                else
                {
                    ServerData.showToast(Lang.getString("CL02691"));
                }
            }
            else
            {
                ServerData.showToast(Lang.getString("CL02781"));
            }
        }
    }

    /// <summary>
    /// Waits 0.35 s for the fade, then destroys the menu. Unity defers Destroy to the end of the
    /// frame, so the lines after closeImmediate still run and the daily stage dialog is added under
    /// DialogPanel.
    /// </summary>
    private IEnumerator delayDailyDungeon()
    {
        yield return new WaitForSeconds(0.35f);

        if (ServerData.isTapjoyOn)
        {
            CCLog.Log("call Show Placement ClickBattle_DailyDungeon");
            TapjoyUnityManager.showPlacement("ClickBattle_DailyDungeon");
        }

        closeImmediate();
        var item = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/DailyStage/dailyStageDialogPrefab") as GameObject);
    }

    /// <summary>
    /// The raid tutorial step is advanced before the menu is destroyed and InterfaceManager opens
    /// the raid screen.
    /// </summary>
    private IEnumerator delayRaid()
    {
        yield return new WaitForSeconds(0.35f);
        if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
        {
            ServerData.nextTutorial(this.gameObject.name);
        }
        closeImmediate();
        interfaceManager.p_raidClicked();
    }

    private IEnumerator delayGodJail()
    {
        yield return new WaitForSeconds(0.35f);

        if (ServerData.isTapjoyOn)
        {
            CCLog.Log("call Show Placement ClickBattle_GordJyle");
            TapjoyUnityManager.showPlacement("ClickBattle_GordJyle");
        }

        closeImmediate();
        interfaceManager.godJailClicked();
    }

    /// <summary>
    /// Guild raid has no entry path here and always answers with a toast.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void guildraid()
    {
        ServerData.showToast(Lang.getString("CL00053"));
    }

    [Beebyte.Obfuscator.SkipRename]
    private void closeClicked()
    {
        close();
    }

    /// <summary>
    /// Used when handing off to another screen. It skips the isTouch check, town visibility, the
    /// mission and quest reopen and isClosed, and only restarts the tutorial check before
    /// destroying the menu.
    /// </summary>
    private void closeImmediate()
    {
        ServerData.townmanager.townLoader.reStartTutorialCheck();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Full close back to the town. It does nothing while isTouch is false, for example during an
    /// unlock effect.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void close()
    {
        if (isTouch)
        {
            isClosed = true;
            ServerData.setVisibleTown(true);
            // If returnUiObject is false, the character panel is hidden and any pending daily
            // mission or family quest screen is reopened, with MISSIONLOAD taking precedence.
            // Otherwise both pending flags are simply cleared.
            if (!ServerData.returnUiObject())
            {
                ServerData.setCharacterInfoPanel(false);

                if (ServerData.MISSIONLOAD)
                {
                    ServerData.MISSIONLOAD = false;
                    ServerData.townmanager.info.dailyMissionSelect("dailymission");
                }
                else if (ServerData.QUESTLOAD)
                {
                    ServerData.QUESTLOAD = false;
                    ServerData.townmanager.info.familyMissionClicked();
                }
            }
            else
            {
                ServerData.MISSIONLOAD = false;
                ServerData.QUESTLOAD = false;
            }

            // The tutorial manager is null-checked here, unlike in the other handlers.
            if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
            {
                ServerData.nextTutorial(this.gameObject.name);
            }

            ServerData.packageFirstPopUpCheck(false);
            ServerData.townmanager.townLoader.reStartTutorialCheck();
            ServerData.ServerLoadingDelete();
            Destroy(this.gameObject);
        }

    }

    /// <summary>
    /// The PVP tutorial step advances before the legend checks, so it advances even when entry is
    /// then refused.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void pvp()
    {
        if (isTouch)
        {
            if (ServerData.stageNum >= ServerData.PVPLOCK)
            {
                if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
                {
                    ServerData.nextTutorial(this.gameObject.name);
                }

                // While the legend arena is open and not closed, entry is refused with a toast. If
                // it is open and closed, chkLTime can still close the menu when under 180 s
                // remain.
                if (isLegendArena == true)
                {

                    if (arenaclose == false)
                    {
                        CCLog.Log("is here?");
                        ServerData.showToast(Lang.getString("CL02840"));
                        return;
                    }
                }



                if (chkLTime()) return;
                else
                {
                    ServerData.dialogFadeIn(true, true);
                    StartCoroutine(delayPvp());
                }
                
            }
            else
            {
                ServerData.showToast(Lang.getString("CL00450") );
            }
        }
    }

    /// <summary>
    /// After the fade, the menu is destroyed and InterfaceManager opens PvP.
    /// </summary>
    private IEnumerator delayPvp()
    {
        yield return new WaitForSeconds(0.35f);
        closeImmediate();
        interfaceManager.pvpClicked();
    }

    /// <summary>
    /// Same delayed hand-off as the other modes, with its own Tapjoy placement when Tapjoy is on.
    /// </summary>
    private IEnumerator delayRelayPvp()
    {
        yield return new WaitForSeconds(0.35f);

        if (ServerData.isTapjoyOn)
        {
            CCLog.Log("call Show Placement ClickBattle_Coliseum");
            TapjoyUnityManager.showPlacement("ClickBattle_Coliseum");
        }

        closeImmediate();
        interfaceManager.relayPvpClicked();
    }

    /// <summary>
    /// Gated on RELAYPVPLOCK, while the lock overlay in Start uses the literal 512.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void relaypvp()
    {
        if (isTouch)
        {
            if (ServerData.stageNum >= ServerData.RELAYPVPLOCK)
            {
                ServerData.dialogFadeIn(true, true);
                StartCoroutine(delayRelayPvp());
            }
            else
            {
                ServerData.showToast(Lang.getString("CL02642"));
            }
        }
    }

    /// <summary>
    /// Unlike the other entries, this one has no isTouch check and no fade, and it hands off at
    /// once.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void pvpProto01()
    {
        if (ServerData.stageNum >= ServerData.PVPLOCK)
        {
            if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
            {
                ServerData.nextTutorial(this.gameObject.name);
            }
            closeImmediate();
            interfaceManager.pvpProto01Clicked();
        }
        else
        {
            ServerData.showToast(Lang.getString("CL00450"));
        }
    }

    /// <summary>
    /// The challenge tower tutorial advances before the fade starts.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void challenge()
    {
        if (isTouch)
        {
            if (ServerData.stageNum >= ServerData.CHALLENGELOCK)
            {
                if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.CHALLENGETOWER)
                {
                    ServerData.nextTutorial(this.gameObject.name);
                }
                ServerData.dialogFadeIn(true, true);
                StartCoroutine(delayChallenge());
            }
            else {
            
                ServerData.showToast( Lang.getString("CL00449") );
            }
        }
    }

    private IEnumerator delayChallenge()
    {
        yield return new WaitForSeconds(0.35f);

        closeImmediate();
        interfaceManager.challengeClicked();
    }

    /// <summary>
    /// Has no isTouch check. Past the hard-stage threshold it only sends the open check, and
    /// ServerConnect opens the dialog when isopen is 1.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void specialClicked()
    {
        CCLog.Log("specialClicked / stageHardNum[" + ServerData.stageNumHard + "] / lock[" + ServerData.SPECIALDUNGEON_LOCK + "]");
        if (ServerData.stageNumHard >= ServerData.SPECIALDUNGEON_LOCK)
        {
            requestSpecialOpenCheck();
        }
        else
        {
            ServerData.showToast(Lang.getString("CL02912"));
        }
    }

    /// <summary>
    /// After the fade, the menu is destroyed and the special dungeon dialog is added under
    /// DialogPanel, as delayDailyDungeon does for its dialog.
    /// </summary>
    private IEnumerator delaySpecialDungeon()
    {
        yield return new WaitForSeconds(0.35f);

        closeImmediate();

        GameObject dialog = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/SpecialDungeon/specialdungeonDialog") as GameObject);
    }
}
