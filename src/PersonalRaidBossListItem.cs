/*
 * Shows one joinable raid boss in a list. init reads the JSON entry, fills the summoner portrait,
 * boss name, HP bar and join button, and adds the boss's animated prefab once. Later init calls
 * refresh the labels but keep the existing animation. The Update loop counts the remaining time
 * down per frame. join hands the entry's id to the owning PersonalRaidManager, and init calls it
 * automatically when the id matches ServerData.personalRaidBoss.
 */
using UnityEngine;
using EVNEREN;
using Shared.Sound;
using Shared.eUnit;
using Shared.Battle;
using Newtonsoft.Json.Linq;

public class PersonalRaidBossListItem : MonoBehaviour {
	
	UnitBaseStatModel stat;
	PersonalRaidManager parent;

	GameObject animPanel;
	UISprite unitBgSprite;
	UISprite untiOulineSprite;
	UISprite unitSprite;
    UISlider hpBar;
    UILabel hpLabel;
    UILabel userNameLabel;
    UILabel bossNameLabel;
    UILabel timeLabel;
	UISprite starSprite;
    UILabel joinButtonLabel;
    UISprite joinButtonSprite;
    SkeletonAnimation anim;
    GameObject specialAddSpriteObj;
    GameObject chaosBossEffectObj;
    GameObject chaosBossAddObj;
    GameObject chaosBossAddFrameObj;

    public UnitCommonModel common {
        get;
        set;
    }

    long id;
    string unitid;
    string myName;
    int level;
    string summonname;
    int maxhp;
    int currenthp;
    float time;
    int userlevel;
    string userleaderid;
    string costumeId;

    /// <summary>
    /// Must be called after Awake, since every widget used here is found there.
    /// </summary>
    public void init(JToken result, PersonalRaidManager parent) {
        JToken data = result;
        common = new UnitCommonModel();
        common.setUnitInfo(data, false, 0);
        this.parent = parent;

        id = result.Value<long>("id");
        
        unitid = result.Value<string>("unitid");
        myName = Lang.getString(result.Value<string>("name"));
        level = result.Value<int>("level");
        summonname = result.Value<string>("summonname");
        maxhp = result.Value<int>("maxhp");
        currenthp = result.Value<int>("currenthp");
        time = result.Value<float>("time");
        userlevel = result.Value<int>("summonlevel");
        userleaderid = result.Value<string>("summonleaderid");
        costumeId = result.Value<string>("summoncostume");
        
        UnitBaseStatModel userleaderModel = ServerData.unitidGrade2UnitBaseStatModelHash[userleaderid] as UnitBaseStatModel;

        // The outline color comes from the last character of the leader id read as an integer: an
        // id ending in 3 gives color index 3. A non-digit ending makes int.Parse throw.
        int templeader = int.Parse(userleaderid.Substring(userleaderid.Length - 1));
        untiOulineSprite.color = ServerData.getUnitOutLineColor(templeader);

        string prefabName = null;
        // A costume id, when present, overrides the leader model's prefab as the sprite name. The
        // atlas is still chosen from the leader id.
        if(!string.IsNullOrEmpty(costumeId))
            prefabName = costumeId;
        else 
            prefabName = userleaderModel.prefabs;

        unitSprite.atlas = ServerData.changeStringToAtlas(userleaderid);
        unitSprite.spriteName = prefabName;

        UnitBaseStatModel bossModel = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
        if(unitid.StartsWith("C3")) {
            bossNameLabel.text = myName;
        }else if(level > 0) {
            bossNameLabel.text = "Lv." + level + " " + myName;
        } else {
            bossNameLabel.text = myName;
		}
        // The float cast keeps the division from being integer division: 300 of 1200 HP gives
        // 0.25.
        hpBar.value = currenthp / (float)maxhp;
        hpLabel.text = currenthp + " / " + maxhp;
        userNameLabel.text = "Lv." + userlevel + " " + summonname;

        // A defeated boss (HP below 1) or one with under one second left gets the gray button and
        // its text. Otherwise the button is orange.
        if(currenthp < 1 || time < 1f) {
            joinButtonLabel.text = Lang.getString("CL00573");
            joinButtonSprite.spriteName = "GrayButton_135x60";
        } else {
            joinButtonLabel.text = Lang.getString("CL00572");
            joinButtonSprite.spriteName = "OrangeButton_135x60";
        }

        if(!string.IsNullOrEmpty(bossModel.apo_buf1)) {
            specialAddSpriteObj.gameObject.SetActive(true);
        } else {
            specialAddSpriteObj.gameObject.SetActive(false);
        }

        var loadPrefab = ResourceFactory.Load("prefabs/battle/UNIT/" + bossModel.prefabs) as GameObject;
        
        // The animated prefab is added only while anim is null, so repeated init calls do not
        // stack copies. The UnitManager is removed, and a click handler plus a 220 by 300 collider
        // are added so the model acts as a button.
        if(anim == null && loadPrefab != null) {
            GameObject tempObj = NGUITools.AddChild(animPanel.gameObject, loadPrefab);
            Destroy(tempObj.GetComponent<UnitManager>());
            tempObj.AddComponent<UnitClickedEvent>();
            tempObj.AddComponent<BoxCollider>();
            tempObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 2;
            BoxCollider tempCollider = tempObj.GetComponent<BoxCollider>();
            tempCollider.center = new Vector3(0, 70, 0);
            tempCollider.size = new Vector3(220, 300, 0);
            tempObj.name = tempObj.name + "Button";
            Transform tempTransform = tempObj.transform.FindChild("animMon");
            anim = tempTransform.FindChild("anim").GetComponent<SkeletonAnimation>();
            tempObj.GetComponent<UnitClickedEvent>().init();

            // The skeleton starts fully transparent and iTween calls animFadeIn by name, taking
            // alpha from 0 to 1 over 0.15 s.
            anim.skeleton.a = 0;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1.0f, "time", 0.15f,
                                                            "onupdatetarget", this.gameObject,
                                                            "onupdate", "animFadeIn"));

            if(currenthp < 1) {
                anim.state.SetAnimation(0,"down", false);
            }

            if(chaosBossEffectObj != null) {
                Destroy(chaosBossEffectObj);
            }

            if(chaosBossAddFrameObj != null) {
                Destroy(chaosBossAddFrameObj);
            }

            // Checks whether the second character of the unit id is '3'. If so, an aura effect and
            // a frame panel are attached; any older ones are destroyed first.
            if(unitid != null && unitid.Substring(1).StartsWith("3")) {
                chaosBossEffectObj = NGUITools.AddChild(tempTransform.gameObject, ResourceFactory.Load("prefabs/PersonalRaid/chaosBossAuraEffect") as GameObject);
                ParticleSystemRenderer[] chaosBossEffectRendererlist = chaosBossEffectObj.GetComponentsInChildren<ParticleSystemRenderer>();
                for(int i = 0; i < chaosBossEffectRendererlist.Length; i++) {
                    chaosBossEffectRendererlist[i].sortingOrder = 2;
                }
                // Particle size scales with the boss's drawn height over 300. With unitHeight 450
                // and scale 1 the factor is 1.5, particles with "2" in their name get 1.7, and
                // every particle is raised by (1.5 − 1) × 100 = 50.
                float height = bossModel.unitHeight * anim.transform.localScale.x;
                float scaleFactor = height / 300f;
                ParticleSystem[] particleSystemList = chaosBossEffectObj.GetComponentsInChildren<ParticleSystem>();
                foreach(ParticleSystem particle in particleSystemList) {
                    float particleScaleFactor = scaleFactor;
                    if(particle.gameObject.name.Contains("2")) {
                        particleScaleFactor += 0.2f;
                    }
                    particle.startSize = particleScaleFactor;
                    float particleHeight = (scaleFactor - 1) * 100;
                    particle.transform.localPosition = new Vector3(0, particleHeight, 0);
                }
                chaosBossAddFrameObj = NGUITools.AddChild(chaosBossAddObj, ResourceFactory.Load("prefabs/PersonalRaid/chaosBossPanel") as GameObject);
            }
        }

        if(ServerData.personalRaidBoss == id) {
            join();
        }
    }

    /// <summary>
    /// Called by iTween through the "onupdate" method name. Renaming this method breaks the fade.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void animFadeIn(float temp) {
        anim.skeleton.a = temp;
    }

    [Beebyte.Obfuscator.SkipRename]
    private void animFadeOut(float temp) {
        anim.skeleton.a = temp;
    }

    /// <summary>
    /// Fades the skeleton from 1 to 0 over 0.15 s through animFadeOut.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void unitFadeOut() {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0f, "time", 0.15f,
                                                            "onupdatetarget", this.gameObject,
                                                            "onupdate", "animFadeOut"));
    }

    /// <summary>
    /// During the raid tutorial this advances the tutorial step, keyed by this object's name,
    /// before asking the parent for the raid's details.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void join() {
        if( TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID ) {
            ServerData.nextTutorial( gameObject.name );
        }

        parent.raid_info( id );
    }

    private void Awake () {

        Transform unitPanel = transform.FindChild("User");
        Transform buttonPanel = transform.FindChild("joinButton");
        animPanel = transform.FindChild("Anim").gameObject;
        joinButtonLabel = buttonPanel.FindChild("Label").GetComponent<UILabel>();
        joinButtonSprite = buttonPanel.FindChild("sprite").GetComponent<UISprite>();

        unitBgSprite = unitPanel.FindChild("unitBG").GetComponent<UISprite>();
        untiOulineSprite = unitPanel.FindChild("untiOuline").GetComponent<UISprite>();
        unitSprite = unitPanel.FindChild("Sprite").GetComponent<UISprite>();

        hpBar = transform.FindChild("HpBar").GetComponent<UISlider>();
        hpLabel = transform.FindChild("HpLabel").GetComponent<UILabel>();
        userNameLabel = transform.FindChild("userNameLabel").GetComponent<UILabel>();
        bossNameLabel = transform.FindChild("bossNameLabel").GetComponent<UILabel>();
        timeLabel = transform.FindChild("timeLabel").GetComponent<UILabel>();
        starSprite = transform.FindChild("starSprite").GetComponent<UISprite>();
        specialAddSpriteObj = transform.FindChild("User/DisciplesBG").gameObject;
        starSprite.gameObject.SetActive(false);

        chaosBossAddObj = transform.FindChild("AddPanel").gameObject;
    }

    /// <summary>
    /// The time only counts down while the boss has HP. Once time reaches zero or below it shows a
    /// red expired message, and a dead boss shows a different red message. The [FF0000] prefix is
    /// an NGUI color tag.
    /// </summary>
    private void Update() {
        if(currenthp > 0) {
            if(time > 0) {
                time -= Time.deltaTime;
                timeLabel.text = ServerData.TimeText(time);
            } else {
                timeLabel.text = "[FF0000]" + Lang.getString("CL00567");
            }
        } else {
            timeLabel.text = "[FF0000]" + Lang.getString("CL00568");
        }
    }
}
