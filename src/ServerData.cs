/*
 * Holds the client's session, player and screen state as static fields that server replies and
 * other screens read and write, along with the small helpers around them. At start,
 * setServerDataValues fills the device values and the saved language. setUserinfo copies a
 * view-map reply into the player fields through read, which keeps a field when the reply lacks its
 * key, and resetGame clears the session and loads the intro scene. xorOperateFunc is a
 * self-inverse transform for guarded model values. The hot-time and costume sections each keep
 * their own collections, which are rebuilt or merged from reply arrays and then searched by the
 * getters, and the time helpers turn second counts into display texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace EVNEREN
{
	/// <summary>
	/// The client's shared state: the player and session values that the server's replies set, the
	/// data tables the parsers fill (ServerData.Tables.cs), and the helpers that open the common
	/// dialogs, the loading covers and the scenes and play the sounds (ServerData.Dialogs.cs,
	/// ServerData.Town.cs).
	/// </summary>
	public partial class ServerData
	{
		/// <summary>
		/// The server the session talks to, kept in serverType; an unassigned serverType reads as
		/// DEV, the enum's first member.
		/// </summary>
		public enum SERVER_TYPE
		{
			DEV,
			DEV3,
			QA,
			LIVE
		}

		/// <summary>
		/// A costume's standing. addCostume and getStateCostume give use when the costume is on a
		/// unit (playerunit_id not 0) and buy when it is owned but unworn; getStateCostume gives
		/// wait when the player has no such costume.
		/// </summary>
		public enum _costumeState
		{
			wait,
			buy,
			use,
			finish
		}

		/// <summary>
		/// The kind of target the where-to-get links were opened for, kept in selectPathType next
		/// to the unit, item and stage fields of that region.
		/// </summary>
		public enum SelectPathType
		{
			UNIT,
			ITEM,
			EQUIPMENT
		}

		#region value guard
		/// <summary>
		/// The key the guarded model values are stored with.
		/// </summary>
		private const int XOR_KEY = 0x2B5A1C37;

		/// <summary>
		/// The value guard of the models: a value is stored as value XOR key, so passing it through
		/// twice gives it back. int, long, float and string keep their type (a string char by
		/// char); null stays null.
		/// </summary>
		public static object xorOperateFunc(object value)
		{
			// The type tests run in this order and the first match returns; a boxed value of any
			// other type, such as a double, short or bool, falls through unchanged.
			if (value is int) {
				return (int)value ^ XOR_KEY;
			}
			// The int key widens to long with its upper bits clear, so only the lower 32 bits of a
			// long are changed and the upper half is stored as is.
			if (value is long) {
				return (long)value ^ XOR_KEY;
			}
			// A float is XORed on its raw bits, not its numeric value, so the stored float means
			// nothing as a number; flipping the same bits back gives the exact original.
			if (value is float) {
				return BitConverter.Int32BitsToSingle(BitConverter.SingleToInt32Bits((float)value) ^ XOR_KEY);
			}
			string text = value as string;
			if (text != null) {
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++) {
					// A char holds only 16 bits, so each UTF-16 unit is flipped by the key's low
					// 16 bits; the result can hold control characters or unpaired surrogates, so
					// it is a stored form, not text to show.
					chars[i] = (char)(chars[i] ^ (XOR_KEY & 0xFFFF));
				}
				return new string(chars);
			}
			return value;
		}
		#endregion

		#region session and device
		public static SERVER_TYPE serverType;
		/// <summary>
		/// English until setServerDataValues replaces it with the saved PlayerPrefs choice;
		/// getSaveLangFileName builds its archive name from this number.
		/// </summary>
		public static int lang = (int)LanguageType.English;
		public static int svr;
		public static string platform;
		public static string os;
		public static string osVersion;
		public static string device;
		public static string market;
		public static string country;
		public static string serverNum;
		public static int shardingServer;
		public static string logServer;
		public static string logKey;
		/// <summary>
		/// resetGame clears this only when toLogin is true.
		/// </summary>
		public static string account;
		public static string npaCode;
		public static string npToken;
		public static string loginType;
		/// <summary>
		/// Part of the once-a-day package popup key in packageFirstPopUpCheck; resetGame clears it
		/// together with heroid.
		/// </summary>
		public static string uid;
		public static string connectValue;
		public static long connectTime;
		public static bool connectError;
		public static bool isServerSelect;
		public static int isRefundMode;
		public static bool isJapanUser;
		public static string japanRefundUrl;
		public static string closeStr;
		public static bool isShowLinkageToast;
		public static string csvHashValue;
		public static long pauseRealtime;
		/// <summary>
		/// setServerDataValues sets this to 600.
		/// </summary>
		public static long disconnectTimeOut;
		public static bool isTapjoyOn;
		public static bool isMATOn;
		public static bool isRealPurchaseOn;
		public static bool androidReview;
		public static string marketUrl;
		public static string probabilityUrl;
		public static string webEventUrl;
		public static bool isShowWebEventButton;
		public static string tmpQALogId;
		#endregion

		#region options
		public static bool optionBGMOn = true;
		public static bool optionEffectSoundOn = true;
		public static float optionBGMVol = 1f;
		public static float optionEffectSoundVol = 1f;
		public static bool stageClearVibration;
		#endregion

		#region player
		public static string playerName;
		public static string heroid;
		public static string heroCostumeid;
		public static int heroTranscendance;
		public static bool heroSelected;
		public static string firstHero;
		public static int level;
		public static float exp;
		public static float expmax;
		public static long gold;
		public static int cash;
		/// <summary>
		/// setUserinfo fills stamina, staminamax and gentime. refreshStaminaLocalPush schedules its
		/// notice at gentime plus 300 seconds per further missing point: 7 of 10 stamina with
		/// gentime 120 gives 120 + 2 × 300 = 720 seconds.
		/// </summary>
		public static int stamina;
		public static int staminamax;
		public static float gentime;
		public static int societypoint;
		public static int ellan;
		public static long ellanpoint;
		public static int hcoin;
		public static int advcoin;
		public static int godjailBadge;
		public static string guild;
		public static int guild_grade;
		public static int guildcoin;
		public static int guildPoint;
		public static int activation;
		public static int iconUnLockStep;
		public static int hardModeOn;
		public static int myUnitCountLog;
		public static int forceresetellancost;
		public static float grindDiscountRate;
		public static int ruinspush;
		public static int tutorialcount;
		/// <summary>
		/// initTownReferences clears this together with the town objects.
		/// </summary>
		public static PlayerInfo playerinfo;
		#endregion

		#region stages and contents
		public static int stageNum;
		public static int stageNumHard;
		public static int currentStageNum;
		public static int nextStageNum;
		public static int selectedStageNum;
		public static bool isCurrentStageCleared;
		public static JToken stageLoadedData;
		public static JArray tmpTeamList;
		public static JArray unitMaxLevelRewardList;
		public static int isPortal;
		public static bool isAutoStage;
		public static bool autoHeroCheck;
		public static bool maxLvCheck;
		public static bool autoEquipmentCheck;
		public static bool autoRaidCheck;
		public static bool autoFailedCheck;
		public static bool autoRuneCheck;
		public static bool isGoldUp;
		public static bool isItemUp;
		public static bool isUnitUp;
		public static int currentDifficulty;
		public static int currentDailyDungeonDay;
		public static int dailySex;
		public static string dayOfWeekLog;
		public static string CurrentStage;
		public static int currentSpecialDungeon;
		public static int currentSpecialFloor;
		public static int specialdungeonMap;
		public static int challengeNowFloor;
		public static int godjailCurrentStageNum;
		public static int godjailSeasonType;
		public static JArray godJailEnemyList;
		public static JArray godJailEnemyCostumeList;
		public static JToken godJailEnemyInfo;
		public static float godJailRecoverNormalHp;
		public static float godJailRecoverNormalMp;
		public static float godJailRecoverDifficultHp;
		public static float godJailRecoverDifficultMp;
		public static int personalRaidBoss = -1;
		public static string raidBossSummoner;
		public static bool isRaidboss;
		public static bool isPvpJoined;
		public static bool legendExit;
		public static int encyclopediRewardNum;
		public static bool SKILLTUTORIALCHECK;
		public static bool isTutorialDialog;
		public static bool gonexttuto;
		public static bool defeatreward;
		public static bool defeatreward2;
		public static bool defeatreward3;
		public static bool defeatreward4;
		#endregion

		#region guild war
		public static int areaNum;
		public static int detailAreaNum;
		public static int domainNum;
		public static int defenseNum;
		public static int GuildWarArea;
		public static int GuildWarDetailArea;
		public static int GuildWarDomain;
		public static int TargetArea;
		public static int TargetDetailArea;
		public static int TargetDomain;
		public static int TargetType;
		public static int battleJoinScore;
		public static int killScore;
		public static int masterKillScore;
		public static int lastKillScore;
		public static JToken guildwarMatchupData;
		#endregion

		#region path to an item, unit or stage (the "where to get it" links)
		public static SelectPathType selectPathType;
		public static long selectPathUnitId;
		public static string selectPathItemid;
		public static string selectPathFirstItemid;
		public static int selectPathNeedCount;
		public static int selectPathStageNum;
		public static long nowSeletedHeroUnitId;
		#endregion

		#region which screen to open when the town loads
		public static bool TOWNLOADCOMPLETE;
		public static bool QUESTLOAD;
		public static bool MISSIONLOAD;
		public static bool STAGELOAD;
		public static bool NEXTSTAGELOAD;
		public static bool MAXLVSTAGELOAD;
		public static bool UNITLOAD;
		public static bool SUMMONLOAD;
		public static bool INVENLOAD;
		public static bool EQUIPLOAD;
		public static bool ENCYCLOPEDIALOAD;
		public static bool PATHLOAD;
		public static bool PRESENTLOAD;
		public static bool GOLDSHOPLOAD;
		public static bool STAMINASHOPLOAD;
		public static bool CASHSHOP;
		public static bool ZODIACLOAD;
		public static bool GODJAILLOAD;
		public static bool GUILDWARLOAD;
		public static bool GUILDWARREWARD;
		public static bool GUILDRAIDLOAD;
		public static bool PRAIDLOAD;
		public static bool TOWERLOAD;
		public static bool INFINITYLOAD;
		public static bool PVPLOAD;
		public static bool PVPPROTO01LOAD;
		public static bool RELAYPVPLOAD;
		public static bool SPECIALDUNGEONLOAD;
		public static bool PRODUCTIONLOAD;
		public static bool PRODUCTIONFORSPECIALDUNGEONLOAD;
		public static bool ISWARPGUILDTOWN;
		public static bool TOWERCHECK;
		public static bool INFINITYCHECK;
		public static bool RAIDCHECK;
		public static bool PVPCHECK;
		public static bool GODJAILCHECK;
		public static bool GUILDWARCHECK;
		public static bool SPECIALDUNGEONCHECK;
		#endregion

		#region new-content markers
		public static bool newUnit;
		public static bool newUnitEquipCheck;
		public static bool newItem;
		public static bool newEquip;
		public static bool newRune;
		/// <summary>
		/// checkNewPresent sets this when a reply carries newpresent 1, then refreshes the
		/// indicators.
		/// </summary>
		public static bool newMessage;
		public static bool newAchieve;
		public static bool newEventAchive;
		public static bool newDailyMission;
		public static bool newWeeklyMission;
		public static bool newEncyclopedia;
		public static bool newFamilyReward;
		public static bool newFamilyMissionReward;
		public static bool newFriendPresent;
		public static bool newFriendRequest;
		public static bool newFreeSummon;
		public static bool newSpecialSummon;
		public static bool newRecipe;
		public static bool newTraining;
		public static bool newTrainingAlert;
		public static bool newGuildwarNotice;
		public static bool newAccountLevelReward;
		public static bool newLevelUpCash;
		public static bool newLevelUpCash2;
		public static bool newLevelUpCash3;
		public static bool newLevelUpCash4;
		public static bool newLevelUpCash5;
		public static bool levelupcashDisable;
		public static bool levelupcashDisable2;
		public static bool levelupcashDisable3;
		public static bool levelupcashDisable4;
		public static bool levelupcashDisable5;
		public static bool levelupcashPurchase1;
		public static bool levelupcashPurchase2;
		public static bool levelupcashPurchase3;
		public static bool levelupcashPurchase4;
		public static bool levelupcashPurchase5;
		public static bool isContinueLogin;
		public static bool isEventLogin;
		public static bool isgetLoginReward;
		public static bool iscanLoginReward;
		public static int typeLoginReward = -1;
		public static bool viewAttendance;
		/// <summary>
		/// packageFirstPopUpCheck returns at once while this is false.
		/// </summary>
		public static bool isfamilyPackage;
		public static int familyPackageType;
		public static bool isMileageReward;
		public static bool isRotationPackage;
		public static bool isOneDollarPackage;
		public static bool isGuildAttendance;
		public static bool isMasterChange;
		public static bool isHalloween;
		public static bool isLoginPlacementOn;
		public static bool canPurchaseUpgradeStonePackage;
		public static bool canPurchaseUpgradeStonePackage2;
		public static bool packagenotload;
		public static bool isPurchaseClicked;
		public static bool isGuideTooltip;
		public static bool advRefresh;
		public static bool goldRefresh;
		public static bool honorRefresh;
		public static bool isHeroItem;
		public static bool isRecommend;
		public static bool isShopOpen;
		public static GameObject shopReturnObj;
		#endregion

		#region town
		/// <summary>
		/// The starting town, until a reply with a town key replaces it in setUserinfo.
		/// </summary>
		public static string CurrentTown = "TOWN1";
		public static string beforeTown;
		public static string lastTown;
		public static string blackmarketNpc;
		/// <summary>
		/// initTownReferences drops townmanager and the panels below before another scene loads.
		/// getInterfaceManager falls back to finding the Interface object when townmanager or its
		/// info is null.
		/// </summary>
		public static TownManager townmanager;
		public static TownBG3DManager townBG3DManager;
		public static GameCenterUtilManager gameCenterMgr;
		public static GameObject dialogPanel;
		public static GameObject popUpPanel;
		public static GameObject teamDialogPanel;
		public static GameObject beforeUiObject;
		public static string ClickObjectName;
		public static int isDialog;
		public static float x;
		public static float px;
		public static float py;
		public static float startX;
		public static float endX;
		public static float topY;
		public static float bottomY;
		public static bool townLabelFadeCheck;
		public static bool isTownMapLoadComplete;
		public static bool isBackKeyLock;
		public static bool townCutScene;
		public static JArray townCutSceneData;
		public static JArray cutSceneData;
		public static CutSceneManager.CUTSCENETYPE cutSceneType;
		public static SceneChangeFadeInManager.LOADING_TYPE loadingType;
		public static JArray speechData;
		/// <summary>
		/// addGuideMissionProgress copies guideMission's progress into guideModel and marks it
		/// ended once progress reaches clearcount, e.g. 3 of 3.
		/// </summary>
		public static GuideMissionModel guideModel;
		public static JToken guideMission;
		public static JArray missionList;
		#endregion

		#region chat
		public static bool ischat;
		public static bool isMultiChat;
		public static int channel;
		public static int langChannel = 1000;
		public static int chatlang;
		public static long currentID = -1;
		public static long whispercurrentID;
		public static long systemID;
		public static long adminID;
		public static BetterList<ChatModel> totalChatList = new BetterList<ChatModel>();
		#endregion

		#region limits and constants
		public static int PLAYERMAXLEVEL;
		public static long[] playerExpTabel = new long[0];
		public static BetterList<int> UNITMAXLEVEL_ARRAY = new BetterList<int>();
		public static int UNITMAXLEVEL = 60;
		public static int UNITMAXGRADE = 6;
		public static int UNITENCHANTMAX = 15;
		public static int UNITMAXCOUNT = 200;
		public static int RELAYPVPMAXCOUNT = 15;
		public static int RUNE_MAX_LEVEL = 15;
		public static int ACCESSORYMAXLEVEL = 15;
		public static int ACCESSORYMAXGRADE = 6;
		public static int accessoryMaxInven = 100;
		public static int accessoryMaxPage = 1;
		public static int MaxExpansionPage = 5;
		public static int PageExpansionCash = 100;
		public static int SOCIETYPOINTMAX = 1000;
		public static int MAXSTAGENUM = 1010;
		public static int MISSIONLOCK = 104;
		public static int DAILYLOCK = 106;
		public static int PVPLOCK = 108;
		public static int CHALLENGELOCK = 110;
		public static int RAIDLOCK = 201;
		public static int BLACKMARKETLOCK = 203;
		public static int TRAININGLOCK = 205;
		public static int RELAYPVPLOCK = 512;
		public static int GODJAILTABBLOCK = 303;
		public static int SPECIALDUNGEON_LOCK = 10105;
		public static float LONG_PRESS_DELAY = 0.5f;
		public static float CHAT_DELAY = 5f;
		public static float chatFadeinTime = 0.3f;
		public static float INTERFACETIME = 5f;
		public static float WorldScale = 1f;
		public static int unitMaxBaseHp;
		public static int unitMaxBaseAtk;
		public static int unitMaxBaseMAtk;
		public static int unitMaxBasePDef;
		public static int unitMaxBaseMDef;
		#endregion

		/// <summary>
		/// Sets the device values (platform, os, market, country) and the session defaults; the
		/// language comes from the saved choice.
		/// </summary>
		public static void setServerDataValues()
		{
			// platform, os and market are fixed strings here, while osVersion and device come from
			// the running system.
			platform = "android";
			os = "android";
			osVersion = SystemInfo.operatingSystem;
			device = SystemInfo.deviceModel;
			market = "google";
			// RegionInfo.CurrentRegion follows the device's regional settings, not its location,
			// and gives a two-letter code such as US.
			country = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
			// A stored lang wins; the current value is only the default when nothing was saved.
			// Chat starts in the same language.
			lang = PlayerPrefs.GetInt("lang", lang);
			chatlang = lang;
			disconnectTimeOut = 600;
			connectError = false;
		}

		/// <summary>
		/// Takes the player's values from the view-map reply: level and experience, gold, cash,
		/// stamina, the leader hero, the stage progress and the guild; a field the reply lacks
		/// keeps its value.
		/// </summary>
		public static void setUserinfo(JToken info)
		{
			// Each field passes its own current value as the fallback, so a partial reply updates
			// only the keys it carries. The JSON keys differ from some field names, e.g. needexp
			// feeds expmax.
			playerName = read(info, "playername", playerName);
			heroid = read(info, "heroid", heroid);
			heroCostumeid = read(info, "herocostumeid", heroCostumeid);
			heroTranscendance = read(info, "herotranscendance", heroTranscendance);
			level = read(info, "level", level);
			exp = read(info, "exp", exp);
			expmax = read(info, "needexp", expmax);
			gold = read(info, "gold", gold);
			cash = read(info, "cash", cash);
			stamina = read(info, "stamina", stamina);
			staminamax = read(info, "staminamax", staminamax);
			gentime = read(info, "gentime", gentime);
			societypoint = read(info, "societypoint", societypoint);
			ellan = read(info, "ellan", ellan);
			ellanpoint = read(info, "ellanpoint", ellanpoint);
			stageNum = read(info, "stagenum", stageNum);
			stageNumHard = read(info, "stagenumhard", stageNumHard);
			guild = read(info, "guild", guild);
			guild_grade = read(info, "guild_grade", guild_grade);
			activation = read(info, "activation", activation);
			// town and speechdata are replaced only when the reply has the key.
			if (info["town"] != null) {
				CurrentTown = info.Value<string>("town");
			}
			if (info["speechdata"] != null) {
				speechData = info.Value<JArray>("speechdata");
			}
		}

		private static T read<T>(JToken info, string key, T current)
		{
			// Indexing a JToken by a missing key yields null, which read treats like a JSON null.
			JToken value = info[key];
			if (value == null || value.Type == JTokenType.Null) {
				return current;
			}
			// Value<T> converts the token, e.g. a numeric string to int. A value that cannot be
			// converted throws out of setUserinfo, and the fields read before it keep their new
			// values.
			return value.Value<T>();
		}

		/// <summary>
		/// Drops the session and goes back to the title (after a connection error or a language
		/// change). toLogin keeps nothing of the current account.
		/// </summary>
		public static void resetGame(bool toLogin)
		{
			// Clears the error flag and restores normal time, so the intro scene does not start
			// paused or sped up by an earlier timeScale change.
			connectError = false;
			Time.timeScale = 1f;
			ServerLoadingDelete();
			// heroid and uid are dropped in both cases; only toLogin also drops account, so the
			// other reset keeps the account.
			heroid = null;
			uid = null;
			if (toLogin) {
				account = null;
			}
			Application.LoadLevel("intro");
		}

		/// <summary>
		/// The saved language archive of the current language.
		/// </summary>
		public static string getSaveLangFileName()
		{
			// With lang 1 the name is langCsvFile_1, so changing lang changes which archive is
			// read.
			return "langCsvFile_" + lang;
		}

		public static int randomRange(int min, int max)
		{
			// Unity's integer Range excludes max, so randomRange(1, 3) gives 1 or 2; with min
			// equal to max it returns min.
			return UnityEngine.Random.Range(min, max);
		}

		public static void SetLayerRecursively(GameObject obj, int layer)
		{
			// A null object only ends its own branch. Every child is recursed into, so the whole
			// hierarchy below obj takes the layer.
			if (obj == null) {
				return;
			}
			obj.layer = layer;
			foreach (Transform child in obj.transform) {
				SetLayerRecursively(child.gameObject, layer);
			}
		}

		#region number and time texts
		public static string getNumberFormatComma(double value)
		{
			// N0 rounds to whole units and uses the current culture's group separator, so
			// 1234567.6 shows 1,234,568 under an English culture.
			return string.Format("{0:N0}", value);
		}

		public static string getWealthFormatComma(double value)
		{
			// Uses the same format as getNumberFormatComma, as a separate entry point for wealth
			// values.
			return string.Format("{0:N0}", value);
		}

		/// <summary>
		/// Korean won prices carry the currency sign and thousands separators; other prices stay.
		/// </summary>
		public static string changeKRWprice(string price)
		{
			double value;
			// TryParse uses the current culture, so a price that already has a currency sign fails
			// and is returned untouched; 15000 becomes ₩15,000.
			if (price != null && double.TryParse(price, out value)) {
				return "\u20A9" + string.Format("{0:N0}", value);
			}
			return price;
		}

		/// <summary>
		/// Hours, minutes and seconds: 3725 seconds gives "01:02:05".
		/// </summary>
		public static string TimeText(double seconds)
		{
			// Negative times clamp to zero. TotalHours is not capped at 24, so 90000 seconds shows
			// 25:00:00.
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
			return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}

		/// <summary>
		/// Minutes and seconds: 125 seconds gives "02:05".
		/// </summary>
		public static string TimeText2(double seconds)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
			// The minutes likewise run past 59: 3725 seconds gives 62:05.
			return string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
		}

		/// <summary>
		/// A remaining time in its largest units: "1d 02h", "02h 05m" or "05m 09s".
		/// </summary>
		public static string TimeText3(double seconds)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
			// 90061 seconds is 1 day and 1 hour and gives 1d 01h. 3725 seconds falls to the hour
			// branch and gives 01h 02m. Below an hour, 309 seconds gives 05m 09s; each branch
			// drops the smaller units.
			if (span.TotalDays >= 1) {
				return string.Format("{0}d {1:00}h", (int)span.TotalDays, span.Hours);
			}
			if (span.TotalHours >= 1) {
				return string.Format("{0:00}h {1:00}m", (int)span.TotalHours, span.Minutes);
			}
			return string.Format("{0:00}m {1:00}s", span.Minutes, span.Seconds);
		}

		/// <summary>
		/// The time to the next stamina point: "m:ss".
		/// </summary>
		public static string TimeText4(double seconds)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
			// Minutes are not padded: 65 seconds gives 1:05, and 725 gives 12:05.
			return string.Format("{0}:{1:00}", (int)span.TotalMinutes, span.Seconds);
		}

		/// <summary>
		/// Whole days left, then hours: "3d 04h", or "04:05:06" under a day.
		/// </summary>
		public static string TimeTextDay(double seconds)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
			// 100000 seconds is 1 day 3 hours 46 minutes 40 seconds and shows 1d 03h; under a day
			// TimeText's full clock is used.
			if (span.TotalDays >= 1) {
				return string.Format("{0}d {1:00}h", (int)span.TotalDays, span.Hours);
			}
			return TimeText(seconds);
		}
		#endregion

		#region hot time
		/// <summary>
		/// Keyed by the reply's type string; hotTimeList holds the same model objects in reply
		/// order.
		/// </summary>
		private static Dictionary<string, HotTimeModel> hotTimeHash = new Dictionary<string, HotTimeModel>();
		private static BetterList<HotTimeModel> hotTimeList = new BetterList<HotTimeModel>();

		/// <summary>
		/// Reads the town reply's "hottimelist": each entry's "type" (gold, fragment, ...), "ison"
		/// and "isfamilytime".
		/// </summary>
		public static void setHotTime(JToken receiveData)
		{
			// Both collections are emptied first, so a reply without hottimelist leaves no hot
			// times at all rather than the previous ones.
			hotTimeHash.Clear();
			hotTimeList.Clear();
			JArray list = receiveData.Value<JArray>("hottimelist");
			if (list == null) {
				return;
			}
			for (int i = 0; i < list.Count; i++) {
				HotTimeModel model = new HotTimeModel();
				model.isOn = list[i].Value<bool>("ison");
				model.isFamilyTime = list[i].Value<bool>("isfamilytime");
				// A repeated type overwrites its map entry, while the list keeps both models.
				hotTimeHash[list[i].Value<string>("type")] = model;
				hotTimeList.Add(model);
			}
		}

		/// <summary>
		/// The hot time of that kind; a kind the server did not send is off.
		/// </summary>
		public static HotTimeModel getHotTimeModel(string type)
		{
			HotTimeModel model;
			if (type != null && hotTimeHash.TryGetValue(type, out model)) {
				return model;
			}
			// The fallback model is new on every call and never stored, so changes a caller makes
			// to it are lost.
			return new HotTimeModel();
		}

		public static BetterList<HotTimeModel> getHotTimeList()
		{
			// The shared list itself is returned, and the next setHotTime empties and refills it
			// in place.
			return hotTimeList;
		}
		#endregion

		#region costumes
		public static BetterList<costumeModel> costumeList = new BetterList<costumeModel>();
		public static BetterList<playerUnit> playerUnitList = new BetterList<playerUnit>();
		/// <summary>
		/// The costumes the player owns.
		/// </summary>
		public static BetterList<playerCostume> gltPlayerCostume = new BetterList<playerCostume>();
		/// <summary>
		/// The costumes of the opponents' units.
		/// </summary>
		private static BetterList<playerCostume> enemyCostumeList = new BetterList<playerCostume>();

		public static void addPlayerCostume(JArray list, BetterList<costumeModel> models)
		{
			addCostume(gltPlayerCostume, list, models);
		}

		public static void addEnemyCostume(JArray list, BetterList<costumeModel> models)
		{
			addCostume(enemyCostumeList, list, models);
		}

		/// <summary>
		/// Merges reply entries into target. Each entry becomes a playerCostume and takes its data
		/// from the first costumeModel with the same id; with no match it stays as built. It then
		/// gets use or buy from whether it is on a unit, and replaces an existing entry with the
		/// same costume and unit ids.
		/// </summary>
		private static void addCostume(BetterList<playerCostume> target, JArray list, BetterList<costumeModel> models)
		{
			// A null array adds nothing and leaves target as it was.
			if (list == null) {
				return;
			}
			for (int i = 0; i < list.Count; i++) {
				playerCostume costume = new playerCostume(list[i]);
				for (int j = 0; j < models.size; j++) {
					if (models[j].costume_id == costume.costume_id) {
						costume.setData(models[j]);
						break;
					}
				}
				// A playerunit_id of 0 means worn by no unit, the same rule getStateCostume and
				// findWorn use.
				costume.costume_state = costume.playerunit_id != 0 ? _costumeState.use : _costumeState.buy;
				// Only the first matching old entry is removed and the new one is appended, so a
				// re-sent costume moves to the end of the list; the same costume on two units
				// stays as two entries.
				for (int j = 0; j < target.size; j++) {
					if (target[j].costume_id == costume.costume_id && target[j].playerunit_id == costume.playerunit_id) {
						target.RemoveAt(j);
						break;
					}
				}
				target.Add(costume);
			}
		}

		public static playerCostume getPlayerCostume(string costumeId)
		{
			// Returns the first entry with this costume id, so with copies on several units the
			// result, and getStateCostume's answer, depend on list order.
			for (int i = 0; i < gltPlayerCostume.size; i++) {
				if (gltPlayerCostume[i].costume_id == costumeId) {
					return gltPlayerCostume[i];
				}
			}
			return null;
		}

		/// <summary>
		/// wait: not owned; buy: owned and worn by no unit; use: worn.
		/// </summary>
		public static _costumeState getStateCostume(string costumeId)
		{
			playerCostume costume = getPlayerCostume(costumeId);
			if (costume == null) {
				return _costumeState.wait;
			}
			return costume.playerunit_id != 0 ? _costumeState.use : _costumeState.buy;
		}

		/// <summary>
		/// The costume the player's unit (by its server id) wears, or null.
		/// </summary>
		public static playerCostume getUseCostume(long unitServerId)
		{
			return findWorn(gltPlayerCostume, unitServerId);
		}

		public static playerCostume getUseEnemyCostume(long unitServerId)
		{
			return findWorn(enemyCostumeList, unitServerId);
		}

		private static playerCostume findWorn(BetterList<playerCostume> list, long unitServerId)
		{
			// 0 is the unworn marker, so it gets null before the search instead of matching an
			// unworn costume.
			if (unitServerId == 0) {
				return null;
			}
			for (int i = 0; i < list.size; i++) {
				// The first match wins; if one unit appears in two entries, the earlier one in the
				// list is returned.
				if (list[i].playerunit_id == unitServerId) {
					return list[i];
				}
			}
			return null;
		}
		#endregion
	}
}
