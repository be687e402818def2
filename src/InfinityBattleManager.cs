using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// The infinity gate ("infinitygate" scene): endless steps of enemies at the difficulty and day the
/// daily stage dialog chose. The server's "join" reply gives my team, the formation, the first step
/// and the buff granted per step; each cleared step is reported ("stepclear") and the reply's kills
/// and rewards open InfinitySelectManager, which starts the next step or closes the gate. A lost step
/// is reported ("defeat") and closes the run in DailyResultManager.
/// </summary>
public class InfinityBattleManager : AbstractBattleManager
{
	private const float STEP_AHEAD_X = 1000f;

	private InfinityBattleInterface infinityBattleInterface;
	private BufCompnentData myBuffData;
	private JArray nextStepData;
	private float duplicateCheckDelta;
	private bool isResultRequested;

	private void Start()
	{
		currentBattleType = BATTLETYPE.INFINITY;
		battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/InfinityTower/BattleInterface") as GameObject);
		battleInterfaceGameObject.name = "BattleInterface";
		skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
		battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
		infinityBattleInterface = battleInterface as InfinityBattleInterface;
		initAutoBattleFromPrefs();
		initSpeed2BattleFromPrefs();
		battleInterface.gameObject.SetActive(false);
		ResourceFactory.instantiateAsyncBgMap("prefabs/battle/stagebg/towerbg/towerbg", null);
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip, 1f);
		if (ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
			downloadMeta("requestJoin");
		} else {
			requestJoin();
		}
	}

	public InfinityBattleInterface getinfinityBattleInterface()
	{
		return infinityBattleInterface;
	}

	/// <summary>The buff the gate grants my team for the steps cleared so far.</summary>
	public BufCompnentData getMyBuffData()
	{
		return myBuffData;
	}

	private Hashtable baseParam(string command)
	{
		Hashtable param = new Hashtable();
		param.Add("lang", ServerData.lang);
		param.Add("svr", ServerData.svr);
		param.Add("platform", ServerData.platform);
		param.Add("uid", ServerData.uid);
		param.Add("difficulty", ServerData.currentDifficulty);
		param.Add("day", ServerData.currentDailyDungeonDay);
		param.Add("command", command);
		return param;
	}

	private void send(Hashtable param)
	{
		ServerData.ServerLoading();
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.INFINITYTOWER, gameObject, JsonFx.Json.JsonWriter.Serialize(param), 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	[SkipRename]
	private void requestJoin()
	{
		send(baseParam("join"));
	}

	[SkipRename]
	private void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "join":
			myTeamJsonData = result.Value<JArray>("myunitlist");
			posManager = new PositionModelManager();
			posManager.setData(result.Value<JToken>("position"));
			nextStepData = result.Value<JArray>("enemyList");
			setBuff(result.Value<string>("buffid"));
			StartCoroutine(delayFirstShowUnits());
			break;
		case "stepclear":
			nextStepData = result.Value<JArray>("enemyList");
			setBuff(result.Value<string>("buffid"));
			GameObject selectObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/InfinityTower/infinitySelectDialog") as GameObject);
			selectObj.GetComponent<InfinitySelectManager>().init(this, result);
			break;
		case "defeat":
			GameObject resultObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/InfinityTower/dailyResultDialog") as GameObject);
			resultObj.GetComponent<DailyResultManager>().init(result, totalMyUnitList, totalEnemyUnitList);
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			immediateClose();
			break;
		}
	}

	private void setBuff(string bufId)
	{
		if (!string.IsNullOrEmpty(bufId) && ServerData.bufid2BufComponentDataHash[bufId] != null) {
			myBuffData = (BufCompnentData)ServerData.bufid2BufComponentDataHash[bufId];
		}
	}

	private IEnumerator delayFirstShowUnits()
	{
		while (!isPreLoadComplete) {
			yield return null;
		}
		ServerData.deleteLoadingItem(GameObject.Find("LoadingPanel"));
		loadMyUnits();
		battleInterface.gameObject.SetActive(true);
		infinityBattleInterface.setAutoBattleButton(isAutoBattle);
		infinityBattleInterface.setSpeed2Button(isSpeed2Battle);
		skillButtonContainer.localPosition = new Vector3(250f, -260f, 0f);
		startNextStep();
	}

	/// <summary>The next step's enemies come; the team takes the gate's buff and fights on.</summary>
	public void startNextStep()
	{
		stepCount++;
		isBattleFinished = false;
		for (int i = 0; i < myUnitList.size; i++) {
			if (myBuffData != null) {
				myUnitList[i].bufOrDebufMotion(null, myBuffData, true, 0);
			}
			myUnitList[i].setUnitWait(false);
			myUnitList[i].setSkillEnableCallFromParent(true, 0f);
		}
		isBattleStarted = true;
		refreshAutoManager();
		battleInterface.startDeltaTimeLimit();
		StartCoroutine(makeEnemyWave(nextStepData, STEP_AHEAD_X));
	}

	protected override void battleWin()
	{
		Hashtable param = baseParam("stepclear");
		param.Add("step", stepCount);
		param.Add("time", battleInterface.getElapseTimeLimit());
		send(param);
	}

	protected override void battleDefeat()
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		Hashtable param = baseParam("defeat");
		param.Add("step", stepCount);
		send(param);
	}

	/// <summary>Leaves the gate for town, where the daily stage dialog opens again.</summary>
	public void immediateClose()
	{
		ServerData.INFINITYCHECK = false;
		ServerData.INFINITYLOAD = true;
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}

	private void Update()
	{
		if (isBattleFinished) {
			return;
		}
		duplicateCheckDelta -= Time.deltaTime;
		if (duplicateCheckDelta <= 0f) {
			duplicateCheckDelta = DUPLICATE_CHECK_DELAY;
			if (myUnitList.size > 1) {
				adjustAllUnitPosition();
			}
		}
	}
}
