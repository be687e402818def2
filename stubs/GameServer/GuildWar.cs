// Stand-in for the game's server: the guild war (guildwar.jsp, guildwar_matchup.jsp): areas and domains held by defenders of the rules, the attack tickets, the fights, the occupations and the guild's war records.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The rules' "guildwar" lists the areas and their domains; each domain is held by defenders (the
	/// rules' players). The player's guild takes a domain once every defender has fallen. The war
	/// state of the player is kept in the state's "guildwar".
	/// </summary>
	public static class GuildWar
	{
		private static JToken Rule(Player p)
		{
			return p.Rules["guildwar"];
		}

		private static JObject State(Player p)
		{
			if (p.State["guildwar"] == null) {
				JObject fresh = new JObject();
				fresh["fallen"] = new JObject();
				fresh["occupied"] = new JArray();
				fresh["notices"] = new JArray();
				fresh["joins"] = 0;
				fresh["wins"] = 0;
				fresh["coins"] = 0;
				fresh["rewarded"] = false;
				p.State["guildwar"] = fresh;
			}
			// The tickets are the rules' number again, and the purchases start again, each day.
			JObject state = (JObject)p.State["guildwar"];
			string today = Player.Today();
			if (state.Value<string>("date") != today) {
				state["date"] = today;
				state["tickets"] = Rule(p)["tickets"];
				state["purchases"] = 0;
			}
			return state;
		}

		private static string Key(JToken domain)
		{
			return domain.Value<int>("areaNum") + "-" + domain.Value<int>("detailAreaNum") + "-" + domain.Value<int>("domainNum");
		}

		private static string Key(Call c)
		{
			return c.Num("areaNum") + "-" + c.Num("detailAreaNum") + "-" + c.Num("domainNum");
		}

		private static JToken Area(Player p, long areaNum)
		{
			foreach (JToken area in (JArray)Rule(p)["areas"]) {
				if (area.Value<long>("areaNum") == areaNum) {
					return area;
				}
			}
			return null;
		}

		private static JToken Domain(Call c)
		{
			JToken area = Area(c.P, c.Num("areaNum"));
			if (area != null) {
				foreach (JToken domain in (JArray)area["domains"]) {
					if (Key(domain) == Key(c)) {
						return domain;
					}
				}
			}
			return null;
		}

		private static bool Occupied(Player p, JToken domain)
		{
			foreach (JToken key in (JArray)State(p)["occupied"]) {
				if (key.Value<string>() == Key(domain)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// How many of the domain's defenders have fallen, as a percentage.
		/// </summary>
		private static int Per(Player p, JToken domain)
		{
			JArray fallen = (JArray)State(p)["fallen"][Key(domain)];
			return fallen == null ? 0 : fallen.Count * 100 / ((JArray)domain["defense"]).Count;
		}

		private static bool Fallen(Player p, string key, long defenseNum)
		{
			JArray fallen = (JArray)State(p)["fallen"][key];
			if (fallen != null) {
				foreach (JToken n in fallen) {
					if (n.Value<long>() == defenseNum) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A domain as the lists show it: its rule fields, with the holder (the player's guild, or the
		/// natives: no guild).
		/// </summary>
		private static JObject DomainView(Player p, JToken domain)
		{
			JObject view = (JObject)domain.DeepClone();
			view.Remove("defense");
			JToken area = Area(p, domain.Value<long>("areaNum"));
			bool mine = Occupied(p, domain);
			view["guild"] = mine ? Guild.Mine(p)["guild"].ToString() : string.Empty;
			view["mark"] = mine ? Guild.Mine(p).Value<int>("mark") : 0;
			view["areaName"] = area["name"];
			view["domainName"] = domain["name"];
			view["per"] = Per(p, domain);
			view["remainTime"] = RemainTime();
			return view;
		}

		/// <summary>
		/// Seconds until the war's day ends (midnight).
		/// </summary>
		private static double RemainTime()
		{
			return (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		}

		private static JObject NotGuild(Call c)
		{
			JObject r = c.Reply("notguild");
			r["msg"] = "You are not in a guild.";
			return r;
		}

		private static JObject Target(Call c, JObject r)
		{
			JToken target = State(c.P)["target"];
			foreach (string field in new string[] { "targetAreaNum", "targetDetailAreaNum", "targetDomainNum", "targetType" }) {
				r[field] = target == null ? 0 : target[field];
			}
			return r;
		}

		/// <summary>
		/// guildwar.jsp areaLoad (GuildWarBattleDialog): the areas, the target and the scoring.
		/// </summary>
		public static JObject AreaLoad(Call c)
		{
			Player p = c.P;
			if (Guild.Mine(p) == null) {
				return NotGuild(c);
			}
			JArray areas = new JArray();
			foreach (JToken area in (JArray)Rule(p)["areas"]) {
				JObject entry = new JObject();
				entry["areaNum"] = area["areaNum"];
				entry["name"] = area["name"];
				entry["reward"] = area["reward"];
				bool all = true;
				bool any = false;
				foreach (JToken domain in (JArray)area["domains"]) {
					all &= Occupied(p, domain);
					any |= Occupied(p, domain);
				}
				entry["isOccupation"] = any;
				entry["guild"] = all ? Guild.Mine(p)["guild"].ToString() : string.Empty;
				entry["mark"] = all ? Guild.Mine(p)["mark"].ToString() : string.Empty;
				areas.Add(entry);
			}
			JObject r = Target(c, c.Reply("areaLoad"));
			foreach (JProperty score in ((JObject)Rule(p)["scores"]).Properties()) {
				r[score.Name] = score.Value;
			}
			r["guildwarActive"] = true;
			r["currentSeason"] = "normal";
			r["remainTime"] = RemainTime();
			r["combineseason"] = 0;
			r["banlist"] = new JArray();
			r["areaTokenList"] = areas;
			r["canReward"] = CanReward(p);
			r["FreeZoneOnOff"] = 0;
			return r;
		}

		/// <summary>
		/// guildwar.jsp domainLoad ("areaNum", "detailAreaNum"): the domains of that part of the area.
		/// </summary>
		public static JObject DomainLoad(Call c)
		{
			Player p = c.P;
			JToken area = Area(p, c.Num("areaNum"));
			if (area == null) {
				return c.Notice("There is no such area.");
			}
			JArray list = new JArray();
			bool held = true;
			foreach (JToken domain in (JArray)area["domains"]) {
				if (domain.Value<long>("detailAreaNum") == c.Num("detailAreaNum")) {
					list.Add(DomainView(p, domain));
					held &= Occupied(p, domain);
				}
			}
			// The part of the area is the player's guild's once all its domains are occupied.
			held &= list.Count > 0;
			JObject info = new JObject();
			info["guild"] = held ? Guild.Mine(p)["guild"].ToString() : string.Empty;
			info["mark"] = held ? Guild.Mine(p)["mark"].ToString() : string.Empty;
			info["detailAreaNum"] = c.Num("detailAreaNum");
			JObject r = c.Reply("domainLoad");
			r["detailAreaInfo"] = info;
			r["zoomSpeed"] = 1;
			r["list"] = list;
			r["ticketCount"] = State(p)["tickets"];
			r["remainTime"] = RemainTime();
			r["areaName"] = area["name"];
			return r;
		}

		/// <summary>
		/// guildwar.jsp domainDetailLoad: one domain with its defenders, the player's progress and the
		/// ticket prices.
		/// </summary>
		public static JObject DomainDetailLoad(Call c)
		{
			Player p = c.P;
			JToken domain = Domain(c);
			if (domain == null) {
				return c.Notice("There is no such domain.");
			}
			JObject state = State(p);
			JArray defenders = new JArray();
			int levels = 0;
			JArray defense = (JArray)domain["defense"];
			for (int i = 0; i < defense.Count; i++) {
				JToken rival = Pvp.Rival(p, defense[i].Value<string>());
				JObject row = new JObject();
				row["level"] = rival["level"];
				row["name"] = rival["name"];
				row["leaderid"] = rival["leaderid"];
				row["costume"] = string.Empty;
				row["defenseNum"] = i + 1;
				row["status"] = Fallen(p, Key(domain), i + 1) ? 0 : 1;
				row["isDummy"] = 0;
				row["enemyuid"] = rival["uid"];
				defenders.Add(row);
				levels += rival.Value<int>("level");
			}
			JObject progress = new JObject();
			progress["remainTime"] = RemainTime();
			progress["per"] = Per(p, domain);
			JObject r = c.Reply("domainDetailLoad");
			r["detailAreaInfo"] = DomainView(p, domain);
			r["defenseList"] = defenders;
			r["defenseList2"] = new JArray();
			r["progressInfoList"] = new JArray();
			r["myGuildProgressInfo"] = progress;
			r["emergencyTarget"] = false;
			r["avgLevel"] = defense.Count > 0 ? levels / defense.Count : 0;
			r["occupationCount"] = ((JArray)state["occupied"]).Count;
			r["ticketCount"] = state["tickets"];
			r["remainTime"] = RemainTime();
			r["purchaseCount"] = state["purchases"];
			r["maxPurchaseCount"] = Rule(p)["maxpurchase"];
			r["ticketPrice"] = Rule(p)["ticketprice"];
			return r;
		}

		/// <summary>
		/// guildwar.jsp setTarget and setEmergencyTarget: the master names the domain to attack.
		/// </summary>
		public static JObject SetTarget(Call c)
		{
			if (Guild.Mine(c.P) == null) {
				return NotGuild(c);
			}
			if (Domain(c) == null) {
				return c.Notice("There is no such domain.");
			}
			JObject target = new JObject();
			target["targetAreaNum"] = c.Num("areaNum");
			target["targetDetailAreaNum"] = c.Num("detailAreaNum");
			target["targetDomainNum"] = c.Num("domainNum");
			target["targetType"] = c.Str("command") == "setEmergencyTarget" ? 1 : 0;
			State(c.P)["target"] = target;
			return c.Reply(c.Str("command"));
		}

		/// <summary>
		/// guildwar.jsp checkEnemyState: the defender "defenseNum" still stands.
		/// </summary>
		public static JObject CheckEnemyState(Call c)
		{
			if (Domain(c) == null || Fallen(c.P, Key(c), c.Num("defenseNum"))) {
				return c.Notice("This defender has already fallen.");
			}
			return c.Reply("checkEnemyState");
		}

		/// <summary>
		/// guildwar.jsp ticketpurchase: cash for one attack ticket, a few times a day.
		/// </summary>
		public static JObject TicketPurchase(Call c)
		{
			Player p = c.P;
			JObject state = State(p);
			if (state.Value<int>("purchases") >= Rule(p).Value<int>("maxpurchase")) {
				return c.Notice("No more tickets can be bought today.");
			}
			if (!p.Spend("cash", Rule(p).Value<long>("ticketprice"))) {
				return c.Notice("Not enough cash.");
			}
			state["purchases"] = state.Value<int>("purchases") + 1;
			state["tickets"] = state.Value<int>("tickets") + 1;
			JObject r = c.WithBalances(c.Reply("ticketpurchase"));
			r["ticketPrice"] = Rule(p)["ticketprice"];
			r["purchaseCount"] = state["purchases"];
			r["ticketCount"] = state["tickets"];
			return r;
		}

		/// <summary>
		/// guildwar_matchup.jsp matchup (GuildWarStartManager, GuildWarBattleManager): the fight with
		/// the defender "defenseNum", for one attack ticket (a repeat for the same defender is free).
		/// </summary>
		public static JObject Matchup(Call c)
		{
			Player p = c.P;
			JToken domain = Domain(c);
			if (Guild.Mine(p) == null) {
				return NotGuild(c);
			}
			if (domain == null || Fallen(p, Key(c), c.Num("defenseNum")) || c.Num("defenseNum") < 1 || c.Num("defenseNum") > ((JArray)domain["defense"]).Count) {
				return c.Notice("This defender cannot be attacked.");
			}
			JObject state = State(p);
			string fight = Key(c) + "-" + c.Num("defenseNum");
			if (state.Value<string>("match") != fight) {
				if (state.Value<int>("tickets") < 1) {
					return c.Notice("No attack ticket is left.");
				}
				state["tickets"] = state.Value<int>("tickets") - 1;
				state["match"] = fight;
			}
			JToken rival = Pvp.Rival(p, domain["defense"][(int)c.Num("defenseNum") - 1].Value<string>());
			JObject r = c.Reply("matchup");
			r["enemy_name"] = rival["name"];
			r["enemy_uid"] = rival["uid"];
			r["enemy_leaderid"] = rival["leaderid"];
			r["enemy_costume"] = string.Empty;
			r["enemy_costumelist"] = new JArray();
			r["my_list"] = Pvp.TeamOf(p, "GUILDWAR");
			r["position"] = p.Rules["position"];
			r["enemy_list"] = Pvp.RivalUnits(p, rival);
			r["debuff"] = domain["debuff"];
			r["battletime"] = Rule(p)["battletime"];
			return r;
		}

		/// <summary>
		/// guildwar.jsp victory and defeat: the matched fight ends. A win fells the defender, pays guild
		/// coins and, with the last defender, gives the domain to the player's guild.
		/// </summary>
		public static JObject Result(Call c)
		{
			Player p = c.P;
			JObject state = State(p);
			string fight = Key(c) + "-" + c.Num("defenseNum");
			if (state.Value<string>("match") != fight) {
				return c.Notice("No such fight was started.");
			}
			state.Remove("match");
			state["joins"] = state.Value<int>("joins") + 1;
			if (c.Str("command") == "defeat") {
				return c.Reply("defeat");
			}
			JToken domain = Domain(c);
			if (state["fallen"][Key(c)] == null) {
				state["fallen"][Key(c)] = new JArray();
			}
			((JArray)state["fallen"][Key(c)]).Add(c.Num("defenseNum"));
			if (Per(p, domain) >= 100 && !Occupied(p, domain)) {
				((JArray)state["occupied"]).Add(Key(domain));
			}
			long coin = Rule(p).Value<long>("wincoin");
			state["wins"] = state.Value<int>("wins") + 1;
			state["coins"] = state.Value<long>("coins") + coin;
			JObject guild = Guild.Mine(p);
			guild["guildcoin"] = guild.Value<long>("guildcoin") + coin;
			guild["guildwarscore"] = guild.Value<long>("guildwarscore") + Rule(p)["scores"].Value<long>("killScore");
			JObject r = c.Reply("victory");
			r["getcoin"] = coin;
			return r;
		}

		/// <summary>
		/// guildwar.jsp occupationload (GuildWarOccupationManager): the domains under attack and those
		/// held.
		/// </summary>
		public static JObject OccupationLoad(Call c)
		{
			Player p = c.P;
			JArray attacks = new JArray();
			JArray held = new JArray();
			foreach (JToken area in (JArray)Rule(p)["areas"]) {
				foreach (JToken domain in (JArray)area["domains"]) {
					if (Occupied(p, domain)) {
						held.Add(DomainView(p, domain));
					} else if (Per(p, domain) > 0) {
						attacks.Add(DomainView(p, domain));
					}
				}
			}
			JObject r = Target(c, c.Reply("occupationload"));
			r["giveupPrice"] = Rule(p)["giveupprice"];
			r["domainGiveUpButton"] = held.Count > 0;
			r["attackList"] = attacks;
			r["occupationList"] = held;
			r["debuffValue"] = 0;
			return r;
		}

		/// <summary>
		/// guildwar.jsp checkoccupation50per: the domain named may be given up.
		/// </summary>
		public static JObject CheckOccupation(Call c)
		{
			if (Domain(c) == null) {
				return c.Notice("There is no such domain.");
			}
			JObject r = c.Reply("checkoccupation50per");
			r["areaNum"] = c.Num("areaNum");
			r["detailAreaNum"] = c.Num("detailAreaNum");
			r["domainNum"] = c.Num("domainNum");
			return r;
		}

		/// <summary>
		/// guildwar.jsp giveup: the guild gives a domain it holds or attacks up, for the rules' cash.
		/// </summary>
		public static JObject GiveUp(Call c)
		{
			Player p = c.P;
			JToken domain = Domain(c);
			if (domain == null) {
				return c.Notice("There is no such domain.");
			}
			if (!p.Spend("cash", Rule(p).Value<long>("giveupprice"))) {
				return c.Notice("Not enough cash.");
			}
			JObject state = State(p);
			state["fallen"][Key(domain)]?.Parent.Remove();
			foreach (JToken key in (JArray)state["occupied"]) {
				if (key.Value<string>() == Key(domain)) {
					key.Remove();
					break;
				}
			}
			return c.WithBalances(c.Reply("giveup"));
		}

		/// <summary>
		/// guildwar.jsp noticeload and noticeinput (GuildWarNoticeManager): the guild's war notices.
		/// </summary>
		public static JObject NoticeLoad(Call c)
		{
			JObject r = c.Reply("noticeload");
			r["list"] = State(c.P)["notices"];
			r["historyList"] = new JArray();
			return r;
		}

		public static JObject NoticeInput(Call c)
		{
			Player p = c.P;
			if (Guild.Mine(p) == null) {
				return NotGuild(c);
			}
			JObject notice = new JObject();
			notice["name"] = p.State["playername"];
			notice["content"] = c.Str("notice") ?? string.Empty;
			notice["regdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
			((JArray)State(p)["notices"]).Insert(0, notice);
			return c.Reply("noticeinput");
		}

		/// <summary>
		/// The player's war counts, as the member lists read them (the others have none).
		/// </summary>
		private static JArray MemberRecords(Player p)
		{
			JArray list = new JArray();
			JObject state = State(p);
			foreach (JObject member in (JArray)Guild.Mine(p)["members"]) {
				string uid = member.Value<string>("uid");
				bool me = uid == p.State["uid"].ToString();
				JToken other = me ? null : Pvp.Rival(p, uid);
				JObject row = new JObject();
				row["uid"] = uid;
				row["name"] = me ? p.State["playername"] : other["name"];
				row["level"] = me ? p.State["level"] : other["level"];
				row["leaderid"] = me ? p.State["heroid"] : other["leaderid"];
				row["costume"] = string.Empty;
				int joins = me ? state.Value<int>("joins") : 0;
				int wins = me ? state.Value<int>("wins") : 0;
				foreach (string span in new string[] { "today", "season", "total" }) {
					row[span + "guildwarjoin"] = joins;
					row[span + "guildwarwin"] = wins;
					row[span + "guildwardefense"] = 0;
				}
				row["totaluildwarjoin"] = joins;
				row["guildwarseasondefeat"] = 0;
				row["contribution"] = me ? state["coins"] : 0;
				row["dailyContribution"] = me ? state["coins"] : 0;
				list.Add(row);
			}
			return list;
		}

		/// <summary>
		/// guildwar.jsp rankload (GuildWarMemberRankManager) and memberinfoload
		/// (GuildWarMemberInfoManager): the members' war records.
		/// </summary>
		public static JObject MemberLoad(Call c)
		{
			Player p = c.P;
			if (Guild.Mine(p) == null) {
				return NotGuild(c);
			}
			JObject r = c.Reply(c.Str("command"));
			r["memberList"] = MemberRecords(p);
			if (c.Str("command") == "memberinfoload") {
				r["myGuildInfo"] = GuildRow(p, Guild.Mine(p));
			}
			return r;
		}

		/// <summary>
		/// A guild of the war ranking, as GuildModel reads it.
		/// </summary>
		private static JObject GuildRow(Player p, JObject guild)
		{
			JObject row = new JObject();
			foreach (string field in new string[] { "guild", "mark", "level", "guildwarscore", "victory", "defeat" }) {
				row[field] = guild[field];
			}
			row["membercount"] = ((JArray)guild["members"]).Count;
			foreach (JObject member in (JArray)guild["members"]) {
				if (member.Value<int>("grade") == 0) {
					string uid = member.Value<string>("uid");
					row["mastername"] = uid == p.State["uid"].ToString() ? p.State["playername"] : Pvp.Rival(p, uid)["name"];
				}
			}
			return row;
		}

		/// <summary>
		/// guildwar.jsp guildrankload and guildrankload_bakcup (GuildWarGuildRankManager): the guilds by
		/// war score, the player's among them.
		/// </summary>
		public static JObject GuildRankLoad(Call c)
		{
			Player p = c.P;
			if (Guild.Mine(p) == null) {
				return NotGuild(c);
			}
			JArray rows = new JArray();
			foreach (JObject guild in (JArray)p.Rules["guild"]["guilds"]) {
				if (guild.Value<string>("guild") != Guild.Mine(p).Value<string>("guild")) {
					rows.Add(GuildRow(p, guild));
				}
			}
			JObject mine = GuildRow(p, Guild.Mine(p));
			rows.Add(mine);
			JArray sorted = new JArray();
			while (rows.Count > 0) {
				JToken best = rows[0];
				foreach (JToken row in rows) {
					if (row.Value<long>("guildwarscore") > best.Value<long>("guildwarscore")) {
						best = row;
					}
				}
				best.Remove();
				best["rank"] = sorted.Count + 1;
				sorted.Add(best);
			}
			JObject r = c.Reply(c.Str("command"));
			r["myGuildInfo"] = mine;
			r["list"] = sorted;
			r["rewardList"] = new JArray();
			r["active"] = 1;
			return r;
		}

		private static bool CanReward(Player p)
		{
			return ((JArray)State(p)["occupied"]).Count > 0 && !State(p).Value<bool>("rewarded");
		}

		/// <summary>
		/// guildwar.jsp rewardload and reward (GuildWarRewardManager): the reward of the war for a guild
		/// that holds a domain, once.
		/// </summary>
		public static JObject RewardLoad(Call c)
		{
			JToken reward = Rule(c.P)["reward"];
			JObject r = c.Reply("rewardload");
			bool can = CanReward(c.P);
			r["getCoin"] = can ? reward["getCoin"] : 0;
			r["getRuby"] = can ? reward["getRuby"] : 0;
			r["getGold"] = can ? reward["getGold"] : 0;
			return r;
		}

		public static JObject Reward(Call c)
		{
			Player p = c.P;
			if (!CanReward(p)) {
				return c.Notice("There is no war reward now.");
			}
			JToken reward = Rule(p)["reward"];
			State(p)["rewarded"] = true;
			JObject guild = Guild.Mine(p);
			guild["guildcoin"] = guild.Value<long>("guildcoin") + reward.Value<long>("getCoin");
			p.Add("cash", reward.Value<long>("getRuby"));
			p.Add("gold", reward.Value<long>("getGold"));
			return c.WithBalances(c.Reply("reward"));
		}

		/// <summary>
		/// guildwar.jsp userDetailLoad ("selectUid"): a member's level, name and defense team.
		/// </summary>
		public static JObject UserDetailLoad(Call c)
		{
			Player p = c.P;
			string uid = c.Str("selectUid");
			bool me = uid == p.State["uid"].ToString();
			JToken other = me ? null : Pvp.Rival(p, uid);
			if (!me && other == null) {
				return c.Notice("There is no such player.");
			}
			JObject r = c.Reply("userDetailLoad");
			r["userlevel"] = me ? p.State["level"] : other["level"];
			r["name"] = me ? p.State["playername"] : other["name"];
			r["rank"] = 1;
			JArray units = me ? Pvp.TeamOf(p, "GUILDWARDEFENSE") : Pvp.RivalUnits(p, other);
			r["list"] = units;
			r["battlepoint"] = units.Count * 100;
			return r;
		}

		/// <summary>
		/// guildwar.jsp regist_mercenary and cancel_mercenary (InterfaceManager): the player offers or
		/// withdraws the team as a mercenary for the war.
		/// </summary>
		public static JObject Mercenary(Call c)
		{
			bool regist = c.Str("command") == "regist_mercenary";
			State(c.P)["mercenary"] = regist;
			JObject r = c.Reply(c.Str("command"));
			r["msg"] = regist ? "You are registered as a mercenary." : "You are no longer a mercenary.";
			return r;
		}
	}
}
