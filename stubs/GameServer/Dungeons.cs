// Stand-in for the game's server: the dungeons beside the story: the challenge tower's fights, the daily dungeon's lobby (infinitytower loadinfo), the special dungeon and the ruins' adventures.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Dungeons
	{
		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// The rules' wave with each enemy "add" levels higher.
		/// </summary>
		internal static JArray Wave(JToken wave, int add)
		{
			JArray list = (JArray)wave.DeepClone();
			foreach (JObject enemy in list) {
				enemy["level"] = enemy.Value<int>("level") + add;
			}
			return list;
		}

		/// <summary>
		/// challengetower.jsp challbattleload (TowerBattleManager): the floor "myfloor" of the tower,
		/// which must be the one reached; its wave is a level stronger per floor.
		/// </summary>
		public static JObject ChallengeBattleLoad(Call c)
		{
			Player p = c.P;
			int floor = p.State.Value<int?>("challengefloor") ?? 1;
			if (c.Num("myfloor") != floor) {
				return c.Notice("This floor is not open.");
			}
			p.State["challengefight"] = floor;
			JObject r = c.Reply("challbattleload");
			r["playerlevel"] = p.Get("level").ToString();
			r["myunitlist"] = Pvp.TeamOf(p, "CHALLENGE");
			r["position"] = p.Rules["position"];
			r["step1"] = Wave(p.Rules["challenge"]["wave"], floor - 1);
			return r;
		}

		/// <summary>
		/// challengetower.jsp win ("nowfloor"): the floor is climbed and its reward given.
		/// </summary>
		public static JObject ChallengeWin(Call c)
		{
			Player p = c.P;
			int floor = p.State.Value<int?>("challengefight") ?? 0;
			if (floor == 0 || c.Num("nowfloor") != floor) {
				return c.Notice("No such fight was started.");
			}
			p.State.Remove("challengefight");
			p.State["challengefloor"] = floor + 1;
			JObject reward = new JObject();
			reward["type"] = "ITEM";
			reward["content"] = p.Rules["challenge"]["rewarditem"];
			reward["quantity"] = floor * p.Rules["challenge"].Value<long>("rewardperfloor");
			p.GiveReward(reward.Value<string>("content"), reward.Value<long>("quantity"));
			JObject r = c.Reply("win");
			r["quest"] = false;
			r["rewardList"] = new JArray(reward);
			return r;
		}

		/// <summary>
		/// The daily dungeon's tickets of today, one count per difficulty.
		/// </summary>
		internal static JObject Daily(Player p)
		{
			string today = Player.Today();
			JObject state = p.State["daily"] as JObject;
			if (state == null || state.Value<string>("date") != today) {
				state = new JObject();
				state["date"] = today;
				state["tickets"] = p.Rules["daily"]["tickets"].DeepClone();
				p.State["daily"] = state;
			}
			return state;
		}

		/// <summary>
		/// infinitytower.jsp loadinfo (DailyStageManager, by "day" and "difficulty"): the day's dungeon,
		/// its difficulties, enemies, tickets and rewards; "ticketPurchase" buys a ticket of the
		/// difficulty.
		/// </summary>
		public static JObject DailyLoadInfo(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["daily"];
			JObject state = Daily(p);
			JArray tickets = (JArray)state["tickets"];
			int difficulty = (int)Math.Max(1, Math.Min(tickets.Count, c.Num("difficulty")));
			if (c.Str("ticketPurchase") != null) {
				if (!p.Spend("cash", rule["prices"][difficulty - 1].Value<long>())) {
					return c.Notice("Not enough cash.");
				}
				tickets[difficulty - 1] = tickets[difficulty - 1].Value<int>() + 1;
			}
			int day = (int)DateTime.Now.DayOfWeek;
			day = day == 0 ? 7 : day;
			JObject r = c.WithBalances(c.Reply("loadinfo"));
			r["day"] = c.Num("day") > 0 ? c.Num("day") : day;
			r["rewardDay"] = day;
			r["serverday"] = day;
			r["allopenevent"] = 0;
			r["sex"] = 0;
			r["conditionDesc"] = rule["conditionDesc"];
			r["titleDesc"] = rule["titleDesc"];
			r["enemyList"] = p.Rules["infinity"]["wave"];
			r["stageList"] = rule["stages"];
			for (int i = 0; i < tickets.Count; i++) {
				r[i == 0 ? "ticket" : "ticket" + (i + 1)] = tickets[i];
				r[i == 0 ? "purchasPrice" : "purchasPrice" + (i + 1)] = rule["prices"][i];
			}
			r["isfree"] = 0;
			r["hellfree"] = 0;
			JArray rewards = (JArray)rule["rewards"];
			for (int i = 0; i < rewards.Count; i++) {
				r["rewarditem" + (i + 1)] = rewards[i]["itemid"];
				r["rewardcount" + (i + 1)] = rewards[i]["count"];
			}
			return r;
		}

		private static JToken SpecialDungeon(Player p, long id)
		{
			foreach (JToken dungeon in (JArray)p.Rules["specialdungeons"]) {
				if (dungeon.Value<long>("id") == id) {
					return dungeon;
				}
			}
			return null;
		}

		/// <summary>
		/// The player's tickets and buys per floor of a special dungeon.
		/// </summary>
		private static JObject SpecialFloor(Player p, JToken dungeon, string floor)
		{
			if (p.State["special"] == null) {
				p.State["special"] = new JObject();
			}
			string key = dungeon["id"] + "-" + floor;
			if (p.State["special"][key] == null) {
				JObject fresh = new JObject();
				fresh["isclear"] = 0;
				fresh["clear"] = 0;
				fresh["ticket"] = dungeon["tickets"];
				fresh["count"] = 0;
				p.State["special"][key] = fresh;
			}
			JObject view = (JObject)p.State["special"][key];
			view["pricetype"] = dungeon["pricetype"];
			view["priceamount"] = dungeon["priceamount"];
			return view;
		}

		/// <summary>
		/// specialdungeon.jsp specialopencheck (BattleMenuManager): a special dungeon is open when the
		/// rules list one.
		/// </summary>
		public static JObject SpecialOpenCheck(Call c)
		{
			JObject r = c.Reply("specialopencheck");
			r["isopen"] = ((JArray)c.P.Rules["specialdungeons"]).Count > 0 ? 1 : 0;
			return r;
		}

		/// <summary>
		/// specialdungeon.jsp loadinfo ("dungeonid", 0: the first): the dungeon's floors, monsters,
		/// rewards and the player's tickets, and the list of open dungeons.
		/// </summary>
		public static JObject SpecialLoadInfo(Call c)
		{
			Player p = c.P;
			JArray dungeons = (JArray)p.Rules["specialdungeons"];
			JToken dungeon = SpecialDungeon(p, c.Num("dungeonid")) ?? (dungeons.Count > 0 ? dungeons[0] : null);
			if (dungeon == null) {
				JObject closed = c.Reply("timeover");
				closed["msg"] = "No special dungeon is open.";
				return closed;
			}
			JObject data = new JObject();
			data["ticketsharing"] = 0;
			data["topfloor"] = ((JObject)dungeon["floordata"]).Count;
			data["desc"] = dungeon["desc"];
			data["monsters"] = dungeon["monsters"];
			JObject floors = (JObject)dungeon["floordata"].DeepClone();
			foreach (JProperty floor in floors.Properties()) {
				// The recommended unit by its stat key (unit id and grade), as the dialog looks it up.
				string unit = floor.Value.Value<string>("recommend");
				floor.Value["recommend"] = unit + p.Rules["unitcatalog"][unit]["grade"];
			}
			data["floordata"] = floors;
			data["rewards"] = dungeon["rewards"];
			JObject players = new JObject();
			foreach (JProperty floor in ((JObject)dungeon["floordata"]).Properties()) {
				players[floor.Name] = SpecialFloor(p, dungeon, floor.Name);
			}
			data["playerinfo"] = players;
			JArray open = new JArray();
			foreach (JToken each in dungeons) {
				JObject button = new JObject();
				button["id"] = each["id"];
				button["title"] = each["title"];
				open.Add(button);
			}
			JObject r = c.Reply("loadinfo");
			r["gold"] = p.Get("gold");
			r["cash"] = p.Get("cash");
			r["ellan"] = p.State.Value<long?>("ellan") ?? 0;
			r["ellanpoint"] = p.Get("ellanpoint");
			r["dungeonendtime"] = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
			r["selectedid"] = dungeon["id"];
			r["dungeondata"] = data;
			r["helpdata"] = dungeon["help"];
			r["openlist"] = open;
			r["closelist"] = new JArray();
			r["newrecipe"] = 0;
			return r;
		}

		/// <summary>
		/// specialdungeon.jsp buyticket ("dungeonid", "floor", "currentcount"): one more entry ticket of
		/// the floor, for its price; the client's count of buys must be the server's.
		/// </summary>
		public static JObject SpecialBuyTicket(Call c)
		{
			Player p = c.P;
			JToken dungeon = SpecialDungeon(p, c.Num("dungeonid"));
			if (dungeon == null || dungeon["floordata"][c.Num("floor").ToString()] == null) {
				return c.Notice("There is no such floor.");
			}
			JObject floor = SpecialFloor(p, dungeon, c.Num("floor").ToString());
			if (floor.Value<long>("count") != c.Num("currentcount")) {
				return c.Notice("The ticket count has changed.");
			}
			if (!p.Spend(dungeon.Value<string>("pricetype"), dungeon.Value<long>("priceamount"))) {
				return c.Notice("Not enough " + dungeon.Value<string>("pricetype") + ".");
			}
			floor["ticket"] = floor.Value<int>("ticket") + 1;
			floor["count"] = floor.Value<int>("count") + 1;
			JObject r = c.Reply("buyticket");
			r["gold"] = p.Get("gold");
			r["cash"] = p.Get("cash");
			r["ellan"] = p.State.Value<long?>("ellan") ?? 0;
			r["ellanpoint"] = p.Get("ellanpoint");
			r["ticket"] = floor["ticket"];
			r["buycount"] = floor["count"];
			return r;
		}

		/// <summary>
		/// specialdungeon.jsp join (SpecialDungeonBattleManager): a floor that is open (the first, or the one after a
		/// cleared floor) is entered with a ticket and one of the entries bought; the reply gives the team of the
		/// dungeon, the formation, the floor's enemies and its time limit.
		/// </summary>
		public static JObject SpecialJoin(Call c)
		{
			Player p = c.P;
			JToken dungeon = SpecialDungeon(p, c.Num("dungeonid"));
			string floorName = c.Num("floor").ToString();
			if (dungeon == null || dungeon["floordata"][floorName] == null) {
				return c.Notice("There is no such floor.");
			}
			if (c.Num("floor") > 1 && SpecialFloor(p, dungeon, (c.Num("floor") - 1).ToString()).Value<int>("isclear") != 1) {
				return c.Notice("This floor is not open yet.");
			}
			JObject floor = SpecialFloor(p, dungeon, floorName);
			if (floor.Value<int>("ticket") < 1 || floor.Value<int>("count") <= floor.Value<int>("clear")) {
				return c.Notice("No entry to this floor is left.");
			}
			floor["ticket"] = floor.Value<int>("ticket") - 1;
			floor["clear"] = floor.Value<int>("clear") + 1;
			p.State["specialfight"] = dungeon["id"] + "-" + floorName;
			JObject r = c.Reply("join");
			r["myunitlist"] = p.TeamViews("SPECIALDUNGEON" + dungeon["id"]);
			r["position"] = p.Rules["position"];
			r["enemyList"] = dungeon["monsters"][floorName];
			r["timelimit"] = dungeon["timelimit"] ?? 180;
			return r;
		}

		/// <summary>
		/// specialdungeon.jsp clear: the floor entered is won: it counts as cleared (the next floor opens) and its
		/// rewards are given.
		/// </summary>
		public static JObject SpecialClear(Call c)
		{
			Player p = c.P;
			JToken dungeon = SpecialDungeon(p, c.Num("dungeonid"));
			string floorName = c.Num("floor").ToString();
			if (dungeon == null || p.State.Value<string>("specialfight") != dungeon["id"] + "-" + floorName) {
				return c.Notice("No fight on this floor was started.");
			}
			p.State.Remove("specialfight");
			SpecialFloor(p, dungeon, floorName)["isclear"] = 1;
			JArray rewards = new JArray();
			foreach (JToken reward in (JArray)dungeon["rewards"][floorName]) {
				p.GiveReward(reward.Value<string>("itemid"), reward.Value<long>("count"));
				JObject item = new JObject();
				item["id"] = reward["itemid"];
				item["cnt"] = reward["count"].ToString();
				rewards.Add(item);
			}
			JObject r = c.WithBalances(c.Reply("clear"));
			r["rewardList"] = rewards;
			r["newrecipe"] = 0;
			r["istopfloor"] = c.Num("floor") == ((JObject)dungeon["floordata"]).Count ? 1 : 0;
			return r;
		}

		/// <summary>
		/// specialdungeon.jsp fail: the floor entered is lost; its entry stays spent.
		/// </summary>
		public static JObject SpecialFail(Call c)
		{
			c.P.State.Remove("specialfight");
			return c.Reply("fail");
		}

		private static JObject RuinsState(Player p)
		{
			if (p.State["ruins"] == null) {
				JObject fresh = new JObject();
				fresh["hammer"] = 0;
				fresh["sites"] = new JObject();
				p.State["ruins"] = fresh;
			}
			return (JObject)p.State["ruins"];
		}

		private static JObject Site(Player p, string ruins)
		{
			JObject sites = (JObject)RuinsState(p)["sites"];
			if (sites[ruins] == null) {
				JObject fresh = new JObject();
				fresh["level"] = 1;
				sites[ruins] = fresh;
			}
			return (JObject)sites[ruins];
		}

		/// <summary>
		/// A ruins site as RuinsButtonManager reads it: the rules' site at the player's level (rewards
		/// grow with the level), with the adventure under way.
		/// </summary>
		private static JObject SiteView(Player p, JToken rule, JObject site)
		{
			JObject view = (JObject)rule.DeepClone();
			int level = site.Value<int>("level");
			view["level"] = level;
			view["newLevel"] = level;
			foreach (string n in new string[] { string.Empty, "2", "3" }) {
				view["rewardcount" + n] = rule.Value<int>("rewardcount" + n) * level;
				view["nextrewardtype" + n] = rule["rewardtype" + n];
				view["nextrewardcount" + n] = rule.Value<int>("rewardcount" + n) * (level + 1);
			}
			view["rewardexp"] = rule.Value<int>("rewardexp") * level;
			view["nextrewardexp"] = rule.Value<int>("rewardexp") * (level + 1);
			view["upgradeprice"] = rule.Value<int>("upgradeprice") * level;
			view["nextminattackpower"] = 0;
			long end = site.Value<long?>("end") ?? 0;
			view["adhour"] = site["adhour"] ?? 3;
			view["adtime"] = Math.Max(0, end - Now());
			view["adComplete"] = end > 0 && end <= Now() ? 1 : 0;
			view["rewardShow"] = view["adComplete"];
			return view;
		}

		/// <summary>
		/// Ends the adventure of a site: its rewards and the hero's experience, and a hammer.
		/// </summary>
		private static JObject Finish(Player p, JToken rule, JObject site)
		{
			int level = site.Value<int>("level");
			// A longer adventure gives more, as RuinsPopUpManager shows it: 6 hours x1.5, 10 hours x2 (pickaxes x1).
			double rate = site.Value<int>("adhour") == 10 ? 2 : site.Value<int>("adhour") == 6 ? 1.5 : 1;
			JObject reward = new JObject();
			string[] names = { string.Empty, "2", "3" };
			for (int i = 0; i < names.Length; i++) {
				string type = rule.Value<string>("rewardtype" + names[i]);
				long count = rule.Value<long>("rewardcount" + names[i]) * level;
				if (type != "PICKAXE") {
					count = (long)(count * rate);
				}
				p.GiveReward(type, count);
				reward["rewardType" + names[i]] = type;
				reward["rewardValue" + names[i]] = count;
			}
			JObject unit = p.Unit(site.Value<long>("unit"));
			if (unit != null) {
				// The hero's experience before and after, as RuinsUnitLevelUpManager shows it.
				long need = p.Rules.Value<long>("unitexpneed");
				JObject levelup = new JObject();
				levelup["playerunit_id"] = unit["id"];
				levelup["unitid"] = unit["unitid"];
				levelup["grade"] = unit["grade"];
				levelup["unitLevel"] = unit["level"];
				levelup["exp"] = unit["exp"];
				levelup["maxExp"] = need * unit.Value<int>("level");
				Units.GiveUnitExp(p, unit, (long)(rule.Value<long>("rewardexp") * level * rate));
				levelup["unitAlevel"] = unit["level"];
				levelup["unitAexp"] = unit["exp"];
				levelup["maxAExp"] = need * unit.Value<int>("level");
				levelup["unitData"] = p.UnitView(unit);
				reward["unitLevelObj"] = levelup;
			}
			RuinsState(p)["hammer"] = RuinsState(p).Value<int>("hammer") + 1;
			site.Remove("end");
			site.Remove("unit");
			site.Remove("adhour");
			return reward;
		}

		/// <summary>
		/// ruins.jsp load (RuinsManager): the five sites; with "adventure" (+ "adhour", "playerunit_id")
		/// a hero sets out, "complete" ends a finished adventure, "cashComplete" ends one at once for
		/// cash and "upgrade" raises a site for hammers.
		/// </summary>
		public static JObject RuinsLoad(Call c)
		{
			Player p = c.P;
			JToken rules = p.Rules["ruins"];
			JObject state = RuinsState(p);
			JObject r = c.Reply("load");
			long rewarded = 0;
			foreach (JToken rule in (JArray)rules["list"]) {
				string name = rule.Value<string>("ruins");
				JObject site = Site(p, name);
				JObject reward = null;
				string upgraded = null;
				string started = null;
				if (c.Str("adventure") == name) {
					JObject unit = p.Unit(c.Num("playerunit_id"));
					long hours = c.Num("adhour");
					if (site["end"] != null || unit == null || Away(p, unit.Value<long>("id")) || (hours != 3 && hours != 6 && hours != 10) || Stage.LastCleared(p) < rule.Value<int>("lockvalue")) {
						return c.Notice("This adventure cannot start.");
					}
					site["end"] = Now() + hours * 3600;
					site["adhour"] = hours;
					site["unit"] = unit["id"];
					Missions.DayStart(p);
					p.State["ruinstries"] = (p.State.Value<long?>("ruinstries") ?? 0) + 1;
					started = "start";
				} else if (c.Str("complete") == name) {
					if (site["end"] == null || site.Value<long>("end") > Now()) {
						return c.Notice("The adventure is not over yet.");
					}
					reward = Finish(p, rule, site);
				} else if (c.Str("cashComplete") == name) {
					if (site["end"] == null) {
						return c.Notice("No adventure is under way.");
					}
					if (!p.Spend("cash", rules.Value<long>("cashprice" + site["adhour"]))) {
						return c.Notice("Not enough cash.");
					}
					reward = Finish(p, rule, site);
				} else if (c.Str("upgrade") == name) {
					long price = rule.Value<long>("upgradeprice") * site.Value<int>("level");
					if (site.Value<int>("level") >= rules.Value<int>("maxlevel") || state.Value<long>("hammer") < price) {
						return c.Notice("This site cannot be raised.");
					}
					state["hammer"] = state.Value<long>("hammer") - price;
					site["level"] = site.Value<int>("level") + 1;
					upgraded = "complete";
				}
				JObject view = SiteView(p, rule, site);
				if (reward != null) {
					view["reward"] = reward;
					view["rewardhammer"] = 1;
					rewarded++;
				}
				view["upgradecomplete"] = upgraded;
				view["adStart"] = started;
				r[name] = view;
			}
			r["MAXLEVEL"] = rules["maxlevel"];
			r["stageNum"] = Stage.LastCleared(p);
			// The client adds each site's rewardhammer to this count itself.
			r["hammer"] = state.Value<long>("hammer") - rewarded;
			r["cashprice3"] = rules["cashprice3"];
			r["cashprice6"] = rules["cashprice6"];
			r["cashprice10"] = rules["cashprice10"];
			r["gold"] = p.Get("gold");
			r["adcoin"] = p.Get("advcoin");
			r["cash"] = p.Get("cash");
			r["stamina"] = p.Get("stamina");
			return r;
		}

		/// <summary>
		/// Whether the hero is away on an adventure.
		/// </summary>
		private static bool Away(Player p, long id)
		{
			foreach (JProperty site in ((JObject)RuinsState(p)["sites"]).Properties()) {
				if (site.Value.Value<long?>("unit") == id) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// unit.jsp ruinsSelectLoad (RuinsUnitSelectManager): the heroes free to set out.
		/// </summary>
		public static JObject RuinsSelectLoad(Call c)
		{
			JObject r = c.Reply("ruinsSelectLoad");
			r["unitList"] = c.P.UnitViews(u => !Away(c.P, u.Value<long>("id")));
			return r;
		}
	}
}
