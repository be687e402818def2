// Stand-in for the game's server and data CDN: the HTTP side (pages <name>.jsp, the host file, the data files).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Server
	{
		// The client's HttpRequest.messageKey: the request field j and the reply are XOR-coded with it.
		public const string MessageKey = "MESSAGE_KEY_PLACEHOLDER";

		private HttpListener listener;
		private string cdnDir;
		public string BaseUrl;
		public Player Player;
		// With --new-accounts an account the server doesn't know signs up as a new player with no hero; else it
		// signs in as the seeded player.
		public bool NewAccounts;
		private string dataDir;
		private List<Player> players = new List<Player>();
		private Player current;

		public Server(int port, string dataDir)
		{
			BaseUrl = "http://127.0.0.1:" + port + "/";
			cdnDir = Path.Combine(dataDir, "cdn");
			Player = new Player(Path.Combine(dataDir, "player.json"), Path.Combine(dataDir, "rules.json"));
			players.Add(Player);
			current = Player;
			this.dataDir = dataDir;
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Prefixes.Add("http://localhost:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
		}

		public void Run()
		{
			while (listener.IsListening) {
				HttpListenerContext context = listener.GetContext();
				try {
					Serve(context);
				} catch (Exception e) {
					Console.Error.WriteLine(e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		public static string Xor(string message)
		{
			char[] chars = message.ToCharArray();
			for (int i = 0; i < chars.Length; i++) {
				chars[i] = (char)(chars[i] ^ MessageKey[i % MessageKey.Length]);
			}
			return new string(chars);
		}

		private void Serve(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			if (context.Request.HttpMethod == "POST" && path.EndsWith(".jsp")) {
				string page = Path.GetFileNameWithoutExtension(path);
				Dictionary<string, string> form = ReadForm(context.Request);
				string j;
				form.TryGetValue("j", out j);
				JObject request = JsonConvert.DeserializeObject<JObject>(Xor(j ?? string.Empty)) ?? new JObject();
				JObject reply = Pages.Answer(page, request, Choose(page, request));
				Write(context.Response, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("[" + Xor(reply.ToString(Formatting.None)) + "]"));
				return;
			}
			byte[] body = ReadCdn(path);
			if (body == null) {
				context.Response.StatusCode = 404;
				return;
			}
			Write(context.Response, "application/octet-stream", body);
		}

		/// <summary>
		/// The player a request acts on: a sign-in's by its account, any other request's by its uid, else the
		/// player who signed in last.
		/// </summary>
		private Player Choose(string page, JObject request)
		{
			if (page == "user" && request.Value<string>("command") == "login") {
				string account = request.Value<string>("account");
				current = players.Find(p => p.State.Value<string>("account") == account) ?? (NewAccounts ? NewPlayer() : Player);
				return current;
			}
			string uid = request["uid"] != null ? request["uid"].ToString() : null;
			return players.Find(p => p.State["uid"].ToString() == uid) ?? current;
		}

		/// <summary>
		/// A new account: data/newplayer.json under the next uid, with the world's rules.
		/// </summary>
		private Player NewPlayer()
		{
			Player p = new Player(JsonConvert.DeserializeObject<JObject>(File.ReadAllText(Path.Combine(dataDir, "newplayer.json"))), Player.Rules);
			p.State["uid"] = Player.Get("uid") + players.Count;
			players.Add(p);
			return p;
		}

		private static void Write(HttpListenerResponse response, string type, byte[] body)
		{
			response.ContentType = type;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// The CDN: the host file "serverUrl_<version>.csv" made from data/cdn/serverUrl.csv, a file under
		/// data/cdn, a folder under data/cdn asked for as "<folder>.zip" (or by its bare name), zipped, or
		/// one table of data/cdn/csvFile by its file name. "langCsvFile_<country>.zip" is data/cdn/langCsvFile_<country> where
		/// that language has its own rows (Korean, 7), else data/cdn/langCsvFile with that country number in each table's
		/// "lang" row: one set of rows serves every other language.
		/// The path may carry any prefix: its last segments are looked up.
		/// </summary>
		private byte[] ReadCdn(string path)
		{
			string[] segments = path.Trim('/').Split('/');
			string name = segments[segments.Length - 1];
			Match lang = Regex.Match(name, @"^langCsvFile_(\d+)\.zip$");
			if (lang.Success && !Directory.Exists(Path.Combine(cdnDir, "langCsvFile_" + lang.Groups[1].Value))) {
				return Zip(Path.Combine(cdnDir, "langCsvFile"), text => Regex.Replace(text, @"(?m)^lang,\d+", "lang," + lang.Groups[1].Value));
			}
			if (name.StartsWith("serverUrl_") && name.EndsWith(".csv")) {
				string version = name.Substring("serverUrl_".Length, name.Length - "serverUrl_".Length - ".csv".Length);
				string text = File.ReadAllText(Path.Combine(cdnDir, "serverUrl.csv"));
				return Encoding.UTF8.GetBytes(text.Replace("{version}", version).Replace("{host}", BaseUrl));
			}
			for (int k = 0; k < segments.Length; k++) {
				string relative = Path.Combine(cdnDir, string.Join("/", segments, k, segments.Length - k));
				if (relative.Contains("..")) {
					return null;
				}
				if (File.Exists(relative)) {
					return File.ReadAllBytes(relative);
				}
				string folder = relative.EndsWith(".zip") ? relative.Substring(0, relative.Length - 4) : relative;
				if (Directory.Exists(folder)) {
					return Zip(folder);
				}
			}
			// A content bundle that data/cdn/bundlelist.csv names is missing art: it is served blank.
			foreach (string row in File.ReadAllLines(Path.Combine(cdnDir, "bundlelist.csv"))) {
				if (name.EndsWith(".unity3d") && path.EndsWith("/" + row.Split(',')[0])) {
					return new byte[0];
				}
			}
			// A battle fetches single tables as DATA_URL + "<table>.csv" (AbstractBattleManager).
			string table = Path.Combine(cdnDir, "csvFile", name);
			return !name.Contains("..") && File.Exists(table) ? File.ReadAllBytes(table) : null;
		}

		private static byte[] Zip(string folder, Func<string, string> change = null)
		{
			MemoryStream stream = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true)) {
				string[] files = Directory.GetFiles(folder);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) {
					ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file));
					using (Stream s = entry.Open()) {
						byte[] bytes = change == null ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes(change(File.ReadAllText(file)));
						s.Write(bytes, 0, bytes.Length);
					}
				}
			}
			return stream.ToArray();
		}

		/// <summary>
		/// The posted fields, url-encoded or multipart.
		/// </summary>
		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
				body = reader.ReadToEnd();
			}
			string type = request.ContentType ?? string.Empty;
			if (type.StartsWith("multipart/form-data")) {
				string boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
				foreach (string part in body.Split(new string[] { boundary }, StringSplitOptions.None)) {
					int head = part.IndexOf("\r\n\r\n");
					int nameAt = part.IndexOf("name=\"");
					if (head < 0 || nameAt < 0 || nameAt > head) {
						continue;
					}
					string name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
					string value = part.Substring(head + 4);
					if (value.EndsWith("\r\n")) {
						value = value.Substring(0, value.Length - 2);
					}
					form[name] = value;
				}
				return form;
			}
			foreach (string pair in body.Split('&')) {
				int eq = pair.IndexOf('=');
				if (eq > 0) {
					form[Unescape(pair.Substring(0, eq))] = Unescape(pair.Substring(eq + 1));
				}
			}
			return form;
		}

		private static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
