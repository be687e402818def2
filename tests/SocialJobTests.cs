/*
 * Exercises the town's social screens through the shared TownSession fixture. The constructor
 * returns each fact to town, but server-side effects such as points sent, presents taken and
 * quests accepted carry over between facts. Toasts gathers the text of every toast under PopUp,
 * and Town taps a named handler on the town interface, then runs engine time so the reply and
 * dialog can arrive. Locked screens are opened by raising ServerData.stageNum to the lock constant
 * for the opening tap only, and restoring it in finally.
 */
using System.Linq;
using EVNEREN;
using UnityEngine;
using Xunit;

// The town's social jobs: friends and their points, chat, the mailbox, the daily, family and guide missions, the account
// and its level rewards, attendance, the guild and the town's NPCs. Each opens from the town's own handler, shows what
// the server stand-in gave it, and its main action goes through the server and changes what it should.
[Collection("Engine")]
public class SocialJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public SocialJobTests(TownSession session) {
		this.session = session;
		session.BackToTown();
	}

	/// <summary>
	/// Returns every toast's text rather than the last one, so a test can find its key among
	/// several toasts.
	/// </summary>
	string[] Toasts() {
		return session.All<ToastManager>("PopUp").Select(t => t.GetComponent<UILabel>().text).ToArray();
	}

	/// <summary>
	/// The default 3 seconds gives the server reply and the dialog time to open. Shorter waits are
	/// used where nothing is expected to load.
	/// </summary>
	void Town(string handler, float seconds = 3f) {
		session.Tap("InterfacePanel/Interface", handler, null, seconds);
	}

	[Fact]
	public void FriendListShowsTheFriendsAndSendingGivesSocietyPoints() {
		Town("friendClicked");
		FriendListPanel list = session.Open<FriendListPanel>();
		GameFriendItemButton aria = session.All<GameFriendItemButton>().Single(f => session.Text(f, "LabelPanel/NameLabel") == "Aria");
		Assert.Equal("Lv.15", session.Text(aria, "LabelPanel/LevelLabel"));
		Assert.True(aria.transform.Find("ButtonPanel/SendButton").gameObject.activeSelf);
		int points = ServerData.societypoint;

		session.Send(aria, "send", 3f);
		// Each send earns 10 society points.
		Assert.Equal(points + 10, ServerData.societypoint);
		// The label pairs the balance with the cap; for example, 110 points reads "110 / 1000".
		Assert.Equal(ServerData.societypoint + " / 1000", session.Text(list, "LabelPanel/SocialPoint"));
		// Looked up again rather than reusing the earlier reference, so the check reads the row
		// the list shows after the send.
		aria = session.All<GameFriendItemButton>().Single(f => session.Text(f, "LabelPanel/NameLabel") == "Aria");
		Assert.False(aria.transform.Find("ButtonPanel/SendButton").gameObject.activeSelf);
	}

	[Fact]
	public void ATownButtonTappedTwiceQuicklyOpensOneDialog() {
		// The second tap comes only 0.1 seconds after the first, inside the lock the first tap
		// set. Only one FriendDialog may exist.
		Town("friendClicked", 0.1f);
		Town("friendClicked");
		Assert.Single(session.All<FriendDialog>());
	}

	[Fact]
	public void InvitationsSendARequestAndAcceptOne() {
		Town("friendClicked");
		session.Send(session.Open<FriendDialog>(), "invnitationClicked", 3f);
		RequestFriendItemButton cael = session.All<RequestFriendItemButton>().Single();
		Assert.Equal("Cael", session.Text(cael, "LabelPanel/NameLabel"));
		// The filter separates recommendation rows from the request rows that the same All call
		// can return.
		RecommendFriendItemButton borin = session.All<RecommendFriendItemButton>().Single(r => !(r is RequestFriendItemButton));
		Assert.Equal("Borin", session.Text(borin, "LabelPanel/NameLabel"));

		session.Send(borin, "add", 3f);
		// After a request is sent, the row shows its requested mark.
		Assert.True(borin.transform.Find("ButtonPanel/RequestedSprite").gameObject.activeSelf);
		session.Send(cael, "accept", 3f);
		session.Send(session.Open<FriendDialog>(), "friendListClicked", 3f);
		// Accepting Cael's request must put Cael in the friend list when that tab is opened.
		Assert.Contains("Cael", session.All<GameFriendItemButton>().Select(f => session.Text(f, "LabelPanel/NameLabel")));
	}

	[Fact]
	public void FriendDetailShowsTheFriendsTeamAndAllHeroes() {
		Town("friendClicked");
		GameFriendItemButton aria = session.All<GameFriendItemButton>().Single(f => session.Text(f, "LabelPanel/NameLabel") == "Aria");
		session.Send(aria, "view", 3f);
		FriendDetailDialog detail = session.Open<FriendDetailDialog>();
		Assert.Equal("Aria", session.Text(detail, "CharacterInfoPanel/NameLabel"));
		Assert.Equal("Lv.15", session.Text(detail, "CharacterInfoPanel/LevelLabel"));
		// The detail shows the friend's team of two heroes and a battle point that is not zero.
		Assert.Equal(2, detail.GetComponentsInChildren<FriendUnitItem>().Length);
		Assert.NotEqual("0", session.Text(detail, "labelPanel/battlepointLabel"));

		session.Send(detail, "allunitClicked", 3f);
		Assert.Equal(2, session.All<FriendUnitItemButton>().Length);
	}

	[Fact]
	public void SocietySummonSpendsThePointsAndShowsTheHero() {
		Town("friendClicked");
		session.Send(session.Open<FriendListPanel>(), "purchase", 1f);
		SocietyPointManager summon = session.Open<SocietyPointManager>();
		Assert.Equal("100", session.Text(summon, "LabelPanel/PriceLabel"));
		int points = ServerData.societypoint;

		session.Send(summon, "ok", 3f);
		// One society summon costs the 100 points shown on its price label and opens the same
		// result dialog as the shop's summons.
		Assert.Equal(points - 100, ServerData.societypoint);
		Assert.NotNull(session.Open<ShopRandomPickDialog>());
	}

	[Fact]
	public void ChatOpensWithOneTapWritesALineAndClosesWithTheNext() {
		// The Chat component is fetched before any tap, so its open state can be read across both
		// chatClicked toggles.
		Chat chat = GameObject.Find("InterfacePanel/Interface/ChatPanel").GetComponent<Chat>();
		Town("chatClicked", 2f);
		Assert.True(chat.getIsChatDlgOpened());

		// Typed as the keyboard does: its submit sends the line.
		Assert.True(Program.Type("InterfacePanel/Interface/ChatPanel/MultiLineChatDialog/ButtonPanel/ChatInputButton", "hello town"));
		EngineHost.Run(5f);
		// A sent line appears with a grey colour tag and the player's name, "Guest".
		Assert.Contains("[aaaaaa]Guest : hello town", chat.GetComponentsInChildren<MultiSystemButton>().Select(b => b.GetComponent<UILabel>().text));
		Town("chatClicked", 1f);
		Assert.False(chat.getIsChatDlgOpened());
	}

	[Fact]
	public void MailboxGivesAPresentAndDropsItFromTheList() {
		Town("messageButtonClicked");
		// Single picks the one present counted "x1000". It must come from the sender "GM".
		PresentItemButton gold = session.All<PresentItemButton>().Single(p => session.Text(p, "countLabel") == "x1000");
		Assert.Equal("GM", session.Text(gold, "ID"));
		long before = ServerData.gold;

		session.Send(gold, "receiveClicked", 3f);
		Assert.Equal(before + 1000, ServerData.gold);
		Assert.Equal("+1000", session.Text(session.Open<PresentPopUp>(), "GridPanel/Grid/PresentPopUpItemButton(Clone)/Label"));
		// Once received, the present is dropped, so no row with "x1000" remains.
		Assert.DoesNotContain(session.All<PresentItemButton>(), p => session.Text(p, "countLabel") == "x1000");
	}

	[Fact]
	public void DailyMissionsOpenPastTheirStageAndPayAFinishedMission() {
		Town("dailyMissionClicked", 0.5f);
		Assert.Null(session.Open<MissionDialog>());
		// Below MISSIONLOCK the dialog stays shut, and the refusal toast is shown instead.
		Assert.Contains("CL01184", Toasts());
		// A town button waits out the lock that the last tap set.
		EngineHost.Run(1f);
		// Three stages cleared today finish MISSION_STAGE_3.
		Town("adventure");
		session.Tap(Stages.Map + "/StagePanel/101", "OnClick", null, 5f);
		for (int i = 0; i < 3; i++) {
			// Three separate clear1 taps count as three clears for the day, which is what
			// MISSION_STAGE_3 needs.
			session.Tap(Stages.Info, "clear1", null, 5f);
		}
		session.BackToTown();

		int stage = ServerData.stageNum;
		// Raised only for the opening tap and then restored, so the lock check elsewhere sees the
		// real stage.
		ServerData.stageNum = ServerData.MISSIONLOCK;
		try {
			Town("dailyMissionClicked");
		} finally {
			ServerData.stageNum = stage;
		}
		MissionListItemButton done = session.All<MissionListItemButton>().Single(m => session.Text(m, "Label/Missiontitle") == "MISSION_STAGE_3");
		// The progress label reads "(3/3)" once the three clears above are counted.
		Assert.Equal("(3/3)", session.Text(done, "Gage/Label"));
		long gold = ServerData.gold;

		session.Send(done, "rewardClicked", 3f);
		Assert.Equal(gold + 1000, ServerData.gold);
		Assert.Contains(session.All<ToastRewardDialog>("PopUp"), t => t.GetComponentInChildren<UILabel>().text == "CL00887");
		// The reward's reply offers the store review, which the town's settings allow.
		Assert.NotNull(session.Open<ReviewManager>("PopUp"));
	}

	[Fact]
	public void FamilyMissionsPayAMissionAndKeepTheGradeRewardForAFullGrade() {
		Town("familyMissionClicked");
		FamilyMissionManager family = session.Open<FamilyMissionManager>();
		// The grade counter starts at 0 of 2 finished missions. One reward at 723 moves it to 1/2.
		Assert.Equal("[ffb333]0/2", session.Text(family, "labelPanel/achievementLabel"));
		Assert.Equal("FAMILY_SPECIAL_1", session.Text(family, "unitPoster/moveObj/condition/unitTitleLabel"));
		FamilyMissionItem stage = session.All<FamilyMissionItem>().Single(m => session.Text(m, "titleLabel") == "FAMILY_STAGE");

		session.Send(stage, "reward", 3f);
		Assert.Equal("[ffb333]1/2", session.Text(family, "labelPanel/achievementLabel"));
		// With the grade at 1/2, the grade reward is held back and a toast is shown instead.
		session.Send(family, "rewardS", 0.5f);
		Assert.Contains("CL00420", Toasts());
		// The growth button opens an item titled FAMILY_LEVEL.
		session.Send(family, "growth", 1f);
		Assert.Equal("FAMILY_LEVEL", session.Text(session.Open<FamilyMissionItem>(), "titleLabel"));
	}

	[Fact]
	public void GuideMissionShowsTheMissionUnderWayAndItsShortcut() {
		Town("guideClicked");
		GuideMissionManager guide = session.Open<GuideMissionManager>();
		Assert.Equal("First Steps", session.Text(guide, "missionInfoPanel/labelPanel/missionLabel"));
		Assert.Equal("Clear stage 1-3.", session.Text(guide, "missionInfoPanel/labelPanel/missionDescLabel"));
		// The rewatdLabel path is spelled as in the prefab.
		Assert.Equal("Gold X1,000", session.Text(guide, "missionInfoPanel/labelPanel/rewatdLabel"));

		session.Send(guide, "reward", 1f);
		// The reward is refused with a toast while the mission is still under way.
		Assert.Contains("CL01389", Toasts());
		session.Send(guide, "shortcut", 3f);
		// The shortcut opens the info of the mission's own stage, 1-3.
		Assert.Equal("1-3(Ruined Fort)", session.Text(session.Open<StageInfoDialog>(), "container/LabelPanel/StageNumberLabel"));
	}

	[Fact]
	public void AccountInfoShowsTheLevelAndTheLeader() {
		Town("accountClicked");
		AccountInfoManager account = session.Open<AccountInfoManager>();
		Assert.Equal("Lv." + ServerData.level, session.Text(account, "accountPanel/labelPanel/accountLevelLabel"));
		Assert.Equal("Guest", session.Text(account, "accountPanel/labelPanel/userLabel"));
		Assert.Equal("L003", account.transform.Find("accountPanel/labelPanel/unitSprite").GetComponent<UISprite>().spriteName);
		// The town's experience label shows the same fraction, floored.
		string[] exp = session.Text(account, "accountPanel/labelPanel/levelExpLabel").Split('/');
		// Multiplying before dividing keeps the percentage from becoming 0. For example, "45/200"
		// gives 100*45/200 = 22 by integer division, so the town label must read "22%".
		Assert.Equal(100 * int.Parse(exp[0]) / int.Parse(exp[1]) + "%", Stages.Label("InterfacePanel/Interface/CharacterInfoPanel/ExpLabel"));
	}

	// The options switch the music off for this run and the next start (as IntroAnim reads it) and on again, and
	// offer the language choice.
	[Fact]
	public void OptionsSwitchTheMusicAndOfferTheLanguageChoice() {
		Town("accountClickedOption", 1f);
		OptionInfoDialog options = session.Open<OptionInfoDialog>();
		session.Send(options, "bgmClicked", 0f);
		Assert.False(ServerData.optionBGMOn);
		// The stored preference is 1 with the music off and 2 with it on, as the two asserts show.
		Assert.Equal(1, PlayerPrefs.GetInt("isBgm"));
		// With the music off, the On child does not appear in the screen dump.
		Assert.DoesNotContain("OptionInfoDialog(Clone)/BgmButton/On", session.Screen());
		session.Send(options, "bgmClicked", 0f);
		Assert.True(ServerData.optionBGMOn);
		Assert.Equal(2, PlayerPrefs.GetInt("isBgm"));
		session.Send(options, "languageClicked", 0f);
		Assert.NotNull(session.Open<SelectLanguageDialog>("PopUp"));
		session.Send(options, "close", 0.5f);
		Assert.Null(session.Open<OptionInfoDialog>());
	}

	[Fact]
	public void AccountRewardPaysAReachedLevelOnce() {
		Town("accountReward");
		// The title text is the level number followed directly by a key, as printed.
		AccountRewardItem level10 = session.All<AccountRewardItem>().Single(r => session.Text(r, "titleLabel") == "10CL00408");
		Assert.Equal("CL00409", session.Text(level10, "completeButton/label"));

		session.Send(level10, "reward", 3f);
		level10 = session.All<AccountRewardItem>().Single(r => session.Text(r, "titleLabel") == "10CL00408");
		// After the reward, the button no longer shows its earlier label, so the same level cannot
		// be claimed twice.
		Assert.NotEqual("CL00409", session.Text(level10, "completeButton/label"));
	}

	[Fact]
	public void AttendanceShowsTheMonthAndSwitchesToTheWeek() {
		Town("attendanceClicked");
		AttendanceDialog attendance = session.Open<AttendanceDialog>();
		// The month view holds 28 day cells.
		Assert.Equal(28, attendance.transform.Find("container/GridPanel/Grid").childCount);
		UISprite tab = attendance.transform.Find("ButtonPanel/SwitchButton/IconSprite").GetComponent<UISprite>();
		string shown = tab.spriteName;

		session.Send(attendance, "changeContainer", 1f);
		Assert.NotEqual(shown, tab.spriteName);
		// Each of the four weeks shows its six days and its prize (the 28th day is the last).
		session.Send(attendance, "week4Clicked", 1f);
		// Week 4 is opened first, so the prize checked for week 2 follows the last choice rather
		// than the first.
		session.Send(attendance, "week2Clicked", 1f);
		Assert.Equal("High Evolve Stone", session.Text(attendance, "container2/WeekReward/LabelPanel/nameLabel"));
	}

	// The day's reward comes to the mailbox (the dialog reads no balances), and from there to the town's gold.
	[Fact]
	public void ContinuousLoginShowsTheWeeksRewardsAndPaysTodaysToTheMailbox() {
		// Read before the dialog opens. The dialog pays nothing itself; only receiving the LOGIN
		// present adds the 1,000 checked at 817.
		long gold = ServerData.gold;
		Town("continuousLoginClicked");
		ContinuousLoginRewardItem[] days = session.All<ContinuousLoginRewardItem>();
		// The week shows seven days, and only the first is marked complete.
		Assert.Equal(7, days.Length);
		Assert.Equal("X1000", session.Text(days[0], "LabelPanel/rewardLabel"));
		Assert.True(days[0].transform.Find("CompleteEffect").gameObject.activeSelf);
		Assert.False(days[1].transform.Find("CompleteEffect").gameObject.activeSelf);

		session.Send(session.Open<ContinuousLoginRewardDialog>(), "closeClicked", 3f);
		Town("messageButtonClicked");
		session.Send(session.All<PresentItemButton>().Single(p => session.Text(p, "ID") == "LOGIN"), "receiveClicked", 3f);
		Assert.Equal(string.Format("{0:N0}", gold + 1000), Stages.Label("InterfacePanel/Interface/LabelPanel/GoldLabel"));
	}

	[Fact]
	public void GuildJoinShowsTheGuildWithThePlayerFirst() {
		Town("guildClicked");
		GuildRecommendItem[] guilds = session.All<GuildRecommendItem>();
		// The recommended guilds are listed in order: Dawn first, then Ember.
		Assert.Equal(new[] { "Dawn", "Ember" }, guilds.Select(g => session.Text(g, "guildNameLabel")));

		session.Send(guilds[0], "applyClicked", 3f);
		Assert.Equal("Dawn", ServerData.guild);
		GuildInfoManager info = session.Open<GuildInfoManager>();
		Assert.Equal("Dawn", session.Text(info, "guildMainInfoPanel/labelPanel/nameLabel"));
		GuildMemberListItem[] rows = info.GetComponentsInChildren<GuildMemberListItem>();
		// The player's own row comes first, labelled with the level and the name "Guest".
		Assert.Equal("Lv." + ServerData.level + " Guest", session.Text(rows[0], "nameLabel"));
		// Only the player's own row, not checked in yet, offers the check-in.
		Assert.True(rows[0].transform.Find("attendanceButton").gameObject.activeSelf);
		Assert.False(rows[1].transform.Find("attendanceButton").gameObject.activeSelf);

		// The reward of yesterday's check-ins shows in the town's labels at once.
		long gold = ServerData.gold;
		session.Send(info, "reward", 3f);
		Assert.Equal(string.Format("{0:N0}", gold + 1000), Stages.Label("InterfacePanel/Interface/LabelPanel/GoldLabel"));

		// The guild's missions open in their panel.
		session.Send(info, "guildmission", 3f);
		// Two guild missions are listed.
		Assert.Equal(2, session.All<GuildMissionItem>().Length);
	}

	[Fact]
	public void TownNpcOpensItsDialogAndItsButtonsLeadOn() {
		// A touch on the merchant walks the player there, and the merchant speaks once the player stands by.
		Assert.True(Program.Touch("TownPanel/TOWN(Clone)/NpcPanel/Npc_Shop", "clicked"));
		EngineHost.Run(0.5f);
		// Half a second is not enough for the walk, so the dialog is still closed. The further 2
		// seconds bring it up.
		Assert.Null(session.Open<NpcDialog>());
		EngineHost.Run(2f);
		NpcDialog npc = session.Open<NpcDialog>();
		Assert.Equal("Merchant", session.Text(npc, "TextPanel/Name"));
		NpcButtonScript[] buttons = npc.GetComponentsInChildren<NpcButtonScript>();
		Assert.Equal(new[] { "Talk", "Summon", "Leave" }, buttons.Select(b => session.Text(b, "Label")));

		// buttons[1] is "Summon", by the order asserted at 856, and it opens the shop.
		session.Send(buttons[1], "clicked", 3f);
		Assert.NotNull(session.Open<ShopDialog>());
	}

	[Fact]
	public void TownNpcTalksAndBackReturnsToItsGreeting() {
		Assert.True(Program.Touch("TownPanel/TOWN(Clone)/NpcPanel/Npc_Shop", "clicked"));
		// The same 2.5 seconds as the walk in the test above.
		EngineHost.Run(2.5f);
		NpcDialog npc = session.Open<NpcDialog>();
		session.Send(npc.GetComponentsInChildren<NpcButtonScript>()[0], "clicked", 1f);
		Assert.Equal("Good to see you again.", session.Text(npc, "TextPanel/Text"));
		// Back restores the greeting text after Talk has replaced it.
		session.Send(npc, "backClicked", 1f);
		Assert.Equal("Welcome! Heroes answer the call here.", session.Text(npc, "TextPanel/Text"));
	}

	// The merchant's quest button offers its first quest; taken on, it counts the clears from then (not the player's
	// five before); six finish it, its gold and item come to the mailbox, and the merchant offers the next quest at once.
	[Fact]
	public void TownNpcQuestIsTakenOnFinishedBySixClearsAndPaysToTheMailbox() {
		const string merchant = "TownPanel/TOWN(Clone)/NpcPanel/Npc_Shop";
		// Tapping the quest button directly opens the dialog without the walk.
		session.Tap(merchant, "questButtonClicked", null, 3f);
		NpcDialog npc = session.Open<NpcDialog>();
		Assert.Equal("The roads out of town are full of goblins.", session.Text(npc, "TextPanel/Text"));
		// Three steps through the dialog bring up the quest box.
		for (int i = 0; i < 3; i++) {
			session.Send(npc, "nextClicked", 1f);
		}
		Assert.Equal("0/6", session.Text(session.Open<QuestBox>(), "ProgressLabel"));
		session.Send(session.Open<QuestBox>(), "acceptClicked", 3f);
		Assert.Null(session.Open<NpcDialog>());

		session.Tap(merchant, "questButtonClicked", null, 3f);
		// Still 0/6 after the quest is accepted: clears made before acceptance are not counted.
		Assert.Equal("0/6", session.Text(session.Open<QuestBox>(), "ProgressLabel"));
		session.Send(session.Open<NpcDialog>(), "backClicked", 3f);
		Town("adventure");
		session.Tap(Stages.Map + "/StagePanel/101", "OnClick", null, 5f);
		// clear5 and clear1 add up to the six clears the quest needs.
		session.Tap(Stages.Info, "clear5", null, 5f);
		session.Tap(Stages.Info, "clear1", null, 5f);

		session.Tap(merchant, "questButtonClicked", null, 3f);
		QuestBox done = session.Open<QuestBox>();
		Assert.Equal("6/6", session.Text(done, "ProgressLabel"));
		session.Send(done, "completeClicked", 3f);
		// The reward goes to the mailbox, which raises the new-message flag.
		Assert.True(ServerData.newMessage);
		session.Tap(merchant, "questButtonClicked", null, 3f);
		Assert.Equal("An archer still holds the ruined fort.", session.Text(session.Open<NpcDialog>(), "TextPanel/Text"));
		session.BackToTown();
		Town("messageButtonClicked");
		// The quest's present carries the ID "QUEST" and a count of x1500.
		Assert.Contains(session.All<PresentItemButton>(), p => session.Text(p, "ID") == "QUEST" && session.Text(p, "countLabel") == "x1500");
	}

	// The ruins open from their mission's shortcut (past the training stage). A hero sent for six hours instead of three
	// brings back half as much again; rubies bring it back at once, with the site's rewards, a hammer and the hero's
	// experience; two hammers raise the site.
	[Fact]
	public void RuinsOpenFromTheirMissionAndAHeroBroughtBackForRubiesGivesTheSitesRewards() {
		int stage = ServerData.stageNum;
		// The daily missions are opened at the training lock, past which the ruins mission is
		// listed.
		ServerData.stageNum = ServerData.TRAININGLOCK;
		try {
			Town("dailyMissionClicked");
		} finally {
			ServerData.stageNum = stage;
		}
		MissionListItemButton mission = session.All<MissionListItemButton>().Single(m => session.Text(m, "Label/Missiontitle") == "MISSION_RUINS_1");
		// On this mission, the reward button works as the shortcut to the ruins site.
		session.Send(mission, "rewardClicked", 3f);
		RuinsPopUpManager site = session.Open<RuinsPopUpManager>();
		Assert.Equal("RUINS_1", session.Text(site, "labelPanel/upgradeTitleLabel"));
		Assert.Equal("500", session.Text(site, "labelPanel/rewardLabel"));
		session.Send(site, "plus", 0.5f);
		// Doubling the trip from three to six hours raises the reward by half: 500 becomes 750.
		Assert.Equal("750", session.Text(site, "labelPanel/rewardLabel"));
		Assert.Equal("30 EXP", session.Text(site, "labelPanel/rewardExpLabel"));

		// The first trip returns at the six-hour setting, paying 750 gold for 20 rubies. The
		// second pays 500 gold for 10 rubies. Each trip adds one hammer, so the hammer label reads
		// 1, then 2.
		for (int trip = 0; trip < 2; trip++) {
			session.Send(site, "advStart", 1f);
			session.Send(session.Open<RuinsStartManager>(), "unitSelect", 3f);
			RuinsUnitItem hero = session.All<RuinsUnitItem>().First();
			string name = session.Text(hero, "Label/Name");
			session.Send(hero, "clicked", 1f);
			session.Send(session.Open<RuinsStartManager>(), "ok", 3f);
			Assert.True(site.transform.Find("buttonPanel/instantButton").gameObject.activeSelf);
			int cash = ServerData.cash;
			long gold = ServerData.gold;
			session.Send(site, "cashcomplete", 3f);
			RuinsResultManager result = session.Open<RuinsResultManager>("PopUp");
			Assert.Equal(trip == 0 ? "X 750" : "X 500", session.Text(result, "labelPanel/rewardLabel"));
			Assert.Equal(cash - (trip == 0 ? 20 : 10), ServerData.cash);
			Assert.Equal(gold + (trip == 0 ? 750 : 500), ServerData.gold);
			Assert.Equal((trip + 1).ToString(), session.Text(site, "labelPanel/hammerLabel"));
			session.Send(result, "close", 2f);
			// The hero's experience comes after the rewards.
			RuinsUnitLevelUpManager levelup = session.Open<RuinsUnitLevelUpManager>("PopUp");
			Assert.Equal(name, session.Text(levelup, "DiapatchLevelUp/LabelPanel/nameLabel"));
			session.Send(levelup, "close", 3f);
		}

		// The upgrade uses the two hammers, so the count returns to "0" and the site's upgrade
		// label changes.
		session.Send(site, "upgrade", 1f);
		session.Send(session.Open<RuinsUpgradeManager>("PopUp"), "upgrade", 5f);
		Assert.Equal("200M", session.Text(site, "labelPanel/upgradeLabel"));
		Assert.Equal("0", session.Text(site, "labelPanel/hammerLabel"));
	}
}
