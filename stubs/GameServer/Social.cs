// Stand-in for the game's server: the friend pages (friend, friendunitload). One player is kept; the other players are the fixed ones of the rules ("players"), who never answer a request.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Social
	{
		private static JArray Uids(Player p, string key)
		{
			if (p.State[key] == null) {
				p.State[key] = new JArray();
			}
			return (JArray)p.State[key];
		}

		private static bool Has(JArray uids, string uid)
		{
			foreach (JToken id in uids) {
				if (id.Value<string>() == uid) {
					return true;
				}
			}
			return false;
		}

		private static void Drop(JArray uids, string uid)
		{
			for (int i = uids.Count - 1; i >= 0; i--) {
				if (uids[i].Value<string>() == uid) {
					uids.RemoveAt(i);
				}
			}
		}

		public static JToken Other(Player p, string uid)
		{
			foreach (JToken other in (JArray)p.Rules["players"]) {
				if (other.Value<string>("uid") == uid) {
					return other;
				}
			}
			return null;
		}

		/// <summary>
		/// A player as the friend lists show it: uid, name, level, guild, leaderid, countrycode, and
		/// issend (points sent to them today).
		/// </summary>
		private static JObject Row(Player p, JToken other)
		{
			JObject row = new JObject();
			foreach (string key in new string[] { "uid", "name", "level", "guild", "leaderid", "countrycode" }) {
				row[key] = other[key];
			}
			row["issend"] = Has(Uids(p, "friendsent"), other.Value<string>("uid")) ? 1 : 0;
			return row;
		}

		private static JArray Rows(Player p, Func<string, bool> which)
		{
			JArray list = new JArray();
			foreach (JToken other in (JArray)p.Rules["players"]) {
				if (which(other.Value<string>("uid"))) {
					list.Add(Row(p, other));
				}
			}
			return list;
		}

		/// <summary>
		/// friend.jsp friendload (FriendDialog, FriendListPanel): the friends. With receiveUid (one
		/// friend) or sendAll (every friend) the player first sends them friendship, once a day each,
		/// and gets friendsendpoint society points for each.
		/// </summary>
		public static JObject FriendLoad(Call c)
		{
			Player p = c.P;
			string today = Player.Today();
			if (p.State.Value<string>("friendsentdate") != today) {
				p.State["friendsentdate"] = today;
				p.State["friendsent"] = new JArray();
			}
			JArray friends = Uids(p, "friends");
			foreach (JToken id in friends) {
				string uid = id.Value<string>();
				if ((c.Str("sendAll") != null || c.Str("receiveUid") == uid) && !Has(Uids(p, "friendsent"), uid)) {
					Uids(p, "friendsent").Add(uid);
					p.Add("societypoint", p.Rules.Value<long>("friendsendpoint"));
				}
			}
			JObject r = c.WithBalances(c.Reply("friendload"));
			r["list"] = Rows(p, uid => Has(friends, uid));
			r["count"] = friends.Count;
			r["maxcount"] = p.Rules["friendmax"];
			r["pointPrice"] = p.Rules["summon"][0]["price"];
			r["isSendFriend"] = Uids(p, "friendsent").Count < friends.Count ? 1 : 0;
			r["isRequestFriend"] = Uids(p, "friendrequests").Count > 0 ? 1 : 0;
			return r;
		}

		/// <summary>
		/// friend.jsp deletefriend: the friend friendid goes; the reply is the friend list again, which
		/// is what FriendListPanel redraws from (it has no case of its own for deletefriend).
		/// </summary>
		public static JObject DeleteFriend(Call c)
		{
			Drop(Uids(c.P, "friends"), c.Str("friendid"));
			return FriendLoad(c);
		}

		/// <summary>
		/// friend.jsp recommendfriend: players who are neither friends nor asked.
		/// </summary>
		public static JObject Recommend(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("recommendfriend");
			r["list"] = Rows(p, uid => !Has(Uids(p, "friends"), uid) && !Has(Uids(p, "sentrequests"), uid) && !Has(Uids(p, "friendrequests"), uid));
			return r;
		}

		/// <summary>
		/// friend.jsp requestfriend: the players who asked to be friends.
		/// </summary>
		public static JObject Requests(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("requestfriend");
			r["list"] = Rows(p, uid => Has(Uids(p, "friendrequests"), uid));
			return r;
		}

		/// <summary>
		/// friend.jsp friendwaitingadd (FriendInvitationPanel, CharacterPopupButton): asks friendid to
		/// be a friend.
		/// </summary>
		public static JObject Ask(Call c)
		{
			Player p = c.P;
			string uid = c.Str("friendid");
			JObject r = c.Reply("friendwaitingadd");
			if (Other(p, uid) == null || Has(Uids(p, "friends"), uid) || Has(Uids(p, "sentrequests"), uid)) {
				r["result"] = "fail";
				r["msg"] = "This player cannot be asked.";
				return r;
			}
			Uids(p, "sentrequests").Add(uid);
			r["msg"] = "The request was sent.";
			return r;
		}

		/// <summary>
		/// friend.jsp friendadd: takes the request of friendid, if there is room.
		/// </summary>
		public static JObject Accept(Call c)
		{
			Player p = c.P;
			string uid = c.Str("friendid");
			JObject r = c.Reply("friendadd");
			if (!Has(Uids(p, "friendrequests"), uid) || Uids(p, "friends").Count >= p.Rules.Value<int>("friendmax")) {
				r["result"] = "fail";
				r["msg"] = "This request cannot be taken.";
				return r;
			}
			Drop(Uids(p, "friendrequests"), uid);
			Uids(p, "friends").Add(uid);
			r["msg"] = "You are friends now.";
			return r;
		}

		/// <summary>
		/// friend.jsp refusalfriend: turns the request of friendid down.
		/// </summary>
		public static JObject Refuse(Call c)
		{
			Drop(Uids(c.P, "friendrequests"), c.Str("friendid"));
			JObject r = c.Reply("refusalfriend");
			r["msg"] = "The request was turned down.";
			return r;
		}

		/// <summary>
		/// friend.jsp findfriend: the players whose name is friendid.
		/// </summary>
		public static JObject Find(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("findfriend");
			r["list"] = Rows(p, uid => Other(p, uid).Value<string>("name") == c.Str("friendid"));
			if (((JArray)r["list"]).Count == 0) {
				r["result"] = "fail";
				r["msg"] = "No player has that name.";
			}
			return r;
		}

		/// <summary>
		/// friend.jsp societysummon (SocietyPointManager): the society-point summon (the rules' summon
		/// of type "society").
		/// </summary>
		public static JObject SocietySummon(Call c)
		{
			Player p = c.P;
			foreach (JToken summon in (JArray)p.Rules["summon"]) {
				if (summon.Value<string>("type") == "society") {
					if (p.Units.Count >= Units.MaxUnits(p)) {
						return c.Notice("No free hero slots.");
					}
					if (!p.Spend("societypoint", summon.Value<long>("price"))) {
						return c.Notice("Not enough society points.");
					}
					JObject r = c.WithBalances(c.Reply("societysummon"));
					r["list"] = Shop.Draw(p, summon, 1);
					return r;
				}
			}
			return c.Notice("There is no society summon.");
		}

		/// <summary>
		/// friendunitload.jsp friendunitload: without frienduid (FriendUnitDialog) each friend's helper
		/// hero {uid, name, level, unitid, grade}; with it (FriendDetailDialog) that player and heroes.
		/// dummyunitload, relayPvPFriendunitload and relayDummyunitload read the same detail.
		/// </summary>
		public static JObject FriendUnitLoad(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply(c.Str("command"));
			if (c.Str("frienduid") == null) {
				JArray list = new JArray();
				foreach (JToken id in Uids(p, "friends")) {
					JToken other = Other(p, id.Value<string>());
					JObject entry = new JObject();
					entry["uid"] = other["uid"];
					entry["name"] = other["name"];
					entry["level"] = other["units"][0]["level"];
					entry["unitid"] = other["units"][0]["unitid"];
					entry["grade"] = other["units"][0]["grade"];
					list.Add(entry);
				}
				r["list"] = list;
				return r;
			}
			JToken friend = Other(p, c.Str("frienduid"));
			if (friend == null) {
				return c.Notice("There is no such player.");
			}
			r["playername"] = friend["name"];
			r["playerlevel"] = friend["level"];
			r["playerexp"] = friend["exp"];
			r["rank"] = friend["rank"];
			r["guild"] = friend["guild"];
			r["mark"] = friend["mark"];
			r["friend_costumelist"] = new JArray();
			r["list"] = friend["units"];
			r["list2"] = new JArray();
			return r;
		}
	}
}
