// Stand-in for the game's server: the arena battles (pvp, pvp_matchup, relay_pvp, relay_pvp_matchup) and the personal raid battle (p_raid joinRaid, saveDamage, purchaseTicket).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Pvp
	{
		/// <summary>
		/// The heroes of a team as the battle reads them; a team never saved is the STAGE team.
		/// </summary>
		public static JArray TeamOf(Player p, string name)
		{
			return p.Team(name).Count > 0 ? p.TeamViews(name) : p.TeamViews("STAGE");
		}

		/// <summary>
		/// The other player of that uid in the rules (null: none).
		/// </summary>
		public static JToken Rival(Player p, string uid)
		{
			foreach (JToken other in (JArray)p.Rules["players"]) {
				if (other.Value<string>("uid") == uid) {
					return other;
				}
			}
			return null;
		}

		/// <summary>
		/// The next rival in turn (the counter "key" of the state walks the rules' players).
		/// </summary>
		public static JToken NextRival(Player p, string key)
		{
			JArray players = (JArray)p.Rules["players"];
			int next = (p.State.Value<int?>(key) ?? 0) % players.Count;
			p.State[key] = next + 1;
			return players[next];
		}

		public static JArray RivalUnits(Player p, JToken rival)
		{
			JArray list = new JArray();
			foreach (JObject unit in (JArray)rival["units"]) {
				list.Add(p.UnitView(unit));
			}
			return list;
		}

		/// <summary>
		/// The arena tier of a score: how many of the rules' tier floors (past the first) it reaches.
		/// </summary>
		public static int Tier(Player p, long score)
		{
			int tier = 0;
			JArray floors = (JArray)p.Rules["pvp"]["tiers"];
			for (int i = 1; i < floors.Count; i++) {
				if (score >= floors[i].Value<long>()) {
					tier = i;
				}
			}
			return tier;
		}

		/// <summary>
		/// pvp.jsp checkconnect: the player is not signed in elsewhere (concheck false).
		/// </summary>
		public static JObject CheckConnect(Call c)
		{
			JObject r = c.Reply("checkconnect");
			r["concheck"] = false;
			return r;
		}

		/// <summary>
		/// pvp.jsp legendopencheck (BattleMenuManager): no legend arena season runs in this stand-in; whether the
		/// player has joined the arena (the battle menu's god jail asks it).
		/// </summary>
		public static JObject LegendOpenCheck(Call c)
		{
			JObject r = c.Reply("legendopencheck");
			r["legendopen"] = false;
			r["legendclose"] = false;
			r["preclose"] = false;
			r["remaintime"] = 0;
			// Joined: an arena fight of the player has ended (its result keeps the run of wins).
			r["pvpjoined"] = c.P.State["pvpwins"] != null;
			return r;
		}

		/// <summary>
		/// pvp_matchup.jsp and relay_pvp_matchup.jsp matchup: the next rival of the rules with its
		/// heroes; "rematch" takes one of the day's refreshes. A relay match fights three heroes at
		/// once, the rest of the team waits.
		/// </summary>
		public static JObject Matchup(Call c)
		{
			Player p = c.P;
			string kind = c.Str("relay") != null ? "relaypvp" : "pvp";
			JToken rule = p.Rules["pvp"];
			long refresh = p.State.Value<long?>(kind + "refresh") ?? rule.Value<long>("maxrefresh");
			if (c.Str("rematch") != null) {
				if (refresh < 1) {
					return c.Notice("No rematch is left today.");
				}
				refresh--;
			}
			if (p.Get(kind + "ticket") < 1) {
				return c.Notice("No arena ticket is left.");
			}
			p.State[kind + "refresh"] = refresh;
			JToken rival = NextRival(p, kind + "next");
			JObject match = new JObject();
			match["kind"] = kind;
			match["enemyuid"] = rival["uid"];
			p.State["pvpmatch"] = match;
			long score = p.Get(kind + "score");
			long enemyScore = rival.Value<long>("level") * 100;
			JObject r = c.Reply("matchup");
			r["my_name"] = p.State["playername"];
			r["my_score"] = score;
			r["my_tier"] = Tier(p, score);
			r["my_mark"] = Tier(p, score);
			r["my_refresh"] = refresh;
			r["maxrefresh"] = rule["maxrefresh"];
			r["win_count"] = p.State.Value<int?>(kind + "wins") ?? 0;
			r["enemy_name"] = rival["name"];
			r["enemy_uid"] = rival["uid"];
			r["enemy_score"] = enemyScore;
			r["enemy_tier"] = Tier(p, enemyScore);
			r["enemy_mark"] = Tier(p, enemyScore);
			r["enemy_leaderid"] = rival["leaderid"];
			r["enemy_costume"] = string.Empty;
			r["enemy_costumelist"] = new JArray();
			r["position"] = p.Rules["position"];
			JArray mine = TeamOf(p, kind == "relaypvp" ? "RELAYPVP" : "PVP");
			JArray enemies = RivalUnits(p, rival);
			if (kind == "relaypvp") {
				r["my_list"] = new JArray();
				r["my_wait_unit"] = new JArray();
				SplitRelay(mine, (JArray)r["my_list"], (JArray)r["my_wait_unit"]);
				r["enemy_list"] = new JArray();
				r["enemy_wait_unit"] = new JArray();
				SplitRelay(enemies, (JArray)r["enemy_list"], (JArray)r["enemy_wait_unit"]);
			} else {
				r["my_list"] = mine;
				r["enemy_list"] = enemies;
			}
			return r;
		}

		private static void SplitRelay(JArray team, JArray front, JArray wait)
		{
			foreach (JToken unit in team) {
				(front.Count < 3 ? front : wait).Add(unit);
			}
		}

		/// <summary>
		/// pvp_matchup.jsp and relay_pvp_matchup.jsp myUnitLoad: the team again, after a team change.
		/// </summary>
		public static JObject MyUnitLoad(Call c, string kind)
		{
			JObject r = c.Reply("myUnitLoad");
			JArray mine = TeamOf(c.P, kind == "relaypvp" ? "RELAYPVP" : "PVP");
			if (kind == "relaypvp") {
				r["my_list"] = new JArray();
				r["my_wait_unit"] = new JArray();
				SplitRelay(mine, (JArray)r["my_list"], (JArray)r["my_wait_unit"]);
			} else {
				r["my_list"] = mine;
			}
			return r;
		}

		public static JObject PvpUnitLoad(Call c)
		{
			return MyUnitLoad(c, "pvp");
		}

		public static JObject RelayUnitLoad(Call c)
		{
			return MyUnitLoad(c, "relaypvp");
		}

		/// <summary>
		/// pvp.jsp useticket (PvpStartDialog, RelayPvPStartDialog): the fight starts, for one ticket of
		/// the arena of the last matchup.
		/// </summary>
		public static JObject UseTicket(Call c)
		{
			Player p = c.P;
			JToken match = p.State["pvpmatch"];
			if (match == null) {
				return c.Notice("No rival is matched.");
			}
			if (!p.Spend(match.Value<string>("kind") + "ticket", 1)) {
				return c.Notice("No arena ticket is left.");
			}
			match["paid"] = true;
			return c.Reply("useticket");
		}

		/// <summary>
		/// pvp.jsp and relay_pvp.jsp victory and defeat: the matched fight ends; the score and the
		/// honor coins (hcoin) move by the rules.
		/// </summary>
		public static JObject Result(Call c)
		{
			Player p = c.P;
			JToken match = p.State["pvpmatch"];
			bool win = c.Str("command") == "victory";
			if (match == null || match.Value<string>("enemyuid") != c.Str("enemyuid")) {
				return c.Notice("No such fight was started.");
			}
			p.State.Remove("pvpmatch");
			string kind = match.Value<string>("kind");
			// A fight started without a rematch ticket (PvpStartDialog.startClicked) takes its ticket now.
			if (match["paid"] == null) {
				p.Spend(kind + "ticket", 1);
			}
			JToken rule = p.Rules["pvp"];
			long coin = rule.Value<long>(win ? "wincoin" : "losecoin");
			p.State[kind + "score"] = Math.Max(0, p.Get(kind + "score") + (win ? rule.Value<long>("winscore") : -rule.Value<long>("losescore")));
			p.State[kind + "wins"] = win ? (p.State.Value<int?>(kind + "wins") ?? 0) + 1 : 0;
			p.Add(kind + "victories", win ? 1 : 0);
			p.Add("hcoin", coin);
			Guild.MissionDone(p);
			JObject r = c.Reply(c.Str("command"));
			r["hcoin"] = coin;
			r["tier"] = Tier(p, p.Get(kind + "score"));
			return r;
		}

		/// <summary>
		/// The boss's hit points and the player's damage so far, kept per raid boss.
		/// </summary>
		private static JObject RaidState(Player p, JToken boss)
		{
			if (p.State["praid"] == null) {
				p.State["praid"] = new JObject();
			}
			string id = boss.Value<string>("id");
			if (p.State["praid"][id] == null) {
				JObject fresh = new JObject();
				fresh["hp"] = boss["currenthp"];
				fresh["damage"] = 0;
				fresh["counter"] = 0;
				p.State["praid"][id] = fresh;
			}
			return (JObject)p.State["praid"][id];
		}

		public static long RaidHp(Player p, JToken boss)
		{
			return RaidState(p, boss).Value<long>("hp");
		}

		public static long RaidDamage(Player p, JToken boss)
		{
			return RaidState(p, boss).Value<long>("damage");
		}

		private static JToken Boss(Call c)
		{
			foreach (JToken boss in (JArray)c.P.Rules["raids"]) {
				if (boss.Value<long>("id") == c.Num("bossid")) {
					return boss;
				}
			}
			return null;
		}

		/// <summary>
		/// p_raid.jsp joinRaid (PersonalRaidBattleManager): the fight with the boss "bossid" starts, for
		/// one raid ticket; the boss keeps the hit points the player's earlier fights left.
		/// </summary>
		public static JObject JoinRaid(Call c)
		{
			Player p = c.P;
			JToken boss = Boss(c);
			if (boss == null || RaidHp(p, boss) <= 0) {
				return c.Notice("This raid is over.");
			}
			if (!p.Spend("raidticket", 1)) {
				return c.Notice("No raid ticket is left.");
			}
			JObject state = RaidState(p, boss);
			JObject enemy = new JObject();
			enemy["unitid"] = boss["unitid"];
			enemy["grade"] = p.Rules["unitcatalog"][boss.Value<string>("unitid")]["grade"];
			enemy["level"] = boss["level"];
			enemy["role"] = "boss";
			enemy["hp"] = state["hp"];
			foreach (string stat in new string[] { "maxhp", "atk", "pdef", "mdef", "evade", "scale" }) {
				enemy[stat] = boss[stat];
			}
			JObject r = c.Reply("joinRaid");
			r["logdamagekey"] = p.NextId().ToString();
			r["totaldamage"] = state["damage"];
			r["counter"] = state["counter"];
			r["myunitlist"] = TeamOf(p, "PRAID");
			r["position"] = p.Rules["position"];
			r["enemyunitlist"] = new JArray(enemy);
			r["resourceList"] = new JArray();
			return r;
		}

		/// <summary>
		/// p_raid.jsp saveDamage: the damage dealt since the last save comes off the boss; the blow that
		/// fells it gives the raid's reward item.
		/// </summary>
		public static JObject SaveDamage(Call c)
		{
			Player p = c.P;
			JToken boss = Boss(c);
			if (boss == null) {
				return c.Notice("There is no such raid.");
			}
			JObject state = RaidState(p, boss);
			long hp = state.Value<long>("hp");
			long damage = Math.Min(Math.Max(0, c.Num("damage")), hp);
			state["hp"] = hp - damage;
			state["damage"] = state.Value<long>("damage") + damage;
			state["counter"] = state.Value<int>("counter") + 1;
			if (hp > 0 && hp - damage <= 0) {
				p.GiveReward(boss.Value<string>("rewarditem"), 1);
			}
			JObject r = c.Reply("saveDamage");
			r["counter"] = state["counter"];
			r["rank"] = 1;
			r["hp"] = state["hp"];
			return r;
		}

		/// <summary>
		/// p_raid.jsp purchaseTicket (PersonalRaidJoinManager): cash fills the raid tickets up.
		/// </summary>
		public static JObject PurchaseTicket(Call c)
		{
			Player p = c.P;
			if (p.Get("raidticket") >= p.Rules.Value<long>("raidmaxticket")) {
				return c.Notice("The raid tickets are full.");
			}
			if (!p.Spend("cash", p.Rules.Value<long>("raidticketprice"))) {
				return c.Notice("Not enough cash.");
			}
			p.State["raidticket"] = p.Rules["raidmaxticket"];
			JObject r = c.WithBalances(c.Reply("purchaseTicket"));
			r["msg"] = "+" + p.Rules["raidmaxticket"];
			return r;
		}
	}
}
