// Stand-in for the game's server: the stage pages (stageload, stage, stageclear, stagefail, scenario).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Stage
	{
		private static int StageNum(Call c)
		{
			return (int)(c.Req["stage"] != null ? c.Num("stage") : c.Num("stagenum"));
		}

		private static JToken Rule(Player p, int stage)
		{
			return p.Rules["stages"][(stage % 10000).ToString()];
		}

		// A hard chapter (100 plus its number) has its normal chapter's rule, as a hard stage has its normal stage's.
		private static JToken ChapterRule(Player p, int chapter)
		{
			return p.Rules["chapters"][(chapter % 100).ToString()];
		}

		private static JObject Record(Player p, int stage)
		{
			return (JObject)p.State["stages"][stage.ToString()];
		}

		private static int Rank(Player p, int stage)
		{
			JObject record = Record(p, stage);
			return record == null ? 0 : record.Value<int>("rank");
		}

		/// <summary>
		/// The highest stage the player has cleared (0: none), of the normal or (hard) the hard mode's stages.
		/// </summary>
		public static int LastCleared(Player p, bool hard = false)
		{
			int last = 0;
			foreach (JProperty stage in ((JObject)p.State["stages"]).Properties()) {
				int n = int.Parse(stage.Name);
				if (stage.Value.Value<int>("rank") > 0 && n > last && n > 10000 == hard) {
					last = n;
				}
			}
			return last;
		}

		/// <summary>
		/// A stage of the rules whose previous stage is cleared (the first stage of a chapter needs the
		/// last one of the chapter before, or nothing for chapter 1).
		/// </summary>
		private static bool Open(Player p, int stage)
		{
			if (Rule(p, stage) == null) {
				return false;
			}
			if (Rule(p, stage - 1) != null) {
				return Rank(p, stage - 1) > 0;
			}
			return stage % 100 == 1 && (stage % 10000 / 100 == 1 || LastCleared(p, stage > 10000) / 100 == stage / 100 - 1);
		}

		private static JArray Team(Player p)
		{
			return p.TeamViews("STAGE");
		}

		private static bool IsRune(string id)
		{
			string lower = id.ToLower();
			return lower.Contains("red") || lower.Contains("blue") || lower.Contains("yellow") || lower.Contains("special");
		}

		private static int ChapterClears(Player p, int chapter)
		{
			JToken clears = p.State["chapterclears"];
			return clears == null || clears[chapter.ToString()] == null ? 0 : clears[chapter.ToString()].Value<int>();
		}

		/// <summary>
		/// stageload.jsp stagecheck (StageItem): whether the stage may be entered.
		/// </summary>
		public static JObject StageCheck(Call c)
		{
			JObject r = c.Reply("stagecheck");
			if (!Open(c.P, StageNum(c))) {
				r["result"] = "fail";
				r["msg"] = "This stage is not open yet.";
			}
			return r;
		}

		/// <summary>
		/// stageload.jsp stageload (StageInfoDialog): the stage, its enemies and drops, the chapter's
		/// repeat reward and the player's team.
		/// </summary>
		public static JObject StageLoad(Call c)
		{
			Player p = c.P;
			int stage = StageNum(c);
			JToken rule = Rule(p, stage);
			if (rule == null) {
				return c.Notice("There is no stage " + stage + ".");
			}
			int rank = Rank(p, stage);
			JObject obj = new JObject();
			obj["stagenum"] = stage;
			obj["rank"] = rank;
			obj["clearticket"] = p.Get("clearticket");
			obj["stamina"] = rule["stamina"];
			obj["attackpower"] = rule["attackpower"];
			obj["repeat_gold"] = rule["gold"];
			obj["stageinfo"] = rule["stageinfo"];
			obj["name"] = rule["name"];
			obj["stagelabel"] = rule["stagelabel"];
			obj["goldup"] = p.ItemCount("GOLDUP");
			obj["itemup"] = p.ItemCount("ITEMUP");
			obj["unitup"] = p.ItemCount("UNITUP");

			JArray items = new JArray();
			JArray runes = new JArray();
			foreach (JToken drop in (JArray)rule["drops"]) {
				string id = drop.Value<string>();
				if (IsRune(id)) {
					runes.Add(id);
				} else if (p.Rules["unitcatalog"][id] == null) {
					JObject item = new JObject();
					item["itemid"] = id;
					items.Add(item);
				}
			}

			int chapter = stage / 100;
			JToken chapterRule = ChapterRule(p, chapter);
			JObject starCondition = (JObject)p.Rules["starcondition"].DeepClone();
			for (int i = 1; i <= 3; i++) {
				starCondition["starClear" + i] = rank >= i ? 1 : 0;
			}

			JObject r = c.WithBalances(c.Reply("stageload"));
			r["obj"] = obj;
			r["unitlist"] = rule["enemies"];
			r["itemlist"] = items;
			r["runelist"] = runes;
			r["maxUnitCount"] = Units.MaxUnits(p);
			r["currentUnitCount"] = p.Units.Count;
			r["currentMaxSlot"] = Accessory.MaxInven(p);
			r["currentAcceCount"] = p.Accessories.Count;
			r["currentRuneCount"] = p.Runes.Count;
			r["currentRuneMaxCount"] = Runes.MaxRunes(p);
			r["currentChapter"] = chapter;
			r["currentClearCount"] = ChapterClears(p, chapter);
			r["chapterClearCount"] = chapterRule == null ? 1 : chapterRule.Value<int>("clearcount");
			r["chapterRewardItem"] = chapterRule == null ? string.Empty : chapterRule.Value<string>("rewarditem");
			r["chapterRewardItemCount"] = chapterRule == null ? 0 : chapterRule.Value<int>("rewardcount");
			r["myunitlist"] = Team(p);
			r["stageStarCondition"] = starCondition;
			return r;
		}

		/// <summary>
		/// stageload.jsp chapterreward: the chapter's repeat reward, once its clear count is reached (the
		/// count then starts again).
		/// </summary>
		public static JObject ChapterReward(Call c)
		{
			Player p = c.P;
			int chapter = (int)c.Num("chapter");
			JToken rule = ChapterRule(p, chapter);
			if (rule == null || ChapterClears(p, chapter) < rule.Value<int>("clearcount")) {
				return c.Notice("The chapter reward is not ready yet.");
			}
			p.State["chapterclears"][chapter.ToString()] = 0;
			p.GiveReward(rule.Value<string>("rewarditem"), rule.Value<long>("rewardcount"));
			JObject r = c.WithBalances(c.Reply("chapterreward"));
			r["rewardtype"] = p.Rules["unitcatalog"][rule.Value<string>("rewarditem")] != null ? "unit" : "item";
			r["reward"] = rule.Value<string>("rewarditem");
			return r;
		}

		/// <summary>
		/// Gives one clear of a stage: gold, account and unit experience, the drops; counts the clear.
		/// Returns the drops.
		/// </summary>
		private static JArray GiveClear(Player p, int stage, int rank)
		{
			JToken rule = Rule(p, stage);
			JObject record = Record(p, stage);
			if (record == null) {
				record = new JObject();
				record["rank"] = 0;
				record["clears"] = 0;
				p.State["stages"][stage.ToString()] = record;
			}
			record["rank"] = Math.Max(record.Value<int>("rank"), rank);
			Missions.DayStart(p);
			record["clears"] = record.Value<int>("clears") + 1;
			if (p.State["chapterclears"] == null) {
				p.State["chapterclears"] = new JObject();
			}
			string chapter = (stage / 100).ToString();
			p.State["chapterclears"][chapter] = ChapterClears(p, stage / 100) + 1;

			p.Add("gold", rule.Value<long>("gold"));
			p.GiveExp(rule.Value<long>("exp"));
			foreach (JToken id in p.Team("STAGE")) {
				Units.GiveUnitExp(p, p.Unit(id.Value<long>()), rule.Value<long>("unitexp"));
			}
			JArray drops = new JArray();
			foreach (JToken drop in (JArray)rule["drops"]) {
				string id = drop.Value<string>();
				if (IsRune(id)) {
					JObject rune = (JObject)Catalog(p, id).DeepClone();
					rune["serverid"] = p.NextId();
					rune["eqid"] = -1;
					rune["slotNum"] = 0;
					p.Runes.Add(rune);
				} else {
					p.GiveReward(id, 1);
				}
				// A dropped unit is named by its stat key (unit id and grade), as the result dialogs split it.
				JToken unit = p.Rules["unitcatalog"][id];
				drops.Add(unit != null ? id + unit["grade"] : id);
			}
			Guild.MissionDone(p);
			return drops;
		}

		private static JToken Catalog(Player p, string runeId)
		{
			foreach (JToken rune in (JArray)p.Rules["runecatalog"]) {
				if (rune.Value<string>("runeId") == runeId) {
					return rune;
				}
			}
			return new JObject(new JProperty("runeId", runeId));
		}

		/// <summary>
		/// The result fields that StageClearManager and StageCompleteDialog read.
		/// </summary>
		private static JObject Result(Call c, string command, long levelBefore, long gold, long exp, long unitexp, JArray rewardList)
		{
			Player p = c.P;
			JObject r = c.WithBalances(c.Reply(command));
			JArray drops = new JArray();
			foreach (JToken reward in rewardList) {
				foreach (JToken drop in (JArray)reward["droplist"]) {
					drops.Add(drop);
				}
			}
			r["currentplayerexp"] = p.Get("exp").ToString();
			r["currentexp"] = p.Get("exp").ToString();
			r["gainplayerexp"] = exp.ToString();
			r["gaingold"] = gold.ToString();
			r["gainexp"] = unitexp;
			r["playerlevel"] = p.Get("level").ToString();
			r["playerpreviouslevel"] = levelBefore.ToString();
			r["myteamlist"] = Team(p);
			r["rewardList"] = rewardList;
			r["droplist"] = drops;
			r["dropAccList"] = new JArray();
			r["dropEquipmentInfoList"] = new JArray();
			r["familycomple"] = Missions.FamilyComplete(p);
			return r;
		}

		/// <summary>
		/// stageload.jsp clear: clears a three-star stage "clear" times with clear tickets, for the
		/// stamina of each run.
		/// </summary>
		public static JObject Clear(Call c)
		{
			Player p = c.P;
			int stage = StageNum(c);
			int count = (int)c.Num("clear");
			JToken rule = Rule(p, stage);
			if (rule == null || Rank(p, stage) < 3 || count < 1) {
				return c.Notice("Only a three-star stage can be cleared with tickets.");
			}
			if (p.Get("clearticket") < count || p.Get("stamina") < rule.Value<long>("stamina") * count) {
				return c.Notice("Not enough clear tickets or stamina.");
			}
			long levelBefore = p.Get("level");
			p.Add("clearticket", -count);
			p.Add("stamina", -rule.Value<long>("stamina") * count);
			JArray rewardList = new JArray();
			for (int i = 0; i < count; i++) {
				JObject reward = new JObject();
				reward["droplist"] = GiveClear(p, stage, 3);
				rewardList.Add(reward);
			}
			JObject r = Result(c, "clear", levelBefore, rule.Value<long>("gold") * count, rule.Value<long>("exp") * count, rule.Value<long>("unitexp") * count, rewardList);
			r["clearCount"] = count;
			return r;
		}

		/// <summary>
		/// stage.jsp load (StageInfoDialog, StageCompleteDialog, StageDefeatDialog): starts the battle, for
		/// the stage's stamina. BattleManager reads the team (myunitlist), the formation (position), the
		/// waves step1..step3 (rules "steps", else "enemies" as one wave; a missing step is no wave), the
		/// item ids its boxes reveal (reserveItemList), the star conditions and the boss popup.
		/// </summary>
		public static JObject Load(Call c)
		{
			Player p = c.P;
			int stage = StageNum(c);
			JToken rule = Rule(p, stage);
			JObject r = c.Reply("load");
			if (!Open(p, stage)) {
				r["result"] = "fail";
				r["msg"] = "This stage is not open yet.";
				return r;
			}
			if (!p.Spend("stamina", rule.Value<long>("stamina"))) {
				// A repeated run (StageCompleteDialog) ends its repeat on this answer.
				if (c.Str("isAutoStage") != null) {
					return c.Reply("staminaError");
				}
				r["result"] = "fail";
				r["msg"] = "Not enough stamina.";
				return r;
			}
			p.State["playing"] = stage;
			c.WithBalances(r);
			r["stagenum"] = stage;
			r["stagename"] = rule["stagename"];
			r["stagelabel"] = rule["stagelabel"];
			// A stage with an opening scenario plays it first (StageInfoDialog).
			if (rule["scenario"] != null) {
				r["scenarioStartData"] = p.Rules["scenarios"][rule["scenario"].ToString()];
			}
			r["currentclear"] = Rank(p, stage) > 0 ? 1 : 0;
			r["logid"] = p.NextId().ToString();
			r["playerlevel"] = p.Get("level").ToString();
			r["myunitlist"] = Team(p);
			r["position"] = p.Rules["position"];
			JArray steps = (JArray)rule["steps"] ?? new JArray(rule["enemies"]);
			for (int i = 0; i < steps.Count && i < 3; i++) {
				r["step" + (i + 1)] = steps[i];
			}
			JArray reserve = new JArray();
			foreach (JToken drop in (JArray)rule["drops"]) {
				if (!IsRune(drop.Value<string>()) && p.Rules["unitcatalog"][drop.Value<string>()] == null) {
					reserve.Add(drop);
				}
			}
			r["reserveItemList"] = reserve;
			r["dropAccName"] = rule["dropAccName"] ?? string.Empty;
			if (rule["bossPopup"] != null) {
				r["bossPopup"] = rule["bossPopup"];
			}
			r["starcondition"] = p.Rules["starcondition"];
			return r;
		}

		/// <summary>
		/// stageclear.jsp clear (BattleManager): the battle of the stage started by stage.jsp load is won;
		/// the stars met (star1..star3) make the rank.
		/// </summary>
		public static JObject StageClear(Call c)
		{
			Player p = c.P;
			int stage = c.Req["stage"] != null || c.Req["stagenum"] != null ? StageNum(c) : p.State.Value<int>("playing");
			JToken rule = Rule(p, stage);
			if (rule == null || p.State.Value<int>("playing") != stage) {
				return c.Notice("No battle of stage " + stage + " was started.");
			}
			p.State["playing"] = 0;
			int stars = (int)(c.Num("star1") + c.Num("star2") + c.Num("star3"));
			int rank = c.Req["star1"] != null ? Math.Max(1, stars) : 3;
			long levelBefore = p.Get("level");
			JObject reward = new JObject();
			JArray drops = GiveClear(p, stage, rank);
			reward["droplist"] = drops;
			JObject r = Result(c, c.Str("command") ?? "clear", levelBefore, rule.Value<long>("gold"), rule.Value<long>("exp"), rule.Value<long>("unitexp"), new JArray(reward));
			r["stagenum"] = stage;
			r["rank"] = Rank(p, stage);
			for (int i = 1; i <= 3; i++) {
				r["star" + i] = c.Req["star" + i] != null ? c.Num("star" + i) : 1;
			}
			r["unitexp"] = rule["unitexp"];
			r["allUnitList"] = p.UnitViews();
			r["dropItemList"] = drops;
			// The first clear of a stage with a town scenario plays it on the way home (StageCompleteDialog).
			if (rule["townscenario"] != null && Record(p, stage).Value<int>("clears") == 1) {
				r["townCutSceneData"] = p.Rules["scenarios"][rule["townscenario"].ToString()];
			}
			return r;
		}

		/// <summary>
		/// stagefail.jsp: the battle is lost; the stamina stays spent.
		/// </summary>
		public static JObject StageFail(Call c)
		{
			c.P.State["playing"] = 0;
			return c.WithBalances(c.Reply(c.Str("command") ?? "stagefail"));
		}

		/// <summary>
		/// scenario.jsp increase: the scenario after a stage has been seen.
		/// </summary>
		public static JObject Increase(Call c)
		{
			c.P.Add("scenario", 1);
			return c.Reply("increase");
		}

		/// <summary>
		/// scenario.jsp getdata (CutSceneManager, EncyclopediStoryItem): the steps of the scenario
		/// "scenarioid" (rules "scenarios"; none: no steps).
		/// </summary>
		public static JObject ScenarioData(Call c)
		{
			JObject r = c.Reply("getdata");
			r["data"] = c.P.Rules["scenarios"][c.Num("scenarioid").ToString()] ?? new JArray();
			return r;
		}
	}
}
