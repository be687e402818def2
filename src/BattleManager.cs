using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// The stage battle that LoadLevel("battle") opens. The stage comes from the server's "load" reply
/// that the stage dialog kept in ServerData.stageLoadedData: my team ("myunitlist"), the formation
/// ("position"), up to three enemy waves ("step1".."step3"), the star conditions ("starcondition"),
/// the reserved drops ("reserveItemList", "dropAccName") and a boss popup ("bossPopup"). The team
/// runs in while the map scrolls; an enemy that sees it stops the scroll and the fight begins. After
/// the last wave the clear goes to STAGECLEAR and StageCompleteDialog shows the reply; a lost battle
/// goes to STAGEFAIL and StageDefeatDialog.
/// </summary>
public class BattleManager : AbstractBattleManager
{
	private const float WAVE_AHEAD_X = 1000f;

	private StageBattleInterface stageBattleInterface;
	private GameObject chatObj;
	private Transform bg3Dposition;
	private JArray reserveItemIdArray;
	private JToken bossPopupData;
	private int maxStep;
	private bool checkCamera;
	private bool isScrollStopping;
	private bool isResultRequested;
	private bool isTimeOver;
	private GameObject bossPopupObj;

	private void Start()
	{
		openBattleInterface(BATTLETYPE.STAGE, "prefabs/battleInterface/BattleInterface");
		stageBattleInterface = battleInterface as StageBattleInterface;
		chatObj = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/INTERFACE/ChatPanel") as GameObject);
		chatObj.name = "ChatPanel";
		chatObj.SetActive(false);
		bg3Dposition = bgScrollManager.transform;
		// A run that a repeat started shows the repeat toggle on.
		isRepeatBattle = ServerData.isAutoStage;

		int mapId = ServerData.currentStageNum % 10000 / 100;
		loadBattle("prefabs/battle/stagebg/stage" + mapId + "/newstage" + mapId + "_1", "loadStage");
	}

	[SkipRename]
	private void loadStage()
	{
		JToken stage = ServerData.stageLoadedData;
		setMyTeam(stage);
		enemyJsonData1 = stage.Value<JArray>("step1");
		enemyJsonData2 = stage.Value<JArray>("step2");
		enemyJsonData3 = stage.Value<JArray>("step3");
		maxStep = (enemyJsonData1 != null ? 1 : 0) + (enemyJsonData2 != null ? 1 : 0) + (enemyJsonData3 != null ? 1 : 0);
		reserveItemIdArray = stage.Value<JArray>("reserveItemList");
		dropAccName = stage.Value<string>("dropAccName");
		bossPopupData = stage.Value<JToken>("bossPopup");
		narrationString = Lang.getString(stage.Value<string>("stagelabel"));
		JToken starCondition = stage.Value<JToken>("starcondition");
		if (starCondition != null) {
			starConditionModel = new BattleStarConditionModel();
			starConditionModel.setBattleModel(starCondition);
		}
		stageBattleInterface.setStageName(Lang.getString(stage.Value<string>("stagename")));
		StartCoroutine(delayFirstShowUnits());
	}

	private IEnumerator delayFirstShowUnits()
	{
		while (!isPreLoadComplete) {
			yield return null;
		}
		ServerData.deleteLoadingItem(GameObject.Find("LoadingPanel"));
		loadMyUnits();
		preLoadAllEnemy();
		for (int i = 0; i < myUnitList.size; i++) {
			myUnitList[i].setRunAction(true);
		}
		placeMyUnitsInFormation();
		showBattleInterface();
		chatObj.SetActive(true);
		skillButtonContainer.localScale = new Vector3(0.9f, 0.9f, 1f);
		startNextWave();
	}

	/// <summary>The next wave comes in while the map scrolls forward.</summary>
	private void startNextWave()
	{
		stepCount++;
		isScrollStopping = false;
		JArray wave = stepCount == 1 ? enemyJsonData1 : (stepCount == 2 ? enemyJsonData2 : enemyJsonData3);
		StartCoroutine(makeEnemyWave(wave, WAVE_AHEAD_X));
		bgScrollManager.startScrollFoward();
		if (stepCount == maxStep && bossPopupData != null && stepCount > 1) {
			showBossPopup();
		}
	}

	private void showBossPopup()
	{
		Time.timeScale = 0f;
		bossPopupObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/battleInterface/stageBossPopup") as GameObject);
		bossPopupObj.GetComponent<stageBossPopupManager>().init(bossPopupData, this);
	}

	/// <summary>The boss popup was read: the battle goes on.</summary>
	public void bossPopupNextStep()
	{
		initBattleSpeed();
		if (bossPopupObj != null) {
			Destroy(bossPopupObj);
		}
	}

	/// <summary>An enemy saw my team: the map stops and, once it has, the wave is fought.</summary>
	public void enemyDetectMineCallback(UnitManager enemy)
	{
		if (!isScrollStopping && bgScrollManager.isScrolling()) {
			isScrollStopping = true;
			stopMapScrollSlowly(0.5f);
		}
	}

	[SkipRename]
	protected override void scrollStopCallback()
	{
		checkCamera = true;
		battleInterface.startDeltaTimeLimit();
		for (int i = 0; i < myUnitList.size; i++) {
			if (stepCount == 1) {
				myUnitList[i].passiveManager.passiveOnAlways(false);
			}
			myUnitList[i].setUnitWait(false);
			myUnitList[i].setSkillEnableCallFromParent(true, 0f);
		}
		for (int i = 0; i < enemyList.size; i++) {
			enemyList[i].setUnitWait(false);
			enemyList[i].setSkillEnableCallFromParent(true, 0f);
		}
		if (stepCount == 1) {
			calculateDiscipleBuf();
			showDiscipleEffect();
		}
		isBattleStarted = true;
		refreshAutoManager();
		if (isSpeed2Battle) {
			initBattleSpeed();
		}
	}

	/// <summary>A cleared wave scrolls on to the next; the last one wins the stage.</summary>
	protected override void battleWin()
	{
		checkCamera = false;
		cameraMove = false;
		if (stepCount < maxStep) {
			// Only the last wave finishes the battle; the next one is still to come.
			isBattleFinished = false;
			remainEnemyCount = 1;
			bgScrollManager.setScrollUnitList(deadAlpahList);
			StartCoroutine(delayNextWave());
			return;
		}
		battleStarCheckManager.stageClear();
		battleStarCheckManager.setClearTime(battleInterface.getElapseTimeLimit());
		Time.timeScale = 0.15f;
		showBattleFinishEffect();
		callDelayRecoverTimescale();
		StartCoroutine(delayRequestClear());
	}

	private IEnumerator delayNextWave()
	{
		yield return new WaitForSeconds(1.5f);
		if (isBattleFinished) {
			yield break;
		}
		for (int i = 0; i < myUnitList.size; i++) {
			myUnitList[i].setRunAction(true);
		}
		startNextWave();
	}

	private IEnumerator delayRequestClear()
	{
		yield return new WaitForSeconds(1f);
		GameObject winEffect = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
		winEffect.transform.localPosition = new Vector3(0f, 25f, 0f);
		winEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip, 1f);
		requestResult(true);
	}

	protected override void battleDefeat()
	{
		requestResult(false);
	}

	public override void timeLimitFinishCallback(bool isGiveUp)
	{
		isTimeOver = !isGiveUp;
		base.timeLimitFinishCallback(isGiveUp);
	}

	/// <summary>Reports the clear (with stars, time, combo and cancels) or the failure of the stage.</summary>
	private void requestResult(bool isWin)
	{
		if (isResultRequested) {
			return;
		}
		isResultRequested = true;
		Hashtable param = new Hashtable();
		param.Add("stage", ServerData.currentStageNum);
		if (isWin) {
			param.Add("time", battleInterface.getElapseTimeLimit());
			if (starConditionModel != null) {
				param.Add("star1", battleStarCheckManager.checkStarCondition(starConditionModel.condition1, starConditionModel.value1) ? 1 : 0);
				param.Add("star2", battleStarCheckManager.checkStarCondition(starConditionModel.condition2, starConditionModel.value2) ? 1 : 0);
				param.Add("star3", battleStarCheckManager.checkStarCondition(starConditionModel.condition3, starConditionModel.value3) ? 1 : 0);
			}
			ArrayList teamIds = new ArrayList();
			for (int i = 0; i < totalMyUnitList.size; i++) {
				teamIds.Add(totalMyUnitList[i].commonModel.serverId);
			}
			param.Add("team", teamIds);
		}
		ServerData.request(this, isWin ? HttpUrlFactory.STAGECLEAR : HttpUrlFactory.STAGEFAIL, isWin ? "clear" : "fail", param);
	}

	[SkipRename]
	private void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "clear":
			ServerData.townCutSceneData = result.Value<JArray>("townCutSceneData");
			StartCoroutine(showCompleteDialog(result));
			break;
		case "fail":
			showDefeatDialog();
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	private IEnumerator showCompleteDialog(JToken result)
	{
		yield return new WaitForSeconds(2f);
		if (chatObj != null) {
			chatObj.GetComponent<Chat>().multichatClose();
		}
		// The repeat toggle decides whether the complete dialog starts the stage again, as the repeat popup's repeat does.
		ServerData.isAutoStage = isRepeatBattle;
		GameObject dialog = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageCompleteDialog") as GameObject);
		dialog.transform.localPosition = new Vector3(0f, 0f, -50f);
		if (starConditionModel != null) {
			starConditionModel.starClear1 = result.Value<int>("star1") == 1;
			starConditionModel.starClear2 = result.Value<int>("star2") == 1;
			starConditionModel.starClear3 = result.Value<int>("star3") == 1;
		}
		dialog.GetComponent<StageCompleteDialog>().setJson(result, result.Value<JArray>("allUnitList"), totalMyUnitList, totalEnemyUnitList,
			result.Value<JArray>("dropItemList"), result.Value<int>("unitexp"), result.Value<long>("currentexp"), result.Value<int>("gainplayerexp"),
			result.Value<int>("gaingold"), result.Value<int>("playerlevel"), result.Value<int>("playerpreviouslevel"), result.Value<int>("rank"),
			starConditionModel, battleInterface.getElapseTimeLimit(), maxComboCount, GetSkillCancelCount(), result.Value<JToken>("firstClearResult"),
			false, false, result.Value<JArray>("familycomple"));
		if (ServerData.stageClearVibration) {
			Handheld.Vibrate();
		}
	}

	private void showDefeatDialog()
	{
		if (chatObj != null) {
			chatObj.GetComponent<Chat>().multichatClose();
		}
		GameObject dialog = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageDefeatDialog") as GameObject);
		dialog.transform.localPosition = new Vector3(0f, 0f, -50f);
		dialog.GetComponent<StageDefeatDialog>().setData(isTimeOver, totalMyUnitList, totalEnemyUnitList);
	}

	/// <summary>A dropped unit was shown: the next box may fall.</summary>
	public void afterShowDropUnit()
	{
		initBattleSpeed();
	}

	public override JArray getReserveItemIdArray()
	{
		return reserveItemIdArray;
	}

	/// <summary>A fallen enemy drops a box; the interface counts it and adds its gold.</summary>
	public override void dropGold(Vector3 localPos)
	{
		battleInterface.dropBox(1, unitContainer.transform.TransformPoint(localPos));
		battleInterface.dropGold(ServerData.currentStageNum % 100 + 10);
	}

	public bool getIsChatDlgOpened()
	{
		return ServerData.isMultiChat;
	}

	public void multichatClose()
	{
		chatObj.GetComponent<Chat>().multichatClose();
	}

	private void Update()
	{
		if (!isBattleFinished) {
			spreadOverlappingUnits();
		}
		if (checkCamera) {
			calculateMap();
		}
		if (cameraMove) {
			float diff = cameraTargetX - battleScrollTran.localPosition.x;
			if (Mathf.Abs(diff) > 10f) {
				float speed = needCameraMoveDoubleSpeed ? 640f : 320f;
				float step = Mathf.Sign(diff) * Time.deltaTime * speed * 0.75f;
				battleScrollTran.localPosition += new Vector3(step, 0f, 0f);
				bg3Dposition.localPosition -= bg3Dposition.TransformDirection(Vector3.right) * Mathf.Sign(diff) * Time.deltaTime * bgScrollManager.getDefaultCameraMoveSpeed() * 0.75f;
			} else {
				cameraMove = false;
			}
		}
	}

	/// <summary>The camera centres between my rearmost unit and the furthest enemy, zooming out as they spread.</summary>
	private void calculateMap()
	{
		UnitManager rear = getRearMyUnit();
		UnitManager far = getRearEnemy();
		if (rear == null || far == null || isPerfectCancelZooming) {
			return;
		}
		float myMinX = rear.getLocalPosition().x;
		battleDistanceX = far.getLocalPosition().x - myMinX;
		cameraTargetX = (battleDistanceX / 2f + myMinX) * -1f;
		float moveX = Mathf.Abs(battleScrollTran.localPosition.x - cameraTargetX);
		if (moveX > 10f) {
			cameraMove = true;
			needCameraMoveDoubleSpeed = moveX > 200f;
		}
		float scale = battleDistanceX < 1000f ? 1f : (battleDistanceX < 1350f ? 1.2f : (battleDistanceX < 1450f ? 1.3f : 1.4f));
		if (battleCameraScale != scale) {
			tweenCameraZoomInAndOut(scale, 0f);
			battleCameraScale = scale;
		}
	}
}
