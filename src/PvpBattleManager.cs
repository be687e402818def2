/*
 * Runs a player-versus-player battle scene on top of the shared battle manager. It builds the
 * interface, asks the server for an opponent, spawns both teams from the returned JSON, plays an
 * intro, then runs the fight with a following camera and HP bars until one side is gone. Every
 * server request here posts a JSON body and passes "ServerConnect" as its handler name, so control
 * moves between the request methods and the branches of that switch, keyed by the reply's command.
 * The usual path is Start, the matchup reply that opens a start dialog, then startBattle, the
 * checkconnect reply, gobattle, startSpeechAction, startFirstBattle, and finally
 * battleFinishCallback or myUnitDeadCallback. Update, calculateMap and cameraMoveFunc share the
 * camera fields, and the camera only follows the fight once checkCamera is set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;

public class PvpBattleManager : AbstractBattleManager
{
	/// <summary>
	/// Same object as battleInterface, cast to the PvP subtype in Start. It stays null if the
	/// loaded prefab's component is another subtype, yet the HP bar, auto-battle button and effect
	/// calls all go through it.
	/// </summary>
	public PvpBattleInterface pvpBattleInterface;

	/// <summary>
	/// Countdown in seconds to the next unit position adjustment. Update subtracts frame time and
	/// reloads it from DUPLICATE_CHECK_DELAY on reaching zero, so with its default of 0 the first
	/// check runs on the first unfinished frame.
	/// </summary>
	private float duplicateCheckDelta;

	/// <summary>
	/// Created on the first rematch and reused after that; the matchup and message-notice replies
	/// delete it and set it back to null.
	/// </summary>
	private PvpRematchLoadingManager rematchLoading;

	/// <summary>
	/// Stage name that Start sets and appends to the stage background folder path.
	/// </summary>
	protected string stage;

	private BetterList<GameObject> step1EnemyObjList;

	/// <summary>
	/// While set and enemies remain, Update slides every enemy left; isScrollStoping and
	/// scrollStopTime scale that speed down. makeUnits clears all three.
	/// </summary>
	private bool isScrolling;

	private bool isScrollStoping;

	private float scrollStopTime;

	private GameObject bossAppearEffectObj;

	protected GameObject chatObj;

	protected Transform interfacePanel;

	protected Transform bg3Dposition;

	/// <summary>
	/// Gates calculateMap in Update; it is set when the first fight starts and cleared when the
	/// last own unit dies.
	/// </summary>
	private bool checkCamera;

	protected string enemyuid;

	protected GameObject vsAnim;

	private string enemyName;

	/// <summary>
	/// Counts own-unit deaths; each death also re-enables every insert button.
	/// </summary>
	private int insertUnitCount;

	protected BetterList<PvpInsertButtonManager> insertButtonList;

	protected GameObject resultDialogObj;

	/// <summary>
	/// Number of times an empty matchup reply has already triggered a new request.
	/// </summary>
	private int reSearchCount;

	/// <summary>
	/// Team HP totals taken when the fight starts; setUnitHp divides the current totals by these to
	/// fill the HP bars.
	/// </summary>
	private int mySumHpMax;

	private int enemySumHpMax;

	/// <summary>
	/// These flags keep the victory and defeat requests to one send each per manager instance.
	/// </summary>
	private bool isVictoryCalled;

	private bool isDefeatCalled;

	public int getInsertUnitCount()
	{
		return this.insertUnitCount;
	}

	/// <summary>
	/// Builds the PvP interface under InterfacePanel and keeps it, along with the chat panel,
	/// hidden until gobattle. The matchup request goes out directly when attack-model metadata is
	/// already loaded; otherwise downloadMeta receives the name of that request method instead.
	/// </summary>
	private void Start()
	{
		this.currentBattleType = AbstractBattleManager.BATTLETYPE.PVP;
		this.insertButtonList = new BetterList<PvpInsertButtonManager>();
		this.battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/PVP/BattleInterface") as GameObject);
		this.battleInterfaceGameObject.name = "BattleInterface";
		this.skillButtonContainer = this.battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
		this.battleInterface = this.battleInterfaceGameObject.GetComponent<BattleInterface>();
		// The type check keeps a non-PvP interface component from causing a cast exception;
		// pvpBattleInterface simply stays null then.
		if (this.battleInterface is PvpBattleInterface)
		{
			this.pvpBattleInterface = (PvpBattleInterface)this.battleInterface;
		}
		this.initAutoBattleFromPrefs();
		this.battleInterface.gameObject.SetActive(false);
		this.chatObj = NGUITools.AddChild(this.battleInterfaceGameObject, ResourceFactory.Load("prefabs/INTERFACE/ChatPanel") as GameObject);
		this.chatObj.name = "ChatPanel";
		this.chatObj.transform.localPosition = new Vector3(-44f, -10f, 0f);
		this.chatObj.SetActive(false);
		this.bg3Dposition = this.bgScrollManager.transform;
		this.stage = "pvpstage";
		string stagePrefabPath = "prefabs/battle/stagebg/pvpstage/" + this.stage;
		ResourceFactory.instantiateAsyncBgMap(stagePrefabPath, null);
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip, 1f);
		if (ServerData.unitidAtkNum2AttackModelHash.Count <= 0)
		{
			this.downloadMeta("requestPvpInfo");
		}
		else
		{
			this.requestPvpInfo();
		}
		this.deadAlpahList = new BetterList<UnitManager>();
		this.interfacePanel = GameObject.Find("InterfacePanel").transform;
	}

	private void changeBgm(int bgmNum)
	{
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle" + bgmNum) as AudioClip, 1f);
	}

	/// <summary>
	/// Places own units at the slots from the server position data, offset by the current scroll x
	/// so they land on the same screen spot wherever the scroll layer is. Example: slot x 100 with
	/// scroll x -300 gives local x 100 + 300 + 138 = 538. z is a tenth of y, so depth follows the
	/// vertical position.
	/// </summary>
	protected override void setmyUnitPosition()
	{
		int size = this.myUnitList.size;
		float x = this.battleScrollTran.localPosition.x;
		for (int i = 0; i < size; i++)
		{
			float[] postion = this.posManager.getPostion(i, size);
			this.myUnitList[i].MyTransform.localPosition = new Vector3(postion[0] - x + 138f, postion[1], postion[1] / 10f);
		}
	}

	public bool isPreloadBundleComplete()
	{
		return this.isPreLoadComplete;
	}

	/// <summary>
	/// Sends the checkconnect command with the stored connect value. Its reply reaches
	/// ServerConnect, which calls gobattle, so the battle presentation starts only after the server
	/// answers.
	/// </summary>
	private void requestCheckConnect()
	{
		ServerData.ServerLoading();
		Hashtable postData = new Hashtable();
		postData.Add("lang", ServerData.lang);
		postData.Add("svr", ServerData.svr);
		postData.Add("platform", ServerData.platform);
		postData.Add("uid", ServerData.uid);
		postData.Add("account", ServerData.account);
		postData.Add("connectvalue", ServerData.connectValue);
		postData.Add("command", "checkconnect");
		string postString = JsonFx.Json.JsonWriter.Serialize(postData);
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP, base.gameObject, postString, 1, 0, "ServerConnect");
		base.StartCoroutine(request.send());
	}

	/// <summary>
	/// Shows the battle interface and creates the VS animation hidden for the intro to reveal. Each
	/// own unit plays the "winer" pose with "stand" queued after it, then the intro coroutine
	/// starts. vsAnim must exist before startSpeechAction reaches the VS step, which is why it is
	/// created first.
	/// </summary>
	public void gobattle()
	{
		this.pvpBattleInterface.setAutoBattleButton(this.isAutoBattle);
		this.battleInterface.gameObject.SetActive(true);
		this.chatObj.SetActive(false);
		this.vsAnim = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/battleInterface/vsPrefabs") as GameObject);
		this.vsAnim.SetActive(false);
		foreach (UnitManager item in this.myUnitList)
		{
			item.getMainAni().state.SetAnimation(0, "winer", true);
			item.getMainAni().state.AddAnimation(0, "stand", true, 0f);
		}
		base.StartCoroutine(this.startSpeechAction());
		this.pvpBattleInterface.setAutoBattleEffectOn();
		this.tabjoyLogUnits();
		this.tabjoyLogContentUserCount();
	}

	/// <summary>
	/// Virtual entry point for starting the fight; here it only checks the connection, and the
	/// battle proceeds from the reply.
	/// </summary>
	public virtual void startBattle()
	{
		this.requestCheckConnect();
	}

	/// <summary>
	/// Intro sequence: own speech, a pan right to the enemies for their speech, a pan back to the
	/// midpoint with a zoom pulse and the VS animation, then the real fight. The background moves
	/// opposite to the scroll layer at getDefaultCameraMoveSpeed per 320 scroll units, the same
	/// ratio Update uses, so a 1200-unit scroll shifts the background by 3.75 times that speed.
	/// </summary>
	protected IEnumerator startSpeechAction()
	{
		this.showMySpeech();
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(this.battleScrollTran.gameObject, Vector3.left * 1200f * ServerData.WorldScale, 0.5f);
		// Both background pans are measured from this starting position, so the second move lands
		// at half the first offset rather than adding to it.
		Vector3 originalPos = this.bg3Dposition.position;
		Vector3 rightPos = originalPos + this.bg3Dposition.TransformDirection(Vector3.right) * this.bgScrollManager.getDefaultCameraMoveSpeed() * 1200f / 320f;
		iTween.MoveTo(this.bg3Dposition.gameObject, rightPos, 0.5f);
		yield return new WaitForSeconds(0.5f);
		this.showEnemySpeech();
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(this.battleScrollTran.gameObject, Vector3.left * 600f * ServerData.WorldScale, 1f);
		Vector3 centerPos = originalPos + this.bg3Dposition.TransformDirection(Vector3.right) * this.bgScrollManager.getDefaultCameraMoveSpeed() * 600f / 320f;
		iTween.MoveTo(this.bg3Dposition.gameObject, centerPos, 1f);
		this.tweenCameraZoomInAndOut(1.5f, 1f);
		this.vsAnim.SetActive(true);
		this.calculateDiscipleBuf();
		this.showDiscipleEffect();
		yield return new WaitForSeconds(2f);
		this.vsAnim.SetActive(false);
		this.startFirstBattle();
	}

	private void cameraZoomUpdate(float val)
	{
		this.mainCamera.orthographicSize = val;
	}

	/// <summary>
	/// Spawns own units from myTeamJsonData. Entries with an empty unitId are skipped, and a prefab
	/// that fails to load drops that unit silently. Stats are looked up by unitId and grade joined
	/// directly and passives by the two joined with an underscore: unitId "a" with grade 3 gives
	/// keys "a3" and "a_3". A worn costume replaces the base prefab name.
	/// </summary>
	protected override void loadMyUnits()
	{
		BetterList<UnitManager> betterList = new BetterList<UnitManager>();
		int count = this.myTeamJsonData.Count;
		for (int i = 0; i < count; i++)
		{
			JToken unitInfo = this.myTeamJsonData[i];
			UnitCommonModel unitCommonModel = new UnitCommonModel();
			unitCommonModel.setUnitInfo(unitInfo, false, 0);
			if (unitCommonModel.unitId != null && unitCommonModel.unitId.Length > 0)
			{
				string key = unitCommonModel.unitId + unitCommonModel.grade;
				UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key];
				AttackModelManager attackModlManager = new AttackModelManager(key, null);
				string key2 = unitCommonModel.unitId + "_" + unitCommonModel.grade;
				PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[key2];
				string text = unitBaseStatModel.prefabs;
				playerCostume useCostume = ServerData.getUseCostume(unitCommonModel.serverId);
				if (useCostume != null)
				{
					text = useCostume.costume_id;
				}
				string unitPrefabPath = UnitFactory.getUnitPrefabPath(text);
				GameObject gameObject = NGUITools.AddChild(this.unitContainer, ResourceFactory.Load(unitPrefabPath) as GameObject);
				if (gameObject != null)
				{
					UnitManager component = gameObject.GetComponent<UnitManager>();
					component.setUnitInfo(this, unitCommonModel, unitBaseStatModel, attackModlManager, passiveBufModel, false, false);
					betterList.Add(component);
					// Each spawned unit also gets a damage log entry that records its max attack.
					LogDamageModel logDamageModel = new LogDamageModel();
					logDamageModel.unitid = component.commonModel.unitId;
					logDamageModel.grade = component.commonModel.grade;
					logDamageModel.maxatk = component.getLogMaxAtk();
					this.logModelList.Add(logDamageModel);
				}
			}
		}
		// The unsorted spawn list goes to the attack-range ordering, and myUnitList is read after
		// it, so the skill buttons and melee ordering work on the ordered team.
		this.orderMyUnitListByAtkRange(betterList);
		this.makeSkillButtons();
		this.orderMeleeUnits();
		int size = this.myUnitList.size;
		// Places each unit about 1800 units left of its slot, plus up to 50 more at random;
		// makeUnits calls setmyUnitPosition right afterwards, which overwrites these positions.
		for (int j = 0; j < size; j++)
		{
			float[] postion = this.posManager.getPostion(j, size);
			this.myUnitList[j].transform.localPosition = new Vector3(postion[0] - 1800f - UnityEngine.Random.value * 50f, postion[1], postion[1] / 10f);
		}
		// The clone keeps the full starting team for the result dialog, because dead units are
		// removed from myUnitList.
		this.totalMyUnitList = this.myUnitList.Clone();
	}

	public void checkCameraStart()
	{
		this.checkCamera = true;
	}

	/// <summary>
	/// Stops camera following and movement, and eases the zoom back to 1 if a distance-based zoom
	/// step is active.
	/// </summary>
	public void checkCameraEnd()
	{
		this.checkCamera = false;
		this.cameraMove = false;
		if (this.battleCameraScale != 1f)
		{
			this.tweenCameraZoomInAndOut(1f, 0f);
			this.battleCameraScale = 1f;
		}
	}

	/// <summary>
	/// Turns on always-on passives, then releases both teams from waiting with skills enabled,
	/// passing half of each unit's max skill cooldown. It also switches to the second battle track
	/// and starts HP polling. The passives loop finishes before any unit is released.
	/// </summary>
	private void startFirstBattle()
	{
		this.checkCameraStart();
		this.battleInterface.startDeltaTimeLimit();
		for (int i = 0; i < this.myUnitList.size; i++)
		{
			this.myUnitList[i].passiveManager.passiveOnAlways(true);
		}
		for (int j = 0; j < this.myUnitList.size; j++)
		{
			this.myUnitList[j].setUnitWait(false);
			this.myUnitList[j].setSkillEnableCallFromParent(true, this.myUnitList[j].getSkillMaxCoolTime() / 2f);
		}
		for (int k = 0; k < this.enemyList.size; k++)
		{
			this.enemyList[k].setUnitWait(false);
			this.enemyList[k].setSkillEnableCallFromParent(true, this.enemyList[k].getSkillMaxCoolTime() / 2f);
		}
		this.changeBgm(2);
		this.isBattleStarted = true;
		// The auto skill component is added once and reused on later calls.
		if (this.autoManager == null)
		{
			this.autoManager = base.gameObject.AddComponent<AutoSkillManager>();
		}
		this.setUnitMaxHp();
		base.StartCoroutine(this.checkUnitHp());
		this.requestLogMaxAtk();
	}

	/// <summary>
	/// Sums the current HP of living units on each side into the max totals. It adds to the
	/// existing values, so the totals are correct only if it runs once per battle.
	/// </summary>
	private void setUnitMaxHp()
	{
		for (int i = 0; i < this.myUnitList.size; i++)
		{
			UnitManager unitManager = this.myUnitList[i];
			if (unitManager != null)
			{
				if (unitManager.currentState != UnitManager.UNIT_STATE.DEAD)
				{
					this.mySumHpMax += unitManager.commonModel.currentHp;
				}
			}
		}
		for (int j = 0; j < this.enemyList.size; j++)
		{
			UnitManager unitManager2 = this.enemyList[j];
			if (unitManager2 != null)
			{
				if (unitManager2.currentState != UnitManager.UNIT_STATE.DEAD)
				{
					this.enemySumHpMax += unitManager2.commonModel.currentHp;
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the HP bars every 0.2 seconds by restarting itself; the chain ends after the first
	/// pass that finds isBattleFinished set.
	/// </summary>
	private IEnumerator checkUnitHp()
	{
		yield return new WaitForSeconds(0.2f);
		this.setUnitHp();
		if (!this.isBattleFinished)
		{
			base.StartCoroutine(this.checkUnitHp());
		}
	}

	/// <summary>
	/// Example: own living HP of 600 against a starting 1200, and enemy HP of 0 against 900, give
	/// bar fractions 0.5 and 0. Dead or null entries count as zero.
	/// </summary>
	private void setUnitHp()
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < this.myUnitList.size; i++)
		{
			UnitManager unitManager = this.myUnitList[i];
			if (unitManager != null)
			{
				if (unitManager.currentState != UnitManager.UNIT_STATE.DEAD)
				{
					num += unitManager.commonModel.currentHp;
				}
			}
		}
		for (int j = 0; j < this.enemyList.size; j++)
		{
			UnitManager unitManager2 = this.enemyList[j];
			if (unitManager2 != null)
			{
				if (unitManager2.currentState != UnitManager.UNIT_STATE.DEAD)
				{
					num2 += unitManager2.commonModel.currentHp;
				}
			}
		}
		this.pvpBattleInterface.setHpBar(num / (float)this.mySumHpMax, num2 / (float)this.enemySumHpMax);
	}

	/// <summary>
	/// Slows time to 0.15 for the finishing effect. WaitForSeconds counts scaled time, so the waits
	/// below last longer in real time while the scale stays reduced. The victory request goes out
	/// with the win animation, and its reply opens the result dialog.
	/// </summary>
	private IEnumerator showWinEffect()
	{
		Time.timeScale = 0.15f;
		this.showBattleFinishEffect();
		this.callDelayRecoverTimescale();
		yield return new WaitForSeconds(1.5f);
		this.changeBgm(1);
		GameObject winEffectObj = NGUITools.AddChild(this.battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagebattlewineffectPrefab") as GameObject);
		winEffectObj.transform.localPosition = new Vector3(0f, 25f, 0f);
		SkeletonAnimation winAni = winEffectObj.GetComponent<SkeletonAnimation>();
		winAni.state.SetAnimation(0, "animation", false);
		this.requestVictory();
		this.chatObj.GetComponent<Chat>().multichatClose();
		yield return new WaitForSeconds(0.3f);
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/bm_buy") as AudioClip, 1f);
		yield return new WaitForSeconds(2.3f);
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip, 1f);
	}

	private void showBossAppearEffect()
	{
		this.bossAppearEffectObj = NGUITools.AddChild(this.battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/bossappeareffectPrefab") as GameObject);
		SkeletonAnimation component = this.bossAppearEffectObj.GetComponent<SkeletonAnimation>();
		component.state.SetAnimation(0, "animation", false);
	}

	/// <summary>
	/// Acts only when no enemies remain, and only on the first such call. Setting isBattleFinished
	/// also stops Update's position checks and the HP polling chain. Own skills are disabled and
	/// the HP bars get one last refresh before the win sequence.
	/// </summary>
	public override void battleFinishCallback()
	{
		if (this.enemyList.size < 1 && !this.isBattleFinished)
		{
			for (int i = 0; i < this.myUnitList.size; i++)
			{
				this.myUnitList[i].setSkillEnableCallFromParent(false, 0f);
			}
			this.isBattleFinished = true;
			this.battleInterface.stopDeltaTimeLimit();
			this.isCheckingBattleMapMove = false;
			this.setUnitHp();
			base.StartCoroutine(this.showWinEffect());
		}
	}

	/// <summary>
	/// The base call handles the dead enemy first; the all-dead flag is set only when the list is
	/// empty after that.
	/// </summary>
	public override void enemyDeadCallback(UnitManager enemy)
	{
		base.enemyDeadCallback(enemy);
		if (this.enemyList != null && this.enemyList.size <= 0)
		{
			this._isEnemyAllDead = true;
		}
	}

	/// <summary>
	/// Moves the unit from the active list to the dead list. When none remain, the camera is reset
	/// and gameOver runs; otherwise the survivors are reordered so positions and melee order match
	/// the smaller team.
	/// </summary>
	public override void myUnitDeadCallback(UnitManager myUnit)
	{
		this.isMyUnitDead = true;
		this.myUnitList.Remove(myUnit);
		this.deadAlpahList.Add(myUnit);
		this.insertUnitCount++;
		for (int i = 0; i < this.insertButtonList.size; i++)
		{
			this.insertButtonList[i].setTrue();
		}
		if (this.myUnitList.size == 0)
		{
			this.checkCameraEnd();
			this.gameOver();
			this.chatObj.GetComponent<Chat>().multichatClose();
		}
		else
		{
			this.orderMyUnitListByAtkRange(this.myUnitList);
			this.orderMeleeUnits();
		}
	}

	public void setMyWaitUnitList()
	{
	}

	/// <summary>
	/// Builds enemies for the current stepCount from the matching JSON array, for steps 1 to 3. Any
	/// other step adds none but still shifts the existing enemies. Each enemy is placed from its
	/// appear coordinates, set waiting with a 10000 detection range, and the lowest log defence
	/// seen is recorded.
	/// </summary>
	private void makeEnemy()
	{
		if (this.enemyList == null)
		{
			this.enemyList = new BetterList<UnitManager>();
		}
		int num = 0;
		JArray jArray = null;
		if (this.stepCount == 1)
		{
			jArray = this.enemyJsonData1;
		}
		else if (this.stepCount == 2)
		{
			jArray = this.enemyJsonData2;
		}
		else if (this.stepCount == 3)
		{
			jArray = this.enemyJsonData3;
		}
		if (jArray != null)
		{
			num = jArray.Count;
			// remainEnemyCount starts at twice the entry count and drops by one per entry, skipped
			// ones included, so it ends equal to the entry count.
			this.remainEnemyCount = num * 2;
			BetterList<UnitManager> betterList = new BetterList<UnitManager>();
			for (int i = 0; i < num; i++)
			{
				JToken unitInfo = jArray[i];
				UnitCommonModel unitCommonModel = new UnitCommonModel();
				unitCommonModel.setUnitInfo(unitInfo, false, 0);
				if (unitCommonModel.unitId != null && unitCommonModel.unitId.Length > 0)
				{
					string key = unitCommonModel.unitId + unitCommonModel.grade;
					UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key];
					AttackModelManager attackModlManager = new AttackModelManager(key, null);
					string key2 = unitCommonModel.unitId + "_" + unitCommonModel.grade;
					PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[key2];
					string text = unitBaseStatModel.prefabs;
					playerCostume useEnemyCostume = ServerData.getUseEnemyCostume(unitCommonModel.serverId);
					if (useEnemyCostume != null)
					{
						text = useEnemyCostume.costume_id;
					}
					string unitPrefabPath = UnitFactory.getUnitPrefabPath(text);
					GameObject gameObject = NGUITools.AddChild(this.unitContainer, ResourceFactory.Load(unitPrefabPath) as GameObject);
					if (gameObject != null)
					{
						UnitManager component = gameObject.GetComponent<UnitManager>();
						// Subtracting the scroll x keeps the spawn point fixed on screen, 1400
						// units further right than appearX.
						component.MyTransform.localPosition = new Vector3(unitCommonModel.appearX + 1400f - this.battleScrollTran.localPosition.x, unitCommonModel.appearY, unitCommonModel.appearY / 10f);
						component.setUnitInfo(this, unitCommonModel, unitBaseStatModel, attackModlManager, passiveBufModel, true, false);
						component.setEnemyDetectingRange(10000f);
						component.setUnitWait(true);
						betterList.Add(component);
						if (component.getLogDef() < this.minEnemyDef)
						{
							this.minEnemyDef = component.getLogDef();
						}
					}
				}
				this.remainEnemyCount--;
			}
			// Selection sort by normal attack range, shortest first: ranges 300, 150 and 500 come
			// out as 150, 300, 500. A unit is picked only if its range is under 2000; when none
			// is, index 0 is taken, so such units keep their order at the end.
			BetterList<UnitManager> betterList2 = new BetterList<UnitManager>();
			while (betterList.size > 0)
			{
				float num2 = 2000f;
				int index = 0;
				for (int j = 0; j < betterList.size; j++)
				{
					if (betterList[j].atkModelManager.normalAttackModel.attackRange < num2)
					{
						index = j;
						num2 = betterList[j].atkModelManager.normalAttackModel.attackRange;
					}
				}
				betterList2.Add(betterList[index]);
				betterList.RemoveAt(index);
			}
			// Enemies are appended to both the live list and the total list, and the total list
			// keeps them for the result dialog.
			for (int k = 0; k < betterList2.size; k++)
			{
				this.enemyList.Add(betterList2[k]);
				this.totalEnemyUnitList.Add(betterList2[k]);
			}
			for (int l = 0; l < this.enemyList.size; l++)
			{
				this.enemyList[l].enemyPassiveCall();
			}
		}
		this.setEnemyUnitPosition();
	}

	private void makeMoreEnemy(string unitType = null)
	{
	}

	/// <summary>
	/// Shifts each enemy from where it already is rather than setting an absolute position: x gains
	/// the absolute slot x minus 500, and y gains the slot y. Example: an enemy at x 1600 with slot
	/// x -200 moves to 1600 + 200 - 500 = 1300. Calling it twice applies the shift twice.
	/// </summary>
	protected override void setEnemyUnitPosition()
	{
		int size = this.enemyList.size;
		for (int i = 0; i < size; i++)
		{
			float[] postion = this.posManager.getPostion(i, size);
			float num = Mathf.Abs(postion[0]);
			this.enemyList[i].MyTransform.localPosition = new Vector3(this.enemyList[i].MyTransform.localPosition.x + num - 500f, this.enemyList[i].MyTransform.localPosition.y + postion[1], (this.enemyList[i].MyTransform.localPosition.y + postion[1]) / 10f);
		}
	}

	/// <summary>
	/// Measures from the leftmost own unit to the rightmost enemy and aims the camera at the
	/// midpoint, negated because the scroll layer moves opposite to the view. Example: own leftmost
	/// -200 and enemy rightmost 900 give a distance of 1100 and a target of -(550 - 200) = -350.
	/// Nothing happens unless both sides have at least one transform.
	/// </summary>
	private void calculateMap()
	{
		float num = float.MaxValue;
		float num2 = float.MinValue;
		float num3 = float.MinValue;
		bool flag = false;
		bool flag2 = false;
		for (int i = 0; i < this.MyUnitList.size; i++)
		{
			if (this.MyUnitList[i].MyTransform != null)
			{
				float x = this.MyUnitList[i].MyTransform.localPosition.x;
				if (x < num)
				{
					num = x;
				}
				if (x > num2)
				{
					num2 = x;
				}
				flag = true;
			}
		}
		for (int j = 0; j < this.EnemyList.size; j++)
		{
			if (this.EnemyList[j].MyTransform != null)
			{
				float x2 = this.EnemyList[j].MyTransform.localPosition.x;
				if (x2 > num3)
				{
					num3 = x2;
				}
				flag2 = true;
			}
		}
		if (flag && flag2)
		{
			this.battleDistanceX = num3 - num;
			this.cameraTargetX = (this.battleDistanceX / 2f + num) * -1f;
			// Movement starts only past a 10-unit gap, the same band in which Update stops moving,
			// so small drifts don't restart it.
			if (Mathf.Abs(this.battleScrollTran.localPosition.x - this.cameraTargetX) > 10f && this.checkCamera)
			{
				this.cameraMove = true;
			}
			this.cameraMoveFunc();
		}
	}

	/// <summary>
	/// Picks a zoom step from the battle width in bands of 100 above 1000. A width of 1150 falls in
	/// 1100 to 1200, giving zoom 1.25 and scale 1.2. battleCameraScale records the band, so each
	/// tween runs once per band change. The zoom passed is 0.05 above the stored scale, except in
	/// the 1.1 band, which uses 1.15. Widths of 1500 or more match no band and keep the current
	/// zoom.
	/// </summary>
	private void cameraMoveFunc()
	{
		float num = 1000f;
		if (this.battleDistanceX < num && this.battleCameraScale != 1f)
		{
			this.tweenCameraZoomInAndOut(1f, 0f);
			this.battleCameraScale = 1f;
		}
		else if (this.battleDistanceX >= num && this.battleDistanceX < num * 1.1f && this.battleCameraScale != 1.1f)
		{
			this.tweenCameraZoomInAndOut(1.15f, 0f);
			this.battleCameraScale = 1.1f;
		}
		else if (this.battleDistanceX >= num * 1.1f && this.battleDistanceX < num * 1.2f && this.battleCameraScale != 1.2f)
		{
			this.tweenCameraZoomInAndOut(1.25f, 0f);
			this.battleCameraScale = 1.2f;
		}
		else if (this.battleDistanceX >= num * 1.2f && this.battleDistanceX < num * 1.3f && this.battleCameraScale != 1.3f)
		{
			this.tweenCameraZoomInAndOut(1.35f, 0f);
			this.battleCameraScale = 1.3f;
		}
		else if (this.battleDistanceX >= num * 1.3f && this.battleDistanceX < num * 1.4f && this.battleCameraScale != 1.4f)
		{
			this.tweenCameraZoomInAndOut(1.45f, 0f);
			this.battleCameraScale = 1.4f;
		}
		else if (this.battleDistanceX >= num * 1.4f && this.battleDistanceX < num * 1.5f && this.battleCameraScale != 1.5f)
		{
			this.tweenCameraZoomInAndOut(1.55f, 0f);
			this.battleCameraScale = 1.5f;
		}
	}

	/// <summary>
	/// Each frame runs the position check on its timer while the battle is on, then the enemy
	/// scroll, the camera target update and the camera move, in that order, so the move uses this
	/// frame's target.
	/// </summary>
	private void Update()
	{
		if (!this.isBattleFinished)
		{
			this.duplicateCheckDelta -= Time.deltaTime;
			if (this.duplicateCheckDelta <= 0f)
			{
				this.duplicateCheckDelta = DUPLICATE_CHECK_DELAY;
				// With a single own unit there is nothing to adjust.
				if (this.myUnitList.size > 1)
				{
					this.adjustAllUnitPosition();
				}
			}
		}
		if (this.isScrolling && this.enemyList.size > 0)
		{
			float num = 300f;
			float num2 = Time.deltaTime;
			if (this.isScrollStoping)
			{
				this.scrollStopTime -= num2;
				// While stopping, the speed is 600 times the remaining stop time, so it falls as
				// that time runs out; for example, 0.25 s left gives 150 units per second.
				num *= this.scrollStopTime * 2f;
			}
			for (int i = 0; i < this.enemyList.size; i++)
			{
				Vector3 localPosition = this.enemyList[i].MyTransform.localPosition;
				localPosition.x -= num2 * num;
				this.enemyList[i].MyTransform.localPosition = localPosition;
			}
		}
		if (this.checkCamera)
		{
			this.calculateMap();
		}
		if (this.cameraMove)
		{
			// The scroll layer moves 240 units per second (320 × 0.75) toward the target, and the
			// background moves the opposite way at 0.75 of its default camera speed. Inside the
			// ±10 band the move flag clears, and calculateMap sets it again when the gap grows.
			if (this.battleScrollTran.localPosition.x > this.cameraTargetX + 10f)
			{
				Vector3 localPosition2 = this.battleScrollTran.localPosition;
				Vector3 lhs = this.battleScrollTran.TransformDirection(Vector3.left);
				float num3 = Time.deltaTime * 320f;
				localPosition2 += lhs * num3 * 0.75f;
				this.battleScrollTran.localPosition = localPosition2;
				Vector3 localPosition3 = this.bg3Dposition.localPosition;
				lhs = this.bg3Dposition.TransformDirection(Vector3.right);
				num3 = Time.deltaTime * this.bgScrollManager.getDefaultCameraMoveSpeed();
				localPosition3 += lhs * num3 * 0.75f;
				this.bg3Dposition.localPosition = localPosition3;
			}
			else if (this.battleScrollTran.localPosition.x < this.cameraTargetX - 10f)
			{
				Vector3 localPosition4 = this.battleScrollTran.localPosition;
				Vector3 lhs2 = this.battleScrollTran.TransformDirection(Vector3.right);
				float num4 = Time.deltaTime * 320f;
				localPosition4 += lhs2 * num4 * 0.75f;
				this.battleScrollTran.localPosition = localPosition4;
				Vector3 localPosition5 = this.bg3Dposition.localPosition;
				lhs2 = this.bg3Dposition.TransformDirection(Vector3.left);
				num4 = Time.deltaTime * this.bgScrollManager.getDefaultCameraMoveSpeed();
				localPosition5 += lhs2 * num4 * 0.75f;
				this.bg3Dposition.localPosition = localPosition5;
			}
			else
			{
				this.cameraMove = false;
			}
		}
	}

	/// <summary>
	/// Takes the own team and the waiting units from a reply; the matchup branch of ServerConnect
	/// sets myTeamJsonData directly and does not read my_wait_unit.
	/// </summary>
	public void setMyTeam(JToken result)
	{
		this.myTeamJsonData = result.Value<JArray>("my_list");
		this.myWaitUnitJsonData = result.Value<JArray>("my_wait_unit");
	}

	/// <summary>
	/// The speech box spawns on the first own unit and is then re-parented to InterfacePanel,
	/// keeping its world position without following the unit. At least one own unit must exist.
	/// </summary>
	private void showMySpeech()
	{
		BattleSpeechDialog component = NGUITools.AddChild(this.myUnitList[0].gameObject, ResourceFactory.Load("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog>();
		component.pvpInit(this.myUnitList[0], LangFormatString.formatString(Lang.getString("CL00601", false), new string[]
		{
			ServerData.playerName
		}), false);
		component.transform.parent = this.interfacePanel;
	}

	/// <summary>
	/// The enemy speech uses the last enemy, which after makeEnemy's sort is the one with the
	/// longest attack range; the enemy list must not be empty.
	/// </summary>
	private void showEnemySpeech()
	{
		foreach (UnitManager current in this.enemyList)
		{
			current.getMainAni().state.SetAnimation(0, "winer", true);
			current.getMainAni().state.AddAnimation(0, "stand", true, 0f);
		}
		BattleSpeechDialog component = NGUITools.AddChild(this.enemyList[this.enemyList.size - 1].gameObject, ResourceFactory.Load("prefabs/BattleSpeech/SpeechBox") as GameObject).GetComponent<BattleSpeechDialog>();
		component.pvpInit(this.enemyList[this.enemyList.size - 1], LangFormatString.formatString(Lang.getString("CL00602", false), new string[]
		{
			this.enemyName
		}), false);
		component.transform.parent = this.interfacePanel;
	}

	/// <summary>
	/// Spawns both teams: own units load and take their slots, and stepCount is advanced before
	/// makeEnemy, which picks its enemy array by that count. Everyone is held waiting until
	/// startFirstBattle releases them, and the skill buttons are placed and the scroll flags
	/// cleared.
	/// </summary>
	public void makeUnits()
	{
		GameObject gameObject = GameObject.Find("LoadingPanel");
		ServerData.deleteLoadingItem(gameObject);
		this.loadMyUnits();
		this.preLoadAllEnemy();
		this.setmyUnitPosition();
		this.stepCount++;
		this.makeEnemy();
		this.skillButtonContainer.localPosition = new Vector3(300f, -260f, 0f);
		this.skillButtonContainer.localScale = new Vector3(0.9f, 0.9f, 1f);
		this.isScrolling = false;
		this.isScrollStoping = false;
		this.scrollStopTime = 0f;
		foreach (UnitManager current in this.myUnitList)
		{
			current.setUnitWait(true);
		}
		foreach (UnitManager current2 in this.enemyList)
		{
			current2.setUnitWait(true);
		}
	}

	/// <summary>
	/// Shows the rematch loading panel, creating it only on first use, then sends a matchup request
	/// flagged as a rematch.
	/// </summary>
	public void reMatch()
	{
		if (this.rematchLoading == null)
		{
			GameObject gameObject = GameObject.Find("LoadingPanel");
			GameObject obj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/PVP/pvpRematchLoadingPrefab") as GameObject);
			this.rematchLoading = obj.GetComponent<PvpRematchLoadingManager>();
		}
		this.rematchLoading.init(Lang.getString("CL00848", false));
		this.requestReMatchInfo();
	}

	/// <summary>
	/// Asks the server for an opponent, attaching the guide mission id when a PvP join or try guide
	/// mission is in progress. The reply goes to the matchup branch of ServerConnect, which may
	/// call this again when no opponent comes back.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	protected void requestPvpInfo()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		if (ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.PVP_JOIN))
		{
			hashtable.Add("guidemission", ServerData.guideModel.id);
		}
		if (ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.PVP_TRY))
		{
			hashtable.Add("guidemission", ServerData.guideModel.id);
		}
		hashtable.Add("command", "matchup");
		string postString = JsonFx.Json.JsonWriter.Serialize(hashtable);
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP_MATCHUP, base.gameObject, postString, 1, 0, "ServerConnect");
		base.StartCoroutine(request.send());
	}

	/// <summary>
	/// Builds the same request as requestPvpInfo plus a rematch field; the reply goes through the
	/// same matchup branch.
	/// </summary>
	private void requestReMatchInfo()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("rematch", "rematch");
		if (ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.PVP_JOIN))
		{
			hashtable.Add("guidemission", ServerData.guideModel.id);
		}
		if (ServerData.checkGuideMissionProgress(GuideMissionModel.TYPE.PVP_TRY))
		{
			hashtable.Add("guidemission", ServerData.guideModel.id);
		}
		hashtable.Add("command", "matchup");
		string postString = JsonFx.Json.JsonWriter.Serialize(hashtable);
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP_MATCHUP, base.gameObject, postString, 1, 0, "ServerConnect");
		base.StartCoroutine(request.send());
	}

	/// <summary>
	/// Sends the win with the opponent's uid at most once, with a log stat request sent first. It
	/// is reached from the win effect and also after repeated empty matchups.
	/// </summary>
	public void requestVictory()
	{
		if (!this.isVictoryCalled)
		{
			this.requestLogStat();
			this.isVictoryCalled = true;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("lang", ServerData.lang);
			hashtable.Add("svr", ServerData.svr);
			hashtable.Add("platform", ServerData.platform);
			hashtable.Add("uid", ServerData.uid);
			hashtable.Add("enemyuid", this.enemyuid);
			hashtable.Add("command", "victory");
			string postString = JsonFx.Json.JsonWriter.Serialize(hashtable);
			HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP, base.gameObject, postString, 1, 0, "ServerConnect");
			base.StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Sends the loss with the opponent's uid at most once; its reply opens the result dialog as a
	/// defeat.
	/// </summary>
	public void requestDefeat()
	{
		if (!this.isDefeatCalled)
		{
			this.isDefeatCalled = true;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("lang", ServerData.lang);
			hashtable.Add("svr", ServerData.svr);
			hashtable.Add("platform", ServerData.platform);
			hashtable.Add("uid", ServerData.uid);
			hashtable.Add("enemyuid", this.enemyuid);
			hashtable.Add("command", "defeat");
			string postString = JsonFx.Json.JsonWriter.Serialize(hashtable);
			HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PVP, base.gameObject, postString, 1, 0, "ServerConnect");
			base.StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Waits 2.5 s of scaled time before opening the result dialog with the reply and both full
	/// team lists. The null check keeps a second reply from opening another dialog, and the device
	/// vibrates when that setting is on.
	/// </summary>
	protected virtual IEnumerator resultDelay(JToken result, bool win)
	{
		yield return new WaitForSeconds(2.5f);
		if (this.resultDialogObj == null)
		{
			this.resultDialogObj = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load("prefabs/PVP/pvpResultDialog") as GameObject);
			this.resultDialogObj.transform.localPosition = new Vector3(0f, 0f, -40f);
			this.resultDialogObj.GetComponent<PvpResultManager>().pvpInit(result, win, this.enemyuid, this.totalMyUnitList, this.totalEnemyUnitList);
			if (ServerData.stageClearVibration)
			{
				Handheld.Vibrate();
			}
		}
		yield break;
	}

	/// <summary>
	/// Handles every reply from the requests above by switching on its command field; the loading
	/// indicator is cleared first, whatever the command.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		string text2;
		JToken jToken = JsonConvert.DeserializeObject<JToken>(text);
		text2 = jToken.Value<string>("command");
		switch (text2)
		{
		case "checkconnect":
			this.gobattle();
			break;
		case "matchup":
			this.enemyName = jToken.Value<string>("enemy_name");
			this.enemyuid = jToken.Value<string>("enemy_uid");
			this.myTeamJsonData = jToken.Value<JArray>("my_list");
			this.posManager = new PositionModelManager();
			JToken position = jToken.Value<JToken>("position");
			this.posManager.setData(position);
			this.enemyJsonData1 = jToken.Value<JArray>("enemy_list");
			JArray jArray = jToken.Value<JArray>("enemy_costumelist");
			ServerData.addEnemyCostume(jArray, ServerData.costumeList);
			GameObject gameObject = GameObject.Find("LoadingPanel");
			ServerData.deleteLoadingItem(gameObject);
			// An opponent counts as missing when the uid or the enemy list is null or empty. The
			// first five such replies each send a new matchup while reSearchCount goes from 0 to
			// 4; at 5 the battle is reported as a win instead.
			if (this.enemyuid == null || (this.enemyuid != null && this.enemyuid.Length < 1) || this.enemyJsonData1 == null || (this.enemyJsonData1 != null && this.enemyJsonData1.Count < 1))
			{
				CCLog.Log("enemyName : " + this.enemyName);
				CCLog.Log("enemyuid : " + this.enemyuid);
				CCLog.Log("enemyJsonData1 : " + this.enemyJsonData1);
				CCLog.LogError("not exist enemy : rematch or victory");
				if (this.reSearchCount >= 5)
				{
					this.requestVictory();
				}
				else
				{
					this.requestPvpInfo();
					this.reSearchCount++;
				}
			}
			else
			{
				// With a valid opponent, the start dialog receives this manager and the whole
				// reply.
				GameObject obj = NGUITools.AddChild(this.dialogPanel, ResourceFactory.Load("prefabs/PVP/PvpStartDialog") as GameObject);
				obj.transform.localPosition = new Vector3(0f, 0f, -50f);
				obj.GetComponent<PvpStartDialog>().init(this, jToken);
			}
			if (this.rematchLoading != null)
			{
				this.rematchLoading.delete();
				this.rematchLoading = null;
			}
			// Any completed family missions listed in the reply are shown as toasts.
			JArray array = jToken.Value<JArray>("familycomple");
			if (array != null)
			{
				MissionCompleteToastFactory.showFamillyMissionToast(array, 0f);
			}
			ServerData.guideMission = jToken.Value<JToken>("guideMission");
			ServerData.addGuideMissionProgress();
			break;
		case "victory":
			base.StartCoroutine(this.resultDelay(jToken, true));
			jArray = jToken.Value<JArray>("familycomple");
			if (jArray != null)
			{
				MissionCompleteToastFactory.showFamillyMissionToast(jArray, 0f);
			}
			// When event tracking is on, the reply's coin count and its tier plus one are
			// reported; the victory and defeat branches differ only in their result labels.
			if (ServerData.isTapjoyOn)
			{
				int num = jToken.Value<int>("hcoin");
				string pvpTierNameForTapjoy = ServerData.getPvpTierNameForTapjoy(jToken.Value<int>("tier") + 1);
				string pvpParameter = TapjoyUnityManager.getPvpParameter("win", 0L, 0, num, this.GetSkillCancelCount());
				TapjoyUnityManager.trackEvent("Scenario", "결투장", pvpTierNameForTapjoy, pvpParameter, 0L);
				TabJoyTrackEvent.trackEvent("CONTENT_" + ServerData.lang, "Arena", pvpTierNameForTapjoy, "win");
			}
			break;
		case "defeat":
			base.StartCoroutine(this.resultDelay(jToken, false));
			jArray = jToken.Value<JArray>("familycomple");
			if (jArray != null)
			{
				MissionCompleteToastFactory.showFamillyMissionToast(jArray, 0f);
			}
			if (ServerData.isTapjoyOn)
			{
				int num2 = jToken.Value<int>("hcoin");
				string pvpTierNameForTapjoy2 = ServerData.getPvpTierNameForTapjoy(jToken.Value<int>("tier") + 1);
				string pvpParameter2 = TapjoyUnityManager.getPvpParameter("defeat", 0L, 0, num2, this.GetSkillCancelCount());
				TapjoyUnityManager.trackEvent("Scenario", "결투장", pvpTierNameForTapjoy2, pvpParameter2, 0L);
				TabJoyTrackEvent.trackEvent("CONTENT_" + ServerData.lang, "Arena", pvpTierNameForTapjoy2, "lose");
			}
			break;
		case "logatk":
		{
			// Only a non-empty log key replaces the stored one.
			string text3 = jToken.Value<string>("logkey");
			if (!string.IsNullOrEmpty(text3))
			{
				this.logMaxAtkLogKey = text3;
			}
			break;
		}
		case "notice":
			// arenadenied values 1 and 2 show different toasts and both leave for the town after a
			// delay; other positive values do nothing here.
			if (jToken.Value<int>("arenadenied") > 0)
			{
				int num3 = jToken.Value<int>("arenadenied");
				if (num3 == 1)
				{
					ServerData.legendExit = true;
					ServerData.showToast(Lang.getString("CL02840", false), false);
					base.StartCoroutine(this.delayLoadTown());
				}
				else if (num3 == 2)
				{
					ServerData.legendExit = true;
					ServerData.showToast(LangFormatString.formatString(Lang.getString("CL02897", false), new string[]
					{
						"3"
					}), false);
					base.StartCoroutine(this.delayLoadTown());
				}
			}
			// A message in the reply aborts the PvP flow: loading UI is removed, the message is
			// shown, PVPLOAD is set, and the town loads after a delay.
			if (jToken.Value<string>("msg") != null)
			{
				gameObject = GameObject.Find("LoadingPanel");
				ServerData.deleteLoadingItem(gameObject);
				ServerData.showToast(jToken.Value<string>("msg"), false);
				ServerData.PVPLOAD = true;
				if (this.rematchLoading != null)
				{
					this.rematchLoading.delete();
					this.rematchLoading = null;
				}
				base.StartCoroutine(this.delayLoadTown());
			}
			break;
		}
	}

	/// <summary>
	/// Waits one second of scaled time, then loads the town scene.
	/// </summary>
	private IEnumerator delayLoadTown()
	{
		yield return new WaitForSeconds(1f);
		ServerData.SceneLoading(3f, "town", true);
		yield break;
	}

	/// <summary>
	/// Slides the skill buttons to y -260, the height makeUnits gives them; hideSkillButtons moves
	/// them down to -430 with the same easing and duration.
	/// </summary>
	protected override void showSkillButtons()
	{
		iTween.MoveTo(this.skillButtonContainer.gameObject, iTween.Hash(new object[]
		{
			"y",
			-260,
			"time",
			1f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeOutQuad
		}));
	}

	protected override void hideSkillButtons()
	{
		iTween.MoveTo(this.skillButtonContainer.gameObject, iTween.Hash(new object[]
		{
			"y",
			-430,
			"time",
			1f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeOutQuad
		}));
	}
}
