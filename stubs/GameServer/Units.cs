// Stand-in for the game's server: the hero pages (unit, unitload): the hero list, selling, the leader, more slots.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Units
	{
		public static long MaxUnits(Player p)
		{
			return p.State["maxunit"] != null ? p.Get("maxunit") : p.Rules["units"].Value<long>("maxUnitCount");
		}

		/// <summary>
		/// unit.jsp / unitload.jsp load (InvenHeroDialog): the heroes, the bag, the team and the tables
		/// of costs.
		/// </summary>
		public static JObject Load(Call c)
		{
			Player p = c.P;
			JObject r = c.WithBalances(c.Reply("load"));
			foreach (JProperty table in ((JObject)p.Rules["units"]).Properties()) {
				r[table.Name] = table.Value;
			}
			JArray teamlist = new JArray();
			foreach (JToken id in p.Team("STAGE")) {
				JObject member = new JObject();
				member["content_name"] = "STAGE";
				member["serverid"] = id;
				teamlist.Add(member);
			}
			r["list"] = p.UnitViews();
			r["list2"] = new JArray();
			r["itemlist"] = p.Items;
			r["accelist"] = new JArray();
			r["teamlist"] = teamlist;
			r["unitCount"] = p.Units.Count;
			r["maxUnitCount"] = MaxUnits(p);
			return r;
		}

		private static long SellGold(Player p, JObject unit)
		{
			// The price the client shows: sellgoldtable of the hero's grade (UnitSellConfirmManager).
			return GradeTable(p, "sellgoldtable", unit.Value<int>("grade"));
		}

		/// <summary>
		/// unit.jsp sellunit (one hero: playerunit_id) and sellmultiunit (itemlist: a JSON array of ids):
		/// gold for heroes that are neither locked nor in the team.
		/// </summary>
		public static JObject SellUnit(Call c)
		{
			Player p = c.P;
			JArray ids = c.Str("itemlist") != null ? JsonConvert.DeserializeObject<JArray>(c.Str("itemlist")) : new JArray(c.Num("playerunit_id"));
			long gold = 0;
			foreach (JToken id in ids) {
				JObject unit = p.Unit(id.Value<long>());
				if (unit == null || unit.Value<string>("islock") == "true" || p.InTeam(id.Value<long>())) {
					return c.Notice("This hero cannot be sold.");
				}
			}
			foreach (JToken id in ids) {
				JObject unit = p.Unit(id.Value<long>());
				gold += SellGold(p, unit);
				unit.Remove();
			}
			p.Add("gold", gold);
			JObject r = c.WithBalances(c.Reply(c.Str("command")));
			r["completeMsg"] = "+" + gold;
			r["unitCount"] = p.Units.Count;
			return r;
		}

		/// <summary>
		/// unit.jsp leaderSelectLoad (AccountLeaderManager): the heroes that can lead (ids starting with L).
		/// </summary>
		public static JObject LeaderSelectLoad(Call c)
		{
			JObject r = c.Reply("leaderSelectLoad");
			r["unitList"] = c.P.UnitViews(u => u.Value<string>("unitid").StartsWith("L"));
			return r;
		}

		/// <summary>
		/// unit.jsp leaderSave: the chosen hero (playerunit_id) and costume (costume_id) lead the account.
		/// </summary>
		public static JObject LeaderSave(Call c)
		{
			JObject unit = c.P.Unit(c.Num("playerunit_id"));
			if (unit == null) {
				return c.Notice("There is no such hero.");
			}
			// The leader is named by its stat key (unit id and grade), as the client looks it up.
			c.P.State["heroid"] = unit.Value<string>("unitid") + unit.Value<int>("grade");
			c.P.State["costumeid"] = c.Str("costume_id") ?? string.Empty;
			JObject r = c.Reply("leaderSave");
			r["leaderid"] = c.P.State["heroid"];
			r["costume"] = c.P.State["costumeid"];
			return r;
		}

		/// <summary>
		/// unit.jsp invenadd: more hero slots for cash.
		/// </summary>
		public static JObject InvenAdd(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["units"];
			if (!p.Spend("cash", rule.Value<long>("expandPrice"))) {
				return c.Notice("Not enough rubies.");
			}
			p.State["maxunit"] = MaxUnits(p) + rule.Value<long>("expandCount");
			JObject r = c.WithBalances(c.Reply("invenadd"));
			r["expandPrice"] = rule["expandPrice"];
			r["maxCount"] = MaxUnits(p);
			return r;
		}

		/// <summary>
		/// Adds experience to a unit; it levels up by the rules (unitexpneed times its level) up to the
		/// maximum level of its grade.
		/// </summary>
		public static void GiveUnitExp(Player p, JObject unit, long exp)
		{
			JArray maxLevels = (JArray)p.Rules["unitmaxlevel"];
			int max = maxLevels[System.Math.Min(unit.Value<int>("grade"), maxLevels.Count) - 1].Value<int>();
			unit["exp"] = unit.Value<long>("exp") + exp;
			while (unit.Value<int>("level") < max && unit.Value<long>("exp") >= p.Rules.Value<long>("unitexpneed") * unit.Value<int>("level")) {
				unit["exp"] = unit.Value<long>("exp") - p.Rules.Value<long>("unitexpneed") * unit.Value<int>("level");
				unit["level"] = unit.Value<int>("level") + 1;
			}
		}

		/// <summary>
		/// The experience a unit needs at each level, one row per grade (the same rule as GiveUnitExp),
		/// every row as long as the highest level.
		/// </summary>
		public static JArray ExpTable(Player p)
		{
			JArray maxLevels = (JArray)p.Rules["unitmaxlevel"];
			int top = 0;
			foreach (JToken level in maxLevels) {
				top = System.Math.Max(top, level.Value<int>());
			}
			foreach (JToken level in (JArray)p.Rules["transcendancelevel_list"]) {
				top = System.Math.Max(top, level.Value<int>());
			}
			JArray table = new JArray();
			for (int grade = 1; grade <= maxLevels.Count; grade++) {
				JArray row = new JArray();
				for (int level = 0; level <= top; level++) {
					row.Add(p.Rules.Value<long>("unitexpneed") * level);
				}
				table.Add(row);
			}
			return table;
		}

		private static long GradeTable(Player p, string table, int grade)
		{
			JArray list = (JArray)p.Rules["units"][table];
			return list[System.Math.Max(0, System.Math.Min(grade, list.Count) - 1)].Value<long>();
		}

		/// <summary>
		/// Units that may be used up as material: the player's, not the base, not locked, in no team.
		/// </summary>
		private static bool Usable(Player p, JObject unit, long baseid)
		{
			return unit != null && unit.Value<long>("id") != baseid && unit.Value<string>("islock") != "true" && !p.InTeam(unit.Value<long>("id"));
		}

		/// <summary>
		/// unit.jsp levelup (UnitUpgradeDialog): the heroes of stuffList feed the hero baseid, for gold
		/// (goldtable by the material's grade); each gives levelupExpList of its grade.
		/// </summary>
		public static JObject LevelUp(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("baseid"));
			JArray stuff = JArray.Parse(c.Str("stuffList") ?? "[]");
			long gold = 0;
			long exp = 0;
			foreach (JToken id in stuff) {
				JObject s = p.Unit(id.Value<long>());
				if (unit == null || !Usable(p, s, unit.Value<long>("id"))) {
					return c.Notice("These heroes cannot be used.");
				}
				gold += GradeTable(p, "goldtable", s.Value<int>("grade"));
				exp += GradeTable(p, "levelupExpList", s.Value<int>("grade"));
			}
			if (stuff.Count == 0 || !p.Spend("gold", gold)) {
				return c.Notice("Not enough gold.");
			}
			foreach (JToken id in stuff) {
				p.Unit(id.Value<long>()).Remove();
			}
			GiveUnitExp(p, unit, exp);
			JObject r = c.WithBalances(c.Reply("levelup"));
			r["unit"] = p.UnitView(unit);
			r["successLevel"] = 0;
			return r;
		}

		private static long EquipPrice(Player p, JObject unit, int level)
		{
			JToken rule = p.Rules["equipitem"];
			return (long)(rule.Value<long>("gold") * System.Math.Pow(2, unit.Value<int>("grade") - 1) * System.Math.Pow(rule.Value<double>("rate"), level));
		}

		/// <summary>
		/// unit.jsp itemLevelUp (one level) and itemMaxLevelUp (as many as the gold pays, up to the
		/// maximum) of the hero's equipment equipNum (EquipPanel, UnitEquipItemManager).
		/// </summary>
		public static JObject ItemLevelUp(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("playerunit_id"));
			string slot = c.Num("equipNum").ToString();
			if (unit == null || p.Rules["equipitem"]["options"][slot] == null) {
				return c.Notice("There is no such equipment.");
			}
			if (unit["equiplevel"] == null) {
				unit["equiplevel"] = new JObject();
			}
			int level = unit["equiplevel"].Value<int?>(slot) ?? 1;
			int max = p.Rules["equipitem"].Value<int>("maxlevel");
			int levels = 0;
			while (level + levels < max && (levels == 0 || c.Str("command") == "itemMaxLevelUp") && p.Get("gold") >= EquipPrice(p, unit, level + levels)) {
				p.Add("gold", -EquipPrice(p, unit, level + levels));
				levels++;
			}
			if (levels == 0) {
				return c.Notice(level >= max ? "The equipment is at its highest level." : "Not enough gold.");
			}
			unit["equiplevel"][slot] = level + levels;
			JObject r = c.WithBalances(c.Reply(c.Str("command")));
			r["unit"] = p.UnitView(unit);
			return r;
		}

		/// <summary>
		/// unit.jsp teamload (TeamDialog): the team "teamname" with every hero to pick from and its size.
		/// </summary>
		public static JObject TeamLoad(Call c)
		{
			Player p = c.P;
			JToken max = p.Rules["teammax"][c.Str("teamname") ?? "STAGE"] ?? p.Rules["teammax"]["STAGE"];
			JObject r = c.Reply("teamload");
			r["maxcount"] = max;
			r["unitList"] = p.UnitViews();
			r["teamList"] = p.Team(c.Str("teamname") ?? "STAGE");
			r["banList"] = new JArray();
			r["deadList"] = new JArray();
			r["defenseList"] = new JArray();
			return r;
		}

		/// <summary>
		/// unit.jsp teamsave (TeamDialog): the heroes of "team" (a JSON list of ids) become the team.
		/// </summary>
		public static JObject TeamSave(Call c)
		{
			Player p = c.P;
			string name = c.Str("teamname") ?? "STAGE";
			JArray team = JArray.Parse(c.Str("team") ?? "[]");
			JToken max = p.Rules["teammax"][name] ?? p.Rules["teammax"]["STAGE"];
			foreach (JToken id in team) {
				if (p.Unit(id.Value<long>()) == null) {
					return c.Notice("There is no such hero.");
				}
			}
			if (team.Count < 1 || team.Count > max.Value<int>()) {
				return c.Notice("The team does not fit.");
			}
			p.State["teams"][name] = team;
			return c.Reply("teamsave");
		}

		/// <summary>
		/// unit.jsp trade (InvenHeroDialog, UnitTradeDialog): two heroes of one grade (baseid, stuffid)
		/// become a random hero of the next grade, for tradeGoldList of their grade.
		/// </summary>
		public static JObject Trade(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("baseid"));
			JObject stuff = p.Unit(c.Num("stuffid"));
			JObject r = c.Reply("trade");
			if (unit == null || !Usable(p, stuff, unit.Value<long>("id")) || stuff.Value<int>("grade") != unit.Value<int>("grade")) {
				r["result"] = "fail";
				r["msg"] = "These heroes cannot be traded.";
				return r;
			}
			int grade = unit.Value<int>("grade") + 1;
			// The price the client shows: tradeGoldList at the heroes' grade (UnitTradeDialog).
			if (!p.Spend("gold", p.Rules["units"]["tradeGoldList"][grade - 1].Value<long>())) {
				r["result"] = "fail";
				r["msg"] = "Not enough gold.";
				return r;
			}
			unit.Remove();
			stuff.Remove();
			JArray pool = (JArray)p.Rules["tradepool"];
			JObject made = p.GiveUnit(pool[Shop.Random.Next(pool.Count)].Value<string>(), grade);
			c.WithBalances(r);
			r["unitid"] = made.Value<string>("unitid") + grade;
			r["tradeServerid"] = made.Value<long>("id").ToString();
			r["unitCount"] = p.Units.Count;
			return r;
		}

		/// <summary>
		/// unit.jsp evolve (InvenHeroDialog, UnitEvolveDialog): the hero (baseid) goes up a grade, for
		/// evolveGoldList and evolveMedalTable at its grade (the client's index) in the medals of its
		/// category (E3001..E3005).
		/// </summary>
		public static JObject Evolve(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("baseid"));
			JObject r = c.Reply("evolve");
			JArray gold = (JArray)p.Rules["units"]["evolveGoldList"];
			if (unit == null || unit.Value<int>("grade") >= gold.Count) {
				r["result"] = "fail";
				r["msg"] = "This hero cannot evolve.";
				return r;
			}
			int grade = unit.Value<int>("grade");
			string medal = "E300" + p.Rules["unitcatalog"][unit.Value<string>("unitid")].Value<string>("category");
			int medals = p.Rules["units"]["evolveMedalTable"][grade].Value<int>();
			if (p.ItemCount(medal) < medals || !p.Spend("gold", gold[grade].Value<long>())) {
				r["result"] = "fail";
				r["msg"] = "Not enough gold or medals.";
				return r;
			}
			p.GiveItem(medal, -medals);
			unit["grade"] = unit.Value<int>("grade") + 1;
			unit["level"] = 1;
			unit["exp"] = 0;
			c.WithBalances(r);
			r["unitid"] = unit.Value<string>("unitid") + unit.Value<int>("grade");
			r["unitCount"] = p.Units.Count;
			r["quest"] = false;
			return r;
		}

		/// <summary>
		/// unit.jsp trainingSelectLoad (UnitTrainingSelectManager): the heroes that are not training.
		/// </summary>
		public static JObject TrainingSelectLoad(Call c)
		{
			JObject r = c.Reply("trainingSelectLoad");
			r["unitList"] = c.P.UnitViews(u => Player.Find(Training.List(c.P), u.Value<long>("id"), "playerunit_id") == null);
			r["stageUnitCount"] = c.P.Team("STAGE").Count;
			return r;
		}
	}
}
