using System.Reflection;
using UnityEngine;
using Xunit;

// The rules a battle rests on, through AbstractBattleManager: who is a target in range, the order of
// the sides, what a death does, when a battle is won or lost, and the combo bonus on skill damage.
[Collection("Engine")]
public class BattleTests {
	// A battle with no scene behind it: it only counts how it ended.
	class TestBattle : AbstractBattleManager {
		public int wins, defeats;
		protected override void preLoadEffect() { }
		protected override void battleWin() { wins++; }
		protected override void battleDefeat() { defeats++; }
		public void setRemainEnemyCount(int count) { remainEnemyCount = count; }
	}

	static void setField(object target, string name, object value) {
		System.Type type = target.GetType();
		while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) {
			type = type.BaseType;
		}
		type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	// A unit standing at x, with a blank normal attack ("O" ids skip the data tables).
	static UnitManager unitAt(float x, UnitManager.UNIT_STATE state = UnitManager.UNIT_STATE.WAITING_ATTACK) {
		GameObject obj = new GameObject("unit");
		GameObject anim = new GameObject("animMon");
		anim.transform.parent = obj.transform;
		new GameObject("skeleton").AddComponent<SkeletonAnimation>().transform.parent = anim.transform;
		UnitManager unit = obj.AddComponent<UnitManager>();
		setField(unit, "_atkModelManager", new AttackModelManager("O001"));
		setField(unit, "_commonModel", new UnitCommonModel());
		unit.transform.localPosition = new Vector3(x, 0f, 0f);
		unit.currentState = state;
		return unit;
	}

	readonly TestBattle battle;

	public BattleTests() {
		EngineHost.Reset();
		battle = new GameObject("Battlemanager").AddComponent<TestBattle>();
	}

	[Fact]
	public void TargetsAreTheLivingUnitsOfASideWithinRangeOnEitherSide() {
		UnitManager near = unitAt(-50f), far = unitAt(300f), ahead = unitAt(80f);
		battle.EnemyList.Add(near);
		battle.EnemyList.Add(far);
		battle.EnemyList.Add(ahead);
		battle.EnemyList.Add(unitAt(10f, UnitManager.UNIT_STATE.DEAD));
		battle.MyUnitList.Add(unitAt(0f));

		BetterList<UnitManager> targets = battle.getAllEnemyInsideRange(0f, 100f);
		Assert.Equal(2, targets.size);
		Assert.True(targets.Contains(near) && targets.Contains(ahead));
		Assert.Equal(3, battle.getEnemyCountInsideRange(0f, 300f));
		Assert.Equal(1, battle.getAllMineInsideRange(280f, 300f).size);
		Assert.Equal(0, battle.getMineCountInsideRange(280f, 100f));
	}

	[Fact]
	public void TheLeadOfEachSideIsItsUnitNearestTheOther() {
		UnitManager back = unitAt(-400f), front = unitAt(-100f), enemyFront = unitAt(200f), enemyBack = unitAt(600f);
		battle.MyUnitList.Add(back);
		battle.MyUnitList.Add(front);
		battle.EnemyList.Add(enemyBack);
		battle.EnemyList.Add(enemyFront);

		Assert.Same(front, battle.getLeadMyUnit());
		Assert.Same(back, battle.getRearMyUnit());
		Assert.Same(enemyFront, battle.getLeadEnemy());
		Assert.Same(enemyBack, battle.getRearEnemy());
		Assert.Same(front, battle.getDetectedLeadMyUnit(200f, 300f));
		Assert.Null(battle.getDetectedLeadMyUnit(600f, 300f));
	}

	[Fact]
	public void TheBattleIsWonOnceTheLastEnemyDiesAndNoneIsStillToCome() {
		UnitManager enemy = unitAt(200f);
		battle.EnemyList.Add(enemy);
		battle.setRemainEnemyCount(1);

		enemy.currentState = UnitManager.UNIT_STATE.DEAD;
		battle.enemyDeadCallback(enemy);
		Assert.Equal(0, battle.EnemyList.size);
		Assert.False(battle.isEnemyAllDead);
		battle.battleFinishCallback();
		Assert.False(battle.getIsBattleFinished());

		battle.setRemainEnemyCount(0);
		battle.battleFinishCallback();
		battle.battleFinishCallback();
		Assert.True(battle.getIsBattleFinished());
		Assert.Equal(1, battle.wins);
	}

	[Fact]
	public void TheBattleIsLostWhenTheLastOfMyUnitsDiesOrTheClockRunsOut() {
		UnitManager mine = unitAt(0f);
		battle.MyUnitList.Add(mine);
		mine.currentState = UnitManager.UNIT_STATE.DEAD;
		battle.myUnitDeadCallback(mine);
		Assert.Equal(0, battle.MyUnitList.size);
		Assert.True(battle.getIsBattleFinished());
		Assert.Equal(1, battle.defeats);

		// A finished battle is not lost a second time when its clock runs out.
		battle.timeLimitFinishCallback(false);
		Assert.Equal(1, battle.defeats);

		TestBattle other = new GameObject("Battlemanager").AddComponent<TestBattle>();
		other.timeLimitFinishCallback(false);
		Assert.True(other.getIsBattleFinished());
		Assert.Equal(1, other.defeats);
	}

	[Fact]
	public void SkillHitsInAComboAddOnePercentEachUpToThirty() {
		Assert.Equal(0, battle.increaseComboCount(1));
		Assert.Equal(1, battle.increaseComboCount(1));
		Assert.Equal(30, battle.increaseComboCount(40));
		EngineHost.Run(3.5f);
		Assert.Equal(0, battle.increaseComboCount(1));
	}

	// A timed buff (BufFactory's TimeLimitedBufComponent) adds its share while it lasts and takes it back when its
	// time runs out; a timed debuff takes its share and gives it back at its own end.
	[Fact]
	public void TimedBuffsAndDebuffsWearOffWhenTheirTimeRunsOut() {
		UnitManager caster = unitAt(0f), target = unitAt(100f);
		foreach (UnitManager unit in new[] { caster, target }) {
			setField(unit, "_bufModel", new UnitBufModel(unit));
			setField(unit, "_pasBufModel", new UnitBufModel(unit));
		}
		target.commonModel.unitOnlyMaxAtk = 100;
		target.commonModel.unitOnlyMinAtk = 80;
		BufCompnentData atkUp = new BufCompnentData("atk_up", 2f, 0, 1, 1f, 0.5f, "BUFDESC_ATKUP");
		BufCompnentData hitDown = new BufCompnentData("hit_down", 3f, 0, 0, 1f, 0.25f, "BUFDESC_HITDOWN");
		atkUp.bufLevel = hitDown.bufLevel = 1;
		// The bundles of the buff's alert and effect, as a battle's loading leaves them (missing art: blank), in a
		// list of this test's own; the game's list is put back after.
		FieldInfo list = typeof(ResourceFactory).GetField("assetbundleList", BindingFlags.Static | BindingFlags.NonPublic);
		object loaded = list.GetValue(null);
		list.SetValue(null, new System.Collections.Hashtable());
		foreach (string name in new[] { "prefabs/battleinterface.unity3d", "prefabs/battle/effect3d.unity3d" }) {
			CCAssetBundle bundle = new CCAssetBundle();
			bundle.assetBundle = new AssetBundle();
			ResourceFactory.cacheLoadedAssetBundle(name, bundle);
		}
		try {
			Assert.IsType<TimeLimitedBufComponent>(BufFactory.addBufComponent(target, caster, atkUp));
			Assert.IsType<TimeLimitedDebufComponent>(BufFactory.addBufComponent(target, caster, hitDown));
			Assert.Equal(50, target.bufModel.maxAtk);
			Assert.Equal(40, target.bufModel.minAtk);
			Assert.Equal(0.25f, target.bufModel.sumHitRatioDown);

			EngineHost.Run(1.8f);
			Assert.Equal(50, target.bufModel.maxAtk);
			EngineHost.Run(0.5f);
			Assert.Equal(0, target.bufModel.maxAtk);
			Assert.Equal(0, target.bufModel.minAtk);
			Assert.Null(target.GetComponent<TimeLimitedBufComponent>());
			Assert.Equal(0.25f, target.bufModel.sumHitRatioDown);
			EngineHost.Run(1f);
			Assert.Equal(0f, target.bufModel.sumHitRatioDown);
			Assert.Null(target.GetComponent<AbstractBufComponent>());
		} finally {
			list.SetValue(null, loaded);
		}
	}

	// A blow hits by hit rate less evasion, is critical by critical rate, and deals the attack less
	// the share def / (attack + def), raised by the critical damage rate and cut by damage-down buffs.
	[Fact]
	public void ABlowHitsByHitLessEvasionAndDefenceTakesItsShareOfTheDamage() {
		UnitManager attacker = unitAt(0f), target = unitAt(100f);
		foreach (UnitManager unit in new[] { attacker, target }) {
			setField(unit, "_bufModel", new UnitBufModel(unit));
			setField(unit, "_pasBufModel", new UnitBufModel(unit));
		}
		attacker.commonModel.calculatedMinAtk = 100;
		attacker.commonModel.calculatedMaxAtk = 100;
		attacker.commonModel.calculatedHitRate = 1f;
		attacker.commonModel.calculatedCriDamRate = 0.5f;
		target.commonModel.calculatedUnitPDef = 100;
		target.commonModel.calculatedUnitMDef = 300;
		AttackModel blow = new AttackModel();
		blow.incRate = 1f;

		Assert.Equal(1, UnitFactory.isHitAndCritical(attacker, blow, target));
		attacker.commonModel.calculatedCriRate = 1f;
		Assert.Equal(2, UnitFactory.isHitAndCritical(attacker, blow, target));
		target.commonModel.calculatedEvadeRate = 1f;
		Assert.Equal(0, UnitFactory.isHitAndCritical(attacker, blow, target));
		target.bufModel.isInvincible = true;
		Assert.Equal(-1, UnitFactory.isHitAndCritical(attacker, blow, target));

		Assert.Equal(50, UnitFactory.calculateDamage(attacker, blow, target, false));
		Assert.Equal(75, UnitFactory.calculateDamage(attacker, blow, target, true));
		target.bufModel.allDamageDownRatio = 0.2f;
		Assert.Equal(40, UnitFactory.calculateDamage(attacker, blow, target, false));
		blow.isMagicAttack = true;
		Assert.Equal(20, UnitFactory.calculateDamage(attacker, blow, target, false));
	}
}
