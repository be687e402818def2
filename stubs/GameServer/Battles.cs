// Stand-in for the game's server: the battle pages besides the story stages: attack logs (logstat), the daily gate (infinitytower), the arena lobbies (pvp, relay_pvp), the challenge tower and the personal raids (p_raid).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Battles
	{
		/// <summary>
		/// logstat.jsp logatk (the battle's best attacks at the start; the reply's logkey names the log)
		/// and logstat (the biggest hits at the end, under that key).
		/// </summary>
		public static JObject LogStat(Call c)
		{
			JObject r = c.Reply(c.Str("command"));
			r["logkey"] = c.Str("logkey") ?? c.P.NextId().ToString();
			return r;
		}

		/// <summary>
		/// One wave of the daily gate at that step: the rules' wave, each enemy "step - 1" levels higher.
		/// </summary>
		private static JArray InfinityWave(Player p, int step)
		{
			JArray wave = (JArray)p.Rules["infinity"]["wave"].DeepClone();
			foreach (JObject enemy in wave) {
				enemy["level"] = enemy.Value<int>("level") + step - 1;
			}
			return wave;
		}

		private static string InfinityBuff(Player p, int step)
		{
			JArray buffs = (JArray)p.Rules["infinity"]["buffs"];
			return buffs[(step - 1) % buffs.Count].Value<string>();
		}

		/// <summary>
		/// infinitytower.jsp join (InfinityBattleManager): the run starts at step 1 with the INFINITY team,
		/// for the gate's stamina and a ticket of the difficulty.
		/// </summary>
		public static JObject InfinityJoin(Call c)
		{
			Player p = c.P;
			JArray tickets = (JArray)Dungeons.Daily(p)["tickets"];
			int difficulty = (int)Math.Max(1, Math.Min(tickets.Count, c.Num("difficulty")));
			if (tickets[difficulty - 1].Value<int>() < 1) {
				return c.Notice("No ticket of this difficulty is left today.");
			}
			if (!p.Spend("stamina", p.Rules["infinity"].Value<long>("stamina"))) {
				return c.Notice("Not enough stamina.");
			}
			tickets[difficulty - 1] = tickets[difficulty - 1].Value<int>() - 1;
			JObject run = new JObject();
			run["step"] = 1;
			run["kills"] = 0;
			p.State["infinity"] = run;
			JObject r = c.WithBalances(c.Reply("join"));
			r["myunitlist"] = p.TeamViews("INFINITY");
			r["position"] = p.Rules["position"];
			r["enemyList"] = InfinityWave(p, 1);
			r["buffid"] = InfinityBuff(p, 1);
			return r;
		}

		/// <summary>
		/// infinitytower.jsp stepclear: the step "step" is won; the next one comes, and the rewards the
		/// run has earned so far are shown.
		/// </summary>
		public static JObject InfinityStepClear(Call c)
		{
			Player p = c.P;
			JToken run = p.State["infinity"];
			if (run == null || run.Value<long>("step") != c.Num("step")) {
				return c.Notice("No such step is being fought.");
			}
			int kills = ((JArray)p.Rules["infinity"]["wave"]).Count;
			run["kills"] = run.Value<int>("kills") + kills;
			run["step"] = run.Value<int>("step") + 1;
			JObject reward = new JObject();
			reward["type"] = "ITEM";
			reward["content"] = p.Rules["infinity"]["rewarditem"];
			reward["quantity"] = (run.Value<int>("step") - 1) * p.Rules["infinity"].Value<int>("rewardperstep");
			reward["killcount"] = run["kills"];
			JObject r = c.Reply("stepclear");
			r["step"] = run["step"];
			r["enemyList"] = InfinityWave(p, run.Value<int>("step"));
			r["buffid"] = InfinityBuff(p, run.Value<int>("step"));
			r["killcount"] = run["kills"];
			r["addkill"] = kills;
			r["rewardList"] = new JArray(reward);
			return r;
		}

		/// <summary>
		/// infinitytower.jsp defeat: the run ends; rewardperstep of the reward item per step cleared.
		/// </summary>
		public static JObject InfinityDefeat(Call c)
		{
			Player p = c.P;
			JToken run = p.State["infinity"];
			int cleared = run == null ? 0 : run.Value<int>("step") - 1;
			p.State.Remove("infinity");
			int count = cleared * p.Rules["infinity"].Value<int>("rewardperstep");
			if (count > 0) {
				p.GiveReward(p.Rules["infinity"].Value<string>("rewarditem"), count);
			}
			JObject r = c.WithBalances(c.Reply("defeat"));
			r["rewarditem"] = p.Rules["infinity"]["rewarditem"];
			r["rewardcount"] = count;
			r["bonusitem"] = string.Empty;
			r["bonuscount"] = 0;
			r["isrewardbonus"] = false;
			return r;
		}

		/// <summary>
		/// The player's row in a ranking, without its score and rank.
		/// </summary>
		private static JObject MyRow(Player p)
		{
			JObject me = new JObject();
			me["uid"] = p.State["uid"].ToString();
			me["name"] = p.State["playername"];
			me["guild"] = p.State["guild"];
			me["leaderid"] = p.State["heroid"];
			me["costume"] = p.State["costumeid"];
			me["level"] = p.State["level"];
			return me;
		}

		/// <summary>
		/// The arena ranking: the rules' players and the player, by score.
		/// </summary>
		private static JArray Ranking(Player p, string kind)
		{
			JArray rows = new JArray();
			foreach (JToken other in (JArray)p.Rules["players"]) {
				JObject row = new JObject();
				row["uid"] = other["uid"];
				row["name"] = other["name"];
				row["guild"] = other["guild"];
				row["leaderid"] = other["leaderid"];
				row["costume"] = string.Empty;
				row["level"] = other["level"];
				row["score"] = other.Value<long>("level") * 100;
				rows.Add(row);
			}
			JObject me = MyRow(p);
			me["score"] = p.State[kind + "score"];
			rows.Add(me);
			JArray sorted = new JArray();
			while (rows.Count > 0) {
				JToken best = rows[0];
				foreach (JToken row in rows) {
					if (row.Value<long>("score") > best.Value<long>("score")) {
						best = row;
					}
				}
				best.Remove();
				best["ranking"] = sorted.Count + 1;
				sorted.Add(best);
			}
			return sorted;
		}

		/// <summary>
		/// pvp.jsp and relay_pvp.jsp load (PvpDialog): the player's ranking, score and tickets, the
		/// ranking list and the reward tables of the rules.
		/// </summary>
		public static JObject PvpLoad(Call c)
		{
			Player p = c.P;
			string kind = c.Str("pvptype") == "RELAYPVP" ? "relaypvp" : "pvp";
			JArray ranking = Ranking(p, kind);
			JObject r = c.WithBalances(c.Reply("load"));
			foreach (JToken row in ranking) {
				if (row.Value<string>("uid") == p.State["uid"].ToString()) {
					r["ranking"] = row["ranking"];
				}
			}
			r["score"] = p.State[kind + "score"];
			r["ticket"] = p.State[kind + "ticket"];
			r["maxticket"] = p.Rules["pvpmaxticket"];
			r["list"] = ranking;
			foreach (string list in new string[] { "ranklist", "dailylist", "ranktablelist", "legendlist" }) {
				r[list] = p.Rules["pvp"][list];
			}
			return r;
		}

		/// <summary>
		/// challengetower.jsp load (ChallengeDialog): the floor reached, its reward and its wave.
		/// </summary>
		public static JObject ChallengeLoad(Call c)
		{
			Player p = c.P;
			int floor = p.State.Value<int?>("challengefloor") ?? 1;
			JObject reward = new JObject();
			reward["myfloor"] = floor;
			reward["item"] = p.Rules["challenge"]["rewarditem"];
			reward["itemcount"] = floor * p.Rules["challenge"].Value<int>("rewardperfloor");
			JObject r = c.Reply("load");
			r["myfloor"] = floor;
			r["reward"] = reward;
			r["unitlist"] = Dungeons.Wave(p.Rules["challenge"]["wave"], floor - 1);
			return r;
		}

		/// <summary>
		/// p_raid.jsp raidlist and summonlist (PersonalRaidManager): the raid bosses of the rules, with the hit points
		/// the player's fights left them.
		/// </summary>
		public static JObject RaidList(Call c)
		{
			JObject r = c.Reply(c.Str("command"));
			JArray list = (JArray)c.P.Rules["raids"].DeepClone();
			foreach (JToken boss in list) {
				boss["currenthp"] = Pvp.RaidHp(c.P, boss);
				// The list names the boss by its stat key (unit id and grade), as PersonalRaidBossListItem looks it up.
				boss["unitid"] = boss.Value<string>("unitid") + c.P.Rules["unitcatalog"][boss.Value<string>("unitid")]["grade"];
			}
			r["list"] = list;
			return r;
		}

		/// <summary>
		/// p_raid.jsp raidinfo (PersonalRaidJoinManager): the boss "id" with the player's raid tickets;
		/// joinload (the team chosen, PersonalRaidManager) the same, while the boss lives and a ticket is left.
		/// </summary>
		public static JObject RaidInfo(Call c)
		{
			Player p = c.P;
			foreach (JToken boss in (JArray)p.Rules["raids"]) {
				if (boss.Value<long>("id") == c.Num("id")) {
					if (c.Str("command") == "joinload" && Pvp.RaidHp(p, boss) <= 0) {
						return c.Notice("This raid is over.");
					}
					if (c.Str("command") == "joinload" && p.Get("raidticket") < 1) {
						return c.Notice("No raid ticket is left.");
					}
					JObject r = c.WithBalances(c.Reply(c.Str("command")));
					foreach (JProperty field in ((JObject)boss).Properties()) {
						r[field.Name] = field.Value;
					}
					r["command"] = c.Str("command");
					r["result"] = "success";
					r["currenthp"] = Pvp.RaidHp(p, boss);
					r["grade"] = p.Rules["unitcatalog"][boss.Value<string>("unitid")]["grade"];
					// The player's own card while the player has no ranking on this boss yet (no "myinfo").
					r["myleaderid"] = p.State["heroid"];
					r["mylevel"] = p.State["level"];
					r["myname"] = p.State["playername"];
					// The boss's damage ranking: the player, once the player's fights have hurt it.
					JArray list = new JArray();
					long damage = Pvp.RaidDamage(p, boss);
					if (damage > 0) {
						JObject me = MyRow(p);
						me["ranking"] = 1;
						me["score"] = damage;
						list.Add(me);
						JObject mine = (JObject)me.DeepClone();
						mine["per"] = 100;
						r["myinfo"] = mine;
					}
					r["list"] = list;
					r["raidticket"] = p.State["raidticket"];
					r["MAXTICKET"] = p.Rules["raidmaxticket"];
					r["gentime"] = p.Rules["staminagentime"];
					return r;
				}
			}
			return c.Notice("There is no such raid.");
		}
	}
}
