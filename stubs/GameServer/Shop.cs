// Stand-in for the game's server: the shop page (shop): price lists, buying gold and stamina with rubies, summons. Rubies bought through the store's billing are never granted here: no billing receipt is ever checked.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Shop
	{
		public static readonly Random Random = new Random();

		/// <summary>
		/// shop.jsp goldload, cashload, staminaload, premiumload (ShopBuyPanel): the list of
		/// the rules under that name.
		/// </summary>
		public static JObject ListLoad(Call c)
		{
			JObject r = c.WithBalances(c.Reply(c.Str("command")));
			r["list"] = c.P.Rules["shop"][c.Str("command")];
			r["isDouble"] = false;
			return r;
		}

		private static JToken Offer(Player p, string id)
		{
			foreach (JProperty list in ((JObject)p.Rules["shop"]).Properties()) {
				foreach (JToken offer in (JArray)list.Value) {
					if (offer.Value<string>("id") == id) {
						return offer;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// shop.jsp goldpurchase and staminapurchase (ShopItem, by "id"): gold or stamina for rubies, or
		/// stamina for society points (soci_stamina).
		/// </summary>
		public static JObject Purchase(Call c)
		{
			Player p = c.P;
			JToken offer = Offer(p, c.Str("id"));
			string command = c.Str("command");
			string gives = command == "goldpurchase" ? "gold" : "stamina";
			if (offer == null || offer.Value<string>("type") != gives && offer.Value<string>("type") != "soci_" + gives) {
				return c.Notice("There is no such offer.");
			}
			string pays = offer.Value<string>("type") == "soci_stamina" ? "societypoint" : "cash";
			if (!p.Spend(pays, offer.Value<long>("price"))) {
				return c.Notice(pays == "cash" ? "Not enough rubies." : "Not enough society points.");
			}
			p.Add(gives, offer.Value<long>("num"));
			JObject toast = new JObject();
			toast["id"] = gives.ToUpper();
			toast["cnt"] = offer.Value<long>("num");
			JObject r = c.WithBalances(c.Reply(command));
			r["rewardtoast"] = toast;
			r["quest"] = false;
			return r;
		}

		/// <summary>
		/// shop.jsp rubypurchase: rubies bought through the store. Only a billing receipt could pay for
		/// them, and none is checked here, so nothing is granted.
		/// </summary>
		public static JObject RubyPurchase(Call c)
		{
			return c.Notice("The purchase was not paid: no billing receipt.");
		}

		/// <summary>
		/// shop.jsp summonload (ShopSummonPanel): the summons and the slots left.
		/// </summary>
		public static JObject SummonLoad(Call c)
		{
			Player p = c.P;
			JArray list = new JArray();
			foreach (JToken summon in (JArray)p.Rules["summon"]) {
				JObject entry = (JObject)summon.DeepClone();
				entry.Remove("pool");
				list.Add(entry);
			}
			JObject r = c.WithBalances(c.Reply("summonload"));
			r["list"] = list;
			r["maxUnitCount"] = Units.MaxUnits(p);
			r["currentUnitCount"] = p.Units.Count;
			r["newFreeSummon"] = false;
			return r;
		}

		/// <summary>
		/// shop.jsp recommendload (ShopRecommendPanel): the recommended packages (premiumlist: the rules'
		/// shop recommendload rows) beside the summons, as summonload gives them.
		/// </summary>
		public static JObject RecommendLoad(Call c)
		{
			JObject r = SummonLoad(c);
			r["command"] = "recommendload";
			r["premiumlist"] = c.P.Rules["shop"]["recommendload"];
			return r;
		}

		/// <summary>
		/// Gives "count" heroes drawn from the summon's pool, as the summon replies list them.
		/// </summary>
		public static JArray Draw(Player p, JToken summon, int count)
		{
			JArray pool = (JArray)summon["pool"];
			JArray list = new JArray();
			for (int i = 0; i < count; i++) {
				string unitid = pool[Random.Next(pool.Count)].Value<string>();
				JToken catalog = p.Rules["unitcatalog"][unitid];
				JObject unit = p.GiveUnit(unitid, catalog.Value<int>("grade"));
				JObject drawn = new JObject();
				drawn["itemid"] = unitid + unit.Value<int>("grade");
				drawn["unitid"] = unitid;
				drawn["grade"] = unit["grade"];
				drawn["rarity"] = catalog["rarity"];
				drawn["serverid"] = unit["id"];
				drawn["type"] = "unit";
				drawn["count"] = 1;
				list.Add(drawn);
			}
			return list;
		}

		/// <summary>
		/// shop.jsp summon (ShopSummonItemButton, by "id"): pays the price in gold, rubies or society
		/// points and gives heroes drawn from the summon's pool.
		/// </summary>
		public static JObject Summon(Call c)
		{
			Player p = c.P;
			JToken summon = null;
			foreach (JToken s in (JArray)p.Rules["summon"]) {
				if (s.Value<long>("id") == c.Num("id")) {
					summon = s;
				}
			}
			if (summon == null) {
				return c.Notice("There is no such summon.");
			}
			int count = summon.Value<int>("summon_count") + summon.Value<int>("bonus_count");
			if (p.Units.Count + count > Units.MaxUnits(p)) {
				return c.Notice("No free hero slots.");
			}
			string type = summon.Value<string>("type");
			string pays = type == "society" ? "societypoint" : type;
			if (!p.Spend(pays, summon.Value<long>("price"))) {
				return c.Notice("Not enough " + pays + ".");
			}
			JArray list = Draw(p, summon, count);
			JObject r = c.WithBalances(c.Reply("summon"));
			r["society"] = p.Get("societypoint");
			r["list"] = list;
			r["quest"] = false;
			return r;
		}
	}
}
