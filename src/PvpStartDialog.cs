/*
 * Shows the screen before a PvP battle. init fills both players' names, scores, rank icons, win
 * marks and unit rosters from a server result, and totals each side's battle points. Server
 * replies to every request sent here arrive in ServerConnect, which branches on the reply's
 * command field. Starting runs startDelay, a timed coroutine that plays the intro animation, waits
 * for the bundle preload, builds units and starts the battle, then destroys the dialog; any
 * exception there sends the player back to town through delayTown. Each battle call goes to
 * battleManager when it is set and to relaybattleManager otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class PvpStartDialog : MonoBehaviour
{
	private UILabel myNameLabel;

	private UILabel myScoreLabel;

	private UILabel myAttackLabel;

	private UILabel enemyNameLabel;

	private UILabel enemyScoreLabel;

	private UILabel enemyAttackLabel;

	private UILabel cashLabel;

	private UISprite myTierSprite;

	private UISprite enemyTierSprite;

	private GameObject win1;

	private GameObject win2;

	private GameObject win3;

	private Transform myUnitPanel;

	private Transform enemyUnitPanel;

	/// <summary>
	/// Remaining rematches, taken from the server's my_refresh; reMatchClicked only proceeds while
	/// this is above zero.
	/// </summary>
	private int refresh;

	private SkeletonAnimation baseAnim;

	/// <summary>
	/// Set once startClicked begins the start sequence and never cleared, so start, rematch and
	/// return stay ignored for the rest of this dialog's life.
	/// </summary>
	private bool isStart;

	private JArray myTeamJsonData;

	private JArray enemyJsonData;

	/// <summary>
	/// Local positions of the player's unit icons, indexed by roster order, so a roster must hold
	/// at most five units.
	/// </summary>
	private Vector2[] myUnitPos = new Vector2[5]
	{
		new Vector2(-286f, 128f),
		new Vector2(-286f, 29f),
		new Vector2(-286f, -70f),
		new Vector2(-420f, 83f),
		new Vector2(-420f, -22f)
	};

	/// <summary>
	/// Only the x values are read here; the enemy loop takes its y values from myUnitPos, which
	/// holds the same y values.
	/// </summary>
	private Vector2[] enemyUnitPos = new Vector2[5]
	{
		new Vector2(304f, 128f),
		new Vector2(304f, 29f),
		new Vector2(304f, -70f),
		new Vector2(438f, 83f),
		new Vector2(438f, -22f)
	};

	private GameObject specialHeroBufObj;

	/// <summary>
	/// Units whose base stats have a non-empty apo_buf1; rebuilt by refreshSpecialHeroBuf and
	/// handed to the popup in OnClickSHBuf.
	/// </summary>
	private BetterList<UnitCommonModel> spList;

	private BetterList<UnitCommonModel> myTeamList;

	/// <summary>
	/// Blocks repeat team-dialog opens until delayButton clears it two seconds later.
	/// </summary>
	private bool clickEvent;

	private static Dictionary<string, int> amu;

	public PvpBattleManager battleManager
	{
		get;
		set;
	}

	public RelayPvpBattleManager relaybattleManager
	{
		get;
		set;
	}

	/// <summary>
	/// Caches children by fixed paths, so the prefab must contain MyInfo, EnemyInfo, MainBG,
	/// MyUnit, EnemyUnit, pvpStart and ButtonPanel/DisciplesButton. The win marks stay hidden until
	/// init sets them, and the intro animation is frozen with a zero time scale until startDelay
	/// restores it.
	/// </summary>
	private void Awake()
	{
		Transform transform = base.transform.FindChild("MyInfo");
		Transform transform2 = base.transform.FindChild("EnemyInfo");
		Transform transform3 = transform.FindChild("Label");
		Transform transform4 = transform2.FindChild("Label");
		Transform transform5 = base.transform.FindChild("MainBG");
		myUnitPanel = base.transform.FindChild("MyUnit");
		enemyUnitPanel = base.transform.FindChild("EnemyUnit");
		win1 = transform5.FindChild("win1").gameObject;
		win2 = transform5.FindChild("win2").gameObject;
		win3 = transform5.FindChild("win3").gameObject;
		win1.SetActive(false);
		win2.SetActive(false);
		win3.SetActive(false);
		myTierSprite = transform.FindChild("Sprite").FindChild("Sprite_RankIcon").GetComponent<UISprite>();
		enemyTierSprite = transform2.FindChild("Sprite").FindChild("Sprite_RankIcon").GetComponent<UISprite>();
		myNameLabel = transform3.FindChild("Name").GetComponent<UILabel>();
		myScoreLabel = transform3.FindChild("BattlePoint_Value").GetComponent<UILabel>();
		myAttackLabel = transform3.FindChild("teamPowerLabel").GetComponent<UILabel>();
		enemyNameLabel = transform4.FindChild("Name").GetComponent<UILabel>();
		enemyScoreLabel = transform4.FindChild("BattlePoint_Value").GetComponent<UILabel>();
		enemyAttackLabel = transform4.FindChild("teamPowerLabel").GetComponent<UILabel>();
		transform3.FindChild("BattlePoint_Title").GetComponent<UILabel>().text = Lang.getString("CL00838");
		transform4.FindChild("BattlePoint_Title").GetComponent<UILabel>().text = Lang.getString("CL00838");
		Transform transform6 = base.transform.FindChild("pvpStart");
		baseAnim = transform6.FindChild("baseAnim").GetComponent<SkeletonAnimation>();
		baseAnim.timeScale = 0f;
		specialHeroBufObj = base.transform.FindChild("ButtonPanel/DisciplesButton").gameObject;
	}

	/// <summary>
	/// Opens the special hero buff popup beside the button and passes it spList, so it shows
	/// whatever the last refreshSpecialHeroBuf collected.
	/// </summary>
	[SkipRename]
	private void OnClickSHBuf()
	{
		GameObject obj = NGUITools.AddChild(specialHeroBufObj.transform.parent.gameObject, ResourceFactory.Load("prefabs/INTERFACE/disciplesPopup") as GameObject);
		obj.GetComponent<SpecialHeroBufDialog>().initSpecialBufInfo(spList, false);
	}

	/// <summary>
	/// Looks up each unit's stats by unit id followed by grade, keeps the units with a non-empty
	/// apo_buf1, and shows the button only if at least one unit qualifies; an empty roster hides
	/// it.
	/// </summary>
	private void refreshSpecialHeroBuf(BetterList<UnitCommonModel> list)
	{
		spList = new BetterList<UnitCommonModel>();
		for (int i = 0; i < list.size; i++)
		{
			string text = list[i].unitId + list[i].grade;
			UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[text];
			if (!string.IsNullOrEmpty(unitBaseStatModel.apo_buf1))
			{
				spList.Add(list[i]);
			}
		}
		if (spList.size > 0)
		{
			specialHeroBufObj.SetActive(true);
		}
		else
		{
			specialHeroBufObj.SetActive(false);
		}
	}

	/// <summary>
	/// Needs Awake to have run first. It sets only battleManager, so this dialog takes the
	/// non-relay path unless battleManager is left null and relaybattleManager is assigned.
	/// </summary>
	public void init(PvpBattleManager battleManager, JToken result)
	{
		this.battleManager = battleManager;
		string text = result.Value<string>("my_name");
		int num = result.Value<int>("my_score");
		string text2 = result.Value<string>("enemy_name");
		int num2 = result.Value<int>("enemy_score");
		CCLog.Log("enemy result is : " + result);
		battleManager.pvpBattleInterface.setMyInfo(ServerData.heroid, text, num);
		battleManager.pvpBattleInterface.setEnemyInfo(result.Value<string>("enemy_leaderid"), text2, num2, result.Value<string>("enemy_costume"));
		myNameLabel.text = text;
		myScoreLabel.text = num.ToString();
		enemyNameLabel.text = text2;
		enemyScoreLabel.text = num2.ToString();
		int num3 = result.Value<int>("my_tier");
		int num4 = result.Value<int>("enemy_tier");
		int num5 = result.Value<int>("my_mark");
		int num6 = result.Value<int>("enemy_mark");
		// The icons are named from the mark values, while the tier values feed only logging and
		// tracking.
		myTierSprite.spriteName = "RANK" + num5;
		enemyTierSprite.spriteName = "RANK" + num6;
		CCLog.Log("pvpStartDialog / myTier[" + num3 + "] / myMark[" + num5 + "]");
		// A win_count of 0 shows no marks, 2 shows win1 and win2, and 3 or more shows all three.
		int num7 = result.Value<int>("win_count");
		win1.SetActive(num7 > 0);
		win2.SetActive(num7 > 1);
		win3.SetActive(num7 > 2);
		myTeamJsonData = result.Value<JArray>("my_list");
		enemyJsonData = result.Value<JArray>("enemy_list");
		// num8 and num9 total the two sides' battle points for the power labels.
		int num8 = 0;
		int num9 = 0;
		myTeamList = new BetterList<UnitCommonModel>();
		GameObject original = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
		// Reads my_list with no null check. For each unit, stats are computed from its stat entry
		// and attack model, then an icon is placed at its slot at 0.8 scale.
		for (int i = 0; i < myTeamJsonData.Count; i++)
		{
			JToken jToken = myTeamJsonData[i];
			UnitCommonModel unitCommonModel = new UnitCommonModel();
			unitCommonModel.setUnitInfo(jToken, false);
			string text3 = unitCommonModel.unitId + unitCommonModel.grade;
			UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[text3];
			AttackModelManager attackModelManager = new AttackModelManager(text3);
			unitCommonModel.calculateUnitStat(stat, attackModelManager);
			GameObject gameObject = NGUITools.AddChild(myUnitPanel.gameObject, original);
			gameObject.transform.localPosition = new Vector3(myUnitPos[i].x, myUnitPos[i].y, 0f);
			gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			gameObject.GetComponent<UnitSmallItem>().init(jToken, true);
			num8 += unitCommonModel.battlePoint;
			myTeamList.Add(unitCommonModel);
		}
		int num10 = 0;
		// A missing enemy_list counts as an empty enemy team.
		num10 = ((enemyJsonData != null) ? enemyJsonData.Count : 0);
		for (int j = 0; j < num10; j++)
		{
			JToken jToken2 = enemyJsonData[j];
			UnitCommonModel unitCommonModel2 = new UnitCommonModel();
			unitCommonModel2.setUnitInfo(jToken2, false);
			string text4 = unitCommonModel2.unitId + unitCommonModel2.grade;
			UnitBaseStatModel stat2 = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[text4];
			AttackModelManager attackModelManager2 = new AttackModelManager(text4);
			// Enemy stats and icons get an extra true argument, unlike the player's units.
			unitCommonModel2.calculateUnitStat(stat2, attackModelManager2, true);
			GameObject gameObject2 = NGUITools.AddChild(enemyUnitPanel.gameObject, original);
			gameObject2.transform.localPosition = new Vector3(enemyUnitPos[j].x, myUnitPos[j].y, 0f);
			gameObject2.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			gameObject2.GetComponent<UnitSmallItem>().init(jToken2, true, true);
			num9 += unitCommonModel2.battlePoint;
		}
		myAttackLabel.text = ServerData.getNumberFormatComma(num8);
		enemyAttackLabel.text = ServerData.getNumberFormatComma(num9);
		refresh = result.Value<int>("my_refresh");
		int num11 = result.Value<int>("maxrefresh");
		base.transform.FindChild("ButtonPanel").FindChild("StartButton").FindChild("Label")
			.GetComponent<UILabel>().text = Lang.getString("CL00836");
		UILabel component = base.transform.FindChild("ButtonPanel").FindChild("RematchButton").FindChild("Label")
			.GetComponent<UILabel>();
		// Shows remaining over maximum rematches: 2 left of 3 gives the localized word followed by
		// (2/3).
		component.text = Lang.getString("CL00837") + "(" + refresh + "/" + num11 + ")";
		if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
		{
			ServerData.nextTutorial(base.gameObject.name);
		}
		if (ServerData.isTapjoyOn)
		{
			long idx = result.Value<long>("tapjoy_idx");
			// Tracking gets the tier plus one and the enemy team's total battle point.
			string pvpTierNameForTapjoy = ServerData.getPvpTierNameForTapjoy(num3 + 1);
			string pvpParameter = TapjoyUnityManager.getPvpParameter("join", idx, num9);
			TapjoyUnityManager.trackEvent("Scenario", "결투장", pvpTierNameForTapjoy, pvpParameter);
		}
		// An empty own roster opens team editing at once, so the player can pick units before
		// starting.
		if (myTeamJsonData.Count < 1)
		{
			teamChange();
		}
		refreshSpecialHeroBuf(myTeamList);
	}

	/// <summary>
	/// Spends a ticket on the PvP endpoint. The useticket reply starts restartMatch in
	/// ServerConnect.
	/// </summary>
	[SkipRename]
	private void requestStart()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("command", "useticket");
		string body = JsonWriter.Serialize(hashtable);
		HttpRequest request = new HttpRequest(HttpUrlFactory.PVP, base.gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	[SkipRename]
	private void ServerConnect(string text)
	{
		// Removes the loading indicator on every reply, including replies to requests that never
		// showed one.
		ServerData.ServerLoadingDelete();
		JToken jToken = JsonConvert.DeserializeObject<JToken>(text);
		string text2 = jToken.Value<string>("command");
		switch (text2)
		{
		case "useticket":
			StartCoroutine(restartMatch());
			break;
		// Clears the old icons and rebuilds the roster, icons and power label the same way init
		// does. It then hands the whole reply to the active battle manager so the battle uses the
		// new team.
		case "myUnitLoad":
		{
			myTeamList = new BetterList<UnitCommonModel>();
			myTeamJsonData = jToken.Value<JArray>("my_list");
			ServerData.deleteItem(myUnitPanel.gameObject);
			int num = 0;
			GameObject original = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
			for (int i = 0; i < myTeamJsonData.Count; i++)
			{
				JToken jToken2 = myTeamJsonData[i];
				UnitCommonModel unitCommonModel = new UnitCommonModel();
				unitCommonModel.setUnitInfo(jToken2, false);
				string text3 = unitCommonModel.unitId + unitCommonModel.grade;
				UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[text3];
				AttackModelManager attackModelManager = new AttackModelManager(text3);
				unitCommonModel.calculateUnitStat(stat, attackModelManager);
				GameObject gameObject = NGUITools.AddChild(myUnitPanel.gameObject, original);
				gameObject.transform.localPosition = new Vector3(myUnitPos[i].x, myUnitPos[i].y, 0f);
				gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				gameObject.GetComponent<UnitSmallItem>().init(jToken2, true);
				num += unitCommonModel.battlePoint;
				myTeamList.Add(unitCommonModel);
			}
			myAttackLabel.text = ServerData.getNumberFormatComma(num);
			if (battleManager != null)
			{
				battleManager.setMyTeam(jToken);
			}
			else
			{
				relaybattleManager.setMyTeam(jToken);
			}
			refreshSpecialHeroBuf(myTeamList);
			break;
		}
		case "notice":
			if (jToken.Value<string>("msg") != null)
			{
				ServerData.showToast(jToken.Value<string>("msg"));
			}
			break;
		// No handling is needed here: startDelay runs on its own timers and does not wait for this
		// reply.
		case "checkconnect":
			break;
		}
	}

	/// <summary>
	/// Runs at most once per dialog, because isStart stays set after the first click.
	/// </summary>
	[SkipRename]
	private void startClicked()
	{
		if (!isStart)
		{
			if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.PVP)
			{
				ServerData.nextTutorial(base.gameObject.name);
			}
			isStart = true;
			StartCoroutine(startDelay());
		}
	}

	/// <summary>
	/// Shows the loading indicator, which ServerConnect removes, and sends the account and connect
	/// value with the checkconnect command.
	/// </summary>
	private void requestCheckConnect()
	{
		ServerData.ServerLoading();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("account", ServerData.account);
		hashtable.Add("connectvalue", ServerData.connectValue);
		hashtable.Add("command", "checkconnect");
		string body = JsonWriter.Serialize(hashtable);
		HttpRequest request = new HttpRequest(HttpUrlFactory.PVP, base.gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Timeline: send the check request, wait 0.1 s, play the intro, wait 2.5 s, wait for the
	/// preload, fade in, wait 0.5 s, make units, wait 0.5 s, start the battle, destroy the dialog
	/// and fade out. That is about 3.6 s plus the preload. Each stage sets error on an exception so
	/// the later stages are skipped, and delayTown takes over.
	/// </summary>
	private IEnumerator startDelay()
	{
		requestCheckConnect();
		bool error = false;
		yield return new WaitForSeconds(0.1f);
		try
		{
			baseAnim.gameObject.SetActive(true);
			baseAnim.timeScale = 1f;
			baseAnim.state.SetAnimation(0, "stand", false);
		}
		catch (Exception ex)
		{
			Exception e = ex;
			error = true;
			CCLog.Log(e.StackTrace);
			StartCoroutine(delayTown());
		}
		if (!error)
		{
			yield return new WaitForSeconds(2.5f);
			if (battleManager != null)
			{
				// Checks once per frame with no time limit.
				while (!battleManager.isPreloadBundleComplete())
				{
					yield return null;
				}
			}
			else
			{
				while (!relaybattleManager.isPreloadBundleComplete())
				{
					yield return null;
				}
			}
			ServerData.dialogFadeIn();
			yield return new WaitForSeconds(0.5f);
			try
			{
				if (battleManager != null)
				{
					battleManager.makeUnits();
				}
				else
				{
					relaybattleManager.makeUnits();
				}
			}
			catch (Exception ex)
			{
				Exception e2 = ex;
				error = true;
				CCLog.Log(e2.StackTrace);
				StartCoroutine(delayTown());
			}
			if (!error)
			{
				yield return new WaitForSeconds(0.5f);
				try
				{
					if (battleManager != null)
					{
						battleManager.startBattle();
					}
					else
					{
						relaybattleManager.startBattle();
					}
					// Destroy takes effect at the end of the frame, so the fade-out call below
					// still runs.
					UnityEngine.Object.Destroy(base.gameObject);
					ServerData.dialogFadeIn(false);
				}
				catch (Exception ex)
				{
					Exception e3 = ex;
					error = true;
					CCLog.Log(e3.StackTrace);
					StartCoroutine(delayTown());
				}
			}
		}
	}

	/// <summary>
	/// Shows an error toast, then after 1.5 s takes the same path to town as a confirmed return.
	/// </summary>
	private IEnumerator delayTown()
	{
		ServerData.showToast("error initializing pvp");
		yield return new WaitForSeconds(1.5f);
		returnYESConfirmCallback();
	}

	/// <summary>
	/// The ticket path skips the intro, the preload wait and the error handling of startDelay. It
	/// builds units, starts the battle half a second later, and destroys the dialog without a
	/// fade-out.
	/// </summary>
	private IEnumerator restartMatch()
	{
		if (battleManager != null)
		{
			battleManager.makeUnits();
		}
		else
		{
			relaybattleManager.makeUnits();
		}
		yield return new WaitForSeconds(0.5f);
		if (battleManager != null)
		{
			battleManager.startBattle();
		}
		else
		{
			relaybattleManager.startBattle();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// With rematches left, the battle manager handles the rematch and the dialog is destroyed; at
	/// zero or below only a localized toast appears.
	/// </summary>
	[SkipRename]
	private void reMatchClicked()
	{
		if (isStart)
		{
			return;
		}
		if (refresh > 0)
		{
			if (battleManager != null)
			{
				battleManager.reMatch();
			}
			else
			{
				relaybattleManager.reMatch();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			ServerData.showToast(Lang.getString("CL00846"));
		}
	}

	/// <summary>
	/// On yes, the confirm dialog is given returnYESConfirmCallback by name to call on this object.
	/// </summary>
	[SkipRename]
	private void returnClicked()
	{
		if (!isStart)
		{
			ServerData.ConfirmDialog(base.gameObject, "returnYESConfirmCallback", Lang.getString("CL00850"), null);
		}
	}

	/// <summary>
	/// Sets PVPLOAD or RELAYPVPLOAD to match the active manager, clears PVPCHECK, and loads the
	/// town scene.
	/// </summary>
	[SkipRename]
	private void returnYESConfirmCallback()
	{
		if (battleManager != null)
		{
			ServerData.PVPLOAD = true;
		}
		else
		{
			ServerData.RELAYPVPLOAD = true;
		}
		ServerData.PVPCHECK = false;
		ServerData.SceneLoading(3f, "town");
	}

	/// <summary>
	/// Opens a PVP team dialog under TeamDialogPanel, placed 800 units below centre. Unlike start,
	/// rematch and return, it is not blocked by isStart.
	/// </summary>
	[SkipRename]
	private void teamChange()
	{
		if (!clickEvent)
		{
			clickEvent = true;
			GameObject obj = NGUITools.AddChild(GameObject.Find("TeamDialogPanel"), ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject);
			obj.transform.localPosition = new Vector3(0f, -800f, -50f);
			obj.GetComponent<TeamDialog>().init(base.gameObject, "PVP", 0, true);
			StartCoroutine(delayButton());
		}
	}

	private IEnumerator delayButton()
	{
		yield return new WaitForSeconds(2f);
		clickEvent = false;
	}

	/// <summary>
	/// Asks the matchup endpoint for the current team; the myUnitLoad reply rebuilds the roster in
	/// ServerConnect.
	/// </summary>
	[SkipRename]
	private void requestjoinLoad()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("command", "myUnitLoad");
		string body = JsonWriter.Serialize(hashtable);
		HttpRequest request = new HttpRequest(HttpUrlFactory.PVP_MATCHUP, base.gameObject, body, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// The only path in this dialog that sends myUnitLoad, so calling it reloads the displayed team
	/// and the battle manager's team.
	/// </summary>
	[SkipRename]
	private void activeParentCallback()
	{
		requestjoinLoad();
	}
}
