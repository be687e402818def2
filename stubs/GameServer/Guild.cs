// Stand-in for the game's server: the guild page (guild.jsp): finding, founding, joining and leaving a guild, its members, marks, attendance and missions.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The player's guild is kept in the state's "myguild" (null: none); the other guilds and their
	/// members come from the rules ("guild": "guilds", and the rules' players). Grades: 0 master,
	/// 1 sub-master, 2 member.
	/// </summary>
	public static class Guild
	{
		public static JObject Mine(Player p)
		{
			return p.State["myguild"] as JObject;
		}

		private static JObject Member(JObject guild, string uid)
		{
			foreach (JObject member in (JArray)guild["members"]) {
				if (member.Value<string>("uid") == uid) {
					return member;
				}
			}
			return null;
		}

		private static string Uid(Player p)
		{
			return p.State["uid"].ToString();
		}

		private static int MyGrade(Player p)
		{
			return Member(Mine(p), Uid(p)).Value<int>("grade");
		}

		/// <summary>
		/// A player as the guild lists show them: the player or one of the rules' players.
		/// </summary>
		private static JObject Person(Player p, string uid)
		{
			JObject row = new JObject();
			row["uid"] = uid;
			row["costume"] = string.Empty;
			row["upddate"] = 0;
			if (uid == Uid(p)) {
				row["name"] = p.State["playername"];
				row["level"] = p.State["level"];
				row["leaderid"] = p.State["heroid"];
				row["costume"] = p.State["costumeid"];
			} else {
				JToken other = Pvp.Rival(p, uid);
				row["name"] = other["name"];
				row["level"] = other["level"];
				row["leaderid"] = other["leaderid"];
			}
			return row;
		}

		private static JArray Members(Player p, JObject guild)
		{
			JArray list = new JArray();
			foreach (JObject member in (JArray)guild["members"]) {
				JObject row = Person(p, member.Value<string>("uid"));
				row["grade"] = member["grade"];
				row["attendanceComplete"] = member.Value<string>("attended") == Player.Today();
				// The check-in button: the player's own row, before today's check-in.
				row["attendance"] = member.Value<string>("uid") == Uid(p) && !row.Value<bool>("attendanceComplete");
				list.Add(row);
			}
			return list;
		}

		private static int Attended(JObject guild)
		{
			int count = 0;
			foreach (JObject member in (JArray)guild["members"]) {
				if (member.Value<string>("attended") == Player.Today()) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// A guild as GuildModel reads it.
		/// </summary>
		private static JObject Model(Player p, JObject guild)
		{
			JObject model = new JObject();
			foreach (string field in new string[] { "guild", "mark", "introduce", "notice", "level", "exp", "createtime", "guildcoin", "guildpoint", "victory", "defeat", "guildwarscore" }) {
				model[field] = guild[field];
			}
			foreach (JObject member in (JArray)guild["members"]) {
				if (member.Value<int>("grade") == 0) {
					model["masteruid"] = member["uid"];
					model["mastername"] = Person(p, member.Value<string>("uid"))["name"];
				}
			}
			model["maxexp"] = p.Rules["guild"].Value<int>("expperlevel") * guild.Value<int>("level");
			model["signup"] = guild.Value<bool>("signup") ? 1 : 0;
			model["membercount"] = ((JArray)guild["members"]).Count;
			model["save_attendance"] = guild["saveattendance"];
			model["cur_attendance"] = Attended(guild);
			model["attendancetime"] = Player.Today();
			model["rank"] = 1;
			return model;
		}

		/// <summary>
		/// Every guild request but finding, founding and joining one needs a guild; without one the
		/// client hears "notguild".
		/// </summary>
		private static JObject NotGuild(Call c)
		{
			JObject r = c.Reply("notguild");
			r["msg"] = "You are not in a guild.";
			return r;
		}

		/// <summary>
		/// guild.jsp guildinfo (GuildInfoManager): the guild, its members and the attendance rewards.
		/// </summary>
		public static JObject Info(Call c)
		{
			Player p = c.P;
			JObject guild = Mine(p);
			if (guild == null) {
				return NotGuild(c);
			}
			MissionDone(p);
			JObject r = c.Reply("guildinfo");
			r["guildinfo"] = Model(p, guild);
			r["memberList"] = Members(p, guild);
			r["guildWarEntryBan"] = false;
			r["rewardList"] = p.Rules["guild"]["attendance"];
			r["isGuildwar"] = false;
			r["isReward"] = AttendanceReward(p, guild) != null;
			return r;
		}

		/// <summary>
		/// The attendance reward row for yesterday's count, while today's is not taken.
		/// </summary>
		private static JToken AttendanceReward(Player p, JObject guild)
		{
			if (guild.Value<string>("rewarddate") == Player.Today()) {
				return null;
			}
			foreach (JToken row in (JArray)p.Rules["guild"]["attendance"]) {
				int count = guild.Value<int>("saveattendance");
				if (count >= row.Value<int>("min") && count <= row.Value<int>("max")) {
					return row;
				}
			}
			return null;
		}

		/// <summary>
		/// guild.jsp checkAttendance: the player checks in for today.
		/// </summary>
		public static JObject CheckAttendance(Call c)
		{
			JObject guild = Mine(c.P);
			if (guild == null) {
				return NotGuild(c);
			}
			JObject me = Member(guild, Uid(c.P));
			if (me.Value<string>("attended") == Player.Today()) {
				return c.Notice("You have already checked in today.");
			}
			me["attended"] = Player.Today();
			return c.Reply("checkAttendance");
		}

		/// <summary>
		/// guild.jsp attendanceReward: once a day, the stamina and gold of the row that yesterday's
		/// check-ins reach.
		/// </summary>
		public static JObject AttendanceRewardTake(Call c)
		{
			JObject guild = Mine(c.P);
			if (guild == null) {
				return NotGuild(c);
			}
			JToken row = AttendanceReward(c.P, guild);
			if (row == null) {
				return c.Notice("There is no attendance reward now.");
			}
			guild["rewarddate"] = Player.Today();
			c.P.Add("stamina", row.Value<long>("stamina"));
			c.P.Add("gold", row.Value<long>("gold"));
			return c.WithBalances(c.Reply("attendanceReward"));
		}

		/// <summary>
		/// guild.jsp introduceinput and noticeinput: the master's texts.
		/// </summary>
		public static JObject TextInput(Call c)
		{
			JObject guild = Mine(c.P);
			if (guild == null) {
				return NotGuild(c);
			}
			string field = c.Str("command") == "noticeinput" ? "notice" : "introduce";
			if (MyGrade(c.P) > 1) {
				return c.Notice("Only the master may write this.");
			}
			guild[field] = c.Str(field) ?? string.Empty;
			JObject r = c.Reply(c.Str("command"));
			r[field] = guild[field];
			return r;
		}

		/// <summary>
		/// guild.jsp secession: the player leaves; a master must first hand the guild over.
		/// </summary>
		public static JObject Secession(Call c)
		{
			Player p = c.P;
			if (Mine(p) == null) {
				return NotGuild(c);
			}
			if (MyGrade(p) == 0 && ((JArray)Mine(p)["members"]).Count > 1) {
				return c.Notice("The master must hand the guild over first.");
			}
			p.State["myguild"] = null;
			p.State["guild"] = string.Empty;
			JObject r = c.Reply("secession");
			r["msg"] = "You have left the guild.";
			return r;
		}

		/// <summary>
		/// guild.jsp recommendList (GuildRecommendManager): the rules' guilds, or those whose name holds
		/// "findGuild".
		/// </summary>
		public static JObject RecommendList(Call c)
		{
			Player p = c.P;
			string find = c.Str("findGuild") ?? string.Empty;
			JArray list = new JArray();
			foreach (JObject guild in (JArray)p.Rules["guild"]["guilds"]) {
				if (guild.Value<string>("guild").Contains(find)) {
					list.Add(Model(p, guild));
				}
			}
			JObject r = c.Reply("recommendList");
			r["list"] = list;
			r["guildCoin"] = p.State.Value<long?>("guildcoin") ?? 0;
			return r;
		}

		/// <summary>
		/// guild.jsp apply ("applyGuild"): a guild that takes anyone (signup) takes the player at once;
		/// the others keep the application.
		/// </summary>
		public static JObject Apply(Call c)
		{
			Player p = c.P;
			if (Mine(p) != null) {
				return c.Notice("You are already in a guild.");
			}
			foreach (JObject guild in (JArray)p.Rules["guild"]["guilds"]) {
				if (guild.Value<string>("guild") == c.Str("applyGuild")) {
					JObject r = c.Reply("apply");
					bool auto = guild.Value<bool>("signup");
					if (auto) {
						JObject joined = (JObject)guild.DeepClone();
						((JArray)joined["members"]).Add(NewMember(Uid(p), 2));
						p.State["myguild"] = joined;
						p.State["guild"] = joined["guild"];
					} else {
						p.State["guildapply"] = guild["guild"];
					}
					r["guild"] = auto ? guild["guild"] : null;
					r["autosignup"] = auto;
					r["msg"] = auto ? "You have joined the guild." : "Your application is sent.";
					return r;
				}
			}
			return c.Notice("There is no such guild.");
		}

		private static JObject NewMember(string uid, int grade)
		{
			JObject member = new JObject();
			member["uid"] = uid;
			member["grade"] = grade;
			member["attended"] = string.Empty;
			return member;
		}

		/// <summary>
		/// guild.jsp create ("guild", "mark"): the player founds a guild, for the rules' gold.
		/// </summary>
		public static JObject Create(Call c)
		{
			Player p = c.P;
			string name = (c.Str("guild") ?? string.Empty).Trim();
			if (Mine(p) != null) {
				return c.Notice("You are already in a guild.");
			}
			if (name.Length == 0) {
				return c.Notice("The guild needs a name.");
			}
			foreach (JObject other in (JArray)p.Rules["guild"]["guilds"]) {
				if (other.Value<string>("guild") == name) {
					return c.Notice("That name is taken.");
				}
			}
			if (!p.Spend("gold", p.Rules["guild"].Value<long>("creategold"))) {
				return c.Notice("Not enough gold.");
			}
			JObject guild = new JObject();
			guild["guild"] = name;
			guild["mark"] = c.Str("mark") ?? "1";
			guild["introduce"] = string.Empty;
			guild["notice"] = string.Empty;
			guild["level"] = 1;
			guild["exp"] = 0;
			guild["createtime"] = Player.Today();
			guild["guildcoin"] = 0;
			guild["guildpoint"] = 0;
			guild["victory"] = 0;
			guild["defeat"] = 0;
			guild["guildwarscore"] = 0;
			guild["signup"] = false;
			guild["saveattendance"] = 0;
			guild["members"] = new JArray(NewMember(Uid(p), 0));
			guild["applicants"] = p.Rules["guild"]["applicants"].DeepClone();
			p.State["myguild"] = guild;
			p.State["guild"] = name;
			JObject r = c.WithBalances(c.Reply("create"));
			r["guild"] = name;
			r["msg"] = "The guild is founded.";
			return r;
		}

		/// <summary>
		/// guild.jsp guildmanagement (GuildManagementManager): members, applicants and marks.
		/// </summary>
		public static JObject Management(Call c)
		{
			Player p = c.P;
			JObject guild = Mine(p);
			if (guild == null) {
				return NotGuild(c);
			}
			JArray applicants = new JArray();
			foreach (JToken uid in (JArray)guild["applicants"]) {
				applicants.Add(Person(p, uid.Value<string>()));
			}
			JObject r = c.Reply("guildmanagement");
			// The other members: the client counts the player on top of them.
			JArray members = new JArray();
			foreach (JToken member in Members(p, guild)) {
				if (member.Value<string>("uid") != Uid(p)) {
					members.Add(member);
				}
			}
			r["memberList"] = members;
			r["applyList"] = applicants;
			r["guildmarklist"] = p.Rules["guild"]["marks"];
			r["signup"] = guild["signup"];
			r["currentmark"] = guild.Value<int>("mark");
			return r;
		}

		/// <summary>
		/// guild.jsp masterCommission, appointment, dismissal, exile, joinAccepted and joinReject: the
		/// master's acts on "targetUid".
		/// </summary>
		public static JObject MasterAct(Call c)
		{
			Player p = c.P;
			JObject guild = Mine(p);
			if (guild == null) {
				return NotGuild(c);
			}
			if (MyGrade(p) != 0) {
				return c.Notice("Only the master may do this.");
			}
			string command = c.Str("command");
			string target = c.Str("targetUid");
			JObject member = Member(guild, target);
			JArray applicants = (JArray)guild["applicants"];
			JToken applicant = null;
			foreach (JToken uid in applicants) {
				if (uid.Value<string>() == target) {
					applicant = uid;
				}
			}
			if (command == "joinAccepted" || command == "joinReject") {
				if (applicant == null) {
					return c.Notice("There is no such applicant.");
				}
				if (command == "joinAccepted" && ((JArray)guild["members"]).Count >= p.Rules["guild"].Value<int>("maxmembers")) {
					return c.Notice("The guild is full.");
				}
				applicant.Remove();
				if (command == "joinAccepted") {
					((JArray)guild["members"]).Add(NewMember(target, 2));
				}
			} else if (member == null || target == Uid(p)) {
				return c.Notice("There is no such member.");
			} else if (command == "masterCommission") {
				member["grade"] = 0;
				Member(guild, Uid(p))["grade"] = 2;
			} else if (command == "exile") {
				member.Remove();
			} else {
				member["grade"] = command == "appointment" ? 1 : 2;
			}
			return c.Reply(command);
		}

		/// <summary>
		/// guild.jsp signup: whether the guild takes anyone who applies, turned over.
		/// </summary>
		public static JObject Signup(Call c)
		{
			JObject guild = Mine(c.P);
			if (guild == null) {
				return NotGuild(c);
			}
			if (MyGrade(c.P) != 0) {
				return c.Notice("Only the master may do this.");
			}
			guild["signup"] = !guild.Value<bool>("signup");
			JObject r = c.Reply("signup");
			r["signup"] = guild["signup"];
			return r;
		}

		/// <summary>
		/// guild.jsp disbanded: the master ends the guild.
		/// </summary>
		public static JObject Disband(Call c)
		{
			if (Mine(c.P) == null) {
				return NotGuild(c);
			}
			if (MyGrade(c.P) != 0) {
				return c.Notice("Only the master may do this.");
			}
			c.P.State["myguild"] = null;
			c.P.State["guild"] = string.Empty;
			JObject r = c.Reply("disbanded");
			r["msg"] = "The guild is disbanded.";
			return r;
		}

		/// <summary>
		/// guild.jsp changemark ("marknum"): the mark GuildIcon{marknum} of the rules, for its price in guild coins.
		/// </summary>
		public static JObject ChangeMark(Call c)
		{
			JObject guild = Mine(c.P);
			if (guild == null) {
				return NotGuild(c);
			}
			foreach (JToken mark in (JArray)c.P.Rules["guild"]["marks"]) {
				if (mark.Value<string>("mark") == "GuildIcon" + c.Num("marknum")) {
					if (guild.Value<long>("guildcoin") < mark.Value<long>("price")) {
						return c.Notice("Not enough guild coins.");
					}
					guild["guildcoin"] = guild.Value<long>("guildcoin") - mark.Value<long>("price");
					guild["mark"] = c.Num("marknum").ToString();
					JObject r = c.Reply("changemark");
					r["currentmark"] = c.Num("marknum");
					return r;
				}
			}
			return c.Notice("There is no such mark.");
		}

		private static JObject Mission(Player p, JObject guild, JToken rule)
		{
			JObject model = (JObject)rule.DeepClone();
			model["isLock"] = guild.Value<int>("level") < rule.Value<int>("level");
			model["progress"] = Taken(guild, rule) ? Math.Min(rule.Value<long>("clearcount"), Missions.Progress(p, rule.Value<string>("cleartype"), 0, guild["mission"])) : 0;
			return model;
		}

		private static bool Taken(JObject guild, JToken rule)
		{
			return guild["mission"] != null && guild["mission"].Value<int>("id") == rule.Value<int>("id");
		}

		/// <summary>
		/// The mission taken on ends once its count is reached: its exp goes to the guild, its rewards
		/// to the mailbox (GOLD and RUBY as the state's gold and cash).
		/// </summary>
		public static void MissionDone(Player p)
		{
			JObject guild = Mine(p);
			if (guild == null) {
				return;
			}
			foreach (JToken rule in (JArray)p.Rules["guild"]["missions"]) {
				if (Taken(guild, rule) && Mission(p, guild, rule).Value<long>("progress") >= rule.Value<long>("clearcount")) {
					guild["exp"] = guild.Value<long>("exp") + rule.Value<long>("exp");
					for (int i = 1; i <= 2; i++) {
						string item = rule.Value<string>("reward" + i);
						if (!string.IsNullOrEmpty(item)) {
							Mail.Send(p, "GUILD", item == "GOLD" ? "gold" : item == "RUBY" ? "cash" : item, rule.Value<long>("rewardcount" + i));
						}
					}
					guild.Remove("mission");
				}
			}
		}

		/// <summary>
		/// guild.jsp missionLoad (GuildMissionManager): the rules' missions and the one taken on.
		/// </summary>
		public static JObject MissionLoad(Call c)
		{
			Player p = c.P;
			JObject guild = Mine(p);
			if (guild == null) {
				return NotGuild(c);
			}
			MissionDone(p);
			JArray list = new JArray();
			JObject r = c.Reply("missionLoad");
			foreach (JToken rule in (JArray)p.Rules["guild"]["missions"]) {
				list.Add(Mission(p, guild, rule));
				if (Taken(guild, rule)) {
					r["myMission"] = Mission(p, guild, rule);
					long left = guild["mission"].Value<long>("until") - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					r["remainTime"] = Math.Max(0, left);
				}
			}
			r["list"] = list;
			return r;
		}

		/// <summary>
		/// guild.jsp missionAccept ("id") and missionCancel: the master takes a mission on, for the
		/// rules' time, or gives it up.
		/// </summary>
		public static JObject MissionAct(Call c)
		{
			Player p = c.P;
			JObject guild = Mine(p);
			if (guild == null) {
				return NotGuild(c);
			}
			if (MyGrade(p) > 1) {
				return c.Notice("Only the master may do this.");
			}
			if (c.Str("command") == "missionCancel") {
				guild.Remove("mission");
				return c.Reply("missionCancel");
			}
			foreach (JToken rule in (JArray)p.Rules["guild"]["missions"]) {
				if (rule.Value<long>("id") == c.Num("id") && guild.Value<int>("level") >= rule.Value<int>("level")) {
					JObject mission = new JObject();
					mission["id"] = rule["id"];
					// The count of its clear type now, which its progress counts from.
					mission[rule.Value<string>("cleartype")] = Missions.Progress(p, rule.Value<string>("cleartype"), 0);
					mission["until"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + p.Rules["guild"].Value<long>("missiontime");
					guild["mission"] = mission;
					return c.Reply("missionAccept");
				}
			}
			return c.Notice("This mission cannot be taken on.");
		}
	}
}
