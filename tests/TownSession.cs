using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game server stand-in as a process on a free port of this machine.
public static class GameServerProcess {
	// The checkout's root: the folder above this file's folder (tests/).
	public static string Root([CallerFilePath] string file = "") {
		return Path.GetDirectoryName(Path.GetDirectoryName(file));
	}

	public static Process Start(out int port, string options = "") {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --project " + Path.Combine(Root(), "stubs", "GameServer") + " -- --port " + port + options);
		start.RedirectStandardOutput = true;
		Process server = Process.Start(start);
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening")) {
		}
		return server;
	}
}

// A player run as the Player runs it: from the first scene, through the language choice, the host file, the data
// tables and the title tap, signed in against its own game server stand-in and standing in the town. A test class
// that takes it as a fixture signs in once; TownSession.BackToTown() loads the town again between its tests.
public class TownSession : IDisposable {
	readonly Process server;
	readonly string state;

	public TownSession() : this(false, "clickedEnglish") {
	}

	// newAccount: the server signs this session's guest up as a new account with no hero, which the sign-in leaves in
	// the opening story instead of the town. language: the language dialog's handler that the sign-in taps.
	protected TownSession(bool newAccount, string language) {
		server = GameServerProcess.Start(out int port, newAccount ? " --new-accounts" : "");
		state = Path.Combine(Path.GetTempPath(), "town-session-" + port);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(state, "data"));
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(state, "prefs.json"));
		// HttpUrlFactory reads GAME_SERVER once; another session may have read it already.
		string url = "http://127.0.0.1:" + port + "/";
		HttpUrlFactory.HOSTFILE_URL = url + "game-cdn/data/serverUrl_";
		HttpUrlFactory.CDN_URL = url + "assetbundle/";
		HttpUrlFactory.DATA_URL = url + "data/";
		try {
			SignIn(language);
		} catch {
			Dispose();
			throw;
		}
	}

	void SignIn(string language) {
		EngineHost.Reset();
		// A new run has no language table loaded yet: the sign-in loads the chosen language's.
		EVNEREN.Lang.koreanHashGen.Clear();
		Program.Boot();
		Program.Load(Program.FirstScene);
		EngineHost.Run(1f);
		Tap("PopUp/selectLanguageDialog(Clone)", language);
		EngineHost.Run(20f);
		// The title's collider sends both of its handlers.
		Tap("IntroAnim", "clicked");
		Tap("IntroAnim", "stageGame");
		EngineHost.Run(20f);
	}

	// A tap on the active object at path, then the frames for the given seconds.
	public void Tap(string path, string method, string arg = null, float seconds = 0f) {
		Assert.True(Program.Send(path, method, arg), "no active object at " + path);
		EngineHost.Run(seconds);
	}

	public string Screen() {
		return Program.Screen();
	}

	// The first T under the root object (the open dialog of that type), or null where there is none.
	public T Open<T>(string root = "DialogPanel") where T : Component {
		GameObject r = GameObject.Find(root);
		return r == null ? null : r.GetComponentsInChildren<T>().FirstOrDefault();
	}

	// Every T under the root object.
	public T[] All<T>(string root = "DialogPanel") where T : Component {
		return GameObject.Find(root).GetComponentsInChildren<T>();
	}

	// The text of the label at path under c.
	public string Text(Component c, string path) {
		return c.transform.Find(path).GetComponent<UILabel>().text;
	}

	// A tap on c's object (the message its button sends), then the frames for the given seconds.
	public void Send(Component c, string method, float seconds = 2f) {
		c.SendMessage(method);
		EngineHost.Run(seconds);
	}

	// The game's own way back to the town: the loading cover, then the town scene.
	public void BackToTown() {
		EVNEREN.ServerData.SceneLoading(0f, "town");
		EngineHost.Run(10f);
	}

	public void Dispose() {
		server.Kill(true);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
		EngineHost.Reset();
		if (Directory.Exists(state))
			Directory.Delete(state, true);
	}
}
