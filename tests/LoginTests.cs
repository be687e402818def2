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
}
