using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using EVNEREN;
using UnityEngine;
using Xunit;

// The error paths that the jobs rest on, from the town: a request the server does not answer, a purchase the
// server refuses, and new runs of the game on the saves of the runs before, one of them with no server to reach.
[Collection("Engine")]
public class ErrorPathTests : IClassFixture<TownSession> {
	readonly TownSession session;

	public ErrorPathTests(TownSession session) {
		this.session = session;
		session.BackToTown();
	}

	// A port of this machine that nothing listens on.
	static int FreePort() {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return port;
	}

	// HttpRequest retries a failed request once by itself, then asks; the retry the player confirms is the same
	// request, and it goes through once the server answers again.
	[Fact]
	public void ARequestTheServerDoesNotAnswerIsRetriedThenAskedAndTheConfirmedRetryGoesThrough() {
		int port = FreePort();
		string host = HttpUrlFactory.HOST;
		Process server = null;
		HttpUrlFactory.HOST = "http://127.0.0.1:" + port + "/jsp/cc/";
		HttpUrlFactory.setUrl();
		try {
			int stamina = ServerData.stamina;
			session.Tap("InterfacePanel/Interface", "staminaPurchase", null, 1f);
			Assert.Single(session.All<ConnectionRetryConfirmDialog>("PopUp"));
			Assert.Equal(Lang.getFixedString("WINGS01508"), session.Text(session.Open<ConnectionRetryConfirmDialog>("PopUp"), "TextLabel"));
			Assert.Equal(stamina, ServerData.stamina);

			ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --project " + Path.Combine(GameServerProcess.Root(), "stubs", "GameServer") + " -- --port " + port);
			start.RedirectStandardOutput = true;
			server = Process.Start(start);
			while (!server.StandardOutput.ReadLine().Contains("listening")) {
			}
			session.Tap("PopUp/ConnectionRetryConfirmDialog(Clone)", "ok", null, 0.5f);
			Assert.Null(session.Open<ConnectionRetryConfirmDialog>("PopUp"));
			Assert.Contains("PopUp/toast(Clone) [label \"+30\"]", session.Screen());
			Assert.NotEqual(stamina, ServerData.stamina);
		} finally {
			HttpUrlFactory.HOST = host;
			HttpUrlFactory.setUrl();
			if (server != null)
				server.Kill(true);
		}
	}

	// The town's stamina button spends rubies until the server has none left to take: then it refuses, the stamina
	// stays, and the ruby shop opens.
	[Fact]
	public void StaminaBeyondTheRubiesIsRefusedAndTheRubyShopOpens() {
		int stamina, bought = 0;
		do {
			stamina = ServerData.stamina;
			session.Tap("InterfacePanel/Interface", "staminaPurchase", null, 0.1f);
		} while (ServerData.stamina != stamina && ++bought < 100);

		Assert.InRange(bought, 1, 99);
		EngineHost.Run(1f);
		Assert.Equal(stamina, ServerData.stamina);
		ShopDialog shop = session.Open<ShopDialog>();
		Assert.NotNull(shop);
		Assert.NotEmpty(session.All<ShopItem>());
	}

	// A new run of the game in this process, on the saves of the runs before: the first scene and its first second.
	void Restart() {
		EngineHost.Reset();
		Program.Boot();
		Program.Load(Program.FirstScene);
		EngineHost.Run(1f);
	}

	void SignIn() {
		EngineHost.Run(20f);
		session.Tap("IntroAnim", "clicked");
		session.Tap("IntroAnim", "stageGame", null, 20f);
		Assert.True(Application.loadedLevelName == "town", session.Screen());
	}

	// PlayerPrefs outlive a run: the next start does not ask for the language again, takes the saved one, and signs in.
	[Fact]
	public void ASecondRunKeepsTheChosenLanguageAndSignsInWithoutAsking() {
		ServerData.lang = (int)LanguageType.Japanese;
		Restart();
		Assert.DoesNotContain("selectLanguageDialog", session.Screen());
		SignIn();
		Assert.Equal((int)LanguageType.English, ServerData.lang);
	}

	// A start that cannot fetch the host file tells the player so; the start after it writes the host file afresh
	// and signs in.
	[Fact]
	public void AStartThatCannotReachTheServerSaysSo() {
		string hostFile = HttpUrlFactory.HOSTFILE_URL;
		HttpUrlFactory.HOSTFILE_URL = "http://127.0.0.1:" + FreePort() + "/game-cdn/data/serverUrl_";
		try {
			Restart();
			EngineHost.Run(5f);
			ConfirmOnlyDialog notice = session.Open<ConfirmOnlyDialog>("PopUp");
			Assert.NotNull(notice);
			Assert.StartsWith(Lang.getFixedString("WINGS01511") + "\n", session.Text(notice, "TextLabel"));
		} finally {
			HttpUrlFactory.HOSTFILE_URL = hostFile;
		}
		Restart();
		SignIn();
	}
}
