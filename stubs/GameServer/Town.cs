// Stand-in for the game's server: the town pages (town, quest npcrefresh, hot time, event attendance, stamina purchase).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Town
	{
		/// <summary>
		/// town.jsp townload, read by TownLoader: the town with its NPCs, the bag, the units, the guide
		/// mission and the rune table.
		/// </summary>
		public static JObject TownLoad(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("townload");
			string town = p.State.Value<string>("town");
			r["ishalloween"] = "false";
			r["currenttown"] = town;
			r["town"] = p.Rules["towns"][town].DeepClone();
			r["town"]["npcdata"] = Missions.Npcs(p);
			r["itemlist"] = p.Items;
			r["myUnitList"] = p.UnitViews();
			r["guideObj"] = p.Rules["guide"];
			r["runeDataList"] = p.Rules["runecatalog"];
			r["continuedayType"] = -1;
			r["isContinueLogin"] = true;
			// The store review prompt is offered, on the store page of the app's package.
			r["androidReview"] = true;
			r["marketUrl"] = "market://details?id=com.example.app";
			return r;
		}

		/// <summary>
		/// town.jsp attendance: on the first call of a day the next day's reward is given; "check" 1 opens
		/// the dialog.
		/// </summary>
		public static JObject Attendance(Call c)
		{
			Player p = c.P;
			JObject state = (JObject)p.State["attendance"];
			JArray rewards = (JArray)p.Rules["attendance"];
			string today = Player.Today();
			bool isNewDay = state.Value<string>("lastdate") != today;
			if (isNewDay) {
				int day = state.Value<int>("day") % rewards.Count + 1;
				state["day"] = day;
				state["lastdate"] = today;
				JToken reward = rewards[day - 1];
				p.GiveReward(reward.Value<string>("item"), reward.Value<long>("amount"));
			}
			JObject r = AttendanceList(c, "attendance");
			r["check"] = isNewDay ? 1 : 0;
			r["isnewday"] = isNewDay ? 1 : 0;
			// The town shows these toasts where it opens no attendance dialog.
			if (!isNewDay) {
				r["familycomple"] = Missions.FamilyComplete(p);
			}
			return r;
		}

		/// <summary>
		/// town.jsp attendanceReLoad: the same list, to show the dialog again.
		/// </summary>
		public static JObject AttendanceReload(Call c)
		{
			JObject r = AttendanceList(c, "attendance");
			r["check"] = 1;
			return r;
		}

		private static JObject AttendanceList(Call c, string command)
		{
			int day = c.P.State["attendance"].Value<int>("day");
			JArray list = new JArray();
			JArray rewards = (JArray)c.P.Rules["attendance"];
			for (int i = 0; i < rewards.Count; i++) {
				JObject entry = (JObject)rewards[i].DeepClone();
				entry["day"] = i + 1;
				entry["check"] = i < day ? 1 : 0;
				list.Add(entry);
			}
			JObject r = c.WithBalances(c.Reply(command));
			r["day"] = day;
			r["list"] = list;
			return r;
		}

		/// <summary>
		/// town.jsp continuelogindata: the login streak (Missions.LoginLoad): its type, whether today's
		/// reward is taken and whether a week's bonus waits.
		/// </summary>
		public static JObject ContinueLoginData(Call c)
		{
			JObject state = Missions.LoginState(c.P);
			JObject r = c.Reply("continuelogindata");
			r["continuedayType"] = c.P.Rules["continuelogin"]["type"];
			r["continuedayIsGet"] = state.Value<string>("lastdate") == Player.Today();
			r["continuedayIsCan"] = Math.Min(state.Value<int>("day") / 7, 3) > ((JArray)state["rewarded"]).Count;
			return r;
		}

		/// <summary>
		/// town.jsp familynewcheck: the badge flags; nothing new waits in this stand-in.
		/// </summary>
		public static JObject FamilyNewCheck(Call c)
		{
			return c.Reply("familynewcheck");
		}

		/// <summary>
		/// hottimeurl.jsp loadhottime: no hot-time page (no url).
		/// </summary>
		public static JObject LoadHotTime(Call c)
		{
			return c.Reply("loadhottime");
		}

		/// <summary>
		/// event_attendance.jsp event_attendance_load: no event running, so an empty list.
		/// </summary>
		public static JObject EventAttendanceLoad(Call c)
		{
			JObject r = c.Reply("event_attendance_load");
			r["list"] = new JArray();
			return r;
		}

		/// <summary>
		/// quest.jsp npcrefresh: the NPCs of the current town again.
		/// </summary>
		public static JObject NpcRefresh(Call c)
		{
			JObject r = c.Reply("npcrefresh");
			r["npcdata"] = Missions.Npcs(c.P);
			return r;
		}

		/// <summary>
		/// shop.jsp staminaPurchase (the town's stamina button): cash for stamina, by the rules.
		/// </summary>
		public static JObject StaminaPurchase(Call c)
		{
			JToken rule = c.P.Rules["staminapurchase"];
			if (!c.P.Spend("cash", rule.Value<long>("cash"))) {
				return c.Reply("staminaPurchaseFailed");
			}
			c.P.Add("stamina", rule.Value<long>("stamina"));
			JObject r = c.WithBalances(c.Reply("staminaPurchase"));
			r["msg"] = "+" + rule.Value<long>("stamina");
			r["quest"] = false;
			return r;
		}

		/// <summary>
		/// message.jsp loadpresentmessage (MessageAddPanel): the presents of the mailbox (Mail).
		/// </summary>
		public static JObject LoadPresentMessage(Call c)
		{
			JObject r = c.Reply("loadpresentmessage");
			r["list"] = Mail.Presents(c.P);
			r["summonlist"] = new JArray();
			r["maxUnitCount"] = Units.MaxUnits(c.P);
			r["currentUnitCount"] = c.P.Units.Count;
			r["maxacceslot"] = Accessory.MaxInven(c.P);
			r["maxpage"] = Accessory.MaxPage(c.P);
			r["currentaccecount"] = c.P.Accessories.Count;
			return r;
		}
	}
}
