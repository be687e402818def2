using System.Collections.Generic;
using EVNEREN;
using UnityEngine;
using Xunit;

// The stage battle from the town: the world map, a stage's information and its team, the battle that fights itself
// out in virtual time, and the result dialogs, against the game server stand-in. The seeded player's stage team
// (L003, C0003, C0004) is far stronger than stage 1-1's two enemies.
static class Stages {
	public const string Map = "DialogPanel/worldMapDialogPrefab(Clone)";
	public const string Info = "DialogPanel/StageInfoDialog(Clone)";
	public const string Team = "TeamDialogPanel/TeamDialog(Clone)";
	public const string Battle = "InterfacePanel/BattleInterface";
	public const string Complete = Battle + "/stageCompleteDialog(Clone)";
	public const string Defeat = Battle + "/stageDefeatDialog(Clone)";

	public static string Label(string path) {
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object at " + path);
		return go.GetComponent<UILabel>().text;
	}

	// Runs frames until an active object stands at path, for at most the given virtual seconds.
	public static bool RunUntil(string path, float seconds) {
		for (float t = 0f; t < seconds && GameObject.Find(path) == null; t += 0.5f) {
			EngineHost.Run(0.5f);
		}
		return GameObject.Find(path) != null;
	}

	// From the town through the map, the stage's information and its team to the battle scene.
	public static AbstractBattleManager Enter(TownSession session, int stage) {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		session.Tap(Map + "/StagePanel/" + stage, "OnClick", null, 5f);
		session.Tap(Info, "join", null, 5f);
		session.Tap(Team, "ok", null, 0f);
		Assert.True(RunUntil(Battle + "/LabelPanel", 20f), session.Screen());
		return GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
	}
}

[Collection("Engine")]
public class StageJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public StageJobTests(TownSession session) {
		this.session = session;
	}

	// The town resumes the tutorial at the step the player's progress saved (a finished one stays finished).
	[Fact]
	public void TownResumesTheSavedTutorialStep() {
		string key = "newCurrentStep" + ServerData.uid;
		try {
			PlayerPrefs.SetInt(key, (int)TUTORIAL_SCRIPT.STAGE3_CLEAR24);
			session.BackToTown();
			Assert.Equal(TutorialFactory.TUTORIALSTEP.T24, TutorialManager.tutorialmanager.getCurrentStep());
			Assert.False(TutorialManager.tutorialmanager.getTutorialComplete());
			PlayerPrefs.SetInt(key, (int)TutorialFactory.TUTORIALSTEP.TUTOEND);
			session.BackToTown();
			Assert.True(TutorialManager.tutorialmanager.getTutorialComplete());
		} finally {
			PlayerPrefs.DeleteKey(key);
			session.BackToTown();
		}
	}

	[Fact]
	public void WorldMapOpensTheStagesInformationFromTheServer() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		Assert.Equal("1-1", Stages.Label(Stages.Map + "/StagePanel/101/StageLabel"));
		session.Tap(Stages.Map + "/StagePanel/101", "OnClick", null, 5f);
		Assert.Equal("1-1(Forest Road)", Stages.Label(Stages.Info + "/container/LabelPanel/StageNumberLabel"));
		Assert.Equal("5", Stages.Label(Stages.Info + "/container/LabelPanel/SpendStaminaLabel"));
		Assert.Contains(Stages.Info + "/container/UnitGridPanel/Grid/unitSmallItem(Clone)[1]/unitSmallItem/UnitSprite [sprite C0008]", session.Screen());
		// Entering opens the stage team, which the server fills with the saved team.
		session.Tap(Stages.Info, "join", null, 5f);
		Assert.Equal("3/5", Stages.Label(Stages.Team + "/CountLabel"));
	}

	[Fact]
	public void ThreeStarStageIsClearedWithATicketForItsStaminaAndShowsTheDrops() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		session.Tap(Stages.Map + "/StagePanel/101", "OnClick", null, 5f);
		int tickets = int.Parse(Stages.Label(Stages.Info + "/container/LabelPanel/TicketLabel"));
		int stamina = ServerData.stamina;
		session.Tap(Stages.Info, "clear1", null, 5f);
		Assert.Equal((tickets - 1).ToString(), Stages.Label(Stages.Info + "/container/LabelPanel/TicketLabel"));
		Assert.Equal(stamina - 5, ServerData.stamina);
		string drops = "DialogPanel/StageClearDIalog(Clone)/DragPanel/Grid/clearItem(Clone)/Contents/";
		Assert.Equal("E3001", GameObject.Find(drops + "itemSmallItem(Clone)/ItemSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("red_rune1", GameObject.Find(drops + "runeSmallItem(Clone)/itemSprite").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void StageBattleIsFoughtOutAndTheWinShowsTheServersRewardsAndLeadsToTheNextStage() {
		session.BackToTown();
		long gold = ServerData.gold;
		AbstractBattleManager battle = Stages.Enter(session, 101);
		var mine = new List<UnitManager>();
		for (int i = 0; i < battle.MyUnitList.size; i++) {
			mine.Add(battle.MyUnitList[i]);
		}
		Assert.Equal(3, mine.Count);
		Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
		Assert.True(battle.getIsBattleFinished());
		Assert.Equal(0, battle.EnemyList.size);
		// The enemies fought back: some of my units were hit, none fell.
		Assert.Contains(mine, u => u.commonModel.currentHp < u.commonModel.calculatedUnitMaxHp);
		Assert.All(mine, u => Assert.True(u.commonModel.currentHp > 0));
		// Cleared fast and with nobody lost: all three stars, as the server's answer confirms.
		Assert.True(battle.starConditionModel.starClear1 && battle.starConditionModel.starClear2 && battle.starConditionModel.starClear3);
		// The dialog shows the server's stageclear answer: the stage's gold, the player's experience (not the heroes' 20) and drops.
		string info = Stages.Complete + "/AddPanel/BattleInfo/";
		Assert.Equal("300", Stages.Label(info + "Label/goldvalue"));
		Assert.Equal("30", Stages.Label(info + "Label/expvalue"));
		Assert.Equal("E3001", GameObject.Find(info + "itemPanel/child0/stageItemSmall(Clone)/ItemSprite").GetComponent<UISprite>().spriteName);

		// On to the next stage: the town opens the map with stage 1-2's information, and the gold has come.
		session.Tap(Stages.Complete, "gotoNextClicked", null, 25f);
		Assert.Equal("town", Application.loadedLevelName);
		Assert.Equal("1-2(Old Bridge)", Stages.Label(Stages.Info + "/container/LabelPanel/StageNumberLabel"));
		Assert.Equal(gold + 300, ServerData.gold);
		Assert.True(ServerData.stageNum >= 101);
	}

	// A hard stage (asked for as 10000 plus its number) plays on its normal stage's rule; its clear raises stagenumhard.
	[Fact]
	public void HardStageIsPlayedOnItsNormalStagesRuleAndItsClearRaisesTheHardProgress() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		session.Tap(Stages.Map, "modeChanged");
		session.Tap(Stages.Map + "/StagePanel/101", "OnClick", null, 5f);
		Assert.Equal("1-1(Forest Road)", Stages.Label(Stages.Info + "/container/LabelPanel/StageNumberLabel"));
		session.Tap(Stages.Info, "join", null, 5f);
		session.Tap(Stages.Team, "ok");
		Assert.True(Stages.RunUntil(Stages.Complete, 80f), session.Screen());
		session.Tap(Stages.Complete, "gotoHomeClicked", null, 25f);
		Assert.Equal(10101, ServerData.stageNumHard);
	}

	[Fact]
	public void SkillButtonUsesTheHerosSkillOnlyWithAnEnemyInItsReach() {
		AbstractBattleManager battle = Stages.Enter(session, 101);
		UnitManager lead = battle.MyUnitList[0];
		Assert.Equal("L003", lead.commonModel.unitId);
		string button = Stages.Battle + "/skillbuttoncontainer/skillbuttonPrefab(Clone)";
		float reach = lead.atkModelManager.skillAttackModel1.attackRange;
		Assert.True(Stages.RunUntil(Stages.Battle, 5f) && RunWhile(() => !battle.IsBattleStarted, 10f));
		// The enemies are still far off: the press is refused with its message.
		Assert.Equal(0, battle.getAllEnemyInsideRange(lead.getLocalPosition().x, reach).size);
		Press(button);
		Assert.NotEqual(UnitManager.UNIT_STATE.SKILL_ATTACKING, lead.CurrentState);
		Assert.Contains("notenoughpower [label \"CL00288\"]", session.Screen());
		// Once an enemy stands in its reach the skill goes off, slowing the battle while it plays.
		Assert.True(RunWhile(() => battle.getAllEnemyInsideRange(lead.getLocalPosition().x, reach).size == 0, 10f));
		Press(button);
		Assert.Equal(UnitManager.UNIT_STATE.SKILL_ATTACKING, lead.CurrentState);
		Assert.Equal(AbstractBattleManager.SKILL_PAUSE_TIMESCALE, Time.timeScale);
		Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
	}

	// A tap on a skill button as NGUI gives it, by the Player's steps: pressed, then released.
	static void Press(string button) {
		Assert.True(Program.Send(button, "OnPress", "true"));
		Assert.True(Program.Send(button, "OnPress", "false"));
	}

	static bool RunWhile(System.Func<bool> condition, float seconds) {
		for (float t = 0f; t < seconds && condition(); t += 0.05f) {
			EngineHost.Run(0.05f);
		}
		return !condition();
	}

	// The repeat, auto battle and double speed that a repeating test turned on go off again for the later tests.
	static void StopRepeating() {
		ServerData.isAutoStage = false;
		PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
		PlayerPrefs.SetInt("stageautobattle" + ServerData.uid, 0);
		PlayerPrefs.SetInt("stagespeedon" + ServerData.uid, 0);
	}

	[Fact]
	public void BossStagesSecondWaveComesAfterTheFirstFallsAndTheDroppedHeroIsShown() {
		// A player past the tutorial (the town loads its step from here), for the town's cut scene below.
		string key = "newCurrentStep" + ServerData.uid;
		PlayerPrefs.SetInt(key, (int)TutorialFactory.TUTORIALSTEP.TUTOEND);
		AbstractBattleManager battle = Stages.Enter(session, 103);
		PlayerPrefs.DeleteKey(key);
		Assert.Equal(1, battle.getWave());
		// Between the waves the battle goes on: the repeat button stays and a pause opens its dialog.
		Assert.True(RunWhile(() => !battle.isEnemyAllDead, 30f));
		EngineHost.Run(0.5f);
		Assert.Equal(1, battle.getWave());
		Assert.True(GameObject.Find(Stages.Battle + "/ButtonPanel/RepeatButton") != null, session.Screen());
		session.Tap(Stages.Battle, "pauseButtonClicked");
		session.Tap("InterfacePanel/DialogPanel/battlepausePrefab(Clone)", "resumeClicked");
		Assert.True(RunWhile(() => battle.getWave() == 1, 10f));
		Assert.True(GameObject.Find(Stages.Battle + "/ButtonPanel/RepeatButton") != null, session.Screen());
		Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
		Assert.Equal(2, battle.getWave());
		string items = Stages.Complete + "/AddPanel/BattleInfo/itemPanel/child0/";
		Assert.True(Stages.RunUntil(items + "stageUnitSmall(Clone)", 10f), session.Screen());
		Assert.Equal("C0006", GameObject.Find(items + "stageUnitSmall(Clone)/unitSmallItem/UnitSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("blue_rune1", GameObject.Find(items + "stageruneItemSmall(Clone)/ItemSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("400", Stages.Label(Stages.Complete + "/AddPanel/BattleInfo/Label/goldvalue"));
		// The first clear of 1-3 goes home through the town's cut scene.
		session.Tap(Stages.Complete, "gotoHomeClicked", null, 6f);
		Assert.Equal("Welcome to the town. Your journey begins here.", Stages.Label("DialogPanel/cutSceneDialog(Clone)/labelPanel/textLabel"));
		session.Tap("DialogPanel/cutSceneDialog(Clone)", "clicked", null, 20f);
		Assert.Equal("town", Application.loadedLevelName);
	}

	[Fact]
	public void RepeatOptionsFightTheStageOnAutoAgainAndAgainUntilTheRepeatIsEnded() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		// Repeat play opens from stage 1-12 on.
		int stage = ServerData.stageNum;
		ServerData.stageNum = 112;
		try {
			session.Tap(Stages.Map + "/StagePanel/101", "OnClick", null, 5f);
		} finally {
			ServerData.stageNum = stage;
		}
		try {
			session.Tap(Stages.Info, "repeat", null, 1f);
			session.Tap("DialogPanel/repeatOptionPopup(Clone)", "startRepeatStage", null, 5f);
			session.Tap(Stages.Team, "ok");
			Assert.True(Stages.RunUntil(Stages.Battle + "/LabelPanel", 20f), session.Screen());
			AbstractBattleManager first = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
			Assert.True(first.AutoBattle && first.Speed2Battle);
			Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
			// The won run starts the next by itself, which is fought out too.
			Assert.True(RunWhile(() => first != null, 30f));
			Assert.Equal("battle", Application.loadedLevelName);
			Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
			session.Tap(Stages.Complete, "repeatEnd", null, 20f);
			Assert.False(ServerData.isAutoStage);
			Assert.Equal("town", Application.loadedLevelName);
			Assert.True(GameObject.Find(Stages.Map) != null, session.Screen());
		} finally {
			StopRepeating();
		}
	}

	// The battle's own repeat toggle (on a cleared stage) fights the stage again after its win, as the repeat popup does;
	// the repeated run's toggle shows on, and turned off there it ends the repeat at that run's win.
	[Fact]
	public void RepeatToggledInBattleFightsTheStageAgainAfterItsWinUntilTurnedOff() {
		AbstractBattleManager first = Stages.Enter(session, 101);
		try {
			// The toggle starts off, showing its off label alone.
			string repeat = Stages.Battle + "/ButtonPanel/RepeatButton/";
			Assert.True(GameObject.Find(repeat + "labeloff") != null && GameObject.Find(repeat + "labelon") == null, session.Screen());
			session.Tap(Stages.Battle, "repeatClicked");
			Assert.True(first.RepeatBattle && first.AutoBattle);
			Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
			Assert.True(RunWhile(() => first != null, 30f));
			Assert.Equal("battle", Application.loadedLevelName);
			Assert.True(Stages.RunUntil(Stages.Battle + "/LabelPanel", 20f), session.Screen());
			AbstractBattleManager second = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
			Assert.True(second.RepeatBattle && GameObject.Find(repeat + "labelon") != null && GameObject.Find(repeat + "labeloff") == null, session.Screen());
			session.Tap(Stages.Battle, "repeatClicked");
			Assert.False(second.RepeatBattle);
			Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
			// The win stays on its complete dialog: no third run starts.
			EngineHost.Run(10f);
			Assert.False(ServerData.isAutoStage);
			Assert.True(second != null && GameObject.Find(Stages.Complete) != null, session.Screen());
			session.Tap(Stages.Complete, "gotoHomeClicked", null, 20f);
			Assert.Equal("town", Application.loadedLevelName);
		} finally {
			StopRepeating();
		}
	}

	// A stage past the open one shows its information, but entering it only tells that it is locked.
	[Fact]
	public void LockedStageShowsItsInformationAndIsNotEntered() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		int stage = ServerData.stageNum;
		ServerData.stageNum = 101;
		try {
			session.Tap(Stages.Map + "/StagePanel/103", "OnClick", null, 5f);
		} finally {
			ServerData.stageNum = stage;
		}
		Assert.Equal("1-3(Ruined Fort)", Stages.Label(Stages.Info + "/container/LabelPanel/StageNumberLabel"));
		session.Tap(Stages.Info, "join", null, 1f);
		Assert.Contains("PopUp/toast(Clone) [label \"CL00559\"]", session.Screen());
		Assert.Null(GameObject.Find(Stages.Team));
	}

	[Fact]
	public void StageBattleGivenUpEndsInTheDefeatDialogAndGoesHome() {
		AbstractBattleManager battle = Stages.Enter(session, 103);
		// Given up while the first wave's fallen and the next is still to come: that wave does not follow.
		Assert.True(RunWhile(() => !battle.isEnemyAllDead, 30f));
		EngineHost.Run(0.5f);
		session.Tap(Stages.Battle, "pauseButtonClicked");
		Assert.Equal("Ruined Fort", Stages.Label("InterfacePanel/DialogPanel/battlepausePrefab(Clone)/labelPanel/stageLabel"));
		// The stage's three star conditions, as the server gave them, none met yet.
		Assert.Equal("[828282]CL00388", Stages.Label("InterfacePanel/DialogPanel/battlepausePrefab(Clone)/labelPanel/conditionLabel1"));
		Assert.Equal("[828282]CL00390", Stages.Label("InterfacePanel/DialogPanel/battlepausePrefab(Clone)/labelPanel/conditionLabel3"));
		session.Tap("InterfacePanel/DialogPanel/battlepausePrefab(Clone)", "closeClicked", null, 5f);
		// The defeat dialog opens on the server's stagefail answer.
		Assert.True(GameObject.Find(Stages.Defeat) != null, session.Screen());
		Assert.Equal(1, battle.getWave());
		Assert.True(battle.getIsBattleFinished());
		session.Tap(Stages.Defeat, "gotoHomeClicked", null, 20f);
		Assert.Equal("town", Application.loadedLevelName);
	}

	[Fact]
	public void DailyDungeonEntersItsGateWhereEachStepIsFoughtOutAndRewardedForATicket() {
		const string daily = "DialogPanel/dailyStageDialogPrefab(Clone)";
		const string select = Stages.Battle + "/infinitySelectDialog(Clone)";
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "fight", null, 2f);
		int stage = ServerData.stageNum;
		ServerData.stageNum = ServerData.DAILYLOCK;
		try {
			session.Tap("DialogPanel/battleMenuDialog(Clone)", "dailyClicked", null, 5f);
		} finally {
			ServerData.stageNum = stage;
		}
		Assert.Equal("x 3", Stages.Label(daily + "/panel/LabelPanel/TicketLabel"));
		session.Tap(daily, "join", null, 3f);
		if (Stages.Label(Stages.Team + "/CountLabel") == "0/5") {
			for (int i = 0; i < 3; i++) {
				session.Tap(Stages.Team + "/UnitPanel/Grid/" + i.ToString("000") + "UnitItem(Clone)", "clicked");
			}
		}
		Assert.Equal("3/5", Stages.Label(Stages.Team + "/CountLabel"));
		session.Tap(Stages.Team, "ok");
		// The gate's first step is fought out; the server's stepclear answer counts the kills and the reward so far.
		Assert.True(Stages.RunUntil(select, 60f), session.Screen());
		Assert.Equal("infinitygate", Application.loadedLevelName);
		Assert.Equal("2", Stages.Label(select + "/LabelPanel/killCountLabel"));
		Assert.Equal("Low Evolve Stone", Stages.Label(select + "/GridPanel/Grid/infinityRewardItem(Clone)/Label/nameLabel"));
		session.Tap(select, "progress");
		Assert.True(Stages.RunUntil(select, 60f), session.Screen());
		Assert.Equal("4", Stages.Label(select + "/LabelPanel/killCountLabel"));
		// Leaving the gate goes back to the daily dungeon, a ticket fewer.
		session.Tap(select, "close", null, 20f);
		Assert.Equal("town", Application.loadedLevelName);
		Assert.Equal("x 2", Stages.Label(daily + "/panel/LabelPanel/TicketLabel"));
	}

	[Fact]
	public void SpecialDungeonFloorIsBoughtFoughtOutAndItsRewardsShown() {
		const string dialog = "DialogPanel/specialdungeonDialog(Clone)";
		const string result = Stages.Battle + "/specialdungeonResultDialog(Clone)";
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "fight", null, 2f);
		int hard = ServerData.stageNumHard;
		ServerData.stageNumHard = ServerData.SPECIALDUNGEON_LOCK;
		try {
			session.Tap("DialogPanel/battleMenuDialog(Clone)", "specialClicked", null, 5f);
		} finally {
			ServerData.stageNumHard = hard;
		}
		Assert.Equal("x2", Stages.Label(dialog + "/DungeonInfoPanel/LabelPanel/TicketLabel"));
		// An entry is bought for the floor's price; the team dialog follows.
		long cash = ServerData.cash;
		session.Tap(dialog, "checkTicket", null, 1f);
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 3f);
		Assert.Equal(cash - 20, ServerData.cash);
		Assert.Equal("x3", Stages.Label(dialog + "/DungeonInfoPanel/LabelPanel/TicketLabel"));
		if (Stages.Label(Stages.Team + "/CountLabel") == "0/5") {
			for (int i = 0; i < 3; i++) {
				session.Tap(Stages.Team + "/UnitPanel/Grid/" + i.ToString("000") + "UnitItem(Clone)", "clicked");
			}
		}
		session.Tap(Stages.Team, "ok");
		// The floor is fought out and the server's clear answer shows its reward.
		Assert.True(Stages.RunUntil(result, 60f), session.Screen());
		Assert.Equal("specialdungeon", Application.loadedLevelName);
		Transform reward = GameObject.Find(result + "/Win/RewardItemPanel/Grid").transform.GetChild(0);
		Assert.Equal("E3001", reward.FindChild("ItemSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("2", reward.FindChild("CountLabel").GetComponent<UILabel>().text);
		// Back to the dungeon, an entry fewer.
		session.Tap(result, "close", null, 20f);
		Assert.Equal("town", Application.loadedLevelName);
		Assert.Equal("x2", Stages.Label(dialog + "/DungeonInfoPanel/LabelPanel/TicketLabel"));
	}
}
