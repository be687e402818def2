/*
 * Runs the game server as its own process for each test and talks to it over local HTTP the way
 * the client does, then checks the decoded JSON replies for shop, costume and arena results. Post
 * encodes the request with Xor, sends it as form field j beside fixed fields, and decodes the
 * reply with the same Xor, so every test goes through that pair. Each test kills the server's
 * process tree in a finally, so a failed assertion leaves nothing running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class GameServerTests
{
	// The client's HttpRequest.messageKey, which codes the request field j and the reply.
	private const string Key = "MESSAGE_KEY_PLACEHOLDER";

	/// <summary>
	/// XOR with the key is its own inverse, so this one method both encodes requests and decodes
	/// replies; character i pairs with key character i mod the key length, so with a four-character
	/// key the fifth character reuses the first.
	/// </summary>
	private static string Xor(string text)
	{
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++) {
			chars[i] = (char)(chars[i] ^ Key[i % Key.Length]);
		}
		return new string(chars);
	}

	private static JObject Post(int port, string page, string request)
	{
		Dictionary<string, string> form = new Dictionary<string, string> {
			{ "j", Xor(request) }, { "k", "0" }, { "t", "0" }, { "s", "1" }, { "d", "android" }
		};
		HttpClient client = new HttpClient();
		string body = client.PostAsync("http://127.0.0.1:" + port + "/" + page + ".jsp", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result.Trim();
		// The trimmed body loses its first and last characters before decoding, so a
		// nine-character body decodes only the seven between them.
		return JsonConvert.DeserializeObject<JObject>(Xor(body.Substring(1, body.Length - 2)));
	}

	[Fact]
	public void GoldPurchaseSpendsRubiesAndGivesGold()
	{
		int port;
		Process server = GameServerProcess.Start(out port);
		try {
			JObject reply = Post(port, "shop", "{\"uid\":10001,\"id\":\"gold1000\",\"command\":\"goldpurchase\"}");

			Assert.Equal("goldpurchase", reply.Value<string>("command"));
			Assert.Equal(51000, reply.Value<long>("gold"));
			Assert.Equal(290, reply.Value<int>("cash"));
		} finally {
			server.Kill(true);
		}
	}

	[Fact]
	public void CostumeBuySpendsRubiesAndGivesTheCostume()
	{
		int port;
		Process server = GameServerProcess.Start(out port);
		try {
			JObject reply = Post(port, "costumeload", "{\"uid\":10001,\"costume_id\":\"L003_COS1\",\"command\":\"buy\"}");

			Assert.Equal("buy", reply.Value<string>("command"));
			Assert.Equal(200, reply.Value<int>("Rgold"));
			Assert.Equal("L003_COS1", reply["costumelist"][0].Value<string>("costume_id"));
		} finally {
			server.Kill(true);
		}
	}

	[Fact]
	public void ArenaFightSpendsATicketAndPaysHonorCoinsOnce()
	{
		int port;
		Process server = GameServerProcess.Start(out port);
		try {
			string enemy = Post(port, "pvp_matchup", "{\"uid\":10001,\"command\":\"matchup\"}").Value<string>("enemy_uid");
			Post(port, "pvp", "{\"uid\":10001,\"command\":\"useticket\"}");
			string result = "{\"uid\":10001,\"enemyuid\":\"" + enemy + "\",\"command\":\"victory\"}";
			JObject won = Post(port, "pvp", result);
			JObject again = Post(port, "pvp", result);
			JObject lobby = Post(port, "pvp", "{\"uid\":10001,\"pvptype\":\"PVP\",\"command\":\"load\"}");

			Assert.Equal(10, won.Value<int>("hcoin"));
			Assert.Equal("notice", again.Value<string>("command"));
			Assert.Equal(4, lobby.Value<int>("ticket"));
			Assert.Equal(1220, lobby.Value<int>("score"));
		} finally {
			server.Kill(true);
		}
	}
}
