// Stand-in for the game's server: the table of pages and commands it answers, one handler each.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// One request: the decoded field j and the player it acts on.
	/// </summary>
	public class Call
	{
		public JObject Req;
		public Player P;

		public Call(JObject req, Player p)
		{
			Req = req;
			P = p;
		}

		public string Str(string key)
		{
			return Req.Value<string>(key);
		}

		public long Num(string key)
		{
			JToken token = Req[key];
			long n;
			return token != null && long.TryParse(token.ToString(), out n) ? n : 0;
		}

		/// <summary>
		/// A reply with its command; "result" is "success" unless the handler says otherwise.
		/// </summary>
		public JObject Reply(string command)
		{
			JObject reply = new JObject();
			reply["command"] = command;
			reply["result"] = "success";
			return reply;
		}

		/// <summary>
		/// The reply most screens read when a request is refused: a toast with the message.
		/// </summary>
		public JObject Notice(string msg)
		{
			JObject reply = new JObject();
			reply["command"] = "notice";
			reply["result"] = "fail";
			reply["msg"] = msg;
			return reply;
		}

		/// <summary>
		/// The player's balances, as most replies carry them after a change.
		/// </summary>
		public JObject WithBalances(JObject reply)
		{
			reply["gold"] = P.Get("gold");
			reply["cash"] = P.Get("cash");
			reply["stamina"] = P.Get("stamina");
			reply["clearticket"] = P.Get("clearticket");
			reply["societypoint"] = P.Get("societypoint");
			return reply;
		}
	}

	public static class Pages
	{
		/// <summary>
		/// "page/command" (page: the .jsp name); "page/*" answers every command of a page that has no own entry.
		/// </summary>
		private static readonly Dictionary<string, Func<Call, JObject>> Table = new Dictionary<string, Func<Call, JObject>> {
			{ "user/login", Account.Login },
			{ "version_296/*", Account.Version },
			{ "accountmanage/loadserverdata", Account.LoadServerData },
			{ "accountmanage/registhero", Account.RegistHero },
			{ "accountmanage/registheroOnly", Account.RegistHero },
			{ "channel/channelset", Account.ChannelSet },
			{ "channel/channelchange", Account.ChannelChange },
			{ "viewmap/*", Account.ViewMap },
			{ "accountinfo/load", Account.AccountInfo },

			{ "town/townload", Town.TownLoad },
			{ "town/attendance", Town.Attendance },
			{ "town/attendanceReLoad", Town.AttendanceReload },
			{ "town/continuelogindata", Town.ContinueLoginData },
			{ "town/familynewcheck", Town.FamilyNewCheck },
			{ "hottimeurl/loadhottime", Town.LoadHotTime },
			{ "event_attendance/event_attendance_load", Town.EventAttendanceLoad },
			{ "quest/npcrefresh", Town.NpcRefresh },
			{ "shop/staminaPurchase", Town.StaminaPurchase },
			{ "friend/friendload", Social.FriendLoad },
			{ "friend/deletefriend", Social.DeleteFriend },
			{ "friend/recommendfriend", Social.Recommend },
			{ "friend/requestfriend", Social.Requests },
			{ "friend/friendwaitingadd", Social.Ask },
			{ "friend/friendadd", Social.Accept },
			{ "friend/refusalfriend", Social.Refuse },
			{ "friend/findfriend", Social.Find },
			{ "friend/societysummon", Social.SocietySummon },
			{ "friendunitload/*", Social.FriendUnitLoad },
			{ "message/loadpresentmessage", Town.LoadPresentMessage },
			{ "mission/missionload", Missions.MissionLoad },

			{ "stageload/stagecheck", Stage.StageCheck },
			{ "stageload/stageload", Stage.StageLoad },
			{ "stageload/chapterreward", Stage.ChapterReward },
			{ "stageload/clear", Stage.Clear },
			{ "stage/load", Stage.Load },
			{ "scenario/increase", Stage.Increase },
			{ "stageclear/*", Stage.StageClear },
			{ "stagefail/*", Stage.StageFail },

			{ "unitload/load", Units.Load },
			{ "unit/load", Units.Load },
			{ "unit/sellunit", Units.SellUnit },
			{ "unit/sellmultiunit", Units.SellUnit },
			{ "unit/leaderSelectLoad", Units.LeaderSelectLoad },
			{ "unit/leaderSave", Units.LeaderSave },
			{ "unit/invenadd", Units.InvenAdd },
			{ "unit/levelup", Units.LevelUp },
			{ "unit/itemLevelUp", Units.ItemLevelUp },
			{ "unit/itemMaxLevelUp", Units.ItemLevelUp },
			{ "unit/teamload", Units.TeamLoad },
			{ "unit/teamsave", Units.TeamSave },
			{ "unit/trade", Units.Trade },
			{ "unit/evolve", Units.Evolve },
			{ "unit/trainingSelectLoad", Units.TrainingSelectLoad },

			{ "training/trainingload", Training.Load },
			{ "training/trainingstart", Training.Start },
			{ "training/trainingcomplete", Training.Complete },
			{ "training/trainingupgrade", Training.Upgrade },

			{ "accessory/accessoryload", Accessory.Load },
			{ "accessory/upgrade", Accessory.Upgrade },
			{ "accessory/evolve", Accessory.Evolve },
			{ "accessory/gemevolve", Accessory.GemEvolve },
			{ "accessory/trade", Accessory.Trade },
			{ "accessory/grind", Accessory.Grind },
			{ "accessory/grindconfirm", Accessory.GrindConfirm },
			{ "accessory/equip", Accessory.Equip },
			{ "accessory/release", Accessory.Equip },
			{ "accessory/lock", Accessory.Lock },
			{ "accessory/sell", Accessory.Sell },
			{ "accessory/expansioninven", Accessory.ExpansionInven },
			{ "accessory/expansioninvenpage", Accessory.ExpansionInven },
			{ "accessory/grindOptionList", Accessory.GrindOptionList },

			{ "rune/load", Runes.Load },
			{ "rune/equip", Runes.Equip },
			{ "rune/release", Runes.Release },
			{ "rune/upgrade", Runes.Upgrade },
			{ "rune/evolve", Runes.Compose },
			{ "rune/trade", Runes.Compose },
			{ "rune/zodiacchange", Runes.ZodiacChange },
			{ "rune/zodiacpurchase", Runes.ZodiacChange },
			{ "rune/invenadd", Runes.InvenAdd },
			{ "rune/sell", Runes.Sell },

			{ "shop/goldload", Shop.ListLoad },
			{ "shop/cashload", Shop.ListLoad },
			{ "shop/staminaload", Shop.ListLoad },
			{ "shop/premiumload", Shop.ListLoad },
			{ "shop/recommendload", Shop.RecommendLoad },
			{ "shop/goldpurchase", Shop.Purchase },
			{ "shop/staminapurchase", Shop.Purchase },
			{ "shop/rubypurchase", Shop.RubyPurchase },
			{ "shop/summonload", Shop.SummonLoad },
			{ "shop/summon", Shop.Summon },

			{ "shop/costumeload", Store.CostumeShop },
			{ "shop/premiumpurchase", Store.Unpaid },
			{ "shop/dailycashload", Store.DailyCashLoad },
			{ "iappurchasecheck/premiumcheck", Store.PurchaseCheck },
			{ "iappurchasecheck/recommendcheck", Store.PurchaseCheck },
			{ "costumeload/costumedataload", Store.CostumeData },
			{ "costumeload/playercostumeload", Store.PlayerCostumes },
			{ "costumeload/costumeunitinfo", Store.CostumeUnits },
			{ "costumeload/buy", Store.CostumeBuy },
			{ "levelupcash/load", Store.LevelUpCashLoad },
			{ "levelupcash/ispurchased", Store.IsPurchased },
			{ "familypackage/load", Store.FamilyPackageLoad },
			{ "familypackage/ispurchased", Store.IsPurchased },
			{ "changeellan/load", Store.EllanLoad },
			{ "changeellan/change", Store.EllanChange },
			{ "blackmarket/load", Store.MarketLoad },
			{ "blackmarket/allLoad", Store.MarketLoad },
			{ "blackmarket/refresh", Store.MarketRefresh },
			{ "blackmarket/buy", Store.MarketBuy },
			{ "blackmarket/guildbuy", Store.MarketGuildBuy },

			{ "logstat/logatk", Battles.LogStat },
			{ "logstat/logstat", Battles.LogStat },
			{ "infinitytower/join", Battles.InfinityJoin },
			{ "infinitytower/stepclear", Battles.InfinityStepClear },
			{ "infinitytower/defeat", Battles.InfinityDefeat },
			{ "pvp/load", Battles.PvpLoad },
			{ "relay_pvp/load", Battles.PvpLoad },
			{ "challengetower/load", Battles.ChallengeLoad },
			{ "p_raid/raidlist", Battles.RaidList },
			{ "p_raid/summonlist", Battles.RaidList },
			{ "p_raid/raidinfo", Battles.RaidInfo },
			{ "p_raid/joinload", Battles.RaidInfo },
			{ "scenario/getdata", Stage.ScenarioData },

			{ "pvp/checkconnect", Pvp.CheckConnect },
			{ "pvp/legendopencheck", Pvp.LegendOpenCheck },
			{ "pvp/useticket", Pvp.UseTicket },
			{ "pvp/victory", Pvp.Result },
			{ "pvp/defeat", Pvp.Result },
			{ "relay_pvp/victory", Pvp.Result },
			{ "relay_pvp/defeat", Pvp.Result },
			{ "pvp_matchup/matchup", Pvp.Matchup },
			{ "relay_pvp_matchup/matchup", Pvp.Matchup },
			{ "pvp_matchup/myUnitLoad", Pvp.PvpUnitLoad },
			{ "relay_pvp_matchup/myUnitLoad", Pvp.RelayUnitLoad },
			{ "p_raid/joinRaid", Pvp.JoinRaid },
			{ "p_raid/saveDamage", Pvp.SaveDamage },
			{ "p_raid/purchaseTicket", Pvp.PurchaseTicket },

			{ "godjail/load", GodJail.Load },
			{ "godjail/reset", GodJail.Reset },
			{ "godjail/reward", GodJail.Reward },
			{ "godjail/loadstage", GodJail.LoadStage },
			{ "godjail/win", GodJail.Win },
			{ "godjail/defeat", GodJail.Defeat },
			{ "godjail_matchup/matchup", GodJail.Matchup },

			{ "message/receivepresent", Mail.Receive },
			{ "message/receiveallpresent", Mail.ReceiveAll },
			{ "message/unitSelectLoad", Mail.UnitSelectLoad },
			{ "message/unitSelectReceive", Mail.UnitSelectReceive },
			{ "message/acceSelectReceive", Mail.AcceSelectReceive },

			{ "guild/guildinfo", Guild.Info },
			{ "guild/checkAttendance", Guild.CheckAttendance },
			{ "guild/attendanceReward", Guild.AttendanceRewardTake },
			{ "guild/introduceinput", Guild.TextInput },
			{ "guild/noticeinput", Guild.TextInput },
			{ "guild/secession", Guild.Secession },
			{ "guild/recommendList", Guild.RecommendList },
			{ "guild/apply", Guild.Apply },
			{ "guild/create", Guild.Create },
			{ "guild/guildmanagement", Guild.Management },
			{ "guild/masterCommission", Guild.MasterAct },
			{ "guild/appointment", Guild.MasterAct },
			{ "guild/dismissal", Guild.MasterAct },
			{ "guild/exile", Guild.MasterAct },
			{ "guild/joinAccepted", Guild.MasterAct },
			{ "guild/joinReject", Guild.MasterAct },
			{ "guild/signup", Guild.Signup },
			{ "guild/disbanded", Guild.Disband },
			{ "guild/changemark", Guild.ChangeMark },
			{ "guild/missionLoad", Guild.MissionLoad },
			{ "guild/missionAccept", Guild.MissionAct },
			{ "guild/missionCancel", Guild.MissionAct },

			{ "guildwar/areaLoad", GuildWar.AreaLoad },
			{ "guildwar/domainLoad", GuildWar.DomainLoad },
			{ "guildwar/domainDetailLoad", GuildWar.DomainDetailLoad },
			{ "guildwar/setTarget", GuildWar.SetTarget },
			{ "guildwar/setEmergencyTarget", GuildWar.SetTarget },
			{ "guildwar/checkEnemyState", GuildWar.CheckEnemyState },
			{ "guildwar/ticketpurchase", GuildWar.TicketPurchase },
			{ "guildwar_matchup/matchup", GuildWar.Matchup },
			{ "guildwar/victory", GuildWar.Result },
			{ "guildwar/defeat", GuildWar.Result },
			{ "guildwar/occupationload", GuildWar.OccupationLoad },
			{ "guildwar/checkoccupation50per", GuildWar.CheckOccupation },
			{ "guildwar/giveup", GuildWar.GiveUp },
			{ "guildwar/noticeload", GuildWar.NoticeLoad },
			{ "guildwar/noticeinput", GuildWar.NoticeInput },
			{ "guildwar/rankload", GuildWar.MemberLoad },
			{ "guildwar/memberinfoload", GuildWar.MemberLoad },
			{ "guildwar/guildrankload", GuildWar.GuildRankLoad },
			{ "guildwar/guildrankload_bakcup", GuildWar.GuildRankLoad },
			{ "guildwar/rewardload", GuildWar.RewardLoad },
			{ "guildwar/reward", GuildWar.Reward },
			{ "guildwar/userDetailLoad", GuildWar.UserDetailLoad },
			{ "guildwar/regist_mercenary", GuildWar.Mercenary },
			{ "guildwar/cancel_mercenary", GuildWar.Mercenary },

			{ "challengetower/challbattleload", Dungeons.ChallengeBattleLoad },
			{ "challengetower/win", Dungeons.ChallengeWin },
			{ "infinitytower/loadinfo", Dungeons.DailyLoadInfo },
			{ "specialdungeon/specialopencheck", Dungeons.SpecialOpenCheck },
			{ "specialdungeon/loadinfo", Dungeons.SpecialLoadInfo },
			{ "specialdungeon/buyticket", Dungeons.SpecialBuyTicket },
			{ "specialdungeon/join", Dungeons.SpecialJoin },
			{ "specialdungeon/clear", Dungeons.SpecialClear },
			{ "specialdungeon/fail", Dungeons.SpecialFail },
			{ "ruins/load", Dungeons.RuinsLoad },
			{ "unit/ruinsSelectLoad", Dungeons.RuinsSelectLoad },

			{ "mission/reward", Missions.MissionReward },
			{ "mission/eventcheck", Missions.EventCheck },
			{ "mission/eventreward", Missions.EventReward },
			{ "familymission/load", Missions.FamilyMission },
			{ "familylevelreward/load", Missions.LevelReward },
			{ "guidemission/load", Missions.GuideLoad },
			{ "guidemission/loadonecount", Missions.GuideCount },
			{ "guidemission/reward", Missions.GuideReward },
			{ "quest/acceptquest", Missions.AcceptQuest },
			{ "quest/questcomplete", Missions.QuestComplete },
			{ "player/defeatreward", Missions.DefeatReward },
			{ "player/defeatreward2", Missions.DefeatReward },
			{ "player/defeatreward3", Missions.DefeatReward },
			{ "player/defeatreward4", Missions.DefeatReward },
			{ "continuelogin/load", Missions.LoginLoad },
			{ "continuelogin/getunit", Missions.LoginBonus },
			{ "event_attendance/rewardCheck", Missions.EventRewardCheck },
			{ "unit/encyclopediaload", Missions.EncyclopediaLoad },
			{ "unit/encyclopedia_one_unit_load", Missions.EncyclopediaOne },
			{ "unit/encyclopediamenuload", Missions.EncyclopediaMenu },
			{ "unit/encyclopediareward", Missions.EncyclopediaReward },
			{ "unit/recommend_equipment", Missions.RecommendEquipment },

			{ "assessment/assessmentload", Contents.AssessmentLoad },
			{ "assessment/write", Contents.AssessmentWrite },
			{ "assessment/recommend", Contents.AssessmentAct },
			{ "assessment/delete", Contents.AssessmentAct },
			{ "chat/charload", Contents.ChatLoad },
			{ "chat/write", Contents.ChatWrite },
			{ "chat/whisper", Contents.ChatWhisper },
			{ "upgradestonepackage/load", Contents.StonePackageLoad },
			{ "upgradestonepackage/load2", Contents.StonePackageLoad },
			{ "upgradestonepackage/purchase", Contents.StonePackageBuy },
			{ "upgradestonepackage/purchase2", Contents.StonePackageBuy },
			{ "upgradestonepackage/close", Contents.StonePackageClose },
			{ "upgradestonepackage/close2", Contents.StonePackageClose },
			{ "packageshop/load", Contents.PackageShopLoad },
			{ "packageshop/checkpackage", Contents.PackageCheck },
			{ "shop/specialsummonload", Contents.SpecialSummonLoad },
			{ "shop/specialselect", Contents.SpecialSelect },
			{ "shop/specialsummon", Contents.SpecialSummon },
			{ "shop/specialsummonreset", Contents.SpecialSummonReset },
			{ "accountmanage/checkname", Contents.CheckName },
			{ "shop/purchaserename", Contents.PurchaseRename },
			{ "shop/changename", Contents.ChangeName },
			{ "shop/mileage_reward", Contents.MileageReward },
			{ "town/webclicked", Contents.WebClicked },
			{ "item/getallrecipe", Contents.GetAllRecipe },
			{ "item/productionitem", Contents.ProductionItem },
			{ "item/getoneiteminfo", Contents.GetOneItemInfo },
			{ "item/load_upgrade_stone", Contents.LoadUpgradeStone },
			{ "item/create_upgrade_stone", Contents.CreateUpgradeStone },
			{ "item/create", Contents.Create },
			{ "item/stageview", Contents.StageView },
			{ "item/specialstageview", Contents.SpecialStageView },
			{ "unit/accOpen", Contents.AccOpen },
			{ "unit/upgradeload", Contents.UpgradeLoad },
			{ "unit/itemUpgrade", Contents.ItemUpgrade },
			{ "unit/retrade", Contents.Retrade },
			{ "unit/unitalladd", Contents.UnitAllAdd },
			{ "unit_storage/load", Contents.StorageLoad },
			{ "unit_storage/storage", Contents.StorageMove },
			{ "unit_storage/remove", Contents.StorageMove },
			{ "unit_storage/storageadd", Contents.StorageAdd },
			{ "unit_transcendance/transcendance", Contents.Transcendance },

			{ "inven/load", Items.Load },
			{ "item/sell", Items.Sell },
			{ "item/combination", Items.Combination },
		};

		public static JObject Answer(string page, JObject request, Player player)
		{
			string command = request.Value<string>("command");
			player.RegenStamina();
			Call call = new Call(request, player);
			Func<Call, JObject> handler;
			if (Table.TryGetValue(page + "/" + command, out handler) || Table.TryGetValue(page + "/*", out handler)) {
				return handler(call);
			}
			return call.Notice("The stand-in server does not serve " + page + ".jsp " + command + ".");
		}
	}
}
