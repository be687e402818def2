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
			foreach (JToken id in (JArray)p.State["team"]) {
				JObject member = new JObject();
				member["content_name"] = "STAGE";
				member["serverid"] = id;
				teamlist.Add(member);
			}
			r["list"] = p.Units;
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
			JToken rule = p.Rules["unitcatalog"][unit.Value<string>("unitid")];
			return rule == null ? 0 : rule.Value<long>("sellgold") * unit.Value<long>("grade");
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
				if (unit == null || unit.Value<int>("islock") == 1 || p.InTeam(id.Value<long>())) {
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
			JArray list = new JArray();
			foreach (JObject unit in c.P.Units) {
				if (unit.Value<string>("unitid").StartsWith("L")) {
					JObject leader = (JObject)unit.DeepClone();
					leader["maxgrade"] = unit["grade"];
					list.Add(leader);
				}
			}
			JObject r = c.Reply("leaderSelectLoad");
			r["unitList"] = list;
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
			c.P.State["heroid"] = unit["unitid"];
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
	}
}
