// Stand-in for the game's server: missions and rewards measured on the player's state: daily missions (mission), family missions and level rewards, guide missions, NPC quests, the defeat consolations (player), the encyclopedia and the login streak; the attendance event does not run here.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// A mission's progress is read off the state by its clear type (stages cleared, a stage, the
	/// level, the heroes, arena wins; a daily mission counts its clears and ruins trips from the day's
	/// start, a quest from its acceptance); the rewards taken are kept in the state's "taken" per table.
	/// </summary>
	public static class Missions
	{
		public static long Progress(Player p, string cleartype, long condition, JToken since = null)
		{
			long from = since?.Value<long?>(cleartype) ?? 0;
			long clears = 0;
			foreach (JProperty stage in ((JObject)p.State["stages"]).Properties()) {
				clears += stage.Value.Value<long>("clears");
			}
			switch (cleartype) {
			case "stage_clear":
				return clears - from;
			case "stage_clear_target":
				return Stage.LastCleared(p) >= condition ? 1 : 0;
			case "level":
				return p.Get("level");
			case "unit_count":
				return p.Units.Count;
			case "pvp_win":
				return p.Get("pvpvictories") - from;
			case "ruins_try":
				return (p.State.Value<long?>("ruinstries") ?? 0) - from;
			default:
				return 0;
			}
		}

		/// <summary>
		/// The counts that a daily mission or a quest counts from (stages cleared, ruins trips).
		/// </summary>
		private static JObject Counts(Player p)
		{
			JObject counts = new JObject();
			counts["stage_clear"] = Progress(p, "stage_clear", 0);
			counts["ruins_try"] = Progress(p, "ruins_try", 0);
			return counts;
		}

		/// <summary>
		/// The counts at the day's start, which the daily missions count from; a clear or a ruins trip
		/// takes them before it counts.
		/// </summary>
		public static JObject DayStart(Player p)
		{
			string today = Player.Today();
			if (p.State["daystart"]?.Value<string>("date") != today) {
				p.State["daystart"] = Counts(p);
				p.State["daystart"]["date"] = today;
			}
			return (JObject)p.State["daystart"];
		}

		/// <summary>
		/// Where an entry counts from: a daily mission from the day's start, a quest from its
		/// acceptance, any other from the start.
		/// </summary>
		private static JToken Since(Player p, JToken entry)
		{
			if (entry["questid"] != null) {
				return p.State["questcounts"]?[entry.Value<string>("questid")];
			}
			return entry.Value<string>("missiontype") == "dailymission" ? DayStart(p) : null;
		}

		private static JArray Taken(Player p, string table)
		{
			if (p.State["taken"] == null) {
				p.State["taken"] = new JObject();
			}
			if (p.State["taken"][table] == null) {
				p.State["taken"][table] = new JArray();
			}
			return (JArray)p.State["taken"][table];
		}

		private static bool IsTaken(Player p, string table, string id)
		{
			foreach (JToken taken in Taken(p, table)) {
				if (taken.Value<string>() == id) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The mark that a mission's reward is taken: a daily mission's names its day, a weekly mission's its
		/// week (from Monday), so that it lasts that day or week; any other's is its id, for good.
		/// </summary>
		private static string Mark(Player p, JToken entry, string key)
		{
			switch (entry.Value<string>("missiontype")) {
			case "dailymission":
				return entry.Value<string>(key) + "@" + DayStart(p).Value<string>("date");
			case "weeklymission":
				return entry.Value<string>(key) + "@" + DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd");
			default:
				return entry.Value<string>(key);
			}
		}

		/// <summary>
		/// The rules' entry of that table whose "key" is "id" (null: none).
		/// </summary>
		private static JToken Entry(Player p, string table, string key, string id)
		{
			foreach (JToken entry in (JArray)p.Rules[table]) {
				if (entry.Value<string>(key) == id) {
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives reward1..3 (with rewardcount1..3) of an entry.
		/// </summary>
		private static void GiveRewards(Player p, JToken entry)
		{
			for (int i = 1; i <= 3; i++) {
				if (entry["reward" + i] != null) {
					p.GiveReward(entry.Value<string>("reward" + i), entry.Value<long>("rewardcount" + i));
				}
			}
		}

		/// <summary>
		/// A mission of a rules table with its progress and whether its reward is taken.
		/// </summary>
		private static JObject View(Player p, string table, string key, JToken entry)
		{
			JObject view = (JObject)entry.DeepClone();
			view["progress"] = Math.Min(entry.Value<long>("clearcount"), Progress(p, entry.Value<string>("cleartype"), entry.Value<long>("clearcondition"), Since(p, entry)));
			view["reward"] = IsTaken(p, table, Mark(p, entry, key)) ? 1 : 0;
			return view;
		}

		private static bool Done(Player p, JToken entry)
		{
			return Progress(p, entry.Value<string>("cleartype"), entry.Value<long>("clearcondition"), Since(p, entry)) >= entry.Value<long>("clearcount");
		}

		/// <summary>
		/// mission.jsp missionload (MissionDialog): the rules' missions; no event runs.
		/// </summary>
		public static JObject MissionLoad(Call c)
		{
			JArray list = new JArray();
			foreach (JToken entry in (JArray)c.P.Rules["missions"]) {
				list.Add(View(c.P, "missions", "missionid", entry));
			}
			JObject r = c.Reply("missionload");
			r["list"] = list;
			r["eventList"] = new JArray();
			return r;
		}

		/// <summary>
		/// mission.jsp reward ("missionid"): a finished mission's rewards, once (a daily or weekly mission's once its day
		/// or week).
		/// </summary>
		public static JObject MissionReward(Call c)
		{
			Player p = c.P;
			JToken entry = Entry(p, "missions", "missionid", c.Num("missionid").ToString());
			if (entry == null || !Done(p, entry) || IsTaken(p, "missions", Mark(p, entry, "missionid"))) {
				return c.Notice("This mission has no reward to take.");
			}
			Taken(p, "missions").Add(Mark(p, entry, "missionid"));
			GiveRewards(p, entry);
			JObject r = c.WithBalances(c.Reply("reward"));
			r["missiontype"] = entry["missiontype"];
			JArray toast = new JArray();
			for (int i = 1; i <= 3; i++) {
				if (entry["reward" + i] != null) {
					toast.Add(Toast(entry.Value<string>("reward" + i), entry.Value<long>("rewardcount" + i)));
				}
			}
			r["toastreward"] = toast;
			r["familycomple"] = FamilyComplete(p);
			r["review"] = true;
			return r;
		}

		/// <summary>
		/// mission.jsp eventcheck: no event runs, nothing to check.
		/// </summary>
		public static JObject EventCheck(Call c)
		{
			return c.Reply("eventcheck");
		}

		/// <summary>
		/// mission.jsp eventreward: no event runs, so there is none.
		/// </summary>
		public static JObject EventReward(Call c)
		{
			return c.Notice("No event is running.");
		}

		/// <summary>
		/// The special rewards of a table by how many missions are done ("condition"): 0 not yet,
		/// 1 to take, 2 taken.
		/// </summary>
		private static JArray Specials(Player p, string table, long count)
		{
			JArray list = new JArray();
			foreach (JToken entry in (JArray)p.Rules[table]) {
				JObject view = (JObject)entry.DeepClone();
				view["state"] = IsTaken(p, table, entry.Value<string>("condition")) ? 2 : count >= entry.Value<long>("condition") ? 1 : 0;
				list.Add(view);
			}
			return list;
		}

		/// <summary>
		/// The special reward of that condition, once it may be taken: a hero of the rules.
		/// </summary>
		private static bool TakeSpecial(Player p, string table, long condition, long count)
		{
			JToken entry = Entry(p, table, "condition", condition.ToString());
			if (entry == null || count < condition || IsTaken(p, table, condition.ToString())) {
				return false;
			}
			Taken(p, table).Add(condition.ToString());
			p.GiveUnit(entry.Value<string>("unitid"), entry.Value<int>("grade"));
			return true;
		}

		/// <summary>
		/// The family missions finished and not yet told of, as the replies that may finish one carry
		/// them ("familycomple": a toast each); each is told once.
		/// </summary>
		public static JArray FamilyComplete(Player p)
		{
			JArray list = new JArray();
			foreach (JToken entry in (JArray)p.Rules["familymissions"]) {
				string id = entry.Value<string>("missionid");
				if (Done(p, entry) && !IsTaken(p, "familymissions", id) && !IsTaken(p, "familytold", id)) {
					Taken(p, "familytold").Add(id);
					list.Add(entry);
				}
			}
			return list;
		}

		/// <summary>
		/// familymission.jsp load (FamilyMissionManager): the family missions; "rewardN" takes a
		/// finished mission's reward, "rewardS" the special hero of a finished grade (its poster).
		/// </summary>
		public static JObject FamilyMission(Call c)
		{
			Player p = c.P;
			if (c.Req["rewardN"] != null) {
				JToken entry = Entry(p, "familymissions", "missionid", c.Num("rewardN").ToString());
				if (entry == null || !Done(p, entry) || IsTaken(p, "familymissions", entry.Value<string>("missionid"))) {
					return c.Notice("This mission has no reward to take.");
				}
				Taken(p, "familymissions").Add(entry["missionid"]);
				GiveRewards(p, entry);
			}
			long count = Taken(p, "familymissions").Count;
			// A special (its "condition" is the grade's poster, 1 to 3) comes once every mission of
			// its grade is taken; all missions here are of grade 1.
			long gradesDone = count >= ((JArray)p.Rules["familymissions"]).Count ? 1 : 0;
			if (c.Req["rewardS"] != null && !TakeSpecial(p, "familyspecial", c.Num("rewardS"), gradesDone)) {
				return c.Notice("This reward cannot be taken yet.");
			}
			JArray list = new JArray();
			foreach (JToken entry in (JArray)p.Rules["familymissions"]) {
				list.Add(View(p, "familymissions", "missionid", entry));
			}
			JObject r = c.WithBalances(c.Reply("load"));
			r["maxCount"] = list.Count;
			r["count"] = count;
			r["missionGrade"] = 1;
			r["missionList"] = list;
			r["specialRewardList"] = Specials(p, "familyspecial", gradesDone);
			r["time"] = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
			r["isQuestLock"] = false;
			r["lockGrade"] = 0;
			r["condition"] = c.Req["rewardS"] != null ? c.Num("rewardS") : 0;
			return r;
		}

		/// <summary>
		/// familylevelreward.jsp load (AccountRewardManager): the rewards per account level, split into
		/// those to take, those not reached and those taken; "rewardN" takes a level's reward,
		/// "rewardS" the special hero of that level.
		/// </summary>
		public static JObject LevelReward(Call c)
		{
			Player p = c.P;
			long level = p.Get("level");
			if (c.Req["rewardN"] != null) {
				JToken entry = Entry(p, "levelrewards", "level", c.Num("rewardN").ToString());
				if (entry == null || level < entry.Value<long>("level") || IsTaken(p, "levelrewards", entry.Value<string>("level"))) {
					return c.Notice("This reward cannot be taken.");
				}
				Taken(p, "levelrewards").Add(entry["level"]);
				GiveRewards(p, entry);
			}
			if (c.Req["rewardS"] != null && !TakeSpecial(p, "levelspecial", c.Num("rewardS"), level)) {
				return c.Notice("This reward cannot be taken yet.");
			}
			JObject r = c.WithBalances(c.Reply("load"));
			r["rewardList"] = new JArray();
			r["progressList"] = new JArray();
			r["endList"] = new JArray();
			foreach (JToken entry in (JArray)p.Rules["levelrewards"]) {
				JObject view = (JObject)entry.DeepClone();
				bool taken = IsTaken(p, "levelrewards", entry.Value<string>("level"));
				view["state"] = taken ? 2 : level >= entry.Value<long>("level") ? 1 : 0;
				((JArray)r[taken ? "endList" : level >= entry.Value<long>("level") ? "rewardList" : "progressList"]).Add(view);
			}
			r["specialRewardList"] = Specials(p, "levelspecial", level);
			return r;
		}

		/// <summary>
		/// The guide mission under way: the first of the rules' guides whose reward is not taken.
		/// </summary>
		private static JToken CurrentGuide(Player p)
		{
			foreach (JToken guide in (JArray)p.Rules["guides"]) {
				if (!IsTaken(p, "guides", guide.Value<string>("id"))) {
					return guide;
				}
			}
			return null;
		}

		private static JObject GuideReply(Call c, string command)
		{
			Player p = c.P;
			JToken current = CurrentGuide(p);
			JArray guides = (JArray)p.Rules["guides"];
			JObject r = c.Reply(command);
			r["allcomplete"] = current == null;
			r["lastReward"] = p.Rules["guidelast"]["reward"];
			r["lastRewardCount"] = p.Rules["guidelast"]["rewardcount"];
			r["maxgrade"] = guides[guides.Count - 1]["grade"];
			return r;
		}

		/// <summary>
		/// guidemission.jsp load (GuideMissionManager): the guide missions, done and taken, and the one
		/// under way.
		/// </summary>
		public static JObject GuideLoad(Call c)
		{
			Player p = c.P;
			JToken current = CurrentGuide(p);
			JArray list = new JArray();
			foreach (JToken guide in (JArray)p.Rules["guides"]) {
				JObject view = View(p, "guides", "id", guide);
				// A guide's "reward" is its item, as GuideMissionModel reads it (taken: isReward).
				view["reward"] = guide["reward"];
				view["isComplete"] = Done(p, guide);
				view["isReward"] = IsTaken(p, "guides", guide.Value<string>("id"));
				view["isCurMission"] = current != null && current.Value<string>("id") == guide.Value<string>("id");
				view["isEnd"] = false;
				list.Add(view);
			}
			JObject r = GuideReply(c, "load");
			r["currID"] = current == null ? 0 : current.Value<int>("id");
			r["list"] = list;
			return r;
		}

		/// <summary>
		/// guidemission.jsp loadonecount ("modelid"): that mission's progress.
		/// </summary>
		public static JObject GuideCount(Call c)
		{
			JToken guide = Entry(c.P, "guides", "id", c.Num("modelid").ToString());
			if (guide == null) {
				return c.Notice("There is no such guide mission.");
			}
			JObject r = c.Reply("loadonecount");
			r["nowcount"] = Progress(c.P, guide.Value<string>("cleartype"), guide.Value<long>("clearcondition"));
			return r;
		}

		/// <summary>
		/// guidemission.jsp reward: the reward of the guide mission under way, once it is done; the
		/// last one also gives the rules' final reward.
		/// </summary>
		public static JObject GuideReward(Call c)
		{
			Player p = c.P;
			JToken current = CurrentGuide(p);
			if (current == null || !Done(p, current)) {
				return c.Notice("The guide mission is not done yet.");
			}
			Taken(p, "guides").Add(current["id"]);
			p.GiveReward(current.Value<string>("reward"), current.Value<long>("rewardcount"));
			JToken next = CurrentGuide(p);
			if (next == null) {
				p.GiveReward(p.Rules["guidelast"].Value<string>("reward"), p.Rules["guidelast"].Value<long>("rewardcount"));
			}
			JObject r = GuideReply(c, "reward");
			r["nextId"] = next == null ? 0 : next.Value<int>("id");
			r["isEnd"] = next == null;
			return r;
		}

		/// <summary>
		/// The quest of that id among the NPCs of the player's town.
		/// </summary>
		private static JToken Quest(Call c)
		{
			foreach (JToken npc in (JArray)c.P.Rules["towns"][c.P.State.Value<string>("town")]["npcdata"]) {
				foreach (JToken quest in (JArray)npc["quest"]) {
					if (quest.Value<long>("questid") == c.Num("questid")) {
						return quest;
					}
				}
			}
			return null;
		}

		private static JObject Quests(Player p)
		{
			if (p.State["quests"] == null) {
				p.State["quests"] = new JObject();
			}
			return (JObject)p.State["quests"];
		}

		/// <summary>
		/// The NPCs of the player's town as NpcDialog reads them: "quest" is the NPC's first quest not
		/// yet done (none once all are), "isAccept" 1 and its progress once it is taken on.
		/// </summary>
		public static JArray Npcs(Player p)
		{
			JArray npcs = new JArray();
			foreach (JToken npc in (JArray)p.Rules["towns"][p.State.Value<string>("town")]["npcdata"]) {
				npcs.Add(Npc(p, npc));
			}
			return npcs;
		}

		private static JObject Npc(Player p, JToken npc)
		{
			JObject view = (JObject)npc.DeepClone();
			view.Remove("quest");
			foreach (JToken quest in (JArray)npc["quest"]) {
				string state = Quests(p).Value<string>(quest.Value<string>("questid"));
				if (state != "done") {
					JObject current = (JObject)quest.DeepClone();
					current["isAccept"] = state == "accepted" ? 1 : 0;
					current["progress"] = state == "accepted" ? Math.Min(quest.Value<long>("clearcount"), Progress(p, quest.Value<string>("cleartype"), quest.Value<long>("clearcondition"), Since(p, quest))) : 0;
					view["quest"] = current;
					break;
				}
			}
			return view;
		}

		/// <summary>
		/// quest.jsp acceptquest ("questid", NpcDialog): the NPC's quest is taken on; "questObj" is the
		/// NPC again (the owner of the quest's list).
		/// </summary>
		public static JObject AcceptQuest(Call c)
		{
			JToken quest = Quest(c);
			if (quest == null || Quests(c.P)[quest.Value<string>("questid")] != null) {
				return c.Notice("This quest cannot be taken on.");
			}
			Quests(c.P)[quest.Value<string>("questid")] = "accepted";
			if (c.P.State["questcounts"] == null) {
				c.P.State["questcounts"] = new JObject();
			}
			c.P.State["questcounts"][quest.Value<string>("questid")] = Counts(c.P);
			JObject r = c.Reply("acceptquest");
			r["quest"] = true;
			r["questObj"] = Npc(c.P, quest.Parent.Parent.Parent);
			return r;
		}

		/// <summary>
		/// quest.jsp questcomplete: a quest taken on and done; its gold, cash and rewards go to the
		/// mailbox.
		/// </summary>
		public static JObject QuestComplete(Call c)
		{
			Player p = c.P;
			JToken quest = Quest(c);
			if (quest == null || Quests(p).Value<string>(quest.Value<string>("questid")) != "accepted" || !Done(p, quest)) {
				return c.Notice("This quest is not done yet.");
			}
			Quests(p)[quest.Value<string>("questid")] = "done";
			foreach (string currency in new string[] { "gold", "cash" }) {
				if (quest.Value<long>(currency) > 0) {
					Mail.Send(p, "QUEST", currency, quest.Value<long>(currency));
				}
			}
			for (int i = 1; i <= 3; i++) {
				if (!string.IsNullOrEmpty(quest.Value<string>("reward" + i))) {
					Mail.Send(p, "QUEST", quest.Value<string>("reward" + i), quest.Value<long>("reward" + i + "count"));
				}
			}
			JObject r = c.Reply("questcomplete");
			r["newpresent"] = 1;
			return r;
		}

		/// <summary>
		/// player.jsp defeatreward, defeatreward2..4 (TutorialManager): the consolations after the
		/// first defeats, each once.
		/// </summary>
		public static JObject DefeatReward(Call c)
		{
			Player p = c.P;
			string command = c.Str("command");
			JArray rewards = (JArray)p.Rules["defeatrewards"][command];
			if (rewards == null || IsTaken(p, "defeatrewards", command)) {
				return c.Notice("This reward is already taken.");
			}
			Taken(p, "defeatrewards").Add(command);
			JArray toast = new JArray();
			foreach (JToken reward in rewards) {
				p.GiveReward(reward.Value<string>("item"), reward.Value<long>("count"));
				toast.Add(Toast(reward.Value<string>("item"), reward.Value<long>("count")));
			}
			JObject r = c.WithBalances(c.Reply(command));
			r["toastreward"] = toast;
			return r;
		}

		/// <summary>
		/// A reward as the reward toast reads it (gold and cash under their toast names).
		/// </summary>
		public static JObject Toast(string item, long count)
		{
			JObject toast = new JObject();
			toast["id"] = item == "gold" ? "GOLD" : item == "cash" ? "RUBY" : item;
			toast["cnt"] = count;
			return toast;
		}

		/// <summary>
		/// The login streak: the days signed in ("day"), the last ("lastdate") and the bonuses taken.
		/// </summary>
		public static JObject LoginState(Player p)
		{
			if (p.State["continuelogin"] == null) {
				JObject state = new JObject();
				state["day"] = 0;
				state["lastdate"] = string.Empty;
				state["rewarded"] = new JArray();
				p.State["continuelogin"] = state;
			}
			return (JObject)p.State["continuelogin"];
		}

		/// <summary>
		/// continuelogin.jsp load (ContinuousLoginRewardDialog): the first load of a day counts one
		/// day more and sends that day's reward of the week (rules "continuelogin" "days") to the
		/// mailbox, as the dialog reads no balances; the bonus
		/// of week 1 to 3 ("weeks") waits from the 7th, 14th and 21st day for getunit.
		/// </summary>
		public static JObject LoginLoad(Call c)
		{
			Player p = c.P;
			JObject state = LoginState(p);
			JToken rule = p.Rules["continuelogin"];
			string today = Player.Today();
			bool isNewDay = state.Value<string>("lastdate") != today;
			int day = state.Value<int>("day") + (isNewDay ? 1 : 0);
			JToken reward = rule["days"][(day - 1) % 7];
			if (isNewDay) {
				state["day"] = day;
				state["lastdate"] = today;
				Mail.Send(p, "LOGIN", reward.Value<string>("item1"), reward.Value<long>("count1"));
			}
			JArray taken = (JArray)state["rewarded"];
			JObject r = c.WithBalances(c.Reply("load"));
			r["continueday"] = (day - 1) % 7 + 1;
			r["type"] = rule["type"];
			r["totalreward"] = rule["days"];
			r["todayreward"] = isNewDay ? 1 : 0;
			r["rewardid"] = reward["item1"];
			for (int week = 1; week <= 3; week++) {
				bool rewarded = taken.Any(t => t.Value<int>() == week);
				r["weeks" + week + "reward"] = rule["weeks"][week - 1];
				r["rewarded" + week * 7] = rewarded ? 1 : 0;
				r["canget" + week * 7 + "reward"] = !rewarded && day >= week * 7 ? 1 : 0;
			}
			return r;
		}

		/// <summary>
		/// continuelogin.jsp getunit ("rewardType" 7day, 14day or 21day): that week's bonus, once the
		/// streak has its days; a hero is named by its stat key (unit id and grade).
		/// </summary>
		public static JObject LoginBonus(Call c)
		{
			Player p = c.P;
			JObject state = LoginState(p);
			int days;
			int.TryParse((c.Str("rewardType") ?? string.Empty).Replace("day", string.Empty), out days);
			int week = days / 7;
			JArray taken = (JArray)state["rewarded"];
			JObject r = c.Reply("getunit");
			if (week < 1 || week > 3 || days % 7 != 0 || state.Value<int>("day") < days || taken.Any(t => t.Value<int>() == week)) {
				r["result"] = "fail";
				r["msg"] = "This login bonus cannot be taken.";
				return r;
			}
			taken.Add(week);
			string id = p.Rules["continuelogin"]["weeks"][week - 1].Value<string>();
			string unitid = id.Substring(0, id.Length - 1);
			if (p.Rules["unitcatalog"][unitid] != null) {
				p.GiveUnit(unitid, int.Parse(id.Substring(id.Length - 1)));
			} else {
				p.GiveReward(id, 1);
			}
			c.WithBalances(r);
			r["get" + days + "reward"] = 1;
			r["rewardid"] = id;
			return r;
		}

		/// <summary>
		/// event_attendance.jsp rewardCheck: no attendance event runs, so no reward.
		/// </summary>
		public static JObject EventRewardCheck(Call c)
		{
			JObject r = c.Reply("rewardCheck");
			r["isReward"] = false;
			return r;
		}

		/// <summary>
		/// unit.jsp encyclopediaload ("unittype"): the rules' encyclopedia with the heroes the player
		/// has, the number of sections per region and the stories with their rewards.
		/// </summary>
		public static JObject EncyclopediaLoad(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("encyclopediaload");
			JArray list = new JArray();
			foreach (string region in new string[] { "APOSTLE", "EASTERN", "NORTHERN", "SOUTHERN", "WESTERN", "MIDDLE" }) {
				r[region] = 0;
			}
			foreach (JToken entry in (JArray)p.Rules["encyclopedia"]) {
				JObject view = (JObject)entry.DeepClone();
				bool owned = false;
				foreach (JObject unit in p.Units) {
					owned |= unit.Value<string>("unitid") + unit.Value<string>("grade") == entry.Value<string>("unitid");
				}
				view["getunit"] = owned ? 1 : 0;
				view["newunit"] = 0;
				list.Add(view);
				// Each region's count is the number of its sections (titleNum 1 to count) that the client lists.
				string region = entry.Value<string>("region");
				r[region] = System.Math.Max(r.Value<int>(region), entry.Value<int>("titleNum"));
			}
			r["list"] = list;
			r["newapostle"] = 0;
			r["newmage"] = 0;
			r["newsword"] = 0;
			JArray stories = new JArray();
			foreach (JToken story in (JArray)p.Rules["stories"]) {
				JObject view = (JObject)story.DeepClone();
				view["isclear"] = Stage.LastCleared(p) >= story.Value<int>("stage");
				view["isreward"] = IsTaken(p, "stories", story.Value<string>("num"));
				stories.Add(view);
			}
			r["storyList"] = stories;
			r["storyList2"] = new JArray();
			r["storyList3"] = new JArray();
			return r;
		}

		/// <summary>
		/// unit.jsp encyclopedia_one_unit_load ("unitid" without grade): that hero's entry.
		/// </summary>
		public static JObject EncyclopediaOne(Call c)
		{
			foreach (JToken entry in (JArray)c.P.Rules["encyclopedia"]) {
				string id = entry.Value<string>("unitid");
				if (id.Substring(0, id.Length - 1) == c.Str("unitid")) {
					JObject r = c.Reply("encyclopedia_one_unit_load");
					r["unitInfo"] = entry;
					return r;
				}
			}
			return c.Notice("This hero is not in the encyclopedia.");
		}

		/// <summary>
		/// unit.jsp encyclopediamenuload (EncyclopediaScripts): nothing new in any tab.
		/// </summary>
		public static JObject EncyclopediaMenu(Call c)
		{
			JObject r = c.Reply("encyclopediamenuload");
			r["storynew"] = 0;
			r["normalnew"] = 0;
			r["eventnew"] = 0;
			r["specialnew"] = 0;
			return r;
		}

		/// <summary>
		/// unit.jsp encyclopediareward ("num", CutSceneManager): a cleared story's cash, once.
		/// </summary>
		public static JObject EncyclopediaReward(Call c)
		{
			Player p = c.P;
			JToken story = Entry(p, "stories", "num", c.Num("num").ToString());
			if (story == null || Stage.LastCleared(p) < story.Value<int>("stage") || IsTaken(p, "stories", story.Value<string>("num"))) {
				return c.Reply("rewardError");
			}
			Taken(p, "stories").Add(story["num"]);
			p.Add("cash", story.Value<long>("cash"));
			JObject toast = Toast("cash", story.Value<long>("cash"));
			toast["cash"] = p.Get("cash");
			JObject r = c.Reply("encyclopediareward");
			r["rewardtoast"] = toast;
			return r;
		}

		/// <summary>
		/// unit.jsp recommend_equipment ("unitid"): the accessories the rules recommend for that hero.
		/// </summary>
		public static JObject RecommendEquipment(Call c)
		{
			JObject r = c.Reply("recommend_equipment");
			r["accDataList"] = c.P.Rules["recommendequipment"][c.Str("unitid") ?? string.Empty] ?? new JArray();
			return r;
		}
	}
}
