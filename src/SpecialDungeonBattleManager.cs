using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// The special dungeon ("specialdungeon" scene): the floor of the dungeon that SpecialDungeonDialog chose
/// (ServerData.currentSpecialDungeon, currentSpecialFloor). The server's "join" reply gives my team, the
/// formation, the floor's enemies and its time limit; a won floor is reported ("clear") and its rewards shown
/// in SpecialDungeonResultDialog, a lost one ("fail") shows the dialog's defeat side.
/// </summary>
public class SpecialDungeonBattleManager : AbstractBattleManager
{
	private const float WAVE_AHEAD_X = 1000f;

	private SpecialDungeonBattleInterface specialBattleInterface;
	private JArray enemyData;
	private float timeLimit;
	private bool isResultRequested;

	private void Start()
	{
		openBattleInterface(BATTLETYPE.SPECIALDUNGEON, "prefabs/SpecialDungeon/BattleInterface");
		specialBattleInterface = battleInterface as SpecialDungeonBattleInterface;
		loadBattle("prefabs/battle/stagebg/stage" + ServerData.specialdungeonMap + "/newstage" + ServerData.specialdungeonMap + "_1", "requestJoin");
	}

	/// <summary>Sends command to the dungeon's page with its dungeon and floor and the extra fields.</summary>
	private void request(string command, Hashtable extra)
	{
		extra.Add("dungeonid", ServerData.currentSpecialDungeon);
		extra.Add("floor", ServerData.currentSpecialFloor);
		ServerData.request(this, HttpUrlFactory.SPECIALDUNGEON, command, extra);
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
			enemyData = result.Value<JArray>("enemyList");
			timeLimit = result.Value<float>("timelimit");
			StartCoroutine(delayFirstShowUnits());
			break;
		case "clear":
			GameObject winObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/SpecialDungeon/specialdungeonResultDialog") as GameObject);
			winObj.transform.localPosition = new Vector3(0f, 0f, -50f);
			winObj.GetComponent<SpecialDungeonResultDialog>().init(result, totalMyUnitList, totalEnemyUnitList, result.Value<JArray>("rewardList"), result.Value<int>("istopfloor") == 1);
			break;
		case "fail":
			GameObject defeatObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/SpecialDungeon/specialdungeonResultDialog") as GameObject);
			defeatObj.transform.localPosition = new Vector3(0f, 0f, -50f);
			defeatObj.GetComponent<SpecialDungeonResultDialog>().defeatInit(totalMyUnitList, totalEnemyUnitList);
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			ServerData.SPECIALDUNGEONCHECK = false;
			ServerData.SPECIALDUNGEONLOAD = true;
			ServerData.SceneLoading(3f, "town", true);
			break;
		}
	}

	/// <summary>The team stands in formation and the floor's enemies come at once.</summary>
	private IEnumerator delayFirstShowUnits()
	{
		while (!isPreLoadComplete) {
			yield return null;
		}
		ServerData.deleteLoadingItem(GameObject.Find("LoadingPanel"));
		loadMyUnits();
		placeMyUnitsInFormation();
		showBattleInterface();
		specialBattleInterface.setFloorData(ServerData.currentSpecialFloor.ToString(), timeLimit);
		stepCount = 1;
		for (int i = 0; i < myUnitList.size; i++) {
			myUnitList[i].passiveManager.passiveOnAlways(false);
			myUnitList[i].setUnitWait(false);
			myUnitList[i].setSkillEnableCallFromParent(true, 0f);
		}
		isBattleStarted = true;
		refreshAutoManager();
		battleInterface.startDeltaTimeLimit();
		StartCoroutine(makeEnemyWave(enemyData, WAVE_AHEAD_X));
	}

	protected override void battleWin()
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		Hashtable extra = new Hashtable();
		extra.Add("time", battleInterface.getElapseTimeLimit());
		request("clear", extra);
	}

	protected override void battleDefeat()
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		request("fail", new Hashtable());
	}

	private void Update()
	{
		if (!isBattleFinished) {
			spreadOverlappingUnits();
		}
	}
}
