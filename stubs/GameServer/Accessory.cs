// Stand-in for the game's server: the accessory and gear page (accessory): the bag, its tables, upgrading, evolving, trading, grinding, wearing, locking, selling.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Accessory
	{
		private static JToken Rule(Player p)
		{
			return p.Rules["accessory"];
		}

		private static int MaxGrade(Player p)
		{
			return Rule(p).Value<int>("maxgrade");
		}

		/// <summary>
		/// Experience to the next level of an accessory of that grade and level.
		/// </summary>
		private static long ExpNeed(Player p, int grade, int level)
		{
			return Rule(p).Value<long>("expbase") * Math.Max(1, grade) * (level + 1);
		}

		/// <summary>
		/// The experience an accessory of that grade gives as material.
		/// </summary>
		private static long GradeExp(Player p, int grade)
		{
			return Rule(p).Value<long>("gradeexp") * Math.Max(1, grade);
		}

		private static long ByGrade(Player p, string key, int grade)
		{
			return Rule(p).Value<long>(key) * Math.Max(1, grade);
		}

		/// <summary>
		/// A table keyed "grade_level" (grade 0..maxgrade, level 0..maxlevel), as UnitAcceTableModel reads it.
		/// </summary>
		private static JObject GradeLevelTable(Player p, Func<int, int, long> cell)
		{
			JObject table = new JObject();
			for (int g = 0; g <= MaxGrade(p); g++) {
				for (int l = 0; l <= Rule(p).Value<int>("maxlevel"); l++) {
					table[g + "_" + l] = cell(g, l);
				}
			}
			return table;
		}

		/// <summary>
		/// A table keyed by grade "0".."count-1".
		/// </summary>
		private static JObject GradeTable(int count, Func<int, long> cell)
		{
			JObject table = new JObject();
			for (int g = 0; g < count; g++) {
				table[g.ToString()] = cell(g);
			}
			return table;
		}

		public static long MaxInven(Player p)
		{
			return p.State.Value<long?>("accemaxinven") ?? Rule(p).Value<long>("baseinven");
		}

		/// <summary>
		/// The index of the bag's last page: the client shows the bag in pages of 100 slots.
		/// </summary>
		public static long MaxPage(Player p)
		{
			return (MaxInven(p) - 1) / 100;
		}

		private static JObject Find(Player p, long id)
		{
			return Player.Find(p.Accessories, id);
		}

		/// <summary>
		/// An accessory of the player that may be used up: not the base, not worn, not locked.
		/// </summary>
		private static bool Usable(JObject acce, long baseid)
		{
			return acce != null && acce.Value<long>("id") != baseid && acce.Value<long>("equip_id") == 0 && acce.Value<int>("isLock") == 0;
		}

		/// <summary>
		/// A reply carrying the accessory as it is now and the balances.
		/// </summary>
		private static JObject Done(Call c, JObject acce)
		{
			JObject r = c.WithBalances(c.Reply(c.Str("command")));
			r["accessory"] = acce;
			return r;
		}

		/// <summary>
		/// accessory.jsp accessoryload (InvenEquipDialogManager, EquipItemUpDialog, InvenAcceUpDialog,
		/// UnitAcceAddDialog, UnitAcceUpDialog): the bag and every table the screens compute prices with.
		/// </summary>
		public static JObject Load(Call c)
		{
			Player p = c.P;
			int maxGrade = MaxGrade(p);
			JObject r = c.WithBalances(c.Reply("accessoryload"));
			r["maxgrade"] = maxGrade;
			r["maxlevel"] = Rule(p)["maxlevel"];
			r["maxinven"] = MaxInven(p);
			r["maxpage"] = MaxPage(p);
			r["maxexpansion"] = Rule(p)["maxinven"];
			r["baseexpansion"] = Rule(p)["baseinven"];
			r["maxexpansionpage"] = Rule(p)["maxpage"];
			// With "type" (the enhancement dialogs): only that group, accessories (1 to 3) or gear (4 and up).
			r["list"] = c.Str("type") == null ? p.Accessories : new JArray(p.Accessories.Where(a => a.Value<int>("type") > 3 == c.Num("type") > 3));
			JObject exp = GradeLevelTable(p, (g, l) => ExpNeed(p, g, l));
			JObject gold = GradeLevelTable(p, (g, l) => ByGrade(p, "upggold", g));
			r["acceExpTable"] = exp;
			r["realAcceExpTable"] = exp;
			r["upg_goldtable"] = gold;
			r["realacc_upg_goldtable"] = gold;
			r["releaseCashTable"] = GradeTable(maxGrade + 1, g => ByGrade(p, "releasecash", g));
			JObject trade = GradeTable(maxGrade, g => ByGrade(p, "tradegold", g));
			JObject evolve = GradeTable(maxGrade, g => ByGrade(p, "evolvegold", g));
			r["com_goldtable"] = trade;
			r["realAccComGoldTableObj"] = trade;
			r["evolveGoldTableObj"] = evolve;
			r["realAccEvolveGoldTableObj"] = evolve;
			r["gradeExpTable"] = GradeTable(maxGrade + 1, g => GradeExp(p, g));
			r["realAccGradeExpTable"] = r["gradeExpTable"];
			r["expansionCashTable"] = GradeTable((int)(Rule(p).Value<long>("maxinven") - Rule(p).Value<long>("baseinven")) / 5, g => Rule(p).Value<long>("expansioncash"));
			JObject gems = GradeTable(maxGrade + 1, g => 1);
			foreach (string table in new string[] { "upgemnormaltable", "upgemelitetable", "upgemdiscipletable", "upgemmultitable", "acceupgemnormaltable", "acceupgemelitetable", "acceupgemdiscipletable" }) {
				r[table] = gems;
			}
			// The upgrade stone and the evolve gems the player holds, keyed "0", "1", ...
			JObject stones = new JObject();
			JArray held = new JArray(Rule(p)["stoneitem"]);
			held.Merge(Rule(p)["gemitems"]);
			foreach (JToken id in held) {
				if (p.ItemCount((string)id) > 0) {
					JObject stone = new JObject();
					stone["id"] = id;
					stone["cnt"] = p.ItemCount((string)id);
					stones[stones.Count.ToString()] = stone;
				}
			}
			r["upgeminven"] = stones;
			r["upgemacceexp"] = Rule(p)["stoneexp"];
			return r;
		}

		/// <summary>
		/// accessory.jsp upgrade: the accessories of stuffList and stonecount upgrade stones feed the
		/// accessory serverid, for upggold of its grade each; it levels up by its experience table.
		/// </summary>
		public static JObject Upgrade(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			JArray stuff = JArray.Parse(c.Str("stuffList") ?? "[]");
			int stones = (int)c.Num("stonecount");
			if (acce == null || stuff.Count + stones == 0 || p.ItemCount(Rule(p).Value<string>("stoneitem")) < stones) {
				return c.Notice("Nothing to upgrade with.");
			}
			long exp = stones * Rule(p).Value<long>("stoneexp");
			foreach (JToken id in stuff) {
				JObject s = Find(p, id.Value<long>());
				if (!Usable(s, acce.Value<long>("id"))) {
					return c.Notice("These accessories cannot be used.");
				}
				exp += GradeExp(p, s.Value<int>("grade"));
			}
			if (!p.Spend("gold", ByGrade(p, "upggold", acce.Value<int>("grade")) * (stuff.Count + stones))) {
				return c.Notice("Not enough gold.");
			}
			foreach (JToken id in stuff) {
				Find(p, id.Value<long>()).Remove();
			}
			p.GiveItem(Rule(p).Value<string>("stoneitem"), -stones);
			acce["exp"] = acce.Value<long>("exp") + exp;
			while (acce.Value<int>("level") < Rule(p).Value<int>("maxlevel") && acce.Value<long>("exp") >= ExpNeed(p, acce.Value<int>("grade"), acce.Value<int>("level"))) {
				acce["exp"] = acce.Value<long>("exp") - ExpNeed(p, acce.Value<int>("grade"), acce.Value<int>("level"));
				acce["level"] = acce.Value<int>("level") + 1;
			}
			return Done(c, acce);
		}

		private static JObject GradeUp(Call c, JObject acce, JObject made)
		{
			made["grade"] = acce.Value<int>("grade") + 1;
			made["level"] = 1;
			made["exp"] = 0;
			return Done(c, made);
		}

		/// <summary>
		/// accessory.jsp evolve: the accessory serverid at its highest level eats one of the same kind
		/// (stuffid) and goes up a grade, for evolvegold of its grade.
		/// </summary>
		public static JObject Evolve(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			JObject stuff = Find(p, c.Num("stuffid"));
			if (acce == null || !Usable(stuff, acce.Value<long>("id")) || stuff.Value<string>("itemid") != acce.Value<string>("itemid") || acce.Value<int>("grade") >= MaxGrade(p) || acce.Value<int>("level") < Rule(p).Value<int>("maxlevel")) {
				return c.Notice("This accessory cannot evolve.");
			}
			if (!p.Spend("gold", ByGrade(p, "evolvegold", acce.Value<int>("grade")))) {
				return c.Notice("Not enough gold.");
			}
			stuff.Remove();
			return GradeUp(c, acce, acce);
		}

		/// <summary>
		/// accessory.jsp gemevolve: the accessory serverid goes up a grade for one evolve gem (itemid, one of gemitems).
		/// </summary>
		public static JObject GemEvolve(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			string gem = c.Str("itemid");
			if (acce == null || !Rule(p)["gemitems"].Values<string>().Contains(gem) || acce.Value<int>("grade") >= MaxGrade(p) || p.ItemCount(gem) < 1) {
				return c.Notice("This accessory cannot evolve.");
			}
			p.GiveItem(gem, -1);
			return GradeUp(c, acce, acce);
		}

		/// <summary>
		/// accessory.jsp trade: two accessories of one grade (serverid, stuffid) become a random one of
		/// their group (accessories 1 to 3 or gear 4 and up) at the next grade, for tradegold of their grade.
		/// </summary>
		public static JObject Trade(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			JObject stuff = Find(p, c.Num("stuffid"));
			if (acce == null || !Usable(stuff, acce.Value<long>("id")) || stuff.Value<int>("grade") != acce.Value<int>("grade") || acce.Value<int>("grade") >= MaxGrade(p) || acce.Value<long>("equip_id") != 0) {
				return c.Notice("These accessories cannot be traded.");
			}
			if (!p.Spend("gold", ByGrade(p, "tradegold", acce.Value<int>("grade")))) {
				return c.Notice("Not enough gold.");
			}
			JToken[] catalog = Rule(p)["catalog"].Where(a => a.Value<int>("type") > 3 == acce.Value<int>("type") > 3).ToArray();
			JObject made = (JObject)catalog[Shop.Random.Next(catalog.Length)].DeepClone();
			made["id"] = acce["id"];
			made["equip_id"] = 0;
			made["isLock"] = 0;
			made["repeat"] = 0;
			stuff.Remove();
			acce.Replace(made);
			return GradeUp(c, acce, made);
		}

		/// <summary>
		/// accessory.jsp grind: rolls a new option in place of the random option "option" (ro1..ro3) of
		/// the accessory serverid, for a grind stone (itemid, one of grinditems) and grindPrice rubies
		/// (usecash 1, the first grind) or grindGold gold (InvenGrindOptionSelectDialog). The roll waits
		/// for grindconfirm.
		/// </summary>
		public static JObject Grind(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			int slot = 0;
			for (int i = 1; acce != null && i <= 3; i++) {
				if (acce.Value<string>("ro" + i) == c.Str("option")) {
					slot = i;
				}
			}
			if (slot == 0) {
				return c.Notice("There is no such option to grind.");
			}
			bool cash = c.Num("usecash") == 1;
			if (!Rule(p)["grinditems"].Values<string>().Contains(c.Str("itemid")) || p.ItemCount(c.Str("itemid")) < 1) {
				return c.Notice("No grind stone.");
			}
			if (!p.Spend(cash ? "cash" : "gold", acce.Value<long>(cash ? "grindPrice" : "grindGold"))) {
				return c.Notice(cash ? "Not enough rubies." : "Not enough gold.");
			}
			p.GiveItem(c.Str("itemid"), -1);
			JArray options = (JArray)Rule(p)["grindoptions"];
			JToken rolled = options[Shop.Random.Next(options.Count)];
			double value = Math.Round(rolled.Value<double>("min") + Shop.Random.NextDouble() * (rolled.Value<double>("max") - rolled.Value<double>("min")), 1);
			JObject pending = new JObject();
			pending["serverid"] = acce["id"];
			pending["slot"] = slot;
			pending["option"] = rolled["option_id"];
			pending["optionvalue"] = value;
			p.State["grind"] = pending;
			acce["repeat"] = acce.Value<int>("repeat") + 1;
			JObject r = Done(c, acce);
			r["option"] = rolled["option_id"];
			r["optionvalue"] = value;
			return r;
		}

		/// <summary>
		/// accessory.jsp grindconfirm: change 1 takes the rolled option, 0 keeps the old one.
		/// </summary>
		public static JObject GrindConfirm(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			JToken pending = p.State["grind"];
			if (acce == null || pending == null || pending.Value<long>("serverid") != acce.Value<long>("id")) {
				return c.Notice("Nothing was ground.");
			}
			if (c.Num("change") == 1) {
				string slot = pending.Value<string>("slot");
				acce["ro" + slot] = pending["option"];
				acce["rov" + slot] = pending["optionvalue"];
			}
			p.State.Remove("grind");
			return Done(c, acce);
		}

		/// <summary>
		/// accessory.jsp equip (the accessory serverid on the hero unitserverid, in the slot of its type;
		/// one there comes off) and release.
		/// </summary>
		public static JObject Equip(Call c)
		{
			Player p = c.P;
			JObject acce = Find(p, c.Num("serverid"));
			JObject unit = p.Unit(c.Num("unitserverid"));
			if (acce == null || unit == null) {
				return c.Notice("There is no such accessory or hero.");
			}
			if (c.Str("command") == "equip") {
				// Accessory slots 1 to 3 open with the hero's limit breaks (UnitCommonModel.isAccOpen1..3).
				if (acce.Value<int>("type") <= 3 && unit.Value<int>("limit") < acce.Value<int>("type")) {
					return c.Notice("This slot of the hero is locked.");
				}
				foreach (JObject worn in p.Accessories) {
					if (worn.Value<long>("equip_id") == unit.Value<long>("id") && worn.Value<int>("type") == acce.Value<int>("type")) {
						worn["equip_id"] = 0;
						worn["equip_unitid"] = string.Empty;
					}
				}
				acce["equip_id"] = unit["id"];
				acce["equip_unitid"] = unit["unitid"];
			} else {
				acce["equip_id"] = 0;
				acce["equip_unitid"] = string.Empty;
			}
			JObject r = Done(c, acce);
			r["unit"] = p.UnitView(unit);
			return r;
		}

		/// <summary>
		/// accessory.jsp lock: "lock" 1 locks the accessory serverid, 0 unlocks it.
		/// </summary>
		public static JObject Lock(Call c)
		{
			JObject acce = Find(c.P, c.Num("serverid"));
			if (acce == null) {
				return c.Notice("There is no such accessory.");
			}
			acce["isLock"] = c.Num("lock") == 1 ? 1 : 0;
			return Done(c, acce);
		}

		/// <summary>
		/// accessory.jsp sell: the accessories of sellList (a JSON list of ids) or the one acceid, for
		/// their buy_gold.
		/// </summary>
		public static JObject Sell(Call c)
		{
			Player p = c.P;
			JArray ids = c.Str("sellList") != null ? JArray.Parse(c.Str("sellList")) : new JArray(c.Num("acceid"));
			long gold = 0;
			foreach (JToken id in ids) {
				JObject acce = Find(p, id.Value<long>());
				if (!Usable(acce, 0)) {
					return c.Notice("This accessory cannot be sold.");
				}
				gold += acce.Value<long>("buy_gold");
			}
			foreach (JToken id in ids) {
				Find(p, id.Value<long>()).Remove();
			}
			p.Add("gold", gold);
			JObject r = c.WithBalances(c.Reply("sell"));
			r["msg"] = "+" + gold;
			r["accList"] = p.Accessories;
			return r;
		}

		/// <summary>
		/// accessory.jsp expansioninven: five more slots for expansioncash rubies, up to the maximum;
		/// expansioninvenpage: the same, from the page screen.
		/// </summary>
		public static JObject ExpansionInven(Call c)
		{
			Player p = c.P;
			if (MaxInven(p) + 5 > Rule(p).Value<long>("maxinven")) {
				return c.Notice("The bag is at its largest.");
			}
			if (!p.Spend("cash", Rule(p).Value<long>("expansioncash"))) {
				return c.Notice("Not enough rubies.");
			}
			p.State["accemaxinven"] = MaxInven(p) + 5;
			JObject r = c.WithBalances(c.Reply(c.Str("command")));
			r["maxinven"] = MaxInven(p);
			return r;
		}

		/// <summary>
		/// accessory.jsp grindOptionList (GrindOptionListManager, ProductionOptionDialog): the options a
		/// grind can roll and their ranges.
		/// </summary>
		public static JObject GrindOptionList(Call c)
		{
			JObject r = c.Reply("grindOptionList");
			r["list"] = Rule(c.P)["grindoptions"];
			return r;
		}
	}
}
