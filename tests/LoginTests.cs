using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The sign-in: from the first scene, through the language choice, the host file, the data tables and the title
// tap, to the town, against the game server stand-in.
[Collection("Engine")]
public class LoginTests {
	static string Root([CallerFilePath] string file = "") {
		return Path.GetDirectoryName(Path.GetDirectoryName(file));
	}

	[Fact]
	public void TitleTapSignsInAndReachesTheTown() {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --project " + Path.Combine(Root(), "stubs", "GameServer") + " -- --port " + port);
		start.RedirectStandardOutput = true;
		Process server = Process.Start(start);
		string state = Path.Combine(Path.GetTempPath(), "login-test-" + port);
		try {
			while (!(server.StandardOutput.ReadLine() ?? "listening").Contains("listening")) {
			}
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(state, "data"));
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(state, "prefs.json"));
			// HttpUrlFactory reads GAME_SERVER once; another test may have read it already.
			string url = "http://127.0.0.1:" + port + "/";
			HttpUrlFactory.HOSTFILE_URL = url + "game-cdn/data/serverUrl_";
			HttpUrlFactory.CDN_URL = url + "assetbundle/";
			HttpUrlFactory.DATA_URL = url + "data/";
			EngineHost.Reset();
			Program.Boot();
			Program.Load(Program.FirstScene);
			EngineHost.Run(1f);
			Assert.True(Program.Send("PopUp/selectLanguageDialog(Clone)", "clickedEnglish", null));
			EngineHost.Run(20f);
			// The title's collider sends both of its handlers.
			Assert.True(Program.Send("IntroAnim", "clicked", null));
			Assert.True(Program.Send("IntroAnim", "stageGame", null));
			EngineHost.Run(20f);

			Assert.Equal("town", Application.loadedLevelName);
			Assert.Contains("InterfacePanel/Interface/BottomButton/HeroButton\n", Program.Screen());
		} finally {
			server.Kill(true);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
			EngineHost.Reset();
		}
	}
}
