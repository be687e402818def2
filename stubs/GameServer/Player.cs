// Stand-in for the game's server: the one player it keeps in memory, seeded from data/player.json, and the game rules of data/rules.json.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Player
	{
		public JObject State;
		public JObject Rules;

		public Player(string playerFile, string rulesFile)
		{
			State = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(playerFile));
			Rules = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(rulesFile));
		}

		public Player(JObject state, JObject rules)
		{
			State = state;
			Rules = rules;
		}

		/// <summary>
		/// Today's date as the state keeps its days (yyyy-MM-dd).
		/// </summary>
		public static string Today()
		{
			return DateTime.Now.ToString("yyyy-MM-dd");
		}

		public long Get(string key)
		{
			return State.Value<long>(key);
		}

		public void Add(string key, long amount)
		{
			State[key] = Get(key) + amount;
		}

		/// <summary>
		/// Takes the amount of a currency (gold, cash, stamina, ...) and says whether there was enough.
		/// </summary>
		public bool Spend(string key, long amount)
		{
			if (Get(key) < amount) {
				return false;
			}
			Add(key, -amount);
			return true;
		}

		/// <summary>
		/// Stamina comes back one point per "staminagentime" seconds, up to "staminamax".
		/// </summary>
		public void RegenStamina()
		{
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			long gentime = Rules.Value<long>("staminagentime");
			long since = State["staminatime"] != null ? Get("staminatime") : now;
			long points = (now - since) / gentime;
			if (Get("stamina") < Rules.Value<long>("staminamax")) {
				State["stamina"] = System.Math.Min(Rules.Value<long>("staminamax"), Get("stamina") + points);
			}
			State["staminatime"] = since + points * gentime;
		}

		public JArray Units { get { return (JArray)State["units"]; } }
		public JArray Items { get { return (JArray)State["items"]; } }
		public JArray Runes { get { return (JArray)State["runes"]; } }

		public JArray Accessories { get { return (JArray)State["accessories"]; } }

		/// <summary>
		/// The unit, accessory or rune of that server id in the list (null: none).
		/// </summary>
		public static JObject Find(JArray list, long id, string key = "id")
		{
			foreach (JObject entry in list) {
				if (entry.Value<long>(key) == id) {
					return entry;
				}
			}
			return null;
		}

		public JObject Unit(long id)
		{
			return Find(Units, id);
		}

		/// <summary>
		/// The server ids of a team ("STAGE", "PVP", ...), kept per team name.
		/// </summary>
		public JArray Team(string name)
		{
			JObject teams = (JObject)State["teams"];
			if (teams[name] == null) {
				teams[name] = new JArray();
			}
			return (JArray)teams[name];
		}

		public bool InTeam(long id)
		{
			foreach (JProperty team in ((JObject)State["teams"]).Properties()) {
				foreach (JToken member in (JArray)team.Value) {
					if (member.Value<long>() == id) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A hero's skill and its three passives, by the level fields the client reads (a level never set is 1).
		/// </summary>
		public static readonly string[] SkillLevels = { "skilllevel", "passivelevel1", "passivelevel2", "passivelevel3" };

		/// <summary>
		/// A unit as the client reads it: its own fields ("id"; some screens read "serverid"), with the
		/// accessories it wears (accessory1..6 by type), its runes and its zodiac.
		/// </summary>
		public JObject UnitView(JObject unit)
		{
			JObject view = (JObject)unit.DeepClone();
			long id = unit.Value<long>("id");
			view["serverid"] = id;
			view["maxgrade"] = unit["grade"];
			// A skill never raised (a limit break raises them) is at level 1.
			foreach (string skill in SkillLevels) {
				view[skill] = unit[skill] ?? 1;
			}
			// The hero a transcendence uses up (UnitTranscendanceDialog): of its grade, at the level of the next step.
			JArray steps = (JArray)Rules["transcendancelevel_list"];
			view["tstuffgrade"] = unit["grade"];
			view["tstufflevel"] = steps[System.Math.Min(unit.Value<int>("transcendance"), steps.Count - 1)];
			foreach (JProperty option in ((JObject)Rules["equipitem"]["options"]).Properties()) {
				JObject equip = new JObject();
				equip["level"] = unit["equiplevel"] != null && unit["equiplevel"][option.Name] != null ? unit["equiplevel"][option.Name] : 1;
				equip["equipnum"] = int.Parse(option.Name);
				equip["unitid"] = unit["unitid"];
				equip["unitgrade"] = unit["grade"];
				equip["option1"] = option.Value["option"];
				equip["levelup_stat1"] = option.Value["stat"];
				view["equipitem" + option.Name] = equip;
			}
			foreach (JObject acce in Accessories) {
				if (acce.Value<long>("equip_id") == id) {
					view["accessory" + acce.Value<int>("type")] = acce;
				}
			}
			JArray runes = new JArray();
			foreach (JObject rune in Runes) {
				if (rune.Value<long>("eqid") == id) {
					runes.Add(rune);
				}
			}
			view["runelist"] = runes;
			JArray zodiacs = new JArray();
			foreach (JObject zodiac in (JArray)Rules["zodiacs"]) {
				JObject entry = (JObject)zodiac.DeepClone();
				entry["purchase"] = unit["zodiacs"] != null && ((JArray)unit["zodiacs"]).Any(z => z.Value<string>() == zodiac.Value<string>("zodiacId"));
				zodiacs.Add(entry);
				if (zodiac.Value<string>("zodiacId") == unit.Value<string>("zodiac")) {
					view["zodiac"] = entry;
				}
			}
			view["zodiaclist"] = zodiacs;
			return view;
		}

		public JArray UnitViews(System.Func<JObject, bool> which = null)
		{
			JArray list = new JArray();
			foreach (JObject unit in Units) {
				if (which == null || which(unit)) {
					list.Add(UnitView(unit));
				}
			}
			return list;
		}

		public JArray TeamViews(string name)
		{
			JArray list = new JArray();
			foreach (JToken id in Team(name)) {
				JObject unit = Unit(id.Value<long>());
				if (unit != null) {
					list.Add(UnitView(unit));
				}
			}
			return list;
		}

		public long NextId()
		{
			Add("nextid", 1);
			return Get("nextid");
		}

		/// <summary>
		/// A new unit of the player, from the unit's id and grade.
		/// </summary>
		public JObject GiveUnit(string unitid, int grade)
		{
			JObject unit = new JObject();
			unit["id"] = NextId();
			unit["unitid"] = unitid;
			unit["grade"] = grade;
			unit["level"] = 1;
			unit["exp"] = 0;
			unit["weaponenlev"] = 0;
			unit["transcendance"] = 0;
			unit["contents"] = string.Empty;
			unit["islock"] = "false";
			Units.Add(unit);
			return unit;
		}

		public int ItemCount(string itemid)
		{
			foreach (JObject item in Items) {
				if (item.Value<string>("itemid") == itemid) {
					return item.Value<int>("count");
				}
			}
			return 0;
		}

		/// <summary>
		/// Adds (or with a negative count takes) items; an item whose count comes to 0 leaves the bag.
		/// </summary>
		public int GiveItem(string itemid, int count)
		{
			foreach (JObject item in Items) {
				if (item.Value<string>("itemid") == itemid) {
					int now = item.Value<int>("count") + count;
					if (now <= 0) {
						item.Remove();
						return 0;
					}
					item["count"] = now;
					return now;
				}
			}
			if (count > 0) {
				JObject added = new JObject();
				added["itemid"] = itemid;
				added["count"] = count;
				Items.Add(added);
			}
			return count;
		}

		/// <summary>
		/// Gives a reward by its id: gold, cash, stamina, clearticket, societypoint, a unit id (in
		/// rules "unitcatalog") or else an item id.
		/// </summary>
		public void GiveReward(string id, long count)
		{
			if (id == "gold" || id == "cash" || id == "stamina" || id == "clearticket" || id == "societypoint") {
				Add(id, count);
			} else if (Rules["unitcatalog"][id] != null) {
				for (int i = 0; i < count; i++) {
					GiveUnit(id, Rules["unitcatalog"][id].Value<int>("grade"));
				}
			} else {
				GiveItem(id, (int)count);
			}
		}

		/// <summary>
		/// Adds account experience and levels the player up by the rules' experience table.
		/// </summary>
		public void GiveExp(long exp)
		{
			JArray table = (JArray)Rules["playerexptable"];
			Add("exp", exp);
			while (Get("level") < table.Count && Get("exp") >= table[(int)Get("level") - 1].Value<long>()) {
				Add("exp", -table[(int)Get("level") - 1].Value<long>());
				Add("level", 1);
			}
		}

		public long ExpMax()
		{
			JArray table = (JArray)Rules["playerexptable"];
			return table[(int)System.Math.Min(Get("level"), table.Count) - 1].Value<long>();
		}
	}
}
