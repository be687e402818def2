// Stand-in for the game's server: the rune and zodiac page (rune): the rune bag, wearing runes on a hero's zodiac, upgrading, evolving, trading and selling runes.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Runes
	{
		private static JToken Rule(Player p)
		{
			return p.Rules["rune"];
		}

		/// <summary>
		/// A price table of the rules' "key" base for one rarity, indexed by the rune's grade as the
		/// client reads it: entry i is base * rare * (i + 1).
		/// </summary>
		private static JArray Prices(Player p, string key, int rare)
		{
			JArray table = new JArray();
			for (int i = 0; i < Rule(p).Value<int>("maxlevel"); i++) {
				table.Add(Price(p, key, rare, i));
			}
			return table;
		}

		private static long Price(Player p, string key, int rare, int grade)
		{
			return Rule(p).Value<long>(key) * rare * (Math.Max(0, grade) + 1);
		}

		public static long MaxRunes(Player p)
		{
			return p.State.Value<long?>("maxrune") ?? Rule(p).Value<long>("maxrune");
		}

		private static JObject Find(Player p, long id)
		{
			return Player.Find(p.Runes, id, "serverid");
		}

		private static bool Usable(JObject rune, long baseid)
		{
			return rune != null && rune.Value<long>("serverid") != baseid && rune.Value<long>("eqid") <= 0;
		}

		/// <summary>
		/// rune.jsp load (ZodiacManager): the heroes, the runes in the bag and worn, and the price tables.
		/// </summary>
		public static JObject Load(Call c)
		{
			Player p = c.P;
			JObject r = c.WithBalances(c.Reply(c.Str("command") ?? "load"));
			for (int g = 1; g <= 5; g++) {
				r["runeLevelUpPrice" + g] = Prices(p, "levelupgold", g);
				r["runeTradePrice" + g] = Prices(p, "tradegold", g);
				r["runeEvolvePrice" + g] = Prices(p, "evolvegold", g);
			}
			r["runeReleasePrice"] = Prices(p, "releasegold", 1);
			r["maxrune"] = MaxRunes(p);
			r["expandPrice"] = Rule(p)["expandPrice"];
			r["expandValue"] = Rule(p)["expandValue"];
			r["unitlist"] = p.UnitViews();
			JArray bag = new JArray();
			JArray worn = new JArray();
			foreach (JObject rune in p.Runes) {
				(rune.Value<long>("eqid") > 0 ? worn : bag).Add(rune);
			}
			r["runelist"] = bag;
			r["equiprunelist"] = worn;
			return r;
		}

		/// <summary>
		/// rune.jsp equip: the rune serverid goes on the first free slot of the hero's zodiac that takes
		/// its type.
		/// </summary>
		public static JObject Equip(Call c)
		{
			Player p = c.P;
			JObject rune = Find(p, c.Num("serverid"));
			JObject unit = p.Unit(c.Num("playerunit_id"));
			if (!Usable(rune, 0) || unit == null) {
				return c.Notice("This rune cannot be worn.");
			}
			JToken zodiac = p.UnitView(unit)["zodiac"];
			for (int slot = 1; zodiac != null && slot <= 14; slot++) {
				bool taken = false;
				foreach (JObject worn in p.Runes) {
					taken |= worn.Value<long>("eqid") == unit.Value<long>("id") && worn.Value<int>("slotNum") == slot;
				}
				if (!taken && zodiac.Value<string>("slot" + slot) == rune.Value<string>("runeType")) {
					rune["eqid"] = unit["id"];
					rune["slotNum"] = slot;
					JObject r = c.WithBalances(c.Reply("equip"));
					r["slotNum"] = slot;
					return r;
				}
			}
			return c.Notice("The zodiac has no free slot for this rune.");
		}

		/// <summary>
		/// rune.jsp release: the rune serverid comes off, for runeReleasePrice of its grade.
		/// </summary>
		public static JObject Release(Call c)
		{
			Player p = c.P;
			JObject rune = Find(p, c.Num("serverid"));
			if (rune == null || rune.Value<long>("eqid") <= 0) {
				return c.Notice("This rune is not worn.");
			}
			if (!p.Spend("gold", Price(p, "releasegold", 1, rune.Value<int>("grade")))) {
				return c.Notice("Not enough gold.");
			}
			rune["eqid"] = -1;
			rune["slotNum"] = 0;
			return c.WithBalances(c.Reply("release"));
		}

		/// <summary>
		/// rune.jsp upgrade: the runes of stuffList feed the rune serverid (stuffexp by their grade),
		/// for runeLevelUpPrice of its rarity and grade each; it levels up by grade * rarity * level * 10.
		/// </summary>
		public static JObject Upgrade(Call c)
		{
			Player p = c.P;
			JObject rune = Find(p, c.Num("serverid"));
			JArray stuff = JArray.Parse(c.Str("stuffList") ?? "[]");
			long exp = 0;
			foreach (JToken id in stuff) {
				JObject s = Find(p, id.Value<long>());
				if (rune == null || !Usable(s, rune.Value<long>("serverid"))) {
					return c.Notice("These runes cannot be used.");
				}
				exp += Rule(p).Value<long>("stuffexp") * s.Value<int>("grade");
			}
			if (stuff.Count == 0) {
				return c.Notice("No rune is chosen to feed it.");
			}
			if (!p.Spend("gold", Price(p, "levelupgold", rune.Value<int>("rare"), rune.Value<int>("grade")) * stuff.Count)) {
				return c.Notice("Not enough gold.");
			}
			foreach (JToken id in stuff) {
				Find(p, id.Value<long>()).Remove();
			}
			rune["runeExp"] = rune.Value<long>("runeExp") + exp;
			while (rune.Value<int>("runeLevel") < Rule(p).Value<int>("maxlevel") && rune.Value<long>("runeExp") >= (long)rune.Value<int>("grade") * rune.Value<int>("rare") * rune.Value<int>("runeLevel") * 10) {
				rune["runeExp"] = rune.Value<long>("runeExp") - (long)rune.Value<int>("grade") * rune.Value<int>("rare") * rune.Value<int>("runeLevel") * 10;
				rune["runeLevel"] = rune.Value<int>("runeLevel") + 1;
			}
			JObject r = c.WithBalances(c.Reply("upgrade"));
			r["rune"] = rune;
			return r;
		}

		/// <summary>
		/// rune.jsp evolve (a rune eats one of the same id and goes up a grade) and trade (two runes of
		/// one grade become a random rune of the catalog a grade higher), for their price by rarity and grade.
		/// </summary>
		public static JObject Compose(Call c)
		{
			Player p = c.P;
			bool evolve = c.Str("command") == "evolve";
			JObject rune = Find(p, c.Num("serverid"));
			JObject stuff = Find(p, c.Num("stuffid"));
			if (rune == null || !Usable(stuff, rune.Value<long>("serverid")) || (evolve ? stuff.Value<string>("runeId") != rune.Value<string>("runeId") : stuff.Value<int>("grade") != rune.Value<int>("grade")) || rune.Value<int>("grade") >= 5) {
				return c.Notice("These runes cannot be put together.");
			}
			if (!p.Spend("gold", Price(p, evolve ? "evolvegold" : "tradegold", rune.Value<int>("rare"), rune.Value<int>("grade")))) {
				return c.Notice("Not enough gold.");
			}
			stuff.Remove();
			if (!evolve) {
				JArray catalog = (JArray)p.Rules["runecatalog"];
				JObject made = (JObject)catalog[Shop.Random.Next(catalog.Count)].DeepClone();
				made["serverid"] = rune["serverid"];
				made["eqid"] = rune["eqid"];
				made["slotNum"] = rune["slotNum"];
				made["grade"] = rune["grade"];
				made["runeExp"] = 0;
				rune.Replace(made);
				rune = made;
			}
			rune["grade"] = rune.Value<int>("grade") + 1;
			rune["runeLevel"] = 1;
			JObject r = c.WithBalances(c.Reply(c.Str("command")));
			r["rune"] = rune;
			return r;
		}

		private static JToken Zodiac(Player p, string id)
		{
			foreach (JToken zodiac in (JArray)p.Rules["zodiacs"]) {
				if (zodiac.Value<string>("zodiacId") == id) {
					return zodiac;
				}
			}
			return null;
		}

		/// <summary>
		/// rune.jsp zodiacpurchase (buys the zodiac zodiacId for the hero, at its price and price type)
		/// and zodiacchange (puts on one bought before, for its changePrice and the release price of each
		/// rune worn, in gold); the runes worn come off.
		/// </summary>
		public static JObject ZodiacChange(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("playerunit_id"));
			JToken zodiac = Zodiac(p, c.Str("zodiacId"));
			if (unit == null || zodiac == null) {
				return c.Notice("There is no such zodiac.");
			}
			if (unit["zodiacs"] == null) {
				unit["zodiacs"] = new JArray();
			}
			JArray owned = (JArray)unit["zodiacs"];
			bool has = false;
			foreach (JToken id in owned) {
				has |= id.Value<string>() == zodiac.Value<string>("zodiacId");
			}
			bool purchase = c.Str("command") == "zodiacpurchase";
			if (has == purchase) {
				return c.Notice(purchase ? "The hero has this zodiac already." : "The zodiac must be bought first.");
			}
			string pays = purchase ? (zodiac.Value<string>("priceType") == "cash" ? "cash" : "gold") : "gold";
			long price = zodiac.Value<long>(purchase ? "price" : "changePrice");
			foreach (JObject rune in p.Runes) {
				if (!purchase && rune.Value<long>("eqid") == unit.Value<long>("id")) {
					price += Price(p, "releasegold", 1, rune.Value<int>("grade"));
				}
			}
			if (!p.Spend(pays, price)) {
				return c.Notice("Not enough " + pays + ".");
			}
			if (purchase) {
				owned.Add(zodiac["zodiacId"]);
			}
			unit["zodiac"] = zodiac["zodiacId"];
			foreach (JObject rune in p.Runes) {
				if (rune.Value<long>("eqid") == unit.Value<long>("id")) {
					rune["eqid"] = -1;
					rune["slotNum"] = 0;
				}
			}
			return c.WithBalances(c.Reply(c.Str("command")));
		}

		/// <summary>
		/// rune.jsp invenadd: expandValue more rune slots for expandPrice rubies.
		/// </summary>
		public static JObject InvenAdd(Call c)
		{
			Player p = c.P;
			if (!p.Spend("cash", Rule(p).Value<long>("expandPrice"))) {
				return c.Notice("Not enough rubies.");
			}
			p.State["maxrune"] = MaxRunes(p) + Rule(p).Value<long>("expandValue");
			JObject r = c.WithBalances(c.Reply("invenadd"));
			r["maxrune"] = MaxRunes(p);
			return r;
		}

		/// <summary>
		/// rune.jsp sell: the runes of sellList (a JSON list of ids), not worn, for their price.
		/// </summary>
		public static JObject Sell(Call c)
		{
			Player p = c.P;
			JArray ids = JArray.Parse(c.Str("sellList") ?? "[]");
			long gold = 0;
			foreach (JToken id in ids) {
				JObject rune = Find(p, id.Value<long>());
				if (!Usable(rune, 0)) {
					return c.Notice("This rune cannot be sold.");
				}
				gold += rune.Value<long>("price");
			}
			foreach (JToken id in ids) {
				Find(p, id.Value<long>()).Remove();
			}
			p.Add("gold", gold);
			return c.WithBalances(c.Reply("sell"));
		}
	}
}
