// Stand-in for the game's server: the smaller contents: hero reviews (assessment), chat, the stone packages, the package shop, the special summon board, renaming, mileage, web events, item production and stones, item sources, hero limits, equipment upgrades, re-trades, the hero storage and transcendence.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Contents
	{
		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static JArray List(Player p, string key)
		{
			if (p.State[key] == null) {
				p.State[key] = new JArray();
			}
			return (JArray)p.State[key];
		}

		/// <summary>
		/// assessment.jsp assessmentload ("unitid", AssessmentDialog): the reviews of a hero, the
		/// best-liked first (list) and then all (list2).
		/// </summary>
		public static JObject AssessmentLoad(Call c)
		{
			JArray all = new JArray();
			JArray best = new JArray();
			foreach (JObject review in List(c.P, "assessments")) {
				if (review.Value<string>("unitid") == c.Str("unitid")) {
					all.Add(review);
					if (review.Value<int>("recommend") > 0 && best.Count < 3) {
						best.Add(review);
					}
				}
			}
			JObject r = c.Reply("assessmentload");
			r["list"] = best;
			r["list2"] = all;
			return r;
		}

		/// <summary>
		/// assessment.jsp write ("unitid", "content", "rewrite"): one review per hero; a second asks
		/// whether to rewrite it.
		/// </summary>
		public static JObject AssessmentWrite(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("write");
			string content = (c.Str("content") ?? string.Empty).Trim();
			if (content.Length == 0) {
				r["result"] = "fail";
				r["notice"] = "Write something first.";
				return r;
			}
			foreach (JObject review in List(p, "assessments")) {
				if (review.Value<string>("unitid") == c.Str("unitid") && review.Value<string>("uid") == p.State["uid"].ToString()) {
					if (c.Num("rewrite") != 1) {
						r["result"] = "duplicate";
						r["notice"] = "You have reviewed this hero. Rewrite it?";
						r["content"] = content;
						return r;
					}
					review["content"] = content;
					r["notice"] = "Your review is saved.";
					return r;
				}
			}
			JObject added = new JObject();
			added["id"] = p.NextId();
			added["unitid"] = c.Str("unitid");
			added["uid"] = p.State["uid"].ToString();
			added["name"] = p.State["playername"];
			added["level"] = p.State["level"].ToString();
			added["recommend"] = 0;
			added["content"] = content;
			List(p, "assessments").Add(added);
			r["notice"] = "Your review is saved.";
			return r;
		}

		/// <summary>
		/// assessment.jsp recommend and delete ("id"): like a review (not one's own), or take one's own
		/// back.
		/// </summary>
		public static JObject AssessmentAct(Call c)
		{
			Player p = c.P;
			string command = c.Str("command");
			JObject review = Player.Find(List(p, "assessments"), c.Num("id"));
			JObject r = c.Reply(command);
			bool mine = review != null && review.Value<string>("uid") == p.State["uid"].ToString();
			if (review == null || (command == "delete") != mine) {
				r["result"] = "fail";
				r["notice"] = command == "delete" ? "Only your own review can be deleted." : "You cannot like this review.";
				return r;
			}
			if (command == "delete") {
				review.Remove();
				r["notice"] = "Your review is deleted.";
			} else {
				review["recommend"] = review.Value<int>("recommend") + 1;
				r["notice"] = "You like this review.";
			}
			return r;
		}

		/// <summary>
		/// chat.jsp write ("content", "chatflag" 4: guild, "channel"): a message to the channel or the
		/// guild.
		/// </summary>
		public static JObject ChatWrite(Call c)
		{
			Player p = c.P;
			string content = c.Str("content") ?? string.Empty;
			if (content.Trim().Length == 0) {
				return c.Notice("Write something first.");
			}
			bool guild = c.Num("chatflag") == 4;
			if (guild && Guild.Mine(p) == null) {
				return c.Notice("You are not in a guild.");
			}
			AddChat(p, guild ? 4 : 0, content, guild ? p.State.Value<string>("guild") : c.Str("channel"), null);
			return c.Reply("write");
		}

		private static void AddChat(Player p, int type, string content, string room, string to)
		{
			JObject message = new JObject();
			message["id"] = p.NextId();
			message["type"] = type;
			message["name"] = p.State["playername"];
			message["indate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			message["content"] = content;
			message["room"] = room;
			message["to"] = to;
			JArray chat = List(p, "chat");
			chat.Add(message);
			while (chat.Count > 100) {
				chat[0].Remove();
			}
		}

		/// <summary>
		/// chat.jsp whisper ("receivename", "content"): a message to one of the rules' players.
		/// </summary>
		public static JObject ChatWhisper(Call c)
		{
			string to = c.Str("receivename");
			bool known = false;
			foreach (JToken other in (JArray)c.P.Rules["players"]) {
				known |= other.Value<string>("name") == to;
			}
			JObject r = c.Reply("whisper");
			if (!known) {
				r["result"] = "fail";
				r["msg"] = "There is no player of that name.";
				return r;
			}
			AddChat(c.P, 2, c.Str("content") ?? string.Empty, null, to);
			r["receivename"] = to;
			r["content"] = c.Str("content");
			return r;
		}

		/// <summary>
		/// chat.jsp charload (Chat's poll): the messages after the ids the client has seen, of its
		/// channel and guild, with the highest id of each kind.
		/// </summary>
		public static JObject ChatLoad(Call c)
		{
			Player p = c.P;
			long normal = c.Num("CurrentID");
			long guild = c.Num("guildID");
			long whisper = c.Num("whispercurrentID");
			JArray list = new JArray();
			foreach (JObject message in List(p, "chat")) {
				long id = message.Value<long>("id");
				int type = message.Value<int>("type");
				if (type == 0 && message.Value<string>("room") == c.Str("channel") && id > c.Num("CurrentID")) {
					list.Add(message);
					normal = Math.Max(normal, id);
				} else if (type == 4 && message.Value<string>("room") == p.State.Value<string>("guild") && id > c.Num("guildID")) {
					list.Add(message);
					guild = Math.Max(guild, id);
				} else if (type == 2 && id > c.Num("whispercurrentID")) {
					whisper = Math.Max(whisper, id);
				}
			}
			JObject r = c.Reply("refresh");
			r["MaxID"] = normal;
			r["MaxWhisperID"] = whisper;
			r["MaxSystemID"] = c.Num("systemID");
			r["MaxGuildID"] = guild;
			r["MaxAdminID"] = c.Num("adminID");
			r["list"] = list;
			return r;
		}

		/// <summary>
		/// upgradestonepackage.jsp load and load2: the five stone packages of the rules.
		/// </summary>
		public static JObject StonePackageLoad(Call c)
		{
			JObject r = c.Reply(c.Str("command"));
			r["upgradestoneInfoList"] = c.P.Rules["stonepackages"]["list"];
			return r;
		}

		/// <summary>
		/// upgradestonepackage.jsp purchase and purchase2 ("id"): a stone package for its rubies.
		/// </summary>
		public static JObject StonePackageBuy(Call c)
		{
			Player p = c.P;
			foreach (JToken package in (JArray)p.Rules["stonepackages"]["list"]) {
				if (package.Value<string>("id") == c.Str("id")) {
					if (!p.Spend("cash", p.Rules["stonepackages"].Value<long>("price"))) {
						return c.Notice("Not enough rubies.");
					}
					for (int i = 1; i <= 3; i++) {
						p.GiveReward(package.Value<string>("item" + i), package.Value<long>("itemcount" + i));
					}
					return c.WithBalances(c.Reply(c.Str("command")));
				}
			}
			return c.Notice("There is no such package.");
		}

		/// <summary>
		/// upgradestonepackage.jsp close and close2: the offer is dismissed.
		/// </summary>
		public static JObject StonePackageClose(Call c)
		{
			return c.Reply(c.Str("command"));
		}

		/// <summary>
		/// packageshop.jsp load (PackageShopDialog): the rules' groups, packages and banners.
		/// </summary>
		public static JObject PackageShopLoad(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("load");
			r["gold"] = p.Get("gold");
			r["cash"] = p.Get("cash");
			r["ellan"] = p.State.Value<long?>("ellan") ?? 0;
			r["ellanpoint"] = p.Get("ellanpoint");
			r["group"] = p.Rules["packageshop"]["group"];
			r["item"] = p.Rules["packageshop"]["item"];
			r["banner"] = p.Rules["packageshop"]["banner"];
			return r;
		}

		/// <summary>
		/// packageshop.jsp checkpackage ("packageid"): the package may be bought; the reply names its
		/// store product, which the store (billing) sells; nothing is given here.
		/// </summary>
		public static JObject PackageCheck(Call c)
		{
			foreach (JToken item in (JArray)c.P.Rules["packageshop"]["item"]) {
				if (item.Value<string>("id") == c.Str("packageid")) {
					JObject r = c.Reply("checkpackage");
					r["success"] = "success";
					r["productid"] = item["pid"];
					return r;
				}
			}
			return c.Notice("There is no such package.");
		}

		/// <summary>
		/// A hero as the special summon's lists name it: the stat key, unitid and catalog grade.
		/// </summary>
		private static string HeroKey(Player p, string unitid)
		{
			return unitid + p.Rules["unitcatalog"][unitid].Value<int>("grade");
		}

		/// <summary>
		/// The special summon's state: the chosen hero, the board of cards and today's draws.
		/// </summary>
		private static JObject Board(Player p)
		{
			string today = Player.Today();
			JObject state = p.State["specialsummon"] as JObject;
			if (state == null) {
				state = new JObject();
				state["selhero"] = string.Empty;
				state["board"] = new JArray();
				p.State["specialsummon"] = state;
			}
			if (state.Value<string>("date") != today) {
				state["date"] = today;
				state["todaycount"] = 0;
			}
			return state;
		}

		/// <summary>
		/// shop.jsp specialsummonload (SpecialSummonDialog, SpecialSummonSelectDialog): the heroes to
		/// choose from, or the board of the chosen one with today's prices.
		/// </summary>
		public static JObject SpecialSummonLoad(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["specialsummon"];
			JObject state = Board(p);
			JObject r = c.Reply("specialsummonload");
			r["isselhero"] = state.Value<string>("selhero").Length > 0;
			JArray heroes = new JArray();
			foreach (JToken hero in (JArray)rule["heroes"]) {
				heroes.Add(HeroKey(p, hero.Value<string>()));
			}
			r["selherolist"] = heroes;
			r["myselhero"] = state["selhero"];
			r["summonlist"] = state["board"];
			r["todaycount"] = state["todaycount"];
			r["fullresettime"] = state["until"] == null ? rule["resetdays"] : Math.Max(0, (state.Value<long>("until") - Now()) / 86400 + 1);
			r["gentime"] = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
			r["cash"] = p.Get("cash");
			r["gold"] = p.Get("gold");
			r["ellan"] = p.State.Value<long?>("ellan") ?? 0;
			r["ellanpoint"] = p.Get("ellanpoint");
			foreach (string cost in new string[] { "goldcost", "rubycost", "ellancost", "selectellancost", "selectrubycost", "repeatellancost", "forceresetellancost" }) {
				r[cost] = rule[cost];
			}
			return r;
		}

		/// <summary>
		/// shop.jsp specialselect ("selhero"): the hero whose board is dealt.
		/// </summary>
		public static JObject SpecialSelect(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["specialsummon"];
			bool listed = false;
			foreach (JToken hero in (JArray)rule["heroes"]) {
				listed |= HeroKey(p, hero.Value<string>()) == c.Str("selhero");
			}
			JObject state = Board(p);
			JObject r = c.Reply("specialselect");
			if (!listed || state.Value<string>("selhero").Length > 0) {
				r["selsuccess"] = 0;
				return r;
			}
			state["selhero"] = c.Str("selhero");
			JArray board = new JArray();
			JObject top = new JObject();
			top["itemid"] = c.Str("selhero");
			top["maintype"] = "unit";
			top["itemtype"] = "UNIT";
			top["count"] = 1;
			board.Add(top);
			foreach (JToken card in (JArray)rule["board"]) {
				board.Add(card.DeepClone());
			}
			for (int i = 0; i < board.Count; i++) {
				board[i]["idx"] = i;
				board[i]["isopen"] = false;
			}
			state["board"] = board;
			state["until"] = Now() + rule.Value<long>("resetdays") * 86400;
			r["selsuccess"] = 1;
			return r;
		}

		/// <summary>
		/// shop.jsp specialsummon ("num", "selectellan"): turns the card "num" over. The day's first
		/// draw is free, then gold, rubies, the chosen price (ellan or rubies), ellan, and ellan again.
		/// </summary>
		public static JObject SpecialSummon(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["specialsummon"];
			JObject state = Board(p);
			JArray board = (JArray)state["board"];
			int num = (int)c.Num("num");
			if (num < 0 || num >= board.Count || board[num].Value<bool>("isopen")) {
				JObject wrong = c.Notice("This card is already turned over.");
				wrong["needreset"] = board.Count == 0 ? 1 : 0;
				return wrong;
			}
			int today = state.Value<int>("todaycount");
			string[] pays = { null, "gold", "cash", c.Num("selectellan") == 1 ? "ellan" : "cash", "ellan" };
			string[] costs = { null, "goldcost", "rubycost", c.Num("selectellan") == 1 ? "selectellancost" : "selectrubycost", "ellancost" };
			string pay = today < pays.Length ? pays[today] : "ellan";
			string cost = today < costs.Length ? costs[today] : "repeatellancost";
			if (pay != null) {
				if (p.State[pay] == null) {
					p.State[pay] = 0;
				}
				if (!p.Spend(pay, rule.Value<long>(cost))) {
					return c.Notice("Not enough " + pay + ".");
				}
			}
			state["todaycount"] = today + 1;
			JToken card = board[num];
			card["isopen"] = true;
			JObject got = new JObject();
			got["maintype"] = card["maintype"];
			got["count"] = card["count"];
			if (card.Value<string>("maintype") == "unit") {
				string key = card.Value<string>("itemid");
				string unitid = key.Substring(0, key.Length - 1);
				JObject unit = p.GiveUnit(unitid, p.Rules["unitcatalog"][unitid].Value<int>("grade"));
				// SpecialSummonResult reads the stat key (unitid and grade) with the grade after it.
				got["rid"] = key + unit.Value<string>("grade");
			} else {
				p.GiveReward(card.Value<string>("itemid"), card.Value<long>("count"));
				got["rid"] = card["itemid"];
			}
			JObject r = c.Reply("specialsummon");
			r["getItem"] = got;
			return r;
		}

		/// <summary>
		/// shop.jsp specialsummonreset ("isforce"): a new hero may be chosen once the board is turned
		/// over or its days are past, or at once for ellan.
		/// </summary>
		public static JObject SpecialSummonReset(Call c)
		{
			Player p = c.P;
			JObject state = Board(p);
			bool allOpen = true;
			foreach (JToken card in (JArray)state["board"]) {
				allOpen &= card.Value<bool>("isopen");
			}
			bool due = state["until"] == null || state.Value<long>("until") <= Now();
			if (!allOpen && !due) {
				if (c.Num("isforce") != 1) {
					return c.Notice("The board cannot be reset yet.");
				}
				if (p.State["ellan"] == null) {
					p.State["ellan"] = 0;
				}
				if (!p.Spend("ellan", p.Rules["specialsummon"].Value<long>("forceresetellancost"))) {
					return c.Notice("Not enough ellan.");
				}
			}
			state["selhero"] = string.Empty;
			state["board"] = new JArray();
			state.Remove("until");
			return c.Reply("specialsummonreset");
		}

		/// <summary>
		/// accountmanage.jsp checkname ("name"): the name, when it may be taken; else a notice that says why, which is all
		/// that ShopSummonItemButton shows of a refusal.
		/// </summary>
		public static JObject CheckName(Call c)
		{
			string name = (c.Str("name") ?? string.Empty).Trim();
			bool free = name.Length > 0 && name.Length <= c.P.Rules.Value<int>("namemaxlength");
			foreach (JToken other in (JArray)c.P.Rules["players"]) {
				free &= other.Value<string>("name") != name;
			}
			if (!free) {
				return c.Notice("This name cannot be used.");
			}
			JObject r = c.Reply("checkname");
			r["success"] = true;
			r["nickname"] = name;
			return r;
		}

		/// <summary>
		/// shop.jsp purchaserename: rubies for one change of name (changename then uses it).
		/// </summary>
		public static JObject PurchaseRename(Call c)
		{
			Player p = c.P;
			bool paid = p.Spend("cash", p.Rules.Value<long>("renameprice"));
			if (paid) {
				p.State["renamepaid"] = true;
			}
			JObject r = c.WithBalances(c.Reply("purchaserename"));
			r["success"] = paid ? 1 : 0;
			r["msg"] = paid ? "You may now change your name." : "Not enough rubies.";
			return r;
		}

		/// <summary>
		/// shop.jsp changename ("name"): the paid change of name.
		/// </summary>
		public static JObject ChangeName(Call c)
		{
			Player p = c.P;
			string name = (c.Str("name") ?? string.Empty).Trim();
			if (p.State.Value<bool?>("renamepaid") != true) {
				return c.Notice("A change of name must be bought first.");
			}
			if (name.Length == 0 || name.Length > p.Rules.Value<int>("namemaxlength")) {
				return c.Notice("This name cannot be used.");
			}
			p.State.Remove("renamepaid");
			p.State["playername"] = name;
			return c.Reply("changename");
		}

		/// <summary>
		/// shop.jsp mileage_reward: the summon mileage, once full, for the rules' reward.
		/// </summary>
		public static JObject MileageReward(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["mileage"];
			if ((p.State.Value<long?>("mileage") ?? 0) < rule.Value<long>("need")) {
				return c.Notice("Not enough mileage.");
			}
			p.Add("mileage", -rule.Value<long>("need"));
			p.GiveReward(rule.Value<string>("itemid"), rule.Value<long>("count"));
			JObject r = c.Reply("mileage_reward");
			r["msg"] = "+" + rule["count"];
			return r;
		}

		/// <summary>
		/// town.jsp webclicked (InterfaceManager): the rules' web event page.
		/// </summary>
		public static JObject WebClicked(Call c)
		{
			JObject r = c.Reply("webclicked");
			r["eventname"] = c.P.Rules["webevent"]["eventname"];
			r["eventurl"] = c.P.Rules["webevent"]["eventurl"];
			return r;
		}

		private static JToken Recipe(Player p, long id)
		{
			foreach (JToken recipe in (JArray)p.Rules["recipes"]) {
				if (recipe.Value<long>("recipeid") == id) {
					return recipe;
				}
			}
			return null;
		}

		/// <summary>
		/// item.jsp getallrecipe (ProductionItemDialog): the recipes and the bag.
		/// </summary>
		public static JObject GetAllRecipe(Call c)
		{
			Player p = c.P;
			JObject r = c.Reply("getallrecipe");
			r["itemlist"] = p.Items;
			r["recipelist"] = p.Rules["recipes"];
			r["maxproductnum"] = p.Rules["maxproductnum"];
			r["gold"] = p.Get("gold");
			r["cash"] = p.Get("cash");
			r["ellan"] = p.State.Value<long?>("ellan") ?? 0;
			r["ellanpoint"] = p.Get("ellanpoint");
			return r;
		}

		/// <summary>
		/// item.jsp productionitem ("recipeid", "count"): makes the recipe's item that many times, for
		/// its cost and materials.
		/// </summary>
		public static JObject ProductionItem(Call c)
		{
			Player p = c.P;
			JToken recipe = Recipe(p, c.Num("recipeid"));
			int count = (int)c.Num("count");
			if (recipe == null || count < 1 || count > p.Rules.Value<int>("maxproductnum")) {
				return c.Notice("This cannot be made.");
			}
			// Materials 1 to 4, then the unique material.
			string[] slots = { "materialitemid1", "materialitemid2", "materialitemid3", "materialitemid4", "uniquematerialitemid1" };
			foreach (string slot in slots) {
				string stuff = recipe.Value<string>(slot);
				if (!string.IsNullOrEmpty(stuff) && p.ItemCount(stuff) < recipe.Value<int>(slot.Replace("itemid", "amount")) * count) {
					return c.Notice("Not enough materials.");
				}
			}
			string pay = recipe.Value<string>("costtype");
			if (!p.Spend(pay, recipe.Value<long>("cost") * count)) {
				return c.Notice("Not enough " + pay + ".");
			}
			foreach (string slot in slots) {
				string stuff = recipe.Value<string>(slot);
				if (!string.IsNullOrEmpty(stuff)) {
					p.GiveItem(stuff, -recipe.Value<int>(slot.Replace("itemid", "amount")) * count);
				}
			}
			JArray made = new JArray();
			for (int i = 0; i < count; i++) {
				p.GiveReward(recipe.Value<string>("productitemid"), 1);
				JObject item = new JObject();
				item["itemid"] = recipe["productitemid"];
				item["grade"] = recipe["grade"];
				item["type"] = 0;
				item["name"] = recipe["iteminame"];
				made.Add(item);
			}
			JObject r = c.Reply("productionitem");
			r["resultlist"] = made;
			r["gold"] = p.Get("gold");
			r["cash"] = p.Get("cash");
			r["ellan"] = p.State.Value<long?>("ellan") ?? 0;
			r["ellanpoint"] = p.Get("ellanpoint");
			return r;
		}

		/// <summary>
		/// item.jsp getoneiteminfo ("itemid"): the options of a product of the recipes.
		/// </summary>
		public static JObject GetOneItemInfo(Call c)
		{
			JToken info = c.P.Rules["productinfo"][c.Str("itemid") ?? string.Empty];
			if (info == null) {
				return c.Notice("There is no such item.");
			}
			JObject r = c.Reply("getoneiteminfo");
			r["itemdata"] = info["itemdata"];
			r["spdata"] = info["spdata"];
			return r;
		}

		/// <summary>
		/// item.jsp load_upgrade_stone (EvolveStoneCombinationManager): the price of a stone and the bag.
		/// </summary>
		public static JObject LoadUpgradeStone(Call c)
		{
			JObject r = c.Reply("load_upgrade_stone");
			r["makePrice"] = c.P.Rules["upgradestone"]["makePrice"];
			r["itemlist"] = c.P.Items;
			return r;
		}

		/// <summary>
		/// item.jsp create_upgrade_stone ("createItemid" E3001..E3005, "createCount"): stones made of
		/// the stuff item, for gold each.
		/// </summary>
		public static JObject CreateUpgradeStone(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["upgradestone"];
			string made = c.Str("createItemid") ?? string.Empty;
			int count = (int)c.Num("createCount");
			bool known = false;
			foreach (JToken stone in (JArray)rule["stones"]) {
				known |= stone.Value<string>() == made;
			}
			int stuff = rule.Value<int>("stuffcount") * count;
			if (!known || count < 1 || p.ItemCount(rule.Value<string>("stuff")) < stuff) {
				return c.Notice("Not enough stuff.");
			}
			if (!p.Spend("gold", rule.Value<long>("makePrice") * count)) {
				return c.Notice("Not enough gold.");
			}
			p.GiveItem(rule.Value<string>("stuff"), -stuff);
			p.GiveItem(made, count);
			JObject r = c.WithBalances(c.Reply("create_upgrade_stone"));
			r["itemlist"] = p.Items;
			return r;
		}

		/// <summary>
		/// item.jsp create ("itemid", BlackMarketDialog): the item made of the items that combine into
		/// it (rules "items" combine), for their gold.
		/// </summary>
		public static JObject Create(Call c)
		{
			Player p = c.P;
			foreach (JProperty item in ((JObject)p.Rules["items"]).Properties()) {
				JToken combine = item.Value["combine"];
				if (combine != null && combine.Value<string>("into") == c.Str("itemid")) {
					if (p.ItemCount(item.Name) < combine.Value<int>("count")) {
						return c.Notice("Not enough materials.");
					}
					if (!p.Spend("gold", combine.Value<long>("gold"))) {
						return c.Notice("Not enough gold.");
					}
					p.GiveItem(item.Name, -combine.Value<int>("count"));
					p.GiveItem(c.Str("itemid"), 1);
					return c.WithBalances(c.Reply("create"));
				}
			}
			return c.Notice("This item cannot be made.");
		}

		/// <summary>
		/// The stages that drop an item ("drops" of the rules' stages).
		/// </summary>
		private static JArray DropStages(Player p, string itemid)
		{
			JArray list = new JArray();
			foreach (JProperty stage in ((JObject)p.Rules["stages"]).Properties()) {
				foreach (JToken drop in (JArray)stage.Value["drops"]) {
					if (drop.Value<string>() == itemid) {
						JObject row = new JObject();
						row["stagenum"] = int.Parse(stage.Name);
						row["stagename"] = stage.Value["stagename"];
						list.Add(row);
						break;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// item.jsp stageview ("itemid", BlackItemGet): where the item drops, and how far the player is.
		/// </summary>
		public static JObject StageView(Call c)
		{
			JObject r = c.Reply("stageview");
			r["mystagenum"] = Stage.LastCleared(c.P);
			r["hardstagenum"] = 0;
			r["list"] = DropStages(c.P, c.Str("itemid"));
			return r;
		}

		/// <summary>
		/// item.jsp specialstageview ("itemid", StuffItemGetManager): the same, for stuff items.
		/// </summary>
		public static JObject SpecialStageView(Call c)
		{
			JObject r = c.Reply("specialstageview");
			r["stagelist"] = DropStages(c.P, c.Str("itemid"));
			return r;
		}

		/// <summary>
		/// unit.jsp accOpen ("playerunit_id", "openType", "stuffid", UnitLimitDialog): a hero of the top
		/// grade breaks its limit for unitLimitPrice gold, the stuff hero of that grade is used up, and
		/// its skills rise a level.
		/// </summary>
		public static JObject AccOpen(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("playerunit_id"));
			JObject stuff = p.Unit(c.Num("stuffid"));
			int top = ((JArray)p.Rules["unitmaxlevel"]).Count;
			if (unit == null || stuff == null || unit == stuff || unit.Value<int>("grade") < top || stuff.Value<int>("grade") < top || p.InTeam(stuff.Value<long>("id")) || stuff.Value<string>("islock") == "true") {
				return c.Notice("This limit cannot be broken.");
			}
			if (unit.Value<int>("limit") >= c.Num("openType")) {
				return c.Notice("This limit is already broken.");
			}
			if (!p.Spend("gold", p.Rules["units"].Value<long>("unitLimitPrice"))) {
				return c.Notice("Not enough gold.");
			}
			stuff.Remove();
			unit["limit"] = c.Num("openType");
			JObject r = c.WithBalances(c.Reply("accOpen"));
			r["openType"] = c.Num("openType");
			// Each break raises the hero's skill and its three passives a level (a level never set is 1).
			r["skillup"] = 1;
			string[] skills = Player.SkillLevels;
			for (int i = 0; i < skills.Length; i++) {
				unit[skills[i]] = (unit.Value<int?>(skills[i]) ?? 1) + 1;
				r["skill" + (i + 1)] = unit[skills[i]];
			}
			return r;
		}

		/// <summary>
		/// The equipment row "equipNum" of a hero as the upgrade screen reads it.
		/// </summary>
		private static JToken EquipView(Player p, JObject unit, string num)
		{
			return p.UnitView(unit)["equipitem" + num];
		}

		/// <summary>
		/// unit.jsp upgradeload ("playerunit_id", "equipNum", "stuffList" {itemid: count}): the
		/// equipment row now and a level up, and the stuff items; with a stuff list the items go into
		/// the row's upgrade experience.
		/// </summary>
		public static JObject UpgradeLoad(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("playerunit_id"));
			string num = c.Num("equipNum").ToString();
			JToken rule = p.Rules["equipupgrade"];
			if (unit == null || p.Rules["equipitem"]["options"][num] == null) {
				return c.Notice("There is no such equipment.");
			}
			JObject r = c.Reply("upgradeload");
			if (c.Str("stuffList") != null) {
				JObject stuffs = JObject.Parse(c.Str("stuffList"));
				foreach (JProperty stuff in stuffs.Properties()) {
					if (rule["points"][stuff.Name] == null || p.ItemCount(stuff.Name) < stuff.Value.Value<int>()) {
						return c.Notice("Not enough stuff.");
					}
				}
				long exp = 0;
				foreach (JProperty stuff in stuffs.Properties()) {
					p.GiveItem(stuff.Name, -stuff.Value.Value<int>());
					exp += rule["points"].Value<long>(stuff.Name) * stuff.Value.Value<int>();
				}
				if (unit["equipexp"] == null) {
					unit["equipexp"] = new JObject();
				}
				unit["equipexp"][num] = (unit["equipexp"].Value<long?>(num) ?? 0) + exp;
				r["upgrade"] = "upgrade";
			}
			JObject next = (JObject)EquipView(p, unit, num).DeepClone();
			next["level"] = next.Value<int>("level") + 1;
			r["item1"] = EquipView(p, unit, num);
			r["item2"] = next;
			JArray stuffList = new JArray();
			foreach (JObject item in p.Items) {
				if (rule["points"][item.Value<string>("itemid")] != null) {
					JObject row = (JObject)item.DeepClone();
					row["point"] = rule["points"][item.Value<string>("itemid")];
					stuffList.Add(row);
				}
			}
			r["itemList"] = stuffList;
			return r;
		}

		/// <summary>
		/// unit.jsp itemUpgrade: the row rises a level once its upgrade experience is full.
		/// </summary>
		public static JObject ItemUpgrade(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("playerunit_id"));
			string num = c.Num("equipNum").ToString();
			long need = p.Rules["equipupgrade"].Value<long>("need");
			if (unit == null || unit["equipexp"] == null || (unit["equipexp"].Value<long?>(num) ?? 0) < need) {
				return c.Notice("The upgrade is not full yet.");
			}
			if (unit["equiplevel"] == null) {
				unit["equiplevel"] = new JObject();
			}
			unit["equipexp"][num] = unit["equipexp"].Value<long>(num) - need;
			unit["equiplevel"][num] = (unit["equiplevel"].Value<int?>(num) ?? 1) + 1;
			return c.Reply("itemUpgrade");
		}

		/// <summary>
		/// unit.jsp retrade ("tradeServerid", UnitTradeDialog): the hero a trade gave is traded again,
		/// for rubies, into another of its grade.
		/// </summary>
		public static JObject Retrade(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("tradeServerid"));
			if (unit == null || p.InTeam(unit.Value<long>("id"))) {
				return c.Notice("This hero cannot be traded again.");
			}
			if (!p.Spend("cash", p.Rules["units"]["reTradeRubyList"][unit.Value<int>("grade") - 1].Value<long>())) {
				return c.Notice("Not enough rubies.");
			}
			JArray pool = new JArray();
			foreach (JToken id in (JArray)p.Rules["tradepool"]) {
				if (p.Rules["unitcatalog"][id.Value<string>()].Value<int>("grade") <= unit.Value<int>("grade")) {
					pool.Add(id);
				}
			}
			string grade = unit.Value<string>("grade");
			unit["unitid"] = pool.Count > 0 ? pool[Shop.Random.Next(pool.Count)] : unit["unitid"];
			JObject r = c.Reply("retrade");
			r["resultCash"] = p.Get("cash");
			r["unitid"] = unit.Value<string>("unitid") + grade;
			r["unitCount"] = p.Units.Count;
			r["baseGrade"] = grade;
			return r;
		}

		/// <summary>
		/// unit.jsp unitalladd (InterfaceManager's development button): a developer account's command,
		/// refused to a player.
		/// </summary>
		public static JObject UnitAllAdd(Call c)
		{
			return c.Notice("Only a developer account may do this.");
		}

		private static long StorageMax(Player p)
		{
			return p.State.Value<long?>("storagemax") ?? p.Rules["storage"].Value<long>("base");
		}

		/// <summary>
		/// unit_storage.jsp load (HeroStorageManager): the heroes, those in storage and the prices.
		/// </summary>
		public static JObject StorageLoad(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["storage"];
			JArray stored = new JArray();
			foreach (JObject unit in List(p, "storage")) {
				stored.Add(p.UnitView(unit));
			}
			JObject r = c.Reply("load");
			r["list"] = p.UnitViews();
			r["list2"] = stored;
			r["removePrice"] = rule["removeprice"];
			r["invenMax"] = rule["max"];
			r["inven"] = StorageMax(p);
			r["addPrice"] = rule["addprice"];
			r["storageValue"] = rule["addcount"];
			r["unitInvenMaxCount"] = Units.MaxUnits(p);
			r["gold"] = p.Get("gold");
			r["cash"] = p.Get("cash");
			return r;
		}

		/// <summary>
		/// unit_storage.jsp storage and remove ("unitList", a JSON list of ids): heroes go into storage
		/// (free; not in a team nor locked) or come out of it (gold each).
		/// </summary>
		public static JObject StorageMove(Call c)
		{
			Player p = c.P;
			bool store = c.Str("command") == "storage";
			JArray ids = JArray.Parse(c.Str("unitList") ?? "[]");
			JArray from = store ? p.Units : List(p, "storage");
			JArray to = store ? List(p, "storage") : p.Units;
			long room = store ? StorageMax(p) : Units.MaxUnits(p);
			if (ids.Count == 0 || to.Count + ids.Count > room) {
				return c.Notice("There is no room for these heroes.");
			}
			foreach (JToken id in ids) {
				JObject unit = Player.Find(from, id.Value<long>());
				if (unit == null || (store && (p.InTeam(unit.Value<long>("id")) || unit.Value<string>("islock") == "true"))) {
					return c.Notice("This hero cannot be moved.");
				}
			}
			if (!store && !p.Spend("gold", p.Rules["storage"].Value<long>("removeprice") * ids.Count)) {
				return c.Notice("Not enough gold.");
			}
			foreach (JToken id in ids) {
				JObject unit = Player.Find(from, id.Value<long>());
				unit.Remove();
				to.Add(unit);
			}
			return c.Reply(c.Str("command"));
		}

		/// <summary>
		/// unit_storage.jsp storageadd: rubies for more storage room.
		/// </summary>
		public static JObject StorageAdd(Call c)
		{
			Player p = c.P;
			JToken rule = p.Rules["storage"];
			if (StorageMax(p) + rule.Value<long>("addcount") > rule.Value<long>("max")) {
				return c.Notice("The storage is as large as it gets.");
			}
			if (!p.Spend("cash", rule.Value<long>("addprice"))) {
				return c.Notice("Not enough rubies.");
			}
			p.State["storagemax"] = StorageMax(p) + rule.Value<long>("addcount");
			return c.WithBalances(c.Reply("storageadd"));
		}

		/// <summary>
		/// unit_transcendance.jsp transcendance ("baseid", "stuffid"): a hero at the level of its next
		/// transcendence rises, using up a hero of the same kind, for gold.
		/// </summary>
		public static JObject Transcendance(Call c)
		{
			Player p = c.P;
			JObject unit = p.Unit(c.Num("baseid"));
			JObject stuff = p.Unit(c.Num("stuffid"));
			JArray levels = (JArray)p.Rules["transcendancelevel_list"];
			int now = unit == null ? 0 : unit.Value<int>("transcendance");
			if (unit == null || stuff == null || unit == stuff || now >= levels.Count || unit.Value<int>("level") < levels[now].Value<int>()
				|| stuff.Value<string>("unitid") != unit.Value<string>("unitid") || stuff.Value<int>("grade") != unit.Value<int>("grade")
				|| stuff.Value<int>("level") < levels[now].Value<int>() || p.InTeam(stuff.Value<long>("id")) || stuff.Value<string>("islock") == "true") {
				return c.Notice("This hero cannot transcend now.");
			}
			if (!p.Spend("gold", p.Rules["units"]["transcendanceGoldList"][now].Value<long>())) {
				return c.Notice("Not enough gold.");
			}
			stuff.Remove();
			unit["transcendance"] = now + 1;
			JObject r = c.Reply("transcendance");
			r["transcendance"] = now + 1;
			r["nextTranscedanceNeedLevel"] = now + 1 < levels.Count ? levels[now + 1] : 0;
			r["gold"] = p.Get("gold");
			r["unitCount"] = p.Units.Count;
			return r;
		}
	}
}
