/*
 * Shows the screen before a relay PvP battle starts. init fills both players' names, scores, rank
 * icons, win markers and unit cards from a server JToken, and adds up each side's battlePoint into
 * a team power label. The buttons drive everything after that. Start plays the animation, waits
 * for the manager's bundle preload, then calls makeUnits and startBattle. Rematch and return hand
 * control back to the manager or to the town scene, and the team and side toggles rebuild the card
 * panels. Every server reply arrives in ServerConnect and is dispatched on its "command" field,
 * and failures caught in init or startDelay end in delayTown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;




/// <summary>
/// Keep the names of SkipRename methods unchanged, because ServerConnect and
/// returnYESConfirmCallback are passed to other code by name as string callbacks.
/// </summary>
public class RelayPvPStartDialog : MonoBehaviour {

	/// <summary>
	/// Wherever both managers are checked, a non-null battleManager wins and relaybattleManager is
	/// the fallback; init only ever sets relaybattleManager.
	/// </summary>
	public PvpBattleManager battleManager{ get; set;}
	public RelayPvpBattleManager relaybattleManager{ get; set;}
	
	/// <summary>
	/// startClicked sets this to true and this class never clears it. Once set, it blocks a second
	/// start and makes reMatchClicked and returnClicked do nothing.
	/// </summary>
	bool isStart = false;
	/// <summary>
	/// Raw unit arrays from the server. They are expected to hold at most five main entries and
	/// eight reserve entries, which are the sizes of the slot arrays below.
	/// </summary>
	JArray myTeamJsonData, myTeamReserveJsonData;
	JArray enemyJsonData, enemyReserveJsonData;
	
	/// <summary>
	/// Local positions of the five main-team cards inside myUnitPanel; entry i of the list goes to
	/// slot i. The enemy array keeps the y values and negates x, so my (50,130) becomes enemy
	/// (-50,130) and the two formations mirror each other.
	/// </summary>
	Vector2[] myUnitPos = {new Vector2(50f,130f),new Vector2(50f,25f),new Vector2(50f,-80f),new Vector2(-50f,80f),new Vector2(-50f,-25f)};
	Vector2[] enemyUnitPos = {new Vector2(-50f,130f),new Vector2(-50f,25f), new Vector2(-50f,-80f), new Vector2(50f,80f),new Vector2(50f,-25f)};
	/// <summary>
	/// Eight reserve slots in three columns at x = 100, 0 and -100, holding three, three and two
	/// cards. The enemy reserve array mirrors the outer columns in the same way.
	/// </summary>
	Vector2[] myUnitReservePos = {new Vector2(100f,130f),new Vector2(100f,25f),new Vector2(100f,-80f),new Vector2(0f,130f),new Vector2(0f,25f),new Vector2(0f,-80f),new Vector2(-100f,80f),new Vector2(-100f,-25f)};
	Vector2[] enemyUnitReservePos = {new Vector2(-100f,130f),new Vector2(-100f,25f), new Vector2(-100f,-80f), new Vector2(0f,130f),new Vector2(0f,25f),new Vector2(0f,-80f), new Vector2(100f,80f),new Vector2(100f,-25f)};
	
	/// <summary>
	/// True while a panel shows the main team and false while it shows the reserve. myChange and
	/// enemyChange flip it, and it is reset to true whenever the main list is reloaded.
	/// </summary>
	bool isMyMainTeam, isEnemyMainTeam;
	UILabel myNameLabel, myScoreLabel, myAttackLabel;
	UILabel enemyNameLabel, enemyScoreLabel, enemyAttackLabel;
	UILabel cashLabel;
	UISprite myTierSprite, enemyTierSprite;
	/// <summary>
	/// Win markers, hidden in Awake and shown by init according to win_count.
	/// </summary>
	GameObject win1, win2, win3;
	Transform myUnitPanel, enemyUnitPanel;
	/// <summary>
	/// Debounce flag for teamChange; delayButton clears it two seconds after it is set.
	/// </summary>
	bool clickEvent;

    GameObject specialHeroBufObj; // 특수용병버프리스트 관련
    BetterList<UnitCommonModel> spList; // 특수용병버프리스트 정보 리스트

	// Use this for initialization
	void Awake () {
		// Caches every child transform and widget by hierarchy path. A renamed child makes
		// FindChild return null, and the chained calls then throw here, before init can run.
		Transform infoTran = this.transform.FindChild("MyInfo");
		Transform enemyTran = this.transform.FindChild("EnemyInfo");
		Transform infoLabel = infoTran.FindChild("Label");
		Transform enemyInfoLabel = enemyTran.FindChild("Label");
		Transform mainBG = this.transform.FindChild("MainBG");
		myUnitPanel = this.transform.FindChild("MyUnit");
		enemyUnitPanel = this.transform.FindChild("EnemyUnit");
		win1 = mainBG.FindChild("win1").gameObject; win2 = mainBG.FindChild("win2").gameObject; win3 = mainBG.FindChild("win3").gameObject;
		// All three markers start hidden, so a dialog that never reaches init shows no wins.
		win1.SetActive(false); win2.SetActive(false); win3.SetActive(false);
		
		myTierSprite = infoTran.FindChild("Sprite").FindChild("Sprite_RankIcon").GetComponent<UISprite>();
		enemyTierSprite = enemyTran.FindChild("Sprite").FindChild("Sprite_RankIcon").GetComponent<UISprite>();
		
		myNameLabel = infoLabel.FindChild("Name").GetComponent<UILabel>(); myScoreLabel = infoLabel.FindChild("BattlePoint_Value").GetComponent<UILabel>();
		myAttackLabel = infoLabel.FindChild("teamPowerLabel").GetComponent<UILabel>();
		enemyNameLabel = enemyInfoLabel.FindChild("Name").GetComponent<UILabel>(); enemyScoreLabel = enemyInfoLabel.FindChild("BattlePoint_Value").GetComponent<UILabel>();
		enemyAttackLabel = enemyInfoLabel.FindChild("teamPowerLabel").GetComponent<UILabel>();
		
		infoLabel.FindChild("BattlePoint_Title").GetComponent<UILabel>().text = Lang.getString("CL00838");
		enemyInfoLabel.FindChild("BattlePoint_Title").GetComponent<UILabel>().text = Lang.getString("CL00838");
		
		Transform startButtonTran = transform.FindChild("pvpStart");
		baseAnim = startButtonTran.FindChild("baseAnim").GetComponent<SkeletonAnimation>();
		// Freezes the start-button Spine animation until startDelay sets timeScale back to 1.
		baseAnim.timeScale = 0;
		
		// 특수용병버프리스트
		specialHeroBufObj = transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
    }

    // 특수용병버프리스트
    [SkipRename]
    void OnClickSHBuf()
    {
        // The popup is parented next to the button and shows whatever spList the last
        // refreshSpecialHeroBuf call built.
        GameObject popup = NGUITools.AddChild(this.specialHeroBufObj.transform.parent.gameObject, ResourceFactory.Load("prefabs/INTERFACE/disciplesPopup") as GameObject);
        popup.GetComponent<SpecialHeroBufDialog>().initSpecialBufInfo(this.spList, false);
    }

    // 특수용병버프리스트
    void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
    {
        // The list is rebuilt from scratch on each call, so entries from an earlier team never
        // survive.
        this.spList = new BetterList<UnitCommonModel>();

        for (int i = 0; i < list.size; i++)
        {
            // unitId followed by grade forms the lookup key into the base stat table, the same key
            // every unit loop here uses. A unit qualifies when its base model has a non-empty
            // apo_buf1.
            string key = list[i].unitId + list[i].grade;
            UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;

            if (!string.IsNullOrEmpty(model.apo_buf1))
            {
                this.spList.Add(list[i]);
            }
        }

        // For example, a five-unit team with one qualifying unit shows the button, and a team with
        // none hides it.
        if (this.spList.size > 0)
        {
            this.specialHeroBufObj.SetActive(true);
        }
        else
        {
            this.specialHeroBufObj.SetActive(false);
        }
    }


    /// <summary>
    /// Must run after Awake, because it writes into the widgets Awake caches.
    /// </summary>
    public void init(RelayPvpBattleManager relaybattleManager, JToken result)
    {
        // battle.pvpbattleInterface에 myInfo, enemyInfo에 대한 값을 셋팅, 여기는 UI에 뿌려주는 역할
        try
        {
            this.relaybattleManager = relaybattleManager;
            string myName = result.Value<string>("my_name");
            int myScore = result.Value<int>("my_score");
            string enemyName = result.Value<string>("enemy_name");
            int enemyScore = result.Value<int>("enemy_score");
            // The enemy leader and costume come from the result, while mine come from ServerData.
            relaybattleManager.pvpBattleInterface.setMyInfo(ServerData.heroid, myName, myScore, ServerData.heroCostumeid);
            relaybattleManager.pvpBattleInterface.setEnemyInfo(result.Value<string>("enemy_leaderid"), enemyName, enemyScore, result.Value<string>("enemy_costume"));
            myNameLabel.text = myName;
            myScoreLabel.text = myScore.ToString();
            enemyNameLabel.text = enemyName;
            enemyScoreLabel.text = enemyScore.ToString();

            int myTier = result.Value<int>("my_tier");
            int enemyTier = result.Value<int>("enemy_tier");
            int myMark = result.Value<int>("my_mark");
            int enemyMark = result.Value<int>("enemy_mark");
            // The rank icon is chosen by the mark value; for example, my_mark 4 gives sprite
            // "RANK4".
            myTierSprite.spriteName = "RANK" + myMark;
            enemyTierSprite.spriteName = "RANK" + enemyMark;

            int win_count = result.Value<int>("win_count");
            // Markers fill left to right. win_count 2 shows win1 and win2 and hides win3; 0 or
            // less hides all three, and 3 or more shows all three.
            win1.SetActive(win_count > 0); win2.SetActive(win_count > 1); win3.SetActive(win_count > 2);


            myTeamJsonData = result.Value<JArray>("my_list");
            myTeamReserveJsonData = result.Value<JArray>("my_wait_unit");
            enemyJsonData = result.Value<JArray>("enemy_list");
            enemyReserveJsonData = result.Value<JArray>("enemy_wait_unit");

            // Both panels start on the main team, which matches the cards built below.
            isMyMainTeam = true;
            isEnemyMainTeam = true;

            int myAttack = 0;
            int enemyAttack = 0;

            UnitCommonModel commonModel;
            JToken token;
            UnitBaseStatModel baseModel;
            AttackModelManager attackManager;

            myTeamList = new BetterList<UnitCommonModel>();

            // The card prefab is loaded once and instanced for each unit.
            GameObject smallItem = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
            for (int i = 0; i < myTeamJsonData.Count; i++)
            {
                token = myTeamJsonData[i];
                commonModel = new UnitCommonModel();
                // Each unit is parsed from its JSON, its base stats are found by unitId+grade, and
                // calculateUnitStat runs on it before its battlePoint is added to the team power.
                commonModel.setUnitInfo(token, false, 0);
                string key = commonModel.unitId + commonModel.grade;
                baseModel = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
                attackManager = new AttackModelManager(key, null);
                commonModel.calculateUnitStat(baseModel, attackManager);


                // 이미지 생성
                GameObject obj = NGUITools.AddChild(myUnitPanel.gameObject, smallItem);
                // Card i goes into slot i at 0.8 scale.
                obj.transform.localPosition = new Vector3(myUnitPos[i].x, myUnitPos[i].y, 0);
                obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);

                obj.GetComponent<UnitSmallItem>().init(token, true, false, true);
                myAttack += commonModel.battlePoint;
                // Only main-team models go into myTeamList, which later drives the special buff
                // button.
                myTeamList.Add(commonModel);
            }

            int count = 0;
            // A missing enemy_list leaves count at 0, so no enemy cards are built and enemy power
            // shows 0.
            if (enemyJsonData != null)
            {
                count = enemyJsonData.Count;
            }
            for (int i = 0; i < count; i++)
            {
                token = enemyJsonData[i];

                commonModel = new UnitCommonModel();
                commonModel.setUnitInfo(token, false, 0);
                string key = commonModel.unitId + commonModel.grade;
                baseModel = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
                attackManager = new AttackModelManager(key, null);
                commonModel.calculateUnitStat(baseModel, attackManager, true);

                // 이미지 생성
                GameObject obj = NGUITools.AddChild(enemyUnitPanel.gameObject, smallItem);
                obj.transform.localPosition = new Vector3(enemyUnitPos[i].x, myUnitPos[i].y, 0);
                obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                obj.GetComponent<UnitSmallItem>().init(token, true, true, true);
                enemyAttack += commonModel.battlePoint;
            }

            // Each label shows the sum of its side's battlePoint values.
            myAttackLabel.text = ServerData.getNumberFormatComma(myAttack);
            enemyAttackLabel.text = ServerData.getNumberFormatComma(enemyAttack);

            // refresh is kept in a field because reMatchClicked checks it. The label shows it
            // against the maximum; for example, 2 remaining out of 3 reads "(2/3)" after the
            // localized text.
            refresh = result.Value<int>("my_refresh");
            int maxRefresh = result.Value<int>("maxrefresh");

            transform.FindChild("ButtonPanel").FindChild("StartButton").FindChild("Label").GetComponent<UILabel>().text = Lang.getString("CL02059");
            transform.FindChild("ButtonPanel").FindChild("RematchButton").FindChild("Label").GetComponent<UILabel>().text = Lang.getString("CL00837") + "(" + refresh + "/" + maxRefresh + ")";


            // An empty main team opens the team editor straight away so the player can form one.
            if (myTeamJsonData.Count < 1)
            {
                teamChange();
            }

            // During the PvP tutorial, both showing this dialog and pressing start advance the
            // tutorial using this object's name.
            if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
            {
                ServerData.nextTutorial(gameObject.name);
            }
        }
        catch (Exception e)
        {
            // Any exception while filling the dialog logs its stack trace, then shows a toast and
            // goes back to town.
            CCLog.Log(e.StackTrace);
            StartCoroutine(delayTown());
        }

        // This call sits outside the try, so it is reached even when init failed part-way.
        refreshSpecialHeroBuf(myTeamList);  // 특수용병버프리스트
    }

    /// <summary>
    /// Sends the useticket command to the PVP endpoint. The reply's useticket case in ServerConnect
    /// restarts the match without the start animation.
    /// </summary>
    [SkipRename]
    void requestStart()
    {
        Hashtable send = new Hashtable();
        send.Add("lang", ServerData.lang);
        send.Add("svr", ServerData.svr);
        send.Add("platform", ServerData.platform);
        send.Add("uid", ServerData.uid);
        send.Add("command", "useticket");
        string json = JsonWriter.Serialize(send);

        HttpRequest request = new HttpRequest(HttpUrlFactory.PVP, this.gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }

    [SkipRename]
	void ServerConnect(string text)
	{
		// Clears the loading indicator for every reply, including the one requestCheckConnect
		// shows.
		ServerData.ServerLoadingDelete();
		string command;
		JToken result = JsonConvert.DeserializeObject<JToken>(text);   

		command = result.Value<string>("command");
		switch(command)
		{
		case "useticket":
			StartCoroutine(restartMatch());
			break;
		case "myUnitLoad":
			// A fresh team replaces the main and reserve lists and the panel returns to the main
			// view. The manager receives the whole result through setMyTeam, and enemy data and
			// isEnemyMainTeam are left untouched.
			myTeamList = new BetterList<UnitCommonModel>();
			myTeamJsonData = result.Value<JArray>("my_list");
			myTeamReserveJsonData = result.Value<JArray>("my_wait_unit");    
			ServerData.deleteItem(myUnitPanel.gameObject);
			isMyMainTeam = true;
			int myAttack = 0;
			GameObject smallItem = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
			for(int i = 0; i < myTeamJsonData.Count; i++)
			{
				JToken token = myTeamJsonData[i];
				UnitCommonModel commonModel = new UnitCommonModel();
				commonModel.setUnitInfo(token, false, 0);
				string key = commonModel.unitId + commonModel.grade;
				UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				AttackModelManager manager = new AttackModelManager(key, null);
				commonModel.calculateUnitStat(model, manager);
				GameObject obj = NGUITools.AddChild(myUnitPanel.gameObject, smallItem);
				obj.transform.localPosition = new Vector3(myUnitPos[i].x, myUnitPos[i].y, 0);
				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				obj.GetComponent<UnitSmallItem>().init(token,true, false, true);
				myAttack += commonModel.battlePoint;
				myTeamList.Add(commonModel); // 특수병과버프	
			}
			myAttackLabel.text = ServerData.getNumberFormatComma(myAttack);
			relaybattleManager.setMyTeam(result);
			refreshSpecialHeroBuf(myTeamList); // 특수용병버프리스트
			break;    
		case "notice" :
			// A toast appears only when the reply carries a msg.
			if (result.Value<string>("msg") != null)
			{
				ServerData.showToast(result.Value<string>("msg"), false);
			}
			break;    
		// Reply to requestCheckConnect; nothing is done beyond the loading cleanup above.
		case "checkconnect" :
			break;        
		}
	}

    [SkipRename]
	void startClicked()
	{
		// The latch means a double tap starts the sequence only once.
		if(isStart == false)
		{
            if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
            {
                ServerData.nextTutorial(gameObject.name);
            }
            
			isStart = true;
			StartCoroutine(startDelay());
		}
	}

	IEnumerator startDelay()
	{
		// The connection check runs alongside this coroutine, which does not wait for its reply.
		requestCheckConnect();
		bool error = false;
		float addTime;
        yield return new WaitForSeconds(0.1f);
        // C# forbids yield return inside a try that has a catch. Each risky step is therefore
        // wrapped on its own, and the error flag carries a failure past the waits that follow.
        try
		{
			baseAnim.gameObject.SetActive(true);
			baseAnim.timeScale = 1.0f;
			
			// Plays the stand animation once, without looping, on track 0.
			baseAnim.state.SetAnimation(0, "stand", false);	
		}
		catch(Exception e)
		{
			error = true;
			CCLog.Log(e.StackTrace);
			StartCoroutine(delayTown());
		}
		if(error == false)
		{
			// After a fixed 2.5 seconds, the loop polls once per frame until the manager reports
			// its bundles preloaded. The battle therefore starts no sooner than 3.6 seconds after
			// the click (0.1 + 2.5 + 0.5 + 0.5).
			yield return new WaitForSeconds(2.5f);
			if(battleManager != null)
			{
				while(!battleManager.isPreloadBundleComplete() )
				{
					yield return null;
				}
			}
			else
			{
				while(!relaybattleManager.isPreloadBundleComplete())
				{
					yield return null;
				}
			}
			
			// Fades the screen in before units are made; the matching fade-out follows
			// startBattle.
			ServerData.dialogFadeIn(true);
			addTime = 0.5f;
			
			yield return new WaitForSeconds(addTime);
			
			try
			{
				if(battleManager != null)
				{
					battleManager.makeUnits();
				}
				else
				{
					relaybattleManager.makeUnits();
				}
			}
			catch(Exception e)
			{
				error = true;
				CCLog.Log(e.StackTrace);
				StartCoroutine(delayTown());
			}
			if(error == false)
			{
				addTime = 0.5f;
				
				yield return new WaitForSeconds(addTime);
				
				try
				{
					if(battleManager != null)
					{
						battleManager.startBattle();
					}
					else
					{
						relaybattleManager.startBattle();
					}
					// Unity destroys the object at the end of the frame, so the fade-out call
					// after it still runs.
					Destroy(gameObject);
					ServerData.dialogFadeIn(false);
				}
				catch(Exception e)
				{
					// If startBattle throws, the dialog is not destroyed and delayTown runs on it
					// instead.
					error = true;
					CCLog.Log(e.StackTrace);
					StartCoroutine(delayTown());
				}
			}
		}
	}

	/// <summary>
	/// Shows a fixed error toast, waits 1.5 seconds and leaves through the same path as a confirmed
	/// return. As a coroutine on this object, it stops if the dialog is destroyed first.
	/// </summary>
	IEnumerator delayTown()
	{
		ServerData.showToast("error initializing pvp", false);
		yield return new WaitForSeconds(1.5f);
		returnYESConfirmCallback();
	}

	/// <summary>
	/// Rematches left, read from my_refresh; this class only reads it and never decrements it.
	/// </summary>
	int refresh;

	/// <summary>
	/// Restart after the useticket reply: it makes units and starts the battle half a second later,
	/// with no animation, preload wait or fade.
	/// </summary>
	IEnumerator restartMatch()
	{
		if(battleManager != null)
		{
			battleManager.makeUnits();
		}
		else
		{
			relaybattleManager.makeUnits();
		}
		yield return new WaitForSeconds(0.5f);
		if(battleManager != null)
		{
			battleManager.startBattle();
		}
		else
		{
			relaybattleManager.startBattle();
		}
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Spine animation on the start button, frozen in Awake and played by startDelay.
	/// </summary>
	SkeletonAnimation baseAnim;

    [SkipRename]
	void reMatchClicked()
	{
		// Ignored once the start sequence has begun.
		if(!isStart)
		{
			// With no rematches left, a toast is shown and the dialog stays. Otherwise the manager
			// rematches and this dialog is removed.
			if(refresh > 0)
			{
				if(battleManager != null)
				{
					battleManager.reMatch();
				}
				else
				{
				
					relaybattleManager.reMatch();
				}
				Destroy(gameObject);
			}
			else
			{
				ServerData.showToast(Lang.getString("CL00846"), false);
			}
		}
	}

    [SkipRename]
	void returnClicked()
	{
		if(!isStart)
		{
			// The callback is passed by name, so returnYESConfirmCallback must keep its name.
			ServerData.ConfirmDialog(this.gameObject, "returnYESConfirmCallback", Lang.getString("CL00850"));
		}
	}

    [SkipRename]
	void returnYESConfirmCallback()
	{
		// The load flag tells which mode to reopen: PVPLOAD when a battleManager is set,
		// RELAYPVPLOAD otherwise. PVPCHECK is cleared in both cases before the town scene loads.
		if(battleManager != null)
		{	
			ServerData.PVPLOAD = true;
		}
		else
		{
		
			ServerData.RELAYPVPLOAD = true;
		}
		ServerData.PVPCHECK = false;
		ServerData.SceneLoading(3, "town", true);
	}
	
	
	
    [SkipRename]
	void myChange()
	{
		// Each call flips the view. The first call lays out my_wait_unit in the eight reserve
		// slots, and the next goes back to my_list in the five main slots. Team power is
		// recomputed for whichever set is shown.
		ServerData.deleteItem(myUnitPanel.gameObject);
		GameObject smallItem = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
		int myAttack = 0;
		if(isMyMainTeam)
		{
			isMyMainTeam = false;
			
			// myTeamList is not touched here, so the special buff list keeps reflecting the main
			// team while the reserve is shown.
			for(int i = 0; i < myTeamReserveJsonData.Count; i++)
			{
				JToken token = myTeamReserveJsonData[i];
				UnitCommonModel commonModel = new UnitCommonModel();
				commonModel.setUnitInfo(token, false, 0);
				string key = commonModel.unitId + commonModel.grade;
				UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				AttackModelManager manager = new AttackModelManager(key, null);
				commonModel.calculateUnitStat(model, manager);
				
				GameObject obj = NGUITools.AddChild(myUnitPanel.gameObject, smallItem);
				obj.transform.localPosition = new Vector3(myUnitReservePos[i].x, myUnitReservePos[i].y, 0);
				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				obj.GetComponent<UnitSmallItem>().init(token, true, false, true);
				myAttack += commonModel.battlePoint;
			}
		}
		else
		{
			isMyMainTeam = true;
			
			for(int i = 0; i < myTeamJsonData.Count; i++)
			{
				JToken token = myTeamJsonData[i];
				UnitCommonModel commonModel = new UnitCommonModel();
				commonModel.setUnitInfo(token, false, 0);
				string key = commonModel.unitId + commonModel.grade;
				UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				AttackModelManager manager = new AttackModelManager(key, null);
				commonModel.calculateUnitStat(model, manager);
			
				GameObject obj = NGUITools.AddChild(myUnitPanel.gameObject, smallItem);
				obj.transform.localPosition = new Vector3(myUnitPos[i].x, myUnitPos[i].y, 0);
				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				obj.GetComponent<UnitSmallItem>().init(token, true, false, true);
				myAttack += commonModel.battlePoint;
			}
		}
		myAttackLabel.text = ServerData.getNumberFormatComma(myAttack);
	}

    [SkipRename]
	void enemyChange()
	{
		// Works the same way as myChange, but for the enemy panel, toggling between
		// enemy_wait_unit and enemy_list.
		ServerData.deleteItem(enemyUnitPanel.gameObject);
		GameObject smallItem = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
		int enemeyAttack = 0;
		if(isEnemyMainTeam)
		{
			isEnemyMainTeam = false;
			
			for(int i = 0; i < enemyReserveJsonData.Count; i++)
			{
				JToken token = enemyReserveJsonData[i];
				UnitCommonModel commonModel = new UnitCommonModel();
				commonModel.setUnitInfo(token, false, 0);
				string key = commonModel.unitId + commonModel.grade;
				UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				AttackModelManager manager = new AttackModelManager(key, null);
				commonModel.calculateUnitStat(model, manager);
				GameObject obj = NGUITools.AddChild(enemyUnitPanel.gameObject, smallItem);
				obj.transform.localPosition = new Vector3(enemyUnitReservePos[i].x, enemyUnitReservePos[i].y, 0);
				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				obj.GetComponent<UnitSmallItem>().init(token, true, true, true);
				enemeyAttack += commonModel.battlePoint;
			}
		}
		else
		{
			isEnemyMainTeam = true;
			
			for(int i = 0; i < enemyJsonData.Count; i++)
			{
				JToken token = enemyJsonData[i];
				UnitCommonModel commonModel = new UnitCommonModel();
				commonModel.setUnitInfo(token, false, 0);
				string key = commonModel.unitId + commonModel.grade;
				UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				AttackModelManager manager = new AttackModelManager(key, null);
				commonModel.calculateUnitStat(model, manager);
			
				
				GameObject obj = NGUITools.AddChild(enemyUnitPanel.gameObject, smallItem);
				obj.transform.localPosition = new Vector3(enemyUnitPos[i].x, myUnitPos[i].y, 0);
				obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				obj.GetComponent<UnitSmallItem>().init(token, true, true, true);
				enemeyAttack += commonModel.battlePoint;
			}
		}
		enemyAttackLabel.text = ServerData.getNumberFormatComma(enemeyAttack);
	}

    [SkipRename]
	void teamChange()
	{
		// Calls are ignored until delayButton clears the flag two seconds later, so rapid taps
		// open only one team editor.
		if(clickEvent) return;
		else
		{
			clickEvent = true;
			GameObject dialog = NGUITools.AddChild(GameObject.Find("TeamDialogPanel"), ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject);
			// Places the editor at y -800 and z -50 under the object named TeamDialogPanel, which
			// is looked up by name at call time.
			dialog.transform.localPosition = new Vector3(0, -800, -50);
			dialog.GetComponent<TeamDialog>().init(this.gameObject, "RELAYPVP", 0, true);
			StartCoroutine(delayButton());
		}
	}
    
    IEnumerator delayButton()
    {
        yield return new WaitForSeconds(2.0f);
        clickEvent = false;
    }

    /// <summary>
    /// Asks the relay matchup endpoint for my current team; the myUnitLoad reply rebuilds the main
    /// panel in ServerConnect.
    /// </summary>
    [SkipRename]
	void requestjoinLoad()
	{
		Hashtable send = new Hashtable();
		send.Add("lang", ServerData.lang);
		send.Add("svr", ServerData.svr);
		send.Add("platform", ServerData.platform);
		send.Add("uid", ServerData.uid);
		send.Add("command", "myUnitLoad");
		string json = JsonWriter.Serialize(send);
		
		HttpRequest request = new HttpRequest(HttpUrlFactory.RELAY_PVP_MATCHUP, this.gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	#region CheckConnect
	/// <summary>
	/// Shows the loading indicator that ServerConnect hides when the reply arrives. Besides the
	/// usual fields, it sends account and connectValue.
	/// </summary>
	void requestCheckConnect()
	{
		ServerData.ServerLoading();
		Hashtable send = new Hashtable();
		send.Add("lang", ServerData.lang);
		send.Add("svr", ServerData.svr);
		send.Add("platform", ServerData.platform);
		send.Add("uid", ServerData.uid);
		send.Add("account", ServerData.account);
		send.Add("connectvalue", ServerData.connectValue);
		send.Add("command", "checkconnect");
		string json = JsonWriter.Serialize(send);
		HttpRequest request = new HttpRequest(HttpUrlFactory.PVP, this.gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	#endregion

    /// <summary>
    /// Triggers requestjoinLoad, whose reply refreshes my team panel and the special buff list.
    /// </summary>
    [SkipRename]
	void activeParentCallback()
	{
		requestjoinLoad();
	}
	
    /// <summary>
    /// Main-team models from init or from the last myUnitLoad reply; this is the input to
    /// refreshSpecialHeroBuf.
    /// </summary>
    BetterList<UnitCommonModel> myTeamList; // 특수병과버프

    static Dictionary<string, int> ank;
}
