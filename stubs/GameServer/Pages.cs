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
			{ "friend/friendload", Town.FriendLoad },
			{ "message/loadpresentmessage", Town.LoadPresentMessage },
			{ "mission/missionload", Town.MissionLoad },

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
			{ "shop/recommendload", Shop.ListLoad },
			{ "shop/goldpurchase", Shop.Purchase },
			{ "shop/staminapurchase", Shop.Purchase },
			{ "shop/rubypurchase", Shop.RubyPurchase },
			{ "shop/summonload", Shop.SummonLoad },
			{ "shop/summon", Shop.Summon },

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
