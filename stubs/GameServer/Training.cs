// Stand-in for the game's server: the training camp page (training): heroes gain experience while they train.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Training
	{
		/// <summary>
		/// The heroes in training: {playerunit_id, start (unix seconds)}.
		/// </summary>
		public static JArray List(Player p)
		{
			if (p.State["training"] == null) {
				p.State["training"] = new JArray();
			}
			return (JArray)p.State["training"];
		}

		private static JToken Camp(Player p)
		{
			JArray levels = (JArray)p.Rules["training"]["levels"];
			return levels[Math.Min(p.State.Value<int?>("traininglevel") ?? 1, levels.Count) - 1];
		}

		/// <summary>
		/// The camp as UnitTrainingInfoManager reads it after every command.
		/// </summary>
		private static JObject Reply(Call c, string command)
		{
			Player p = c.P;
			JArray levels = (JArray)p.Rules["training"]["levels"];
			int level = p.State.Value<int?>("traininglevel") ?? 1;
			JArray list = new JArray();
			foreach (JObject entry in List(p)) {
				list.Add(p.UnitView(p.Unit(entry.Value<long>("playerunit_id"))));
			}
			JObject r = c.WithBalances(c.Reply(command));
			r["name"] = p.Rules["training"]["name"];
			r["level"] = level;
			r["upgradeprice"] = level < levels.Count ? levels[level].Value<long>("price") : 0;
			r["maxcount"] = Camp(p)["maxcount"];
			r["trainingList"] = list;
			return r;
		}

		/// <summary>
		/// training.jsp trainingload.
		/// </summary>
		public static JObject Load(Call c)
		{
			return Reply(c, "trainingload");
		}

		/// <summary>
		/// training.jsp trainingstart: the hero playerunit_id starts training, if a place is free.
		/// </summary>
		public static JObject Start(Call c)
		{
			Player p = c.P;
			long id = c.Num("playerunit_id");
			if (p.Unit(id) == null || Player.Find(List(p), id, "playerunit_id") != null || List(p).Count >= Camp(p).Value<int>("maxcount")) {
				return c.Notice("This hero cannot start training.");
			}
			JObject entry = new JObject();
			entry["playerunit_id"] = id;
			entry["start"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			List(p).Add(entry);
			return Reply(c, "trainingstart");
		}

		/// <summary>
		/// training.jsp trainingcomplete: the hero leaves the camp with the camp's experience per minute
		/// trained (up to its hours); "result" holds the hero before and after.
		/// </summary>
		public static JObject Complete(Call c)
		{
			Player p = c.P;
			long id = c.Num("playerunit_id");
			JObject entry = Player.Find(List(p), id, "playerunit_id");
			JObject unit = p.Unit(id);
			if (entry == null || unit == null) {
				return c.Notice("This hero is not training.");
			}
			long minutes = Math.Min((DateTimeOffset.UtcNow.ToUnixTimeSeconds() - entry.Value<long>("start")) / 60, Camp(p).Value<long>("hours") * 60);
			JObject result = new JObject();
			result["playerunit_id"] = id;
			result["unitid"] = unit["unitid"];
			result["grade"] = unit["grade"];
			result["unitLevel"] = unit["level"];
			result["exp"] = unit["exp"];
			result["maxExp"] = p.Rules.Value<long>("unitexpneed") * unit.Value<int>("level");
			Units.GiveUnitExp(p, unit, minutes * Camp(p).Value<long>("expperminute"));
			result["unitAlevel"] = unit["level"];
			result["unitAexp"] = unit["exp"];
			result["maxAExp"] = p.Rules.Value<long>("unitexpneed") * unit.Value<int>("level");
			result["unitData"] = p.UnitView(unit);
			entry.Remove();
			JObject r = Reply(c, "trainingcomplete");
			r["result"] = result;
			return r;
		}

		/// <summary>
		/// training.jsp trainingupgrade: the camp's next level, for its price in gold.
		/// </summary>
		public static JObject Upgrade(Call c)
		{
			Player p = c.P;
			JArray levels = (JArray)p.Rules["training"]["levels"];
			int level = p.State.Value<int?>("traininglevel") ?? 1;
			if (level >= levels.Count || !p.Spend("gold", levels[level].Value<long>("price"))) {
				return c.Notice(level >= levels.Count ? "The camp is at its highest level." : "Not enough gold.");
			}
			p.State["traininglevel"] = level + 1;
			return Reply(c, "trainingupgrade");
		}
	}
}
