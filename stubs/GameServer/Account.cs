// Stand-in for the game's server: sign-in and account pages (user, version, accountmanage, channel, viewmap, accountinfo).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Account
	{
		/// <summary>
		/// user.jsp login: the signed-in account's ids, and whether it has a hero yet (heroid empty: not).
		/// </summary>
		public static JObject Login(Call c)
		{
			if (!string.IsNullOrEmpty(c.Str("account"))) {
				c.P.State["account"] = c.Str("account");
			}
			c.P.State["connectvalue"] = DateTime.UtcNow.Ticks.ToString();
			JObject r = c.Reply("login");
			foreach (string key in new string[] { "uid", "account", "connectvalue", "playername", "heroid", "costumeid", "level", "town" }) {
				r[key] = c.P.State[key];
			}
			r["server"] = c.P.Rules["server"];
			// A new account starts with the opening story (scenario 100).
			if (string.IsNullOrEmpty(c.P.State.Value<string>("heroid"))) {
				r["scenarioData"] = c.P.Rules["scenarios"]["100"];
			}
			return r;
		}

		/// <summary>
		/// version_296.jsp: the versions of the data files the CDN serves and their names under DATA_URL (the language
		/// tables by the language asked for).
		/// </summary>
		public static JObject Version(Call c)
		{
			JObject r = c.Reply(c.Str("command") ?? "version");
			foreach (JProperty data in ((JObject)c.P.Rules["data"]).Properties()) {
				r[data.Name] = data.Value.ToString().Replace("{lang}", c.Str("lang"));
			}
			return r;
		}

		/// <summary>
		/// accountmanage.jsp loadserverdata, read by CharacterDetailDialog (and the sign-in).
		/// </summary>
		public static JObject LoadServerData(Call c)
		{
			JObject r = c.Reply("loadserverdata");
			r["firsthero"] = c.P.State["firsthero"];
			r["playerexptable"] = c.P.Rules["playerexptable"];
			r["transcendancelevel_list"] = c.P.Rules["transcendancelevel_list"];
			r["unitexptable"] = Units.ExpTable(c.P);
			// The story that leads a new hero into the town (scenario 9999; CharacterDetailDialog).
			r["eventsceneData"] = c.P.Rules["scenarios"]["9999"];
			return r;
		}

		/// <summary>
		/// accountmanage.jsp registhero (with a name) and registheroOnly: the hero the player picked, the first hero (its
		/// unit id) and the leader (its stat key, unit id and grade, as a leader change names it).
		/// </summary>
		public static JObject RegistHero(Call c)
		{
			if (c.Str("name") != null) {
				c.P.State["playername"] = c.Str("name");
			}
			int grade = c.P.Rules["unitcatalog"][c.Str("heroid")].Value<int>("grade");
			c.P.State["firsthero"] = c.Str("heroid");
			c.P.State["heroid"] = c.Str("heroid") + grade;
			// A new account gets its first hero, in its stage team.
			if (c.P.Units.Count == 0) {
				c.P.Team("STAGE").Add(c.P.GiveUnit(c.Str("heroid"), grade)["id"]);
			}
			return c.Reply("registherook");
		}

		public static JObject ChannelSet(Call c)
		{
			JObject r = c.Reply("channelset");
			r["channel"] = c.P.State["channel"];
			r["connecttime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			return r;
		}

		public static JObject ChannelChange(Call c)
		{
			if (c.Req["channel"] != null) {
				c.P.State["channel"] = c.Num("channel");
			}
			JObject r = ChannelSet(c);
			r["command"] = "channelchange";
			return r;
		}

		/// <summary>
		/// viewmap.jsp: the player's profile (ServerData.setUserinfo) and the town to enter.
		/// </summary>
		public static JObject ViewMap(Call c)
		{
			Player p = c.P;
			JObject r = c.WithBalances(c.Reply("viewmap"));
			foreach (string key in new string[] { "uid", "account", "playername", "heroid", "costumeid", "level", "exp", "town", "channel", "guild" }) {
				r[key] = p.State[key];
			}
			r["needexp"] = p.ExpMax();
			// A costume only when one is worn: the client takes any value it is given for a costume.
			if (!string.IsNullOrEmpty(p.State.Value<string>("costumeid"))) {
				r["herocostumeid"] = p.State["costumeid"];
			}
			r["staminamax"] = p.Rules["staminamax"];
			r["gentime"] = p.Get("staminatime") + p.Rules.Value<long>("staminagentime") - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			r["stagenum"] = Stage.LastCleared(p);
			r["stagenumhard"] = Stage.LastCleared(p, true);
			r["hardmode_on"] = 0;
			r["istapjoy_townbutton"] = 0;
			return r;
		}

		/// <summary>
		/// accountinfo.jsp load, read by AccountInfoManager.
		/// </summary>
		public static JObject AccountInfo(Call c)
		{
			JObject r = c.Reply("load");
			r["accountLevel"] = c.P.Get("level");
			r["accountExp"] = c.P.Get("exp");
			r["accountExpMax"] = c.P.ExpMax();
			r["leaderid"] = c.P.State["heroid"];
			// A costume only when one is worn: the client shows any costume it is given.
			if (!string.IsNullOrEmpty(c.P.State.Value<string>("costumeid"))) {
				r["costume"] = c.P.State["costumeid"];
			}
			return r;
		}
	}
}
