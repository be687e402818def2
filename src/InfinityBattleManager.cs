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
	private bool isResultRequested;

	private void Start()
	{
		openBattleInterface(BATTLETYPE.INFINITY, "prefabs/InfinityTower/BattleInterface");
		infinityBattleInterface = battleInterface as InfinityBattleInterface;
		loadBattle("prefabs/battle/stagebg/towerbg/towerbg", "requestJoin");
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

	/// <summary>Sends command to the gate's page with its difficulty and day and the extra fields.</summary>
	private void request(string command, Hashtable extra)
	{
		extra.Add("difficulty", ServerData.currentDifficulty);
		extra.Add("day", ServerData.currentDailyDungeonDay);
		ServerData.request(this, HttpUrlFactory.INFINITYTOWER, command, extra);
	}

	[SkipRename]
	private void requestJoin()
	{
		request("join", new Hashtable());
	}

	[SkipRename]
	private void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "join":
			setMyTeam(result);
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
		showBattleInterface();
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
		Hashtable extra = new Hashtable();
		extra.Add("step", stepCount);
		extra.Add("time", battleInterface.getElapseTimeLimit());
		request("stepclear", extra);
	}

	protected override void battleDefeat()
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		Hashtable extra = new Hashtable();
		extra.Add("step", stepCount);
		request("defeat", extra);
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
		if (!isBattleFinished) {
			spreadOverlappingUnits();
		}
	}
}
