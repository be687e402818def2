// Stand-in for the game's server: the mailbox of presents (message receivepresent, receiveallpresent, unitSelectLoad, unitSelectReceive, acceSelectReceive).
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The presents wait in the state's "presents" (num, item, itemamount, sendname, ...); a present
	/// whose item is a box of the rules' "selectboxes" is opened by choosing one of its heroes or
	/// accessories.
	/// </summary>
	public static class Mail
	{
		public static JArray Presents(Player p)
		{
			if (p.State["presents"] == null) {
				p.State["presents"] = new JArray();
			}
			return (JArray)p.State["presents"];
		}

		/// <summary>
		/// Puts a present in the mailbox.
		/// </summary>
		public static void Send(Player p, string sender, string item, long amount)
		{
			JObject present = new JObject();
			present["num"] = p.NextId();
			present["sendname"] = sender;
			present["senddate"] = Player.Today();
			present["item"] = item;
			present["itemamount"] = amount;
			present["remainmils"] = 7L * 24 * 3600 * 1000;
			present["msg"] = "MSG_PRESENT";
			present["msg_param1"] = sender;
			present["msg_param2"] = string.Empty;
			present["msg_param3"] = string.Empty;
			present["permanence"] = 0;
			Presents(p).Add(present);
		}

		private static JObject Take(Call c)
		{
			JObject present = Player.Find(Presents(c.P), c.Num("num"), "num");
			if (present != null) {
				present.Remove();
			}
			return present;
		}

		/// <summary>
		/// Gives a taken present and says so as the present popup reads it (item, msg).
		/// </summary>
		private static JObject Give(Player p, JObject present)
		{
			p.GiveReward(present.Value<string>("item"), present.Value<long>("itemamount"));
			JObject got = new JObject();
			got["item"] = present["item"];
			got["msg"] = "+" + present["itemamount"];
			return got;
		}

		private static JObject Received(Call c, string command, JArray got)
		{
			JObject r = c.WithBalances(c.Reply(command));
			r["itemlist"] = got;
			r["msg"] = got.Count > 0 ? string.Empty : "Nothing to receive.";
			r["alertgoodsrefresh"] = 1;
			return r;
		}

		/// <summary>
		/// message.jsp receivepresent (MessageAddPanel, by "num").
		/// </summary>
		public static JObject Receive(Call c)
		{
			JObject present = Player.Find(Presents(c.P), c.Num("num"), "num");
			if (present == null || c.P.Rules["selectboxes"][present.Value<string>("item")] != null) {
				return c.Notice("There is no such present.");
			}
			present.Remove();
			return Received(c, "receivepresent", new JArray(Give(c.P, present)));
		}

		/// <summary>
		/// message.jsp receiveallpresent: every present but the boxes to choose from.
		/// </summary>
		public static JObject ReceiveAll(Call c)
		{
			JArray got = new JArray();
			foreach (JObject present in (JArray)Presents(c.P).DeepClone()) {
				if (c.P.Rules["selectboxes"][present.Value<string>("item")] == null) {
					Player.Find(Presents(c.P), present.Value<long>("num"), "num").Remove();
					got.Add(Give(c.P, present));
				}
			}
			return Received(c, "receiveallpresent", got);
		}

		/// <summary>
		/// message.jsp unitSelectLoad: the heroes (or accessories, as "accedata") of the box present "num".
		/// </summary>
		public static JObject UnitSelectLoad(Call c)
		{
			JObject present = Player.Find(Presents(c.P), c.Num("num"), "num");
			JToken box = present == null ? null : c.P.Rules["selectboxes"][present.Value<string>("item")];
			if (box == null) {
				return c.Notice("There is no such present.");
			}
			JObject r = c.Reply("unitSelectLoad");
			r["list"] = box;
			r["num"] = c.Num("num");
			return r;
		}

		private static JToken Choice(Call c, string askKey, string idKey, string choiceKey)
		{
			JObject present = Player.Find(Presents(c.P), c.Num("num"), "num");
			JToken box = present == null ? null : c.P.Rules["selectboxes"][present.Value<string>("item")];
			if (box != null) {
				foreach (JToken choice in (JArray)box) {
					JToken entry = choiceKey == null ? choice : choice[choiceKey];
					if (entry != null && entry.Value<string>(idKey) == c.Str(askKey) && entry.Value<long>("grade") == c.Num("grade")) {
						Take(c);
						return entry;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// message.jsp unitSelectReceive: the hero "unitid" of that grade, chosen from the box.
		/// </summary>
		public static JObject UnitSelectReceive(Call c)
		{
			JToken choice = Choice(c, "unitid", "unitid", null);
			if (choice == null) {
				return c.Notice("This hero is not in the box.");
			}
			c.P.GiveUnit(choice.Value<string>("unitid"), choice.Value<int>("grade"));
			JObject r = c.Reply("unitSelectReceive");
			r["unitid"] = choice["unitid"];
			r["grade"] = choice["grade"];
			return r;
		}

		/// <summary>
		/// message.jsp acceSelectReceive: the accessory "acceid" of that grade, chosen from the box.
		/// </summary>
		public static JObject AcceSelectReceive(Call c)
		{
			JToken choice = Choice(c, "acceid", "itemid", "accedata");
			if (choice == null) {
				return c.Notice("This accessory is not in the box.");
			}
			JObject acce = (JObject)choice.DeepClone();
			acce["id"] = c.P.NextId();
			c.P.Accessories.Add(acce);
			JObject got = new JObject();
			got["type"] = "accessory";
			got["accessory"] = acce;
			got["rarity"] = acce["grade"];
			JObject r = c.Reply("acceSelectReceive");
			r["list"] = new JArray(got);
			return r;
		}
	}
}
