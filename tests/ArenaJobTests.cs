using EVNEREN;
using UnityEngine;
using Xunit;

// The town's other battles: the arena (and its prototype), the relay arena, the challenge tower, the personal raid and
// the god jail. Each opens its lobby from the town with what the server gave, runs its battle on its own in virtual time
// in the scene that its lobby loads, ends in its result dialog with the server's answer, and goes home to its lobby,
// which shows what the fight changed.
[Collection("Engine")]
public class ArenaJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public ArenaJobTests(TownSession session) {
		this.session = session;
		session.BackToTown();
	}

	int Tickets(PvpDialog lobby) {
		return int.Parse(session.Text(lobby, "LabelPanel/TicketLabel").Split('/')[0]);
	}

	static System.Type Battle() {
		return GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>().GetType();
	}

	[Theory]
	[InlineData("pvpClicked", "PVP", typeof(PvpBattleManager))]
	[InlineData("pvpProto01Clicked", "PVP_PROTO01", typeof(PvpProto01BattleManager))]
	public void ArenaFightsTheMatchedRivalAndTakesATicket(string handler, string type, System.Type battle) {
		session.Tap("InterfacePanel/Interface", handler, null, 3f);
		PvpDialog lobby = session.Open<PvpDialog>();
		Assert.Equal(type, lobby.pvpType);
		Assert.Equal(4, lobby.transform.Find("RankPanel/Grid").childCount);
		int tickets = Tickets(lobby);

		session.Send(lobby, "start", 30f);
		Assert.Equal(battle, Battle());
		PvpStartDialog start = session.Open<PvpStartDialog>("InterfacePanel");
		Assert.Equal(ServerData.playerName, session.Text(start, "MyInfo/Label/Name"));
		Assert.NotEqual("", session.Text(start, "EnemyInfo/Label/Name"));

		session.Send(start, "startClicked", 150f);
		PvpResultManager result = session.Open<PvpResultManager>("InterfacePanel");
		Assert.NotNull(result);
		Assert.StartsWith("x ", session.Text(result, "LabelPanel/CoinLabel"));

		session.Send(result, "home", 20f);
		Assert.Equal(tickets - 1, Tickets(session.Open<PvpDialog>()));
	}

	[Fact]
	public void RelayArenaOpensOnItsOwnAndFightsToItsResult() {
		session.Tap("InterfacePanel/Interface", "relayPvpClicked", null, 3f);
		PvpDialog lobby = session.Open<PvpDialog>();
		Assert.Equal("RELAYPVP", lobby.pvpType);
		Assert.Equal("relaypvpRankingItemButton0", lobby.transform.Find("RankPanel/Grid").GetChild(0).name);
		int tickets = Tickets(lobby);

		session.Send(lobby, "start", 30f);
		Assert.Equal(typeof(RelayPvpBattleManager), Battle());
		RelayPvPStartDialog start = session.Open<RelayPvPStartDialog>("InterfacePanel");
		Assert.Equal(ServerData.playerName, session.Text(start, "MyInfo/Label/Name"));

		session.Send(start, "startClicked", 200f);
		RelayPvPResultDialog result = session.Open<RelayPvPResultDialog>("InterfacePanel");
		Assert.NotNull(result);

		session.Send(result, "home", 20f);
		Assert.Equal(tickets - 1, Tickets(session.Open<PvpDialog>()));
	}

	[Fact]
	public void TowerFloorClearedClimbsToTheNextFloor() {
		session.Tap("InterfacePanel/Interface", "challengeClicked", null, 3f);
		ChallengeDialog tower = session.Open<ChallengeDialog>();
		int floor = tower.selectfloor;
		Assert.True(floor > 0);
		Assert.True(tower.transform.Find("EnemyPanel/Grid").childCount > 0);

		session.Send(tower, "start", 60f);
		Assert.Equal(typeof(TowerBattleManager_20150104), Battle());
		ChallengeResultManager result = session.Open<ChallengeResultManager>("InterfacePanel");
		Assert.True(result.transform.Find("Win").gameObject.activeSelf);

		session.Send(result, "home", 20f);
		Assert.Equal(floor + 1, session.Open<ChallengeDialog>().selectfloor);
	}

	[Fact]
	public void RaidDamageStaysOnTheBoss() {
		session.Tap("InterfacePanel/Interface", "p_raidClicked", null, 3f);
		PersonalRaidBossListItem boss = session.Open<PersonalRaidBossListItem>();
		string hp = session.Text(boss, "HpLabel");
		Assert.EndsWith(" / 50000", hp);

		session.Send(boss, "join", 3f);
		PersonalRaidJoinManager join = session.Open<PersonalRaidJoinManager>();
		Assert.Equal(hp, session.Text(join, "RaidInfoPanel/LabelPanel/HpLabel"));
		Assert.Equal(ServerData.playerName, session.Text(join, "UserInfoPanel/LabelPanel/MyNameLabel"));

		session.Send(join, "requestjoinLoad", 120f);
		Assert.Equal(typeof(PersonalRaidBattleManager), Battle());
		PersonalRaidResultManager result = session.Open<PersonalRaidResultManager>("InterfacePanel");
		Assert.NotNull(result);

		session.Send(result, "raid", 20f);
		long before = long.Parse(hp.Split(' ')[0]);
		long after = long.Parse(session.Text(session.Open<PersonalRaidBossListItem>(), "HpLabel").Split(' ')[0]);
		Assert.True(after < before);
	}

	[Fact]
	public void GodJailStageFightsTheRivalOfItsMap() {
		session.Tap("InterfacePanel/Interface", "godJailClicked", null, 3f);
		GodJailMapItemManager stage = session.Open<GodJailMapItemManager>();
		string rival = session.Text(stage, "nameLabel");

		session.Send(stage, "clicked", 3f);
		GodJailStartDialog start = session.Open<GodJailStartDialog>();
		Assert.Equal(rival, session.Text(start, "EnemyInfo/Label/Name"));

		session.Send(start, "startClicked", 1f);
		session.Tap("PopUp/ConfirmDialog(Clone)", "ok", null, 100f);
		Assert.Equal(typeof(GodJailBattleManager), Battle());
		Assert.NotNull(session.Open<GodJailResultManager>("InterfacePanel"));
	}
}
