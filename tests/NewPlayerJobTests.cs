using EVNEREN;
using UnityEngine;
using Xunit;

// A new guest's session: the server signs it up as a new account with no hero, and the sign-in (in another language
// than English, whose tables the server serves as well) leaves it in the opening story.
public class NewGuestSession : TownSession {
	public NewGuestSession() : base(true, "clickedJapanese") {
	}
}

// The new player's jobs: a new account from the opening story to the town, a stage's own cut scene before its battle,
// and the guild war battle of a player who has joined a guild.
[Collection("Engine")]
public class NewPlayerJobTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public NewPlayerJobTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void StageWithAnOpeningStoryPlaysItBeforeItsBattle() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "adventure", null, 3f);
		session.Tap(Stages.Map + "/StagePanel/102", "OnClick", null, 5f);
		session.Tap(Stages.Info, "join", null, 5f);
		session.Tap(Stages.Team, "ok", null, 0f);
		string story = "DialogPanel/cutSceneDialog(Clone)";
		Assert.True(Stages.RunUntil(story, 20f), session.Screen());
		EngineHost.Run(1f);
		Assert.Equal("cutScene", Application.loadedLevelName);
		Assert.Equal("The old bridge is guarded. Cross it and the road is ours.", Stages.Label(story + "/labelPanel/textLabel"));
		session.Tap(story, "clicked");
		Assert.True(Stages.RunUntil(Stages.Battle + "/LabelPanel", 20f), session.Screen());
		Assert.Equal("battle", Application.loadedLevelName);
		Assert.True(Stages.RunUntil(Stages.Complete, 60f), session.Screen());
		Assert.Equal("350", Stages.Label(Stages.Complete + "/AddPanel/BattleInfo/Label/goldvalue"));
	}

	[Fact]
	public void GuildWarOfAGuildMemberIsFoughtOutToItsResult() {
		session.BackToTown();
		session.Tap("InterfacePanel/Interface", "guildClicked", null, 3f);
		session.Send(session.All<GuildRecommendItem>()[0], "applyClicked", 3f);
		Assert.Equal("Dawn", ServerData.guild);
		session.Send(session.Open<GuildInfoManager>(), "guildwar", 3f);
		session.Send(session.All<GuildWarAreaButton>()[0], "clicked", 3f);
		session.Send(session.All<GuildWarDomainItem>()[0], "clicked", 3f);
		GuildWarDomainDetailManager domain = session.Open<GuildWarDomainDetailManager>();
		int tickets = domain.ticketCount;
		GuildWarUnitItem defender = session.All<GuildWarUnitItem>()[0];
		string rival = session.Text(defender, "UserInfoPanel/NameLabel");
		session.Send(defender, "clicked", 3f);
		GuildWarStartManager start = session.Open<GuildWarStartManager>();
		Assert.Equal(rival, session.Text(start, "UnitInfoPanel/NameLabel"));
		session.Send(start, "ok", 3f);
		session.Tap(Stages.Team + "/UnitPanel/Grid/000UnitItem(Clone)", "clicked");
		session.Tap(Stages.Team + "/UnitPanel/Grid/001UnitItem(Clone)", "clicked");
		session.Tap(Stages.Team, "ok", null, 0f);
		Assert.True(Stages.RunUntil("InterfacePanel/guildBattleResultDialog(Clone)/Win", 200f), session.Screen());
		Assert.Equal(typeof(GuildWarBattleManager), GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>().GetType());
		Assert.Equal("x 10", Stages.Label("InterfacePanel/guildBattleResultDialog(Clone)/Win/RewardItem/countLabel"));
		// Back to the same domain: a ticket spent, and its one defender beaten, the domain is the guild's.
		session.Tap("InterfacePanel/guildBattleResultDialog(Clone)", "guildwar", null, 20f);
		domain = session.Open<GuildWarDomainDetailManager>();
		Assert.Equal(tickets - 1, domain.ticketCount);
		Assert.NotEqual("MAX", session.Text(domain, "TicketPanel/TimeLabel"));
		Assert.Equal("Dawn", session.Text(domain, "InfoPanel/LabelPanel/TitleLabel"));
	}

	// A new account, as the sign-in leaves it: the opening animation, the story, the tutorial battle, the choice of the
	// first hero and its name, the story that leads into the town.
	[Collection("Engine")]
	public class NewAccount : IClassFixture<NewGuestSession> {
		readonly NewGuestSession session;

		public NewAccount(NewGuestSession session) {
			this.session = session;
		}

		[Fact]
		public void NewAccountGoesThroughTheStoryTheTutorialBattleAndTheHeroChoiceIntoTheTown() {
			Assert.Equal("introAnimation", Application.loadedLevelName);
			Assert.True(string.IsNullOrEmpty(ServerData.heroid));
			EngineHost.Run(70f);
			string story = "DialogPanel/cutSceneDialog(Clone)";
			Assert.Equal("The goblins have burned the border villages. Take up your sword.", Stages.Label(story + "/labelPanel/textLabel"));
			session.Tap(story, "clicked");
			// The tutorial battle fights itself out; then the units step aside for the hero choice.
			string choice = "InterfacePanel/BattleInterface/CharacterDetailDialog(Clone)";
			Assert.True(Stages.RunUntil(choice, 60f), session.Screen());
			Assert.Equal("tutorialbattle", Application.loadedLevelName);
			AbstractBattleManager battle = GameObject.Find("Battlemanager").GetComponent<AbstractBattleManager>();
			Assert.True(battle.getIsBattleFinished());
			Assert.Equal(0, battle.EnemyList.size);
			EngineHost.Run(5f);
			session.Tap(choice, "rightClicked", null, 2f);
			Assert.Equal("Masha", Stages.Label(choice + "/LabelPanel/subnameLabel"));
			// A new player has no name yet: the choice asks for one, and the name registers the hero.
			session.Tap(choice, "heroSelectClicked", null, 1f);
			NameDialog name = session.Open<NameDialog>("InterfacePanel");
			name.transform.Find("NameInput").GetComponent<UIInput>().value = "Newbie";
			session.Send(name, "ok", 5f);
			Assert.Equal("L010", ServerData.firstHero);
			Assert.Equal(1, PlayerPrefs.GetInt("newCurrentStep" + ServerData.uid));
			Assert.Equal("Welcome to the town. Your journey begins here.", Stages.Label(story + "/labelPanel/textLabel"));
			session.Tap(story, "clicked");
			Assert.True(Stages.RunUntil("InterfacePanel/Interface/CharacterInfoPanel/NameLabel", 30f), session.Screen());
			Assert.Equal("town", Application.loadedLevelName);
			Assert.Equal("Newbie", Stages.Label("InterfacePanel/Interface/CharacterInfoPanel/NameLabel"));
			Assert.Equal("Lv.1", Stages.Label("InterfacePanel/Interface/CharacterInfoPanel/LevelLabel"));
			Assert.Equal("L0103", ServerData.heroid);
			Assert.Equal("L010", GameObject.Find("InterfacePanel/Interface/CharacterInfoPanel/CharacterSprite").GetComponent<UISprite>().spriteName);
			Assert.Equal((int)LanguageType.Japanese, ServerData.lang);
		}
	}
}
