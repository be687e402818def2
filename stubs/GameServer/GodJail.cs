// Stand-in for the game's server: the god's jail (godjail load, loadstage, reset, reward, win, defeat; godjail_matchup matchup).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Fifteen normal stages (1..15) and fifteen hard ones (101..115 as the client numbers them), each
	/// held by a rival of the rules; the heroes' hit points carry over from fight to fight until a reset.
	/// </summary>
	public static class GodJail
	{
		private static JObject State(Player p)
		{
			if (p.State["godjail"] == null) {
				JObject fresh = new JObject();
				fresh["cleared"] = new JArray();
				fresh["rewarded"] = new JArray();
				fresh["use"] = new JArray();
				fresh["enemyuse"] = new JArray();
				fresh["resetremain"] = p.Rules["godjail"]["resets"];
				p.State["godjail"] = fresh;
			}
			return (JObject)p.State["godjail"];
		}

		private static bool Has(JToken list, int stage)
		{
			foreach (JToken entry in (JArray)list) {
				if (entry.Value<int>() == stage) {
					return true;
				}
			}
			return false;
		}

		private static int MaxCleared(JObject state, bool hard)
		{
			int max = 0;
			foreach (JToken entry in (JArray)state["cleared"]) {
				int stage = entry.Value<int>();
				if ((stage > 100) == hard) {
					max = Math.Max(max, hard ? stage - 100 : stage);
				}
			}
			return max;
		}

		private static JToken Rival(Player p, int stage)
		{
			JArray players = (JArray)p.Rules["players"];
			return players[(stage % 100 - 1 + players.Count) % players.Count];
		}

		/// <summary>
		/// The map: one entry per stage, with its rival and its box.
		/// </summary>
		private static JArray Map(Player p, JObject state)
		{
			JToken rule = p.Rules["godjail"];
			JArray list = new JArray();
			for (int hard = 0; hard < 2; hard++) {
				for (int n = 1; n <= rule.Value<int>("stages"); n++) {
					int stage = hard * 100 + n;
					JToken rival = Rival(p, stage);
					long score = rival.Value<long>("level") * 100;
					JObject entry = new JObject();
					entry["stagenum"] = n;
					entry["difficulty"] = hard;
					entry["enemyuid"] = rival["uid"];
					entry["enemyname"] = rival["name"];
					entry["enemyscore"] = score;
					entry["enemytier"] = Pvp.Tier(p, score);
					entry["enemyrank"] = n;
					entry["mark"] = Pvp.Tier(p, score);
					entry["isclear"] = Has(state["cleared"], stage) ? 1 : 0;
					entry["isreward"] = Has(state["cleared"], stage) && !Has(state["rewarded"], stage) ? 1 : 0;
					entry["box"] = rule["box"];
					foreach (string multi in new string[] { "enemyskillcooltime", "enemyhpmulti", "enemymanamulti", "enemyatkspeedmulti", "enemydamagemulti", "enemydotregistmulti", "enemyccregistmulti" }) {
						entry[multi] = 1.0 + hard * rule.Value<double>("hardmulti");
					}
					list.Add(entry);
				}
			}
			return list;
		}

		private static JObject MapReply(Call c, string command)
		{
			Player p = c.P;
			JObject state = State(p);
			long score = p.Get("pvpscore");
			JObject r = c.Reply(command);
			r["score"] = score;
			r["normalmax"] = MaxCleared(state, false);
			r["difficultmax"] = MaxCleared(state, true);
			r["list"] = Map(p, state);
			r["resetremain"] = state["resetremain"];
			return r;
		}

		/// <summary>
		/// godjail.jsp load (GodjailDialogManager): the map, the reset price and the recovery rates.
		/// </summary>
		public static JObject Load(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["godjail"];
			JObject r = MapReply(c, "load");
			r["resetprice"] = rule["resetprice"];
			r["tier"] = Pvp.Tier(p, p.Get("pvpscore"));
			r["mark"] = Pvp.Tier(p, p.Get("pvpscore"));
			foreach (string recover in new string[] { "recovernormalhp", "recovernormalmp", "recoverdifficulthp", "recoverdifficultmp" }) {
				r[recover] = rule[recover];
			}
			r["ishottime"] = 0;
			return r;
		}

		/// <summary>
		/// godjail.jsp reset: cash for a fresh map and fresh heroes; the client's price and remaining
		/// count must match the server's, else "pricewrong" sets them right.
		/// </summary>
		public static JObject Reset(Call c)
		{
			Player p = c.P;
			JObject state = State(p);
			long price = p.Rules["godjail"].Value<long>("resetprice");
			if (c.Num("rubyprice") != price || c.Num("remain") != state.Value<long>("resetremain")) {
				JObject wrong = c.Notice("The price has changed.");
				wrong["pricewrong"] = 1;
				wrong["price"] = price;
				wrong["resetremain"] = state["resetremain"];
				return wrong;
			}
			if (state.Value<int>("resetremain") < 1) {
				return c.Notice("No reset is left today.");
			}
			// The day's first reset is free, the last one costs the price (GodjailDialogManager's priceNeed).
			if (!p.Spend("cash", state.Value<int>("resetremain") == 1 ? price : 0)) {
				return c.Notice("Not enough cash.");
			}
			int remain = state.Value<int>("resetremain") - 1;
			p.State.Remove("godjail");
			State(p)["resetremain"] = remain;
			JObject r = MapReply(c, "reset");
			r["ruby"] = p.State["cash"];
			return r;
		}

		/// <summary>
		/// godjail.jsp reward: the box of a cleared stage goes to the mailbox.
		/// </summary>
		public static JObject Reward(Call c)
		{
			Player p = c.P;
			JObject state = State(p);
			int stage = (int)c.Num("stagenum");
			if (!Has(state["cleared"], stage) || Has(state["rewarded"], stage)) {
				return c.Notice("This box cannot be opened.");
			}
			((JArray)state["rewarded"]).Add(stage);
			JObject r = c.Reply("reward");
			JArray rewards = (JArray)p.Rules["godjail"]["rewards"];
			for (int i = 0; i < rewards.Count; i++) {
				Mail.Send(p, "GODJAIL", rewards[i].Value<string>("item"), rewards[i].Value<int>("count"));
				r["reward" + (i + 1)] = rewards[i]["item"];
				r["val" + (i + 1)] = rewards[i]["count"];
			}
			return r;
		}

		/// <summary>
		/// godjail.jsp loadstage (GodJailStartDialog): the player's team with its saved hit points and the
		/// stage's rival.
		/// </summary>
		public static JObject LoadStage(Call c)
		{
			Player p = c.P;
			JToken rival = Rival(p, (int)c.Num("stagenum"));
			JObject enemy = new JObject();
			enemy["level"] = rival["level"];
			enemy["name"] = rival["name"];
			enemy["guild"] = rival["guild"];
			enemy["mark"] = rival["mark"].ToString();
			enemy["rank"] = c.Num("stagenum") % 100;
			JObject r = c.Reply("loadstage");
			r["mylist"] = Pvp.TeamOf(p, "GODJAIL");
			r["use"] = State(p)["use"];
			r["enemylist"] = Pvp.RivalUnits(p, rival);
			r["enemy_costumelist"] = new JArray();
			r["enemy"] = enemy;
			return r;
		}

		/// <summary>
		/// godjail_matchup.jsp matchup (GodJailBattleManager): the fight of the stage "stagenum".
		/// </summary>
		public static JObject Matchup(Call c)
		{
			Player p = c.P;
			int stage = (int)c.Num("stagenum");
			JObject state = State(p);
			if (Has(state["cleared"], stage)) {
				return c.Notice("This stage is already cleared.");
			}
			JToken rival = Rival(p, stage);
			double multi = 1.0 + (stage > 100 ? p.Rules["godjail"].Value<double>("hardmulti") : 0);
			JObject r = c.Reply("matchup");
			r["enemy_name"] = rival["name"];
			r["enemy_uid"] = rival["uid"];
			r["enemy_leaderid"] = rival["leaderid"];
			r["enemy_costume"] = string.Empty;
			r["enemy_costumelist"] = new JArray();
			r["my_list"] = Pvp.TeamOf(p, "GODJAIL");
			r["position"] = p.Rules["position"];
			r["enemy_list"] = Pvp.RivalUnits(p, rival);
			r["battletime"] = p.Rules["godjail"]["battletime"];
			r["use"] = state["use"];
			r["enemyuse"] = state["enemyuse"];
			foreach (string field in new string[] { "skillcool", "enemyhp", "enemymp", "enemyspeed", "enemydamage", "dotreg", "ccreg", "enemydef" }) {
				r[field] = multi;
			}
			state["stage"] = stage;
			return r;
		}

		/// <summary>
		/// godjail.jsp win: the stage is cleared, the heroes keep the hit points they end with ("use")
		/// and the jail's coins (godjailbadge) are paid.
		/// </summary>
		public static JObject Win(Call c)
		{
			Player p = c.P;
			JObject state = State(p);
			int stage = (int)c.Num("stagenum");
			if (state.Value<int?>("stage") != stage) {
				return c.Notice("No such fight was started.");
			}
			state.Remove("stage");
			((JArray)state["cleared"]).Add(stage);
			state["use"] = c.Req["use"] is JArray ? c.Req["use"] : new JArray();
			state["enemyuse"] = new JArray();
			long coin = p.Rules["godjail"].Value<long>("wincoin");
			p.Add("godjailbadge", coin);
			JObject r = c.Reply("win");
			r["getcoin"] = coin;
			return r;
		}

		/// <summary>
		/// godjail.jsp defeat: the heroes' and the rival's hit points are kept for the next try.
		/// </summary>
		public static JObject Defeat(Call c)
		{
			JObject state = State(c.P);
			state.Remove("stage");
			state["use"] = c.Req["use"] is JArray ? c.Req["use"] : new JArray();
			state["enemyuse"] = c.Req["enemyuse"] is JArray ? c.Req["enemyuse"] : new JArray();
			return c.Reply("defeat");
		}
	}
}
