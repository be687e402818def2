// Stand-in for the game's server and data CDN: the start of the program (port from --port N or env GAME_SERVER; --new-accounts: see Server).
using System;
using System.IO;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string baseUrl = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(baseUrl)) {
				baseUrl = "http://127.0.0.1:8080/";
			}
			int port = new Uri(baseUrl).Port;
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--port") {
					port = int.Parse(args[i + 1]);
				}
			}
			string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
			Server server = new Server(port, dataDir);
			server.NewAccounts = Array.IndexOf(args, "--new-accounts") >= 0;
			server.Start();
			Console.WriteLine("game server stand-in listening on " + server.BaseUrl);
			server.Run();
			return 0;
		}
	}
}
