using UnityEngine;
using Xunit;

// The sign-in: from the first scene, through the language choice, the host file, the data tables and the title
// tap, to the town, against the game server stand-in.
[Collection("Engine")]
public class LoginTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public LoginTests(TownSession session) {
		this.session = session;
	}

	[Fact]
	public void TitleTapSignsInAndReachesTheTown() {
		Assert.True(Application.loadedLevelName == "town", session.Screen());
		Assert.Contains("InterfacePanel/Interface/BottomButton/HeroButton\n", session.Screen());
		// The leader's picture, with no costume worn.
		Assert.Equal("L003", GameObject.Find("InterfacePanel/Interface/CharacterInfoPanel/CharacterSprite").GetComponent<UISprite>().spriteName);
	}

	// A language chosen from the options restarts at the title, and the town then shows that language's labels, the
	// hero names of the data tables too; back to English (as the later tests read them) both follow again.
	[Fact]
	public void LanguageChangedInTheOptionsShowsItsLabelsAfterTheRestart() {
		ChangeLanguage("clickedKorean");
		Assert.Contains("NpcPanel/Npc_Shop/Name [label \"상인\"]", session.Screen());
		Heroes.OpenList(session);
		Assert.Equal("[5ab4ff]기사단장", Heroes.Label(Heroes.Cards + "000InvenUnitItemButton/Label/Name"));
		session.BackToTown();
		ChangeLanguage("clickedEnglish");
		Assert.Contains("NpcPanel/Npc_Shop/Name [label \"Merchant\"]", session.Screen());
		Heroes.OpenList(session);
		Assert.Equal("[5ab4ff]Knight Captain", Heroes.Label(Heroes.Cards + "000InvenUnitItemButton/Label/Name"));
	}

	void ChangeLanguage(string language) {
		session.Tap("InterfacePanel/Interface", "accountClickedOption", null, 1f);
		session.Tap("DialogPanel/OptionInfoDialog(Clone)", "languageClicked", null, 1f);
		session.Tap("PopUp/selectLanguageDialog(Clone)", language, null, 20f);
		session.Tap("IntroAnim", "clicked");
		session.Tap("IntroAnim", "stageGame", null, 20f);
	}
}
