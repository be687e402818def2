/*
 * Each test drives the town screens through one shared TownSession: it taps or sends named
 * messages to screen objects, with the number of seconds to run on, then reads label texts, sprite
 * names and ServerData to check what the server's answer changed. xUnit hands every test of the
 * class the same fixture instance, and the Engine collection keeps these tests from running
 * alongside other tests of that collection. ServerData is static, so a test that changes stageNum
 * restores it in a finally block. Other results, such as tickets spent, raid HP and the god jail
 * stage, carry over to later tests, as the god jail reset test allows for.
 */
using System.Linq;
using EVNEREN;
using UnityEngine;
using Xunit;

// The town's other battles: the arena (and its prototype), the relay arena, the challenge tower, the personal raid and
// the god jail. Each opens its lobby from the town with what the server gave, runs its battle on its own in virtual time
// in the scene that its lobby loads, ends in its result dialog with the server's answer, and goes home to its lobby,
// which shows what the fight changed.
[Collection("Engine")]
public class ArenaJobTests : IClassFixture<TownSession> {
	/// <summary>
	/// One TownSession for all tests of the class; whatever a test leaves in it is where the next
	/// test starts, apart from the return to town below.
	/// </summary>
	readonly TownSession session;

	public ArenaJobTests(TownSession session) {
		this.session = session;
		// xUnit builds a new instance for each test, so this runs before every test and brings the
		// screen back to town, whatever dialog or battle the previous test ended in.
		session.BackToTown();
	}

	/// <summary>
	/// Takes the number before the slash of the lobby's ticket label, e.g. "5/10" gives 5; a label
	/// without a leading number throws FormatException and fails the test.
	/// </summary>
	int Tickets(PvpDialog lobby) {
		return int.Parse(session.Text(lobby, "LabelPanel/TicketLabel").Split('/')[0]);
	}

	/// <summary>
	/// The concrete type of the AbstractBattleManager on the Battlemanager object tells which
	/// battle scene loaded; if Find gives null, the chained call throws NullReferenceException.
	/// </summary>
	static System.Type Battle() {
		return GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>().GetType();
	}

	/// <summary>
	/// Runs once per arena kind: the town message that opens it, the pvpType its lobby must report,
	/// and the battle manager its scene must use.
	/// </summary>
	[Theory]
	[InlineData("pvpClicked", "PVP", typeof(PvpBattleManager))]
	[InlineData("pvpProto01Clicked", "PVP_PROTO01", typeof(PvpProto01BattleManager))]
	public void ArenaFightsTheMatchedRivalAndTakesATicket(string handler, string type, System.Type battle) {
		session.Tap("InterfacePanel/Interface", handler, null, 3f);
		PvpDialog lobby = session.Open<PvpDialog>();
		Assert.Equal(type, lobby.pvpType);
		Assert.Equal(4, lobby.transform.Find("RankPanel/Grid").childCount);
		int tickets = Tickets(lobby);
		// Each reward tab lists its rows, the tabs hidden at the start too.
		session.Send(lobby, "reward", 1f);
		PvpRewardDialogManager rewards = session.Open<PvpRewardDialogManager>();
		foreach (string view in new[] { "rankView", "dailyView", "ranktableView", "arenaView" }) {
			Assert.NotEqual(0, rewards.transform.Find("Panel/" + view + "/dragPanel/table").childCount);
		}
		session.Send(rewards, "closeClicked");

		// The 30 seconds after start cover loading the battle scene, and the start dialog is read
		// from it; the fight itself runs only after startClicked, which is given 150 seconds.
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
		// Back in the lobby exactly one ticket is gone, counted against the value read before the
		// fight.
		Assert.Equal(tickets - 1, Tickets(session.Open<PvpDialog>()));

		// Past its stage, the battle menu's god jail opens for a player who has fought in the arena.
		int stage = ServerData.stageNum;
		// The stage is raised only for the two taps and restored in finally, even if a tap throws;
		// the dialog is checked after the restore because it is already open by then.
		ServerData.stageNum = 712;
		try {
			session.Tap("InterfacePanel/Interface", "fight", null, 3f);
			session.Tap("DialogPanel/battleMenuDialog(Clone)", "godjailClicked", null, 3f);
		} finally {
			ServerData.stageNum = stage;
		}
		Assert.NotNull(session.Open<GodJailDialogManager>());
	}

	[Fact]
	public void RelayArenaOpensOnItsOwnAndFightsToItsResult() {
		// The battle menu's relay lock and button agree: below stage 512 locked and refused, from 512 open.
		int stage = ServerData.stageNum;
		try {
			// 511 and 512 straddle the unlock stage. At 511 the lock shows, relaypvp opens no
			// lobby and the menu is closed again; at 512 the lock is hidden, and the lobby it
			// opens stays open for the rest of the test.
			foreach (int at in new[] { 511, 512 }) {
				ServerData.stageNum = at;
				session.Tap("InterfacePanel/Interface", "fight", null, 3f);
				BattleMenuManager menu = session.Open<BattleMenuManager>();
				Assert.Equal(at < 512, menu.transform.Find("relayPvpButton/lock").gameObject.activeSelf);
				session.Send(menu, "relaypvp", 3f);
				if (at < 512) {
					Assert.Null(session.Open<PvpDialog>());
					session.Send(menu, "closeClicked", 3f);
				}
			}
		} finally {
			ServerData.stageNum = stage;
		}
		PvpDialog lobby = session.Open<PvpDialog>();
		Assert.Equal("RELAYPVP", lobby.pvpType);
		// The first ranking row's name shows that the grid holds relay ranking rows.
		Assert.Equal("relaypvpRankingItemButton0", lobby.transform.Find("RankPanel/Grid").GetChild(0).name);
		int tickets = Tickets(lobby);
		// Each reward tab lists its rows, the tabs hidden at the start too.
		session.Send(lobby, "reward", 1f);
		PvpRewardDialogManager rewards = session.Open<PvpRewardDialogManager>();
		foreach (string view in new[] { "rankView", "dailyView", "ranktableView", "arenaView" }) {
			Assert.NotEqual(0, rewards.transform.Find("Panel/" + view + "/dragPanel/table").childCount);
		}
		session.Send(rewards, "closeClicked");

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
		// The floor's own wave, not the player's team.
		Assert.Equal("C0006", tower.transform.Find("EnemyPanel/Grid").GetChild(0).Find("unitSmallItem/UnitSprite").GetComponent<UISprite>().spriteName);

		session.Send(tower, "start", 60f);
		// The tower has no start dialog, so the 60 seconds after start cover both the scene load
		// and the whole fight up to the result dialog.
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

		// requestjoinLoad loads the raid scene and the fight runs within the same 120 seconds.
		session.Send(join, "requestjoinLoad", 120f);
		Assert.Equal(typeof(PersonalRaidBattleManager), Battle());
		PersonalRaidResultManager result = session.Open<PersonalRaidResultManager>("InterfacePanel");
		Assert.NotNull(result);

		session.Send(result, "raid", 20f);
		// Takes the number before the first space, e.g. "48000 / 50000" gives 48000, both for the
		// HP read before the fight and for the HP on the reopened list.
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
		// startClicked raises a confirm popup; only its ok starts the fight, which is then given
		// 100 seconds.
		session.Tap("PopUp/ConfirmDialog(Clone)", "ok", null, 100f);
		Assert.Equal(typeof(GodJailBattleManager), Battle());
		Assert.NotNull(session.Open<GodJailResultManager>("InterfacePanel"));
	}

	[Fact]
	public void TowerWinShowsTheRewardOfTheFloor() {
		session.Tap("InterfacePanel/Interface", "challengeClicked", null, 3f);
		session.Send(session.Open<ChallengeDialog>(), "start", 60f);
		ChallengeResultManager result = session.Open<ChallengeResultManager>("InterfacePanel");
		InfinityRewardItem reward = result.GetComponentInChildren<InfinityRewardItem>();
		Assert.NotNull(reward);
		Assert.Equal("E3002", reward.transform.Find("Item/itemSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("Middle Evolve Stone", session.Text(reward, "Label/nameLabel"));
	}

	// The second raid boss has little life left: its tickets are bought, the team chosen for it fights it to the end,
	// and a boss already dead is no longer joined (the lobby stays, no battle loads).
	[Fact]
	public void RaidTicketsAreBoughtTheChosenTeamFightsAndADeadBossIsNotJoined() {
		session.Tap("InterfacePanel/Interface", "p_raidClicked", null, 3f);
		// Index 1 relies on session.All giving the bosses in list order; the second boss has 2000
		// of 20000 HP left.
		PersonalRaidBossListItem boss = session.All<PersonalRaidBossListItem>()[1];
		Assert.Equal("2000 / 20000", session.Text(boss, "HpLabel"));
		session.Send(boss, "join", 3f);
		PersonalRaidJoinManager join = session.Open<PersonalRaidJoinManager>();
		int cash = ServerData.cash;
		// charge asks for confirmation in a shop popup; its ok must take 10 cash and leave 5
		// tickets on the reopened join screen.
		session.Send(join, "charge", 1f);
		session.Tap("PopUp/ShopConfirmDialog(Clone)", "ok", null, 3f);
		Assert.Equal(cash - 10, ServerData.cash);
		join = session.Open<PersonalRaidJoinManager>();
		Assert.Equal("x 5", session.Text(join, "RaidInfoPanel/LabelPanel/TicketLabel"));

		session.Send(join, "raid", 3f);
		session.Tap(Stages.Team + "/UnitPanel/Grid/000UnitItem(Clone)", "clicked");
		session.Tap(Stages.Team, "ok");
		// Runs until the raid result dialog appears, within 120 seconds; on failure the screen
		// dump becomes the assertion message.
		Assert.True(Stages.RunUntil("InterfacePanel/BattleInterface/personalRaidResultDialog(Clone)", 120f), session.Screen());
		Assert.Equal(typeof(PersonalRaidBattleManager), Battle());
		session.Send(session.Open<PersonalRaidResultManager>("InterfacePanel"), "raid", 20f);
		join = session.Open<PersonalRaidJoinManager>();
		// The fight killed the boss (HP 2000 down to 0) and used one ticket (5 down to 4).
		Assert.Equal("0 / 20000", session.Text(join, "RaidInfoPanel/LabelPanel/HpLabel"));
		Assert.Equal("x 4", session.Text(join, "RaidInfoPanel/LabelPanel/TicketLabel"));

		// Joining a dead boss only shows a toast; 10 seconds later the game is still in town with
		// the join screen open, so no battle scene was loaded.
		session.Send(join, "requestjoinLoad", 1f);
		Assert.Contains("PopUp/toast(Clone) [label \"This raid is over.\"]", session.Screen());
		EngineHost.Run(10f);
		Assert.Equal("town", Application.loadedLevelName);
		Assert.NotNull(session.Open<PersonalRaidJoinManager>());
	}

	// The box of a stage won opens into its rewards (sent to the mailbox), and the day's first reset is free and clears
	// the map.
	[Fact]
	public void GodJailBoxOfAWonStageGivesItsRewardsAndTheFreeResetClearsTheMap() {
		session.Tap("InterfacePanel/Interface", "godJailClicked", null, 3f);
		int stage = ServerData.godjailCurrentStageNum;
		// Single throws unless exactly one map item is named "button" plus the current stage
		// number, e.g. button3 for stage 3.
		session.Send(session.All<GodJailMapItemManager>().Single(m => m.name == "button" + stage), "clicked", 3f);
		session.Send(session.Open<GodJailStartDialog>(), "startClicked", 1f);
		session.Tap("PopUp/ConfirmDialog(Clone)", "ok", null, 100f);
		GodJailResultManager result = session.Open<GodJailResultManager>("InterfacePanel");
		Assert.True(result.transform.Find("AddPanel/Win").gameObject.activeSelf);
		session.Send(result, "godjailClicked", 25f);
		Assert.Equal(stage + 1, ServerData.godjailCurrentStageNum);

		GodJailMapItemManager won = session.All<GodJailMapItemManager>().Single(m => m.name == "button" + stage);
		// Stagebutton2 is the sprite of a won stage and Stagebutton1 that of one not won, as the
		// last line checks for stage 1 after the reset.
		Assert.Equal("Stagebutton2", won.transform.Find("StageButton").GetComponent<UISprite>().spriteName);
		// The flag is cleared first, so the check after the box opens proves that opening it set
		// the flag.
		ServerData.newMessage = false;
		session.Send(won, "clicked", 4f);
		GodJailRewardItemManager[] rewards = session.All<GodJailRewardItemManager>("PopUp");
		Assert.Equal(new[] { "x2000", "x2", "x1" }, rewards.Select(r => session.Text(r, "Value")));
		Assert.True(ServerData.newMessage);
		session.Send(session.Open<GodJailRewardPopupManager>("PopUp"), "close", 1f);

		int cash = ServerData.cash;
		GodJailMapManager map = session.Open<GodJailMapManager>();
		// The reset counter reads 2/2 here and must read 1/2 after the free reset, with cash
		// unchanged.
		Assert.Equal("2/2", session.Text(map, "ButtonPanel/RepeatButton/resetLabel"));
		session.Send(map, "resetClicked", 1f);
		GodJailResetConfirmDialog confirm = session.Open<GodJailResetConfirmDialog>("PopUp");
		Assert.Equal("0", session.Text(confirm, "labelPanel/priceTextLabel"));
		session.Send(confirm, "ok", 3f);
		// A box that an earlier fight left closed is asked about first.
		if (GameObject.Find("PopUp/ConfirmDialog(Clone)") != null) {
			session.Tap("PopUp/ConfirmDialog(Clone)", "ok", null, 3f);
		}
		Assert.Equal(cash, ServerData.cash);
		Assert.Equal("1/2", session.Text(session.Open<GodJailMapManager>(), "ButtonPanel/RepeatButton/resetLabel"));
		Assert.Equal(1, ServerData.godjailCurrentStageNum);
		Assert.Equal("Stagebutton1", session.All<GodJailMapItemManager>().Single(m => m.name == "button1").transform.Find("StageButton").GetComponent<UISprite>().spriteName);
	}
}
