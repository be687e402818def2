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
	private float duplicateCheckDelta;
	private bool isResultRequested;

	private void Start()
	{
		currentBattleType = BATTLETYPE.SPECIALDUNGEON;
		battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/SpecialDungeon/BattleInterface") as GameObject);
		battleInterfaceGameObject.name = "BattleInterface";
		skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
		battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
		specialBattleInterface = battleInterface as SpecialDungeonBattleInterface;
		initAutoBattleFromPrefs();
		initSpeed2BattleFromPrefs();
		battleInterface.gameObject.SetActive(false);
		ResourceFactory.instantiateAsyncBgMap("prefabs/battle/stagebg/stage" + ServerData.specialdungeonMap + "/newstage" + ServerData.specialdungeonMap + "_1", null);
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip, 1f);
		if (ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
			downloadMeta("requestJoin");
		} else {
			requestJoin();
		}
	}

	private Hashtable baseParam(string command)
	{
		Hashtable param = new Hashtable();
		param.Add("lang", ServerData.lang);
		param.Add("svr", ServerData.svr);
		param.Add("platform", ServerData.platform);
		param.Add("uid", ServerData.uid);
		param.Add("dungeonid", ServerData.currentSpecialDungeon);
		param.Add("floor", ServerData.currentSpecialFloor);
		param.Add("command", command);
		return param;
	}

	private void send(Hashtable param)
	{
		ServerData.ServerLoading();
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SPECIALDUNGEON, gameObject, JsonFx.Json.JsonWriter.Serialize(param), 1, 0, "ServerConnect");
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
		setmyUnitPosition();
		battleInterface.gameObject.SetActive(true);
		specialBattleInterface.setAutoBattleButton(isAutoBattle);
		specialBattleInterface.setSpeed2Button(isSpeed2Battle);
		specialBattleInterface.setFloorData(ServerData.currentSpecialFloor.ToString(), timeLimit);
		skillButtonContainer.localPosition = new Vector3(250f, -260f, 0f);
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

	protected override void setmyUnitPosition()
	{
		float scrollX = battleScrollTran.localPosition.x;
		for (int i = 0; i < myUnitList.size; i++) {
			float[] pos = posManager.getPostion(i, myUnitList.size);
			myUnitList[i].MyTransform.localPosition = new Vector3(pos[0] - scrollX + 138f, pos[1], pos[1] / 10f);
		}
	}

	protected override void battleWin()
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		Hashtable param = baseParam("clear");
		param.Add("time", battleInterface.getElapseTimeLimit());
		send(param);
	}

	protected override void battleDefeat()
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		send(baseParam("fail"));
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
