// Stand-in for the game's server: costumes, the black market, the ellan point exchange and the store packages (premium goods, ruby grails, level-up and family packages). A package paid with real money is never granted here: only a billing receipt could pay for it, and the billing stand-in gives none.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Store
	{
		private static JArray Owned(Player p, string key)
		{
			if (p.State[key] == null) {
				p.State[key] = new JArray();
			}
			return (JArray)p.State[key];
		}

		private static JToken Costume(Player p, string id)
		{
			foreach (JToken costume in (JArray)p.Rules["costumes"]) {
				if (costume.Value<string>("costume_id") == id) {
					return costume;
				}
			}
			return null;
		}

		/// <summary>
		/// shop.jsp costumeload (ShopCostumePanel): the costumes on sale.
		/// </summary>
		public static JObject CostumeShop(Call c)
		{
			JObject r = c.WithBalances(c.Reply("costumeload"));
			r["costumelist"] = c.P.Rules["costumes"];
			r["isopen"] = 1;
			return r;
		}

		/// <summary>
		/// costumeload.jsp costumedataload (CostumeDialog): the costumes and the heroes that may wear them.
		/// </summary>
		public static JObject CostumeData(Call c)
		{
			JObject r = c.Reply("costumedataload");
			r["costumelist"] = c.P.Rules["costumes"];
			r["unitlist"] = c.P.UnitViews();
			return r;
		}

		/// <summary>
		/// costumeload.jsp playercostumeload: the costumes the player has.
		/// </summary>
		public static JObject PlayerCostumes(Call c)
		{
			JObject r = c.Reply("playercostumeload");
			r["costumelist"] = Owned(c.P, "costumes");
			return r;
		}

		/// <summary>
		/// costumeload.jsp costumeunitinfo (costumeDetailDialog): the player's heroes of that unitid.
		/// </summary>
		public static JObject CostumeUnits(Call c)
		{
			JArray list = new JArray();
			foreach (JObject unit in c.P.Units) {
				if (unit.Value<string>("unitid") == c.Str("unitid")) {
					JObject entry = new JObject();
					entry["playerunit_id"] = unit["id"];
					entry["unitid"] = unit["unitid"];
					entry["grade"] = unit["grade"];
					list.Add(entry);
				}
			}
			JObject r = c.Reply("costumeunitinfo");
			r["unitlist"] = list;
			return r;
		}

		/// <summary>
		/// costumeload.jsp buy (ShopCostumeItemButton, costumeDetailDialog): the costume costume_id for
		/// its price (cos_pricetype "cash": rubies, else gold); "Rgold" carries the rubies left.
		/// </summary>
		public static JObject CostumeBuy(Call c)
		{
			Player p = c.P;
			JToken costume = Costume(p, c.Str("costume_id"));
			if (costume == null) {
				return c.Notice("There is no such costume.");
			}
			foreach (JToken owned in Owned(p, "costumes")) {
				if (owned.Value<string>("costume_id") == costume.Value<string>("costume_id")) {
					return c.Notice("The costume is yours already.");
				}
			}
			string pays = costume.Value<string>("cos_pricetype") == "cash" ? "cash" : "gold";
			if (!p.Spend(pays, costume.Value<long>("cos_price"))) {
				return c.Notice(pays == "cash" ? "Not enough rubies." : "Not enough gold.");
			}
			JObject bought = new JObject();
			bought["costume_id"] = costume["costume_id"];
			bought["unit_id"] = costume["unit_id"];
			bought["playerunit_id"] = 0;
			Owned(p, "costumes").Add(bought);
			JObject r = c.WithBalances(c.Reply("buy"));
			r["Rgold"] = p.Get("cash");
			r["costume_id"] = costume["costume_id"];
			r["costumelist"] = Owned(p, "costumes");
			return r;
		}

		/// <summary>
		/// A store product paid with real money (shop.jsp premiumpurchase): no billing receipt is checked
		/// here, so nothing is granted.
		/// </summary>
		public static JObject Unpaid(Call c)
		{
			return c.Notice("The purchase was not paid: no billing receipt.");
		}

		/// <summary>
		/// iappurchasecheck.jsp premiumcheck and recommendcheck (ShopItem): the package may go to the
		/// store's billing (which alone can pay for it).
		/// </summary>
		public static JObject PurchaseCheck(Call c)
		{
			return c.Reply(c.Str("command"));
		}

		/// <summary>
		/// shop.jsp dailycashload (RubyGrailPopup): the two ruby grails; restday is 0, as none was paid.
		/// </summary>
		public static JObject DailyCashLoad(Call c)
		{
			JObject r = c.WithBalances(c.Reply("dailycashload"));
			foreach (string kind in new string[] { "dailycash", "premiumdailycash" }) {
				JObject grail = (JObject)c.P.Rules["dailycash"][kind].DeepClone();
				grail["restday"] = 0;
				r[kind] = grail;
			}
			return r;
		}

		/// <summary>
		/// levelupcash.jsp load (LevelUpCashManager): the rows of level-up package packageType, each
		/// {type (0 free, 1 paid), level, state (0 not yet, 1 to take, 2 taken), itemid, count}. With
		/// "reward" the free row type/level is taken first. Paid rows need the package, which only billing
		/// sells, so they stay closed.
		/// </summary>
		public static JObject LevelUpCashLoad(Call c)
		{
			Player p = c.P;
			string package = c.Num("packageType").ToString();
			JToken rule = p.Rules["levelupcash"][package];
			if (rule == null) {
				return c.Notice("There is no such package.");
			}
			JArray taken = Owned(p, "levelupcashtaken");
			JArray toast = null;
			if (c.Str("reward") != null) {
				string key = package + "/" + c.Num("type") + "/" + c.Num("level");
				JToken row = null;
				foreach (JToken entry in (JArray)rule["rows"]) {
					if (entry.Value<long>("type") == 0 && entry.Value<long>("type") == c.Num("type") && entry.Value<long>("level") == c.Num("level")) {
						row = entry;
					}
				}
				if (row == null || p.Get("level") < row.Value<long>("level") || taken.ToString().Contains("\"" + key + "\"")) {
					return c.Notice("This reward cannot be taken.");
				}
				p.GiveReward(row.Value<string>("itemid"), row.Value<long>("count"));
				taken.Add(key);
				JObject given = new JObject();
				given["id"] = row["itemid"];
				given["cnt"] = row["count"];
				toast = new JArray(given);
			}
			JArray free = new JArray();
			JArray pay = new JArray();
			foreach (JToken entry in (JArray)rule["rows"]) {
				JObject row = (JObject)entry.DeepClone();
				bool isFree = row.Value<int>("type") == 0;
				bool done = taken.ToString().Contains("\"" + package + "/" + row["type"] + "/" + row["level"] + "\"");
				row["state"] = done ? 2 : (isFree && p.Get("level") >= row.Value<long>("level") ? 1 : 0);
				(isFree ? free : pay).Add(row);
			}
			JObject r = c.WithBalances(c.Reply("load"));
			r["freeData"] = free;
			r["payData"] = pay;
			foreach (JProperty each in ((JObject)p.Rules["levelupcash"]).Properties()) {
				r["pid" + each.Name] = each.Value["pid"];
			}
			r["isPurchase"] = false;
			r["price"] = rule["price"];
			r["priceDollar"] = rule["priceDollar"];
			r["toastreward"] = toast;
			return r;
		}

		/// <summary>
		/// levelupcash.jsp and familypackage.jsp ispurchased: whether the product was paid before (never
		/// here: no billing receipt is ever checked).
		/// </summary>
		public static JObject IsPurchased(Call c)
		{
			JObject r = c.Reply("ispurchased");
			r["ispurchased"] = 0;
			return r;
		}

		/// <summary>
		/// familypackage.jsp load (BeginnerFamilyPackage and the other tiers): the tier packageType's
		/// product and goods.
		/// </summary>
		public static JObject FamilyPackageLoad(Call c)
		{
			JToken rule = c.P.Rules["familypackage"][c.Num("packageType").ToString()];
			if (rule == null) {
				return c.Notice("There is no such package.");
			}
			JObject r = c.Reply("load");
			foreach (JProperty field in ((JObject)rule).Properties()) {
				r[field.Name] = field.Value;
			}
			r["isPurchase"] = false;
			return r;
		}

		/// <summary>
		/// changeellan.jsp load (EllanPointChangeDialog): the ellan points and what the exchange gives.
		/// </summary>
		public static JObject EllanLoad(Call c)
		{
			JToken rule = c.P.Rules["changeellan"];
			JObject r = c.Reply("load");
			r["ellanpoint"] = c.P.Get("ellanpoint");
			r["price"] = rule["price"];
			r["itemid"] = rule["itemid"];
			r["count"] = rule["count"];
			return r;
		}

		/// <summary>
		/// changeellan.jsp change: "price" ellan points for the exchange's item.
		/// </summary>
		public static JObject EllanChange(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["changeellan"];
			if (!p.Spend("ellanpoint", rule.Value<long>("price"))) {
				return c.Notice("Not enough ellan points.");
			}
			p.GiveReward(rule.Value<string>("itemid"), rule.Value<long>("count"));
			JObject toast = new JObject();
			toast["id"] = rule["itemid"];
			toast["cnt"] = rule["count"];
			JObject r = c.WithBalances(c.Reply("change"));
			r["ellanpoint"] = p.Get("ellanpoint");
			r["rewardtoast"] = toast;
			return r;
		}

		/// <summary>
		/// The black market's lists as BlackMarketDialog and its panels read them: each offer with
		/// "itemcount" 0 once bought (BlackMarketItemButton shows it sold out), until a refresh.
		/// </summary>
		private static JObject Market(Call c, string command)
		{
			Player p = c.P;
			// The stock comes back every restockSeconds; the lists count down to the next restock.
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			long period = p.Rules["blackmarket"].Value<long>("restockSeconds");
			if (p.State["blackmarkettime"] == null || now >= p.Get("blackmarkettime") + period) {
				p.State["blackmarketsold"] = new JArray();
				p.State["blackmarkettime"] = now;
			}
			long remain = p.Get("blackmarkettime") + period - now;
			JArray sold = Owned(p, "blackmarketsold");
			JObject r = c.WithBalances(c.Reply(command));
			foreach (JProperty list in ((JObject)p.Rules["blackmarket"]["lists"]).Properties()) {
				JArray offers = new JArray();
				foreach (JToken offer in (JArray)list.Value["list"]) {
					JObject entry = (JObject)offer.DeepClone();
					entry["itemcount"] = sold.ToString().Contains("\"" + list.Name + "/" + offer["num"] + "\"") ? 0 : offer["itemcount"];
					offers.Add(entry);
				}
				r[list.Value.Value<string>("field")] = offers;
			}
			r["remainTimeGold"] = remain;
			r["remainTimeHonor"] = remain;
			r["remainTimeAdventure"] = remain;
			r["refreshPrice"] = p.Rules["blackmarket"]["refreshPrice"];
			r["refreshPrice2"] = p.Rules["blackmarket"]["refreshPrice"];
			r["hcoin"] = p.Get("hcoin");
			r["advcoin"] = p.Get("advcoin");
			r["godjailbadge"] = p.Get("godjailbadge");
			JObject guild = Guild.Mine(p);
			r["guildcoin"] = guild != null ? guild["guildcoin"] : 0;
			r["guildpoint"] = guild != null ? guild["guildpoint"] : 0;
			return r;
		}

		/// <summary>
		/// blackmarket.jsp load and allLoad; allLoad with "refresh" is a refresh.
		/// </summary>
		public static JObject MarketLoad(Call c)
		{
			if (c.Str("refresh") != null) {
				return MarketRefresh(c);
			}
			return Market(c, c.Str("command"));
		}

		/// <summary>
		/// blackmarket.jsp refresh: new stock (every offer for sale again) for refreshPrice rubies.
		/// </summary>
		public static JObject MarketRefresh(Call c)
		{
			Player p = c.P;
			if (!p.Spend("cash", p.Rules["blackmarket"].Value<long>("refreshPrice"))) {
				return c.Notice("Not enough rubies.");
			}
			p.State["blackmarketsold"] = new JArray();
			return Market(c, c.Str("refresh") != null ? "allLoad" : "load");
		}

		/// <summary>
		/// blackmarket.jsp buy and guildbuy: offer "num" of the list "type" (GOLD, HONOR, ADVENTURE, GODJAIL,
		/// GUILD), once, for its itemgold times its itemcount in the list's currency (guild coins: the guild's).
		/// </summary>
		public static JObject MarketBuy(Call c)
		{
			Player p = c.P;
			JToken list = p.Rules["blackmarket"]["lists"][c.Str("type") ?? string.Empty];
			JToken offer = null;
			foreach (JToken entry in list == null ? new JArray() : (JArray)list["list"]) {
				if (entry.Value<long>("num") == c.Num("num")) {
					offer = entry;
				}
			}
			string key = c.Str("type") + "/" + c.Num("num");
			if (offer == null || Owned(p, "blackmarketsold").ToString().Contains("\"" + key + "\"")) {
				return c.Notice("This offer is gone.");
			}
			string currency = list.Value<string>("currency");
			JObject purse = currency == "guildcoin" ? Guild.Mine(p) : p.State;
			long price = offer.Value<long>("itemgold") * offer.Value<long>("itemcount");
			if (purse == null || purse.Value<long>(currency) < price) {
				return c.Notice("Not enough " + currency + ".");
			}
			purse[currency] = purse.Value<long>(currency) - price;
			Owned(p, "blackmarketsold").Add(key);
			p.GiveReward(offer.Value<string>("itemid"), offer.Value<long>("itemcount"));
			JObject r = Market(c, c.Str("command"));
			r["itemid"] = offer["itemid"];
			r["buycount"] = offer["itemcount"];
			r["quest"] = false;
			return r;
		}

		/// <summary>
		/// blackmarket.jsp guildbuy: the guild's offers, for the guild's coins; only for a guild member.
		/// </summary>
		public static JObject MarketGuildBuy(Call c)
		{
			if (Guild.Mine(c.P) != null) {
				return MarketBuy(c);
			}
			JObject r = c.Reply("guildbuy");
			r["result"] = "fail";
			r["msg"] = "Only guild members may buy here.";
			return r;
		}
	}
}
