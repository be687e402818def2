using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// What every battle shares: the two sides, the lookups that units, bullets and skills make on them
/// (targets in range, lead and rear units), deaths and the end of a battle, camera, speed, auto
/// battle and the skill pause. The scene's "Battlemanager" root carries the subclass that runs the
/// battle; its child "battlescrollcontainer" holds "unitcontainer" and "skilleffectcontainer".
/// </summary>
public abstract partial class AbstractBattleManager : MonoBehaviour
{
	public const float SKILL_PAUSE_TIMESCALE = 0.1f;
	protected const float DUPLICATE_CHECK_DELAY = 1f;
	protected const float SPEED2_TIMESCALE = 1.5f;
	// The keys the stage's repeat options (StageRepeatOptionManager) set with the player's uid.
	private const string AUTOBATTLE_KEY = "stageautobattle";
	private const string SPEED2_KEY = "stagespeedon";
	private const float PERFECT_CANCEL_TIME_LIMIT = 0.5f;
	private const float COMBO_KEEP_TIME = 3f;
	// The data tables a battle needs, as the cut scene loads them; downloadMeta fetches them from DATA_URL.
	private static readonly string[] META_TABLES = { "atkdata", "itemdata", "unitdata", "weaponenchantdata", "bufdata", "unitpassive", "contentdesc" };

	protected BetterList<UnitManager> myUnitList = new BetterList<UnitManager>();
	protected BetterList<UnitManager> enemyList = new BetterList<UnitManager>();
	protected BetterList<UnitManager> totalMyUnitList = new BetterList<UnitManager>();
	protected BetterList<UnitManager> totalEnemyUnitList = new BetterList<UnitManager>();
	protected BetterList<UnitManager> deadAlpahList = new BetterList<UnitManager>();
	protected BetterList<UnitManager> summonUnitList = new BetterList<UnitManager>();
	protected BetterList<UnitCommonModel> myWaitUnitList = new BetterList<UnitCommonModel>();
	protected BetterList<UnitCommonModel> enemyWaitUnitList = new BetterList<UnitCommonModel>();
	protected BetterList<RelayUnitItem> asq = new BetterList<RelayUnitItem>();
	protected BetterList<SkillButtonManager> skillButtonManagerList = new BetterList<SkillButtonManager>();
	protected BetterList<LogDamageModel> logModelList = new BetterList<LogDamageModel>();
	protected BetterList<BufCompnentData> mySpecialBufList;
	protected BetterList<BufCompnentData> enemySpecialBufList;

	protected JArray myTeamJsonData, myWaitUnitJsonData, enemyWaitUnitJsonData;
	protected JArray enemyJsonData1, enemyJsonData2, enemyJsonData3;
	protected PositionModelManager posManager;

	public BattleInterface battleInterface;
	protected GameObject battleInterfaceGameObject;
	protected Transform skillButtonContainer;
	protected AutoSkillManager autoManager;
	public BattleStarCheckManager battleStarCheckManager = new BattleStarCheckManager();
	public BattleStarConditionModel starConditionModel;
	public string narrationString;
	public string dropAccName;
	public GameObject perfectcancelPreEffectObj;

	protected BATTLETYPE currentBattleType;
	protected float battleCameraScale = 1f;
	protected float battleDistanceX;
	protected float cameraTargetX;
	protected bool cameraMove;
	protected bool needCameraMoveDoubleSpeed;
	protected bool isPerfectCancelZooming;
	protected bool isCheckingBattleMapMove;
	protected int stepCount;
	protected int remainEnemyCount;
	protected int minEnemyDef = int.MaxValue;
	protected string logMaxAtkLogKey;

	protected bool isBattleFinished;
	protected bool isBattleStarted;
	protected bool isMyUnitDead;
	protected bool _isEnemyAllDead;
	protected bool isPreLoadComplete;
	protected bool isAutoBattle;
	protected bool isSpeed2Battle;
	protected bool isRepeatBattle;
	protected bool isGiveUp;

	protected UnitManager currentBufHero;
	protected float specialInterval;
	protected SkeletonAnimation heroAnim;

	public long MyBossDamageSum;
	public long MyDamageSum;
	public long EnemyDamageSum;
	public bool isMyUnitProvoke;

	private int mySkillCount, enemySkillCount;
	private int comboCount;
	protected int maxComboCount;
	private float lastComboTime = -100f;
	private int skillCancelCount;
	private BetterList<UnitManager> skillPauseUnitList = new BetterList<UnitManager>();
	private BetterList<UnitManager> skillUsingUnitList = new BetterList<UnitManager>();
	private UnitManager myAreaBuffer, enemyAreaBuffer;
	private GameObject skillDarkLayerObj;
	private bool isBattleFinishEffectShown;
	private float duplicateCheckDelta;

	private Transform _battleScrollTran;
	private GameObject _unitContainer;
	private Transform _skillEffectParent;
	private BackGround3DManager _bgScrollManager;
	private GameObject _dialogPanel;
	private Camera _mainCamera;
	private EffectPool effectPool;

	#region scene objects
	protected Transform battleScrollTran {
		get {
			if (_battleScrollTran == null) {
				_battleScrollTran = transform.FindChild("battlescrollcontainer");
			}
			return _battleScrollTran;
		}
	}

	protected GameObject unitContainer {
		get {
			if (_unitContainer == null) {
				_unitContainer = battleScrollTran.FindChild("unitcontainer").gameObject;
			}
			return _unitContainer;
		}
	}

	protected BackGround3DManager bgScrollManager {
		get {
			if (_bgScrollManager == null) {
				_bgScrollManager = GameObject.Find("BackGround3D").GetComponentInChildren<BackGround3DManager>();
			}
			return _bgScrollManager;
		}
	}

	protected GameObject dialogPanel {
		get {
			if (_dialogPanel == null) {
				_dialogPanel = GameObject.Find("DialogPanel");
			}
			return _dialogPanel;
		}
	}

	protected Camera mainCamera {
		get {
			if (_mainCamera == null) {
				_mainCamera = transform.FindChild("Camera").GetComponent<Camera>();
			}
			return _mainCamera;
		}
	}
	#endregion

	protected virtual void Awake()
	{
		// Bullets and effects that leave the screen are parked under the battle's root until they are used again.
		CommonPool.init(gameObject);
		StartCoroutine(preLoadBundles());
	}

	/// <summary>
	/// The battle's effect bundles (those the bundle list marks BATTLE, which the town unloads) are
	/// downloaded again before the effects are loaded.
	/// </summary>
	private IEnumerator preLoadBundles()
	{
		BetterList<CCAssetBundle> bundles = new BetterList<CCAssetBundle>();
		foreach (CCAssetBundle bundle in ResourceFactory.getAllBundleValues()) {
			if (bundle.loadingType == CCAssetBundle.LOADING_TYPE.BATTLE && bundle.assetBundle == null) {
				bundles.Add(bundle);
			}
		}
		string url = HttpUrlFactory.getAssetBundleUrl();
		foreach (CCAssetBundle bundle in bundles) {
			WWW www = WWW.LoadFromCacheOrDownload(System.IO.Path.Combine(url, bundle.bundleName), bundle.version);
			yield return www;
			if (www.error != null) {
				CCLog.LogError(bundle.bundleName + "  " + www.error);
				break;
			}
			bundle.assetBundle = www.assetBundle;
			bundle.isDone = true;
		}
		preLoadEffect();
	}

	/// <summary>
	/// The battle's interface (prefab under "InterfacePanel", hidden until the team stands) with its
	/// skill buttons, and the auto and double speed settings the player left.
	/// </summary>
	protected void openBattleInterface(BATTLETYPE type, string prefabPath)
	{
		currentBattleType = type;
		battleInterfaceGameObject = NGUITools.AddChild(GameObject.Find("InterfacePanel"), ResourceFactory.Load(prefabPath) as GameObject);
		battleInterfaceGameObject.name = "BattleInterface";
		skillButtonContainer = battleInterfaceGameObject.transform.FindChild("skillbuttoncontainer");
		battleInterface = battleInterfaceGameObject.GetComponent<BattleInterface>();
		initAutoBattleFromPrefs();
		initSpeed2BattleFromPrefs();
		battleInterface.gameObject.SetActive(false);
	}

	/// <summary>
	/// Loads the map and plays the battle music; callbackName (a message) starts the battle once the
	/// data tables are there, downloading them first when they are not.
	/// </summary>
	protected void loadBattle(string bgMapPath, string callbackName)
	{
		ResourceFactory.instantiateAsyncBgMap(bgMapPath, null);
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/battle1") as AudioClip, 1f);
		if (ServerData.unitidAtkNum2AttackModelHash.Count <= 0) {
			downloadMeta(callbackName);
		} else {
			gameObject.SendMessage(callbackName, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>The interface shows, with the auto, double speed and repeat settings and the skill buttons at the bottom.</summary>
	protected void showBattleInterface()
	{
		battleInterface.gameObject.SetActive(true);
		battleInterface.setAutoBattleButton(isAutoBattle);
		battleInterface.setSpeed2Button(isSpeed2Battle);
		battleInterface.setRepeatButton(isRepeatBattle);
		skillButtonContainer.localPosition = new Vector3(250f, -260f, 0f);
	}

	#region lists and properties
	public BetterList<UnitManager> MyUnitList { get { return myUnitList; } }

	public BetterList<UnitManager> EnemyList { get { return enemyList; } }

	public BetterList<UnitManager> SummonUnitList { get { return summonUnitList; } }

	public bool ExistSummonUnit { get { return summonUnitList.size > 0; } }

	public bool IsBattleStarted { get { return isBattleStarted; } }

	public bool isEnemyAllDead { get { return _isEnemyAllDead; } }

	public bool AutoBattle {
		get { return isAutoBattle; }
		set { setAutoBattle(value); }
	}

	public bool Speed2Battle {
		get { return isSpeed2Battle; }
		set { setSpeed2Battle(value); }
	}

	public bool RepeatBattle {
		get { return isRepeatBattle; }
		set { isRepeatBattle = value; }
	}

	public bool getIsBattleFinished() { return isBattleFinished; }

	public bool getIsPvpMode() { return currentBattleType == BATTLETYPE.PVP; }

	public bool getIsRelayPvpMode() { return currentBattleType == BATTLETYPE.RELAYPVP; }

	public bool getIsGuildwarMode() { return currentBattleType == BATTLETYPE.GUILDWAR; }

	public bool getIsGodJailMode() { return currentBattleType == BATTLETYPE.GODJAIL; }

	public int getWave() { return stepCount; }

	public BattleInterface getBattleInterface() { return battleInterface; }

	public GameObject getUnitContainer() { return unitContainer; }

	public Transform getSkillEffectParent()
	{
		if (_skillEffectParent == null) {
			_skillEffectParent = battleScrollTran.FindChild("skilleffectcontainer");
		}
		return _skillEffectParent;
	}

	public EffectPool getEffectPool()
	{
		if (effectPool == null) {
			effectPool = gameObject.AddComponent<EffectPool>();
		}
		return effectPool;
	}

	public BetterList<UnitManager> getAllEnemy() { return enemyList; }

	public BetterList<UnitManager> getAllMine() { return myUnitList; }

	public int GetSkillCancelCount() { return skillCancelCount; }

	public void addskillCancelCount() { skillCancelCount++; }

	/// <summary>The stage battle hands out its reserved drops; other battles drop none.</summary>
	public virtual JArray getReserveItemIdArray() { return null; }
	#endregion

	#region targets
	private static bool isAlive(UnitManager unit)
	{
		return unit != null && unit.CurrentState != UnitManager.UNIT_STATE.DEAD && unit.CurrentState != UnitManager.UNIT_STATE.WAITING_RESURRECTION;
	}

	/// <summary>Living units of the list whose x lies within range of x, on either side.</summary>
	protected static BetterList<UnitManager> getUnitsInsideRange(BetterList<UnitManager> list, float x, float range)
	{
		BetterList<UnitManager> result = new BetterList<UnitManager>();
		for (int i = 0; i < list.size; i++) {
			UnitManager unit = list[i];
			if (isAlive(unit) && Mathf.Abs(unit.getLocalPosition().x - x) <= range) {
				result.Add(unit);
			}
		}
		return result;
	}

	public BetterList<UnitManager> getAllEnemyInsideRange(float x, float range)
	{
		return getUnitsInsideRange(enemyList, x, range);
	}

	public BetterList<UnitManager> getAllMineInsideRange(float x, float range)
	{
		return getUnitsInsideRange(myUnitList, x, range);
	}

	public int getEnemyCountInsideRange(float x, float range)
	{
		return getAllEnemyInsideRange(x, range).size;
	}

	public int getMineCountInsideRange(float x, float range)
	{
		return getAllMineInsideRange(x, range).size;
	}

	/// <summary>The living unit furthest along x (largest when front is true, else smallest).</summary>
	private static UnitManager getEdgeUnit(BetterList<UnitManager> list, bool largestX)
	{
		UnitManager found = null;
		for (int i = 0; i < list.size; i++) {
			UnitManager unit = list[i];
			if (!isAlive(unit)) {
				continue;
			}
			if (found == null || (largestX ? unit.getLocalPosition().x > found.getLocalPosition().x : unit.getLocalPosition().x < found.getLocalPosition().x)) {
				found = unit;
			}
		}
		return found;
	}

	/// <summary>My side faces right: its lead is the unit with the largest x.</summary>
	public UnitManager getLeadMyUnit() { return getEdgeUnit(myUnitList, true); }

	public UnitManager getRearMyUnit() { return getEdgeUnit(myUnitList, false); }

	/// <summary>The enemies face left: their lead is the unit with the smallest x.</summary>
	public UnitManager getLeadEnemy() { return getEdgeUnit(enemyList, false); }

	public UnitManager getRearEnemy() { return getEdgeUnit(enemyList, true); }

	/// <summary>My lead unit if an enemy standing at x can see it within its detect range.</summary>
	public UnitManager getDetectedLeadMyUnit(float x, float range)
	{
		UnitManager lead = getLeadMyUnit();
		if (lead != null && x - lead.getLocalPosition().x <= range) {
			return lead;
		}
		return null;
	}

	public UnitManager getMinHpRateMyUnit(BetterList<UnitManager> list)
	{
		UnitManager found = null;
		float minRate = float.MaxValue;
		for (int i = 0; i < list.size; i++) {
			UnitManager unit = list[i];
			if (!isAlive(unit) || unit.commonModel.calculatedUnitMaxHp <= 0) {
				continue;
			}
			float rate = (float)unit.commonModel.currentHp / unit.commonModel.calculatedUnitMaxHp;
			if (rate < minRate) {
				minRate = rate;
				found = unit;
			}
		}
		return found;
	}

	/// <summary>An enemy inside the skill range whose skill is about to land, for a melee cancel.</summary>
	public UnitManager getPerfectCancelEnemy(UnitManager unit)
	{
		float range = unit.atkModelManager.skillAttackModel1.attackRange;
		BetterList<UnitManager> list = unit.IsEnemy ? myUnitList : enemyList;
		BetterList<UnitManager> inside = getUnitsInsideRange(list, unit.getLocalPosition().x, range);
		for (int i = 0; i < inside.size; i++) {
			if (inside[i].CurrentState == UnitManager.UNIT_STATE.SKILL_ATTACKING && inside[i].isSkillAniPerfectCancel(PERFECT_CANCEL_TIME_LIMIT)) {
				return inside[i];
			}
		}
		return null;
	}

	private BetterList<UnitManager> sideOf(bool isEnemy)
	{
		return isEnemy ? enemyList : myUnitList;
	}

	public bool hasNeedHealUnit(int healValue, bool isEnemy)
	{
		BetterList<UnitManager> list = sideOf(isEnemy);
		for (int i = 0; i < list.size; i++) {
			if (isAlive(list[i]) && list[i].commonModel.calculatedUnitMaxHp - list[i].commonModel.currentHp >= healValue) {
				return true;
			}
		}
		return false;
	}

	public bool hasNeedDotHealUnit(bool isEnemy)
	{
		BetterList<UnitManager> list = sideOf(isEnemy);
		for (int i = 0; i < list.size; i++) {
			if (isAlive(list[i]) && list[i].commonModel.currentHp < list[i].commonModel.calculatedUnitMaxHp) {
				return true;
			}
		}
		return false;
	}

	public bool hasNeedManaHealUnit(int manaHealValue, bool isEnemy)
	{
		BetterList<UnitManager> list = sideOf(isEnemy);
		for (int i = 0; i < list.size; i++) {
			if (isAlive(list[i]) && list[i].getMaxMana() - list[i].commonModel.currentMana >= manaHealValue) {
				return true;
			}
		}
		return false;
	}

	public bool hasNeedDotManaHealUnit(bool isEnemy)
	{
		BetterList<UnitManager> list = sideOf(isEnemy);
		for (int i = 0; i < list.size; i++) {
			if (isAlive(list[i]) && list[i].commonModel.currentMana < list[i].getMaxMana()) {
				return true;
			}
		}
		return false;
	}

	public bool hasNeedCoolReduceUnit(bool isEnemy)
	{
		BetterList<UnitManager> list = sideOf(isEnemy);
		for (int i = 0; i < list.size; i++) {
			if (isAlive(list[i]) && list[i].skillController != null && list[i].skillController.CoolDelay > 0f) {
				return true;
			}
		}
		return false;
	}

	public void checkMyUnitProvoke()
	{
		isMyUnitProvoke = false;
		for (int i = 0; i < myUnitList.size; i++) {
			if (isAlive(myUnitList[i]) && myUnitList[i].bufModel.isProvoke) {
				isMyUnitProvoke = true;
			}
		}
	}

	/// <summary>A guard toggled on covers itself and the units of its side standing behind it.</summary>
	public void SetAreaBuffer(UnitManager buffer, bool isEnemy)
	{
		if (isEnemy) {
			enemyAreaBuffer = buffer;
		} else {
			myAreaBuffer = buffer;
		}
	}

	public bool CheckAreaBuf(UnitManager unit, bool isEnemy)
	{
		UnitManager buffer = isEnemy ? enemyAreaBuffer : myAreaBuffer;
		if (!isAlive(buffer)) {
			return false;
		}
		if (unit == buffer) {
			return true;
		}
		float bufferX = buffer.getLocalPosition().x;
		float unitX = unit.getLocalPosition().x;
		return isEnemy ? unitX >= bufferX : unitX <= bufferX;
	}
	#endregion

	#region deaths and the end of a battle
	/// <summary>A dead enemy leaves the fight; its body stays in deadAlpahList until it fades.</summary>
	public virtual void enemyDeadCallback(UnitManager enemy)
	{
		enemyList.Remove(enemy);
		if (!deadAlpahList.Contains(enemy)) {
			deadAlpahList.Add(enemy);
		}
		if (enemyList.size <= 0 && remainEnemyCount <= 0) {
			_isEnemyAllDead = true;
		}
	}

	public virtual void myUnitDeadCallback(UnitManager myUnit)
	{
		isMyUnitDead = true;
		myUnitList.Remove(myUnit);
		if (!deadAlpahList.Contains(myUnit)) {
			deadAlpahList.Add(myUnit);
		}
		if (!myUnit.commonModel.isIllusion) {
			battleStarCheckManager.adddeadCount();
		}
		checkMyUnitProvoke();
		if (myUnitList.size == 0) {
			gameOver();
		} else {
			orderMyUnitListByAtkRange(myUnitList);
			orderMeleeUnits();
		}
	}

	public void corpseDisapearCallback(UnitManager unit)
	{
		deadAlpahList.Remove(unit);
	}

	public void addSummonUnit(UnitManager unit)
	{
		summonUnitList.Add(unit);
	}

	public void dieSummonUnitCallback(UnitManager unit)
	{
		summonUnitList.Remove(unit);
	}

	/// <summary>
	/// Called by a unit that finds no target left. The battle ends once no enemy is alive and none is
	/// still to come; the skills stop and the win follows.
	/// </summary>
	public virtual void battleFinishCallback()
	{
		if (enemyList.size < 1 && remainEnemyCount <= 0 && !isBattleFinished) {
			for (int i = 0; i < myUnitList.size; i++) {
				myUnitList[i].setSkillEnableCallFromParent(false, 0f);
			}
			isBattleFinished = true;
			isCheckingBattleMapMove = false;
			if (battleInterface != null) {
				battleInterface.stopDeltaTimeLimit();
			}
			battleWin();
		}
	}

	/// <summary>The battles that keep their own result handling override this.</summary>
	protected virtual void battleWin()
	{
	}

	/// <summary>
	/// The battle is lost: every side stops, and the battle that runs reports the defeat in its own
	/// way (a defeat request to the server, or the result dialog).
	/// </summary>
	protected virtual void gameOver()
	{
		if (isBattleFinished) {
			return;
		}
		isBattleFinished = true;
		isCheckingBattleMapMove = false;
		if (battleInterface != null) {
			battleInterface.stopDeltaTimeLimit();
		}
		for (int i = 0; i < enemyList.size; i++) {
			enemyList[i].setSkillEnableCallFromParent(false, 0f);
		}
		for (int i = 0; i < myUnitList.size; i++) {
			myUnitList[i].setSkillEnableCallFromParent(false, 0f);
		}
		if (this is PvpBattleManager) {
			((PvpBattleManager)this).requestDefeat();
		} else if (this is RelayPvpBattleManager) {
			((RelayPvpBattleManager)this).requestDefeat();
		} else if (this is GuildWarBattleManager) {
			if (isGiveUp) {
				((GuildWarBattleManager)this).resultGiveUp();
			} else {
				((GuildWarBattleManager)this).requestDefeat();
			}
		} else if (this is GodJailBattleManager) {
			if (isGiveUp) {
				((GodJailBattleManager)this).resultGiveUp();
			} else {
				((GodJailBattleManager)this).requestDefeat();
			}
		} else if (this is PersonalRaidBattleManager) {
			((PersonalRaidBattleManager)this).defeat();
		} else if (this is TowerBattleManager_20150104) {
			((TowerBattleManager_20150104)this).defeat();
		} else if (this is TutorialBattleManager) {
			((TutorialBattleManager)this).defeat();
		} else {
			battleDefeat();
		}
	}

	/// <summary>The stage and infinity battles open their defeat dialog here.</summary>
	protected virtual void battleDefeat()
	{
	}

	/// <summary>
	/// The interface's clock ran out (false) or the player quit (true): in both cases the battle is
	/// lost, unless it is already over.
	/// </summary>
	public virtual void timeLimitFinishCallback(bool isGiveUp)
	{
		if (isBattleFinished) {
			return;
		}
		this.isGiveUp = isGiveUp;
		checkMyUnitsWait();
		gameOver();
	}

	private void checkMyUnitsWait()
	{
		for (int i = 0; i < myUnitList.size; i++) {
			myUnitList[i].setUnitWait(true);
		}
		for (int i = 0; i < enemyList.size; i++) {
			enemyList[i].setUnitWait(true);
		}
	}

	/// <summary>A guild war paused for more than a minute in total is given up.</summary>
	public void over1MinAfterPause()
	{
		timeLimitFinishCallback(true);
	}
	#endregion

	#region units in formation
	/// <summary>My team and its formation from the server's "myunitlist" and "position".</summary>
	protected void setMyTeam(JToken data)
	{
		myTeamJsonData = data.Value<JArray>("myunitlist");
		posManager = new PositionModelManager();
		posManager.setData(data.Value<JToken>("position"));
	}

	/// <summary>My units stand on their formation slots, 138 right of the visible screen's left.</summary>
	protected void placeMyUnitsInFormation()
	{
		float scrollX = battleScrollTran.localPosition.x;
		for (int i = 0; i < myUnitList.size; i++) {
			float[] pos = posManager.getPostion(i, myUnitList.size);
			myUnitList[i].MyTransform.localPosition = new Vector3(pos[0] - scrollX + 138f, pos[1], pos[1] / 10f);
		}
	}

	/// <summary>Once every DUPLICATE_CHECK_DELAY, units of mine that overlap are spread apart.</summary>
	protected void spreadOverlappingUnits()
	{
		duplicateCheckDelta -= Time.deltaTime;
		if (duplicateCheckDelta <= 0f) {
			duplicateCheckDelta = DUPLICATE_CHECK_DELAY;
			if (myUnitList.size > 1) {
				adjustAllUnitPosition();
			}
		}
	}

	/// <summary>Keeps the list ordered by normal attack range, shortest first.</summary>
	protected void orderMyUnitListByAtkRange(BetterList<UnitManager> list)
	{
		BetterList<UnitManager> source = list.Clone();
		BetterList<UnitManager> ordered = new BetterList<UnitManager>();
		while (source.size > 0) {
			float minRange = float.MaxValue;
			int minIndex = 0;
			for (int i = 0; i < source.size; i++) {
				if (source[i].atkModelManager.normalAttackModel.attackRange < minRange) {
					minRange = source[i].atkModelManager.normalAttackModel.attackRange;
					minIndex = i;
				}
			}
			ordered.Add(source[minIndex]);
			source.RemoveAt(minIndex);
		}
		myUnitList = ordered;
	}

	/// <summary>Melee units take the front slots of the formation; each group keeps its range order.</summary>
	protected void orderMeleeUnits()
	{
		BetterList<UnitManager> ordered = new BetterList<UnitManager>();
		for (int i = 0; i < myUnitList.size; i++) {
			if (myUnitList[i].isMeleeUnit) {
				ordered.Add(myUnitList[i]);
			}
		}
		for (int i = 0; i < myUnitList.size; i++) {
			if (!myUnitList[i].isMeleeUnit) {
				ordered.Add(myUnitList[i]);
			}
		}
		myUnitList = ordered;
	}

	/// <summary>One skill button per unit of my team, in the order of myUnitList.</summary>
	protected void makeSkillButtons()
	{
		skillButtonManagerList = new BetterList<SkillButtonManager>();
		for (int i = 0; i < myUnitList.size; i++) {
			UnitManager unit = myUnitList[i];
			string path = "prefabs/battleInterface/skillbuttonPrefab";
			if (unit.commonModel.isAimControlUnit) {
				path = "prefabs/battleInterface/skillbuttonaimPrefab";
			} else if (unit.commonModel.isChargingUnit || unit.commonModel.isHoldControlUnit) {
				path = "prefabs/battleInterface/skillbuttonchargingPrefab";
			} else if (unit.commonModel.isToggleControlUnit || unit.commonModel.isSkillToggleControlUnit) {
				path = "prefabs/battleInterface/skillbuttontogglePrefab";
			}
			GameObject buttonObj = NGUITools.AddChild(skillButtonContainer.gameObject, ResourceFactory.Load(path) as GameObject);
			buttonObj.transform.localPosition = new Vector3(i * 110f, 0f, 0f);
			SkillButtonManager button = buttonObj.GetComponent<SkillButtonManager>();
			unit.setSkillButtonManager(button, i);
			skillButtonManagerList.Add(button);
		}
	}

	protected void setClickFalse()
	{
		for (int i = 0; i < skillButtonManagerList.size; i++) {
			skillButtonManagerList[i].setClicked(false);
		}
	}

	/// <summary>Takes a waiting unit out of the relay wait list for the fight.</summary>
	protected UnitCommonModel myWaitListParticipation(UnitCommonModel unit)
	{
		for (int i = 0; i < myWaitUnitList.size; i++) {
			if (myWaitUnitList[i].serverId == unit.serverId) {
				UnitCommonModel found = myWaitUnitList[i];
				myWaitUnitList.RemoveAt(i);
				return found;
			}
		}
		return null;
	}

	/// <summary>Units standing on the same lane are spread to free lanes so they do not overlap.</summary>
	protected void adjustAllUnitPosition()
	{
		for (int i = 0; i < myUnitList.size; i++) {
			UnitManager unit = myUnitList[i];
			if (!isAlive(unit) || unit.CurrentState != UnitManager.UNIT_STATE.WAITING_ATTACK) {
				continue;
			}
			for (int j = 0; j < i; j++) {
				UnitManager other = myUnitList[j];
				if (isAlive(other) && Mathf.Abs(other.getLocalPosition().x - unit.getLocalPosition().x) < 40f && Mathf.Abs(other.getLocalPosition().y - unit.getLocalPosition().y) < 20f) {
					unit.DuplicateTargetY = unit.getLocalPosition().y + ((i % 2 == 0) ? 40f : -40f);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds my team from myTeamJsonData: each unit's stats, attacks and passives from the data
	/// tables, its costume's prefab if it wears one; then the formation, the skill buttons, and a start
	/// 1800 left of the slots so the team runs in.
	/// </summary>
	protected virtual void loadMyUnits()
	{
		BetterList<UnitManager> loaded = new BetterList<UnitManager>();
		for (int i = 0; i < myTeamJsonData.Count; i++) {
			UnitManager unit = makeUnit(myTeamJsonData[i], false);
			if (unit != null) {
				loaded.Add(unit);
			}
		}
		orderMyUnitListByAtkRange(loaded);
		makeSkillButtons();
		orderMeleeUnits();
		for (int i = 0; i < myUnitList.size; i++) {
			float[] pos = posManager.getPostion(i, myUnitList.size);
			myUnitList[i].transform.localPosition = new Vector3(pos[0] - 1800f - Random.value * 50f, pos[1], pos[1] / 10f);
		}
		totalMyUnitList = myUnitList.Clone();
	}

	/// <summary>One unit from its server entry, under unitContainer; null for an empty entry.</summary>
	protected UnitManager makeUnit(JToken unitInfo, bool isEnemy)
	{
		UnitCommonModel common = new UnitCommonModel();
		common.setUnitInfo(unitInfo, isEnemy, 0);
		return makeUnit(common, isEnemy);
	}

	protected UnitManager makeUnit(UnitCommonModel common, bool isEnemy)
	{
		if (common.unitId == null || common.unitId.Length == 0) {
			return null;
		}
		string key = common.unitId + common.grade;
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
		AttackModelManager atkManager;
		PassiveBufModel pasModel;
		if (isEnemy) {
			atkManager = new AttackModelManager(key, common.enemyAttackModelUnitId + common.grade);
			pasModel = ServerData.unitid2PassiveBufModelHash[common.enemyAttackModelUnitId + "_" + common.grade] as PassiveBufModel;
		} else {
			atkManager = new AttackModelManager(key, null);
			pasModel = ServerData.unitid2PassiveBufModelHash[common.unitId + "_" + common.grade] as PassiveBufModel;
		}
		string prefab = stat.prefabs;
		playerCostume costume = isEnemy ? null : ServerData.getUseCostume(common.serverId);
		if (costume != null) {
			prefab = costume.costume_id;
		}
		GameObject unitObj = NGUITools.AddChild(unitContainer, ResourceFactory.Load(UnitFactory.getUnitPrefabPath(prefab)) as GameObject);
		if (unitObj == null) {
			return null;
		}
		UnitManager unit = unitObj.GetComponent<UnitManager>();
		unit.setUnitInfo(this, common, stat, atkManager, pasModel, isEnemy, false);
		return unit;
	}

	/// <summary>
	/// Spawns one wave of enemies aheadX right of the screen, each at its appearSec after the wave
	/// starts, standing on guard: an enemy that sees my team comes at it (and stops the stage's scroll);
	/// their skills wait for the battle to start. remainEnemyCount counts the entries still to come.
	/// </summary>
	protected IEnumerator makeEnemyWave(JArray wave, float aheadX)
	{
		if (wave == null) {
			yield break;
		}
		remainEnemyCount = wave.Count;
		float previousAppearSec = 0f;
		for (int i = 0; i < wave.Count; i++) {
			UnitCommonModel common = new UnitCommonModel();
			common.setUnitInfo(wave[i], true, 0);
			if (common.appearSec - previousAppearSec > 0f) {
				yield return new WaitForSeconds(common.appearSec - previousAppearSec);
			}
			previousAppearSec = common.appearSec;
			UnitManager unit = makeUnit(common, true);
			if (unit != null) {
				unit.MyTransform.localPosition = new Vector3(common.appearX + aheadX - battleScrollTran.localPosition.x, common.appearY, common.appearY / 10f);
				unit.setUnitWait(false);
				if (isBattleStarted) {
					unit.setSkillEnableCallFromParent(true, 0f);
				}
				enemyList.Add(unit);
				totalEnemyUnitList.Add(unit);
				unit.enemyPassiveCall();
			}
			remainEnemyCount--;
		}
	}

	protected virtual void setmyUnitPosition()
	{
	}

	protected virtual void setEnemyUnitPosition()
	{
	}

	/// <summary>Loads the prefabs of every enemy wave ahead of time.</summary>
	protected void preLoadAllEnemy()
	{
		JArray[] steps = { enemyJsonData1, enemyJsonData2, enemyJsonData3 };
		foreach (JArray step in steps) {
			if (step == null) {
				continue;
			}
			for (int i = 0; i < step.Count; i++) {
				UnitCommonModel common = new UnitCommonModel();
				common.setUnitInfo(step[i], true, 0);
				UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade] as UnitBaseStatModel;
				if (stat != null) {
					ResourceFactory.preLoad(UnitFactory.getUnitPrefabPath(stat.prefabs));
				}
			}
		}
	}

	/// <summary>The effects every battle shows are loaded first; isPreLoadComplete opens the battle.</summary>
	protected virtual void preLoadEffect()
	{
		ResourceFactory.preLoad("prefabs/battleInterface/damagelabelPrefab");
		ResourceFactory.preLoad("prefabs/battleInterface/criticaldamagelabelPrefab");
		ResourceFactory.preLoad("prefabs/battleInterface/skilldamagelabelPrefab");
		ResourceFactory.preLoad("prefabs/battleInterface/comboLabelPrefab");
		ResourceFactory.preLoad("prefabs/battle/skillstarteffectPrefab");
		isPreLoadComplete = true;
	}
	#endregion

	#region server
	/// <summary>
	/// Fetches the data tables that units are built from, then sends callbackName to this object.
	/// </summary>
	protected void downloadMeta(string callbackName)
	{
		ServerData.ServerLoading();
		StartCoroutine(delayDownloadMeta(callbackName));
	}

	private IEnumerator delayDownloadMeta(string callbackName)
	{
		string[] texts = new string[META_TABLES.Length];
		for (int i = 0; i < META_TABLES.Length; i++) {
			WWW www = new WWW(HttpUrlFactory.DATA_URL + META_TABLES[i] + ".csv");
			yield return www;
			if (www.error != null) {
				ServerData.ServerLoadingDelete();
				CCLog.LogError("meta download failed : " + META_TABLES[i] + " " + www.error);
				yield break;
			}
			texts[i] = www.text;
		}
		FileDecryptManager decryptManager = new FileDecryptManager();
		decryptManager.parseToAttackModel(texts[0], null);
		decryptManager.parseToBaseItemModel(texts[1]);
		decryptManager.parseToBaseStatModel(texts[2]);
		decryptManager.parseToMarkItemModel(texts[3]);
		decryptManager.parseToBufCompnentData(texts[4]);
		decryptManager.parseToPassiveBufModel(texts[5]);
		decryptManager.parseToContentDesc(texts[6]);
		ServerData.ServerLoadingDelete();
		gameObject.SendMessage(callbackName, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Reports the best attack of each unit at the start; the reply's "logkey" comes back to ServerConnect.</summary>
	protected void requestLogMaxAtk()
	{
		Hashtable param = new Hashtable();
		ArrayList units = new ArrayList();
		for (int i = 0; i < logModelList.size; i++) {
			Hashtable unit = new Hashtable();
			unit.Add("unitid", logModelList[i].unitid);
			unit.Add("grade", logModelList[i].grade);
			unit.Add("maxatk", logModelList[i].maxatk);
			units.Add(unit);
		}
		param.Add("units", units);
		param.Add("mindef", minEnemyDef);
		ServerData.requestWithoutLoading(this, HttpUrlFactory.LOGSTAT, "logatk", param);
	}

	/// <summary>Reports the biggest hit of each of my units under the key the first report got.</summary>
	protected void requestLogStat()
	{
		Hashtable param = new Hashtable();
		param.Add("logkey", logMaxAtkLogKey);
		ArrayList units = new ArrayList();
		for (int i = 0; i < totalMyUnitList.size; i++) {
			UnitManager unit = totalMyUnitList[i];
			if (unit == null) {
				continue;
			}
			Hashtable log = new Hashtable();
			log.Add("unitid", unit.commonModel.unitId);
			log.Add("grade", unit.commonModel.grade);
			log.Add("maxdamage", unit.getLogMaxDamage());
			units.Add(log);
		}
		param.Add("units", units);
		ServerData.requestWithoutLoading(this, HttpUrlFactory.LOGSTAT, "logstat", param);
	}

	protected void tabjoyLogUnits()
	{
		if (!ServerData.isTapjoyOn) {
			return;
		}
		for (int i = 0; i < myUnitList.size; i++) {
			TabJoyTrackEvent.trackEvent("UNIT_" + ServerData.lang, currentBattleType.ToString(), myUnitList[i].commonModel.unitId, myUnitList[i].commonModel.level.ToString());
		}
	}

	protected void tabjoyLogContentUserCount()
	{
		if (ServerData.isTapjoyOn) {
			TabJoyTrackEvent.trackEvent("CONTENT_" + ServerData.lang, currentBattleType.ToString(), "join", ServerData.level.ToString());
		}
	}
	#endregion

	#region speed and auto battle
	protected virtual void setAutoBattle(bool value)
	{
		isAutoBattle = value;
		PlayerPrefs.SetInt(AUTOBATTLE_KEY + ServerData.uid, value ? 1 : 0);
		PlayerPrefs.Save();
		refreshAutoManager();
	}

	protected virtual void initAutoBattleFromPrefs()
	{
		isAutoBattle = PlayerPrefs.GetInt(AUTOBATTLE_KEY + ServerData.uid) == 1;
	}

	protected virtual void setSpeed2Battle(bool value)
	{
		isSpeed2Battle = value;
		PlayerPrefs.SetInt(SPEED2_KEY + ServerData.uid, value ? 1 : 0);
		PlayerPrefs.Save();
		refreshBattleSpeed();
	}

	protected virtual void initSpeed2BattleFromPrefs()
	{
		isSpeed2Battle = PlayerPrefs.GetInt(SPEED2_KEY + ServerData.uid) == 1;
	}

	protected void refreshAutoManager()
	{
		if (autoManager == null && isBattleStarted) {
			autoManager = gameObject.AddComponent<AutoSkillManager>();
		}
	}

	protected void refreshBattleSpeed()
	{
		if (skillPauseUnitList.size == 0 && !isBattleFinished) {
			initBattleSpeed();
		}
	}

	/// <summary>The time scale the battle runs at: double speed or normal.</summary>
	public void initBattleSpeed()
	{
		Time.timeScale = isSpeed2Battle ? SPEED2_TIMESCALE : 1f;
	}

	/// <summary>Animation entries run at the battle's own pace; Time.timeScale already carries speed and pauses.</summary>
	public float getTimescale()
	{
		return 1f;
	}

	protected void callDelayRecoverTimescale()
	{
		StartCoroutine(delayRecoverTimescale());
	}

	private IEnumerator delayRecoverTimescale()
	{
		float end = Time.realtimeSinceStartup + 1.5f;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
		initBattleSpeed();
	}

	public void setIsForceTutorialPause(bool isPause)
	{
		Time.timeScale = isPause ? 0f : (isSpeed2Battle ? SPEED2_TIMESCALE : 1f);
	}

	public void setPerfectCancelTimescale(bool isPause)
	{
		if (isPause) {
			Time.timeScale = 0f;
		} else if (skillPauseUnitList.size > 0) {
			Time.timeScale = SKILL_PAUSE_TIMESCALE;
		} else {
			initBattleSpeed();
		}
	}
	#endregion

	#region skills
	public void registerSkillUsing(UnitManager unit, bool isUsing)
	{
		if (isUsing) {
			if (!skillUsingUnitList.Contains(unit)) {
				skillUsingUnitList.Add(unit);
			}
		} else {
			skillUsingUnitList.Remove(unit);
		}
	}

	/// <summary>
	/// While a player skill starts the world slows to SKILL_PAUSE_TIMESCALE; the last release brings
	/// the battle speed back.
	/// </summary>
	public void registerSkillPause(UnitManager unit, bool isPause = true)
	{
		if (isPause) {
			if (!skillPauseUnitList.Contains(unit)) {
				skillPauseUnitList.Add(unit);
			}
			Time.timeScale = SKILL_PAUSE_TIMESCALE;
		} else {
			skillPauseUnitList.Remove(unit);
			if (skillPauseUnitList.size == 0) {
				initBattleSpeed();
			}
		}
	}

	/// <summary>Counts the skills of each side and returns the caster's running number.</summary>
	public int addSkillCount(bool isEnemy)
	{
		if (isEnemy) {
			enemySkillCount++;
		} else {
			mySkillCount++;
		}
		battleStarCheckManager.setSkillCount(mySkillCount, enemySkillCount);
		return isEnemy ? enemySkillCount : mySkillCount;
	}

	/// <summary>
	/// Skill hits on enemies chain into a combo while they come within COMBO_KEEP_TIME of each other;
	/// from the second hit on each adds one percent of damage, up to thirty.
	/// </summary>
	public int increaseComboCount(int count)
	{
		if (Time.time - lastComboTime > COMBO_KEEP_TIME) {
			comboCount = 0;
		}
		lastComboTime = Time.time;
		comboCount += count;
		if (comboCount > maxComboCount) {
			maxComboCount = comboCount;
		}
		int rate = Mathf.Min(comboCount - 1, 30);
		if (battleInterface != null && comboCount > 1) {
			battleInterface.showComboEffect(comboCount.ToString(), "+" + rate + "%");
		}
		return rate;
	}

	public void changeLayerForSkill(UnitManager unit, bool isSkill)
	{
		NGUITools.SetLayer(unit.gameObject, isSkill ? LayerMask.NameToLayer("CC") : unitContainer.layer);
	}

	public void showSkillDarkLayer(bool isShow)
	{
		if (isShow) {
			if (skillDarkLayerObj == null) {
				skillDarkLayerObj = NGUITools.AddChild(getSkillEffectParent().gameObject, ResourceFactory.Load("prefabs/battle/skilldarklayerPrefab") as GameObject);
			}
			skillDarkLayerObj.SetActive(true);
		} else if (skillDarkLayerObj != null) {
			skillDarkLayerObj.SetActive(false);
		}
	}

	public void shakeCamera(AttackModel.CAMERA_SHAKE shakeType)
	{
		Vector3 amount;
		float time;
		switch (shakeType) {
		case AttackModel.CAMERA_SHAKE.LONG_RIGHT: amount = new Vector3(20f, 0f, 0f); time = 0.6f; break;
		case AttackModel.CAMERA_SHAKE.MIDDLE_RIGHT: amount = new Vector3(14f, 0f, 0f); time = 0.4f; break;
		case AttackModel.CAMERA_SHAKE.SHORT_RIGHT: amount = new Vector3(8f, 0f, 0f); time = 0.2f; break;
		case AttackModel.CAMERA_SHAKE.LONG_DOWN: amount = new Vector3(0f, 20f, 0f); time = 0.6f; break;
		case AttackModel.CAMERA_SHAKE.MIDDLE_DOWN: amount = new Vector3(0f, 14f, 0f); time = 0.4f; break;
		case AttackModel.CAMERA_SHAKE.SHORT_DOWN: amount = new Vector3(0f, 8f, 0f); time = 0.2f; break;
		default: return;
		}
		iTween.ShakePosition(battleScrollTran.gameObject, iTween.Hash("amount", amount, "time", time, "islocal", true));
	}

	public void showPerfectCancelPreEffect()
	{
		perfectcancelPreEffectObj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/perfectcancelpreeffectPrefab") as GameObject);
	}

	public void showPerfectCancelShotEffect()
	{
		if (perfectcancelPreEffectObj != null) {
			Destroy(perfectcancelPreEffectObj);
			perfectcancelPreEffectObj = null;
		}
		NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/perfectcancelshoteffectPrefab") as GameObject);
	}

	public void showPerfectCancelStr()
	{
		GameObject strObj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/perfectcancelstrPrefab") as GameObject);
		strObj.transform.localPosition = new Vector3(0f, 150f, 0f);
	}

	/// <summary>The camera closes on the melee unit that cancels; the zoom out brings it back.</summary>
	public void perfectCancelZoomIn(UnitManager unit)
	{
		isPerfectCancelZooming = true;
		Vector3 pos = unit.getLocalPosition();
		bgScrollManager.setSkillFocusIn(pos.x + battleScrollTran.localPosition.x, pos.y);
	}

	public void perfectCancelZoomOut()
	{
		if (isPerfectCancelZooming) {
			isPerfectCancelZooming = false;
			bgScrollManager.setSkillFocusOut();
		}
	}

	public void showBufText(UnitManager caster, bool isLeft, string title, string desc, bool isPassive)
	{
		if (battleInterface != null) {
			battleInterface.showBufText(caster, isLeft, title, desc, isPassive);
		}
	}

	public void cancelSkillDesc(UnitManager caster)
	{
		if (battleInterface != null) {
			battleInterface.cancelSkillDesc(caster);
		}
	}

	public void setMultiChat()
	{
		GameObject chatObj = GameObject.Find("ChatPanel");
		if (chatObj != null) {
			chatObj.GetComponent<Chat>().changeClicked();
		}
	}

	/// <summary>Only the stage battle drops gold; the others ignore it.</summary>
	public virtual void dropGold(Vector3 localPos)
	{
	}
	#endregion

	#region camera and scroll
	/// <summary>Zooms the battle camera and the 3D background together to scale over time seconds.</summary>
	protected void tweenCameraZoomInAndOut(float scale, float time)
	{
		if (time <= 0f) {
			cameraZoomUpdate(scale);
			return;
		}
		iTween.ValueTo(gameObject, iTween.Hash("from", mainCamera.orthographicSize, "to", scale, "time", time, "onupdate", "cameraZoomUpdate", "ignoretimescale", true));
	}

	private void cameraZoomUpdate(float val)
	{
		mainCamera.orthographicSize = val;
		bgScrollManager.setZoom(val);
	}

	protected void stopMapScrollSlowly(float time)
	{
		bgScrollManager.registerStopScrollCallback(gameObject, "scrollStopCallback");
		bgScrollManager.stopScrollSlowly(time);
	}

	[Beebyte.Obfuscator.SkipRename]
	protected virtual void scrollStopCallback()
	{
	}

	protected void showBattleFinishEffect()
	{
		if (isBattleFinishEffectShown) {
			return;
		}
		isBattleFinishEffectShown = true;
		GameObject obj = NGUITools.AddChild(battleInterface.gameObject, ResourceFactory.Load("prefabs/battleInterface/battlefinisheffectPrefab") as GameObject);
		obj.transform.localPosition = new Vector3(0f, 0f, -10f);
	}

	protected virtual void showSkillButtons()
	{
		iTween.MoveTo(skillButtonContainer.gameObject, iTween.Hash("y", -260, "time", 1f, "islocal", true));
	}

	protected virtual void hideSkillButtons()
	{
		iTween.MoveTo(skillButtonContainer.gameObject, iTween.Hash("y", -430, "time", 1f, "islocal", true));
	}
	#endregion

	#region special hero buffs
	/// <summary>
	/// A special hero (a unit whose passive carries an "apo" buff) lends its buffs to its whole side
	/// at the start. Returns the hero whose buffs were applied, or null.
	/// </summary>
	protected UnitManager battleStartWithSpecialHeroCommonBuf(BetterList<UnitManager> list, bool isEnemy)
	{
		UnitManager hero = null;
		BetterList<BufCompnentData> bufList = new BetterList<BufCompnentData>();
		for (int i = 0; i < list.size; i++) {
			UnitPassiveManager passive = list[i].passiveManager;
			if (passive.apo_buf1 != null && !string.IsNullOrEmpty(passive.apo_buf1.is_apobuf)) {
				hero = list[i];
				bufList.Add(passive.apo_buf1);
				if (passive.apo_buf2 != null) {
					bufList.Add(passive.apo_buf2);
				}
				if (passive.apo_buf3 != null) {
					bufList.Add(passive.apo_buf3);
				}
				break;
			}
		}
		for (int i = 0; i < list.size; i++) {
			for (int j = 0; j < bufList.size; j++) {
				list[i].bufOrDebufMotion(hero, bufList[j], true, 0);
			}
		}
		if (isEnemy) {
			enemySpecialBufList = bufList;
		} else {
			mySpecialBufList = bufList;
		}
		return hero;
	}

	protected void calculateDiscipleBuf()
	{
		currentBufHero = battleStartWithSpecialHeroCommonBuf(myUnitList, false);
		battleStartWithSpecialHeroCommonBuf(enemyList, true);
	}

	protected void showDiscipleEffect()
	{
		if (currentBufHero == null) {
			return;
		}
		GameObject box = NGUITools.AddChild(battleInterfaceGameObject, ResourceFactory.Load("prefabs/battleInterface/disciplesEffectPrefab") as GameObject);
		box.transform.FindChild("container/MainPanel/LabelPanel/DisciplesName").GetComponent<UILabel>().text = currentBufHero.baseStatModel.unitnickname + " " + currentBufHero.baseStatModel.unitName;
		Destroy(box, 3f);
	}

	protected string getSpecialHeroillust()
	{
		return currentBufHero == null ? null : currentBufHero.baseStatModel.prefabs;
	}

	[Beebyte.Obfuscator.SkipRename]
	private void heroUnitFadeout(float alpha)
	{
		if (heroAnim != null) {
			heroAnim.skeleton.A = alpha;
		}
	}
	#endregion
}
