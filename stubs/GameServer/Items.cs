// Stand-in for the game's server: the bag pages (inven, item): the item list, selling items, combining stones.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Items
	{
		/// <summary>
		/// inven.jsp load (FragmentsCombinationDialog): the items in the bag.
		/// </summary>
		public static JObject Load(Call c)
		{
			JObject r = c.WithBalances(c.Reply("load"));
			r["list"] = c.P.Items;
			r["itemlist"] = c.P.Items;
			r["combinehottime_rate"] = 0;
			return r;
		}

		/// <summary>
		/// item.jsp sell (ProductionItemDialog): "count" of "itemid" for the item's price in gold.
		/// </summary>
		public static JObject Sell(Call c)
		{
			Player p = c.P;
			string itemid = c.Str("itemid");
			int count = (int)c.Num("count");
			JToken rule = p.Rules["items"][itemid];
			if (rule == null || count < 1 || p.ItemCount(itemid) < count) {
				return c.Notice("You do not have that many to sell.");
			}
			p.GiveItem(itemid, -count);
			p.Add("gold", rule.Value<long>("sellgold") * count);
			JObject r = c.WithBalances(c.Reply("sell"));
			r["gold"] = p.Get("gold").ToString();
			r["itemid"] = itemid;
			r["msg"] = "+" + rule.Value<long>("sellgold") * count;
			return r;
		}

		/// <summary>
		/// item.jsp combination (StoneCombinationDialog, FragmentsCombinationDialog): makes "num" of the
		/// item "itemid" from the item it is made of (its rule's "madeof", ten of the lower item a
		/// piece), for its gold a piece.
		/// </summary>
		public static JObject Combination(Call c)
		{
			Player p = c.P;
			string product = c.Str("itemid") ?? string.Empty;
			int num = (int)c.Num("num");
			JToken recipe = p.Rules["items"][product] != null ? p.Rules["items"][product]["madeof"] : null;
			string material = recipe != null ? recipe.Value<string>("item") : null;
			if (recipe == null || num < 1) {
				return c.Notice("This item cannot be made.");
			}
			int needed = recipe.Value<int>("count") * num;
			long gold = recipe.Value<long>("gold") * num;
			if (p.ItemCount(material) < needed || p.Get("gold") < gold) {
				return c.Notice("Not enough stones or gold.");
			}
			p.GiveItem(material, -needed);
			p.Add("gold", -gold);
			p.GiveItem(product, num);
			JObject r = c.WithBalances(c.Reply("create"));
			r["gold"] = p.Get("gold").ToString();
			r["matcount"] = p.ItemCount(material);
			r["combicount"] = p.ItemCount(product);
			return r;
		}
	}
}
