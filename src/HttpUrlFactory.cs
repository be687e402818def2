/// <summary>
/// Builds and holds the absolute addresses the client uses to reach server pages and asset bundles.
/// A base address comes from the GAME_SERVER environment variable or a loopback default. HOST and
/// the CDN and data prefixes are built from that base, and each endpoint field is HOST plus a page
/// name, fixed once when the class initializes. Because the endpoints copy HOST's value at that
/// moment, changing HOST later leaves them stale until setUrl rebuilds them. getAssetBundleUrl
/// builds a bundle folder from CDN_URL, the server type, the runtime platform and an optional
/// bundleServerDir.
/// </summary>
public class HttpUrlFactory
{
	/// <summary>
	/// Being const, its value is compiled into any code that reads it, so it cannot be changed at
	/// runtime.
	/// </summary>
	public const bool IS_USING_LOCAL_BUNDLE = false;

	/// <summary>
	/// The fallback applies only when the variable is unset, because GetEnvironmentVariable then
	/// returns null. The prefixes below are appended directly, so any value should end with a
	/// slash.
	/// </summary>
	public static string GAME_SERVER = System.Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080/";
	public static string HOST = GAME_SERVER + "jsp/cc/";
	/// <summary>
	/// Ends in an underscore, so it is a prefix that callers must complete before use, not a full
	/// address.
	/// </summary>
	public static string HOSTFILE_URL = GAME_SERVER + "game-cdn/data/serverUrl_";
	/// <summary>
	/// Root that getAssetBundleUrl extends with environment, platform and directory segments.
	/// </summary>
	public static string CDN_URL = GAME_SERVER + "assetbundle/";
	public static string DATA_URL = GAME_SERVER + "data/";

	/// <summary>
	/// Each endpoint is HOST plus a page name, evaluated once. Later changes to HOST do not reach
	/// these fields unless setUrl runs.
	/// </summary>
	public static string VIEWMAP = HOST + "viewmap.jsp";
	public static string TOWN = HOST + "town.jsp";
	public static string STAGE = HOST + "stage.jsp";
	public static string TESTSTAGE = HOST + "dveloper_test_stage.jsp";
	public static string SCENARIO = HOST + "scenario.jsp";
	public static string STAGELOAD = HOST + "stageload.jsp";
	public static string TESTSTAGELOAD = HOST + "developer_test_stageload.jsp";
	public static string USER = HOST + "user.jsp";
	public static string STATUS = HOST + "status.jsp";
	public static string POTION = HOST + "potion.jsp";
	public static string QUEST = HOST + "quest.jsp";
	public static string UNIT = HOST + "unit.jsp";
	public static string UNIT_TRANSCENDANCE = HOST + "unit_transcendance.jsp";
	public static string COSTUME_LOAD = HOST + "costumeload.jsp";
	public static string UNIT_LOAD = HOST + "unitload.jsp";
	public static string UNIT_STORAGE = HOST + "unit_storage.jsp";
	public static string RUNE = HOST + "rune.jsp";
	public static string TRAINING = HOST + "training.jsp";
	public static string FAMILYLEVELREWARD = HOST + "familylevelreward.jsp";
	public static string LEVELUPCASH = HOST + "levelupcash.jsp";
	public static string FAMILYMISSION = HOST + "familymission.jsp";
	public static string TEST = HOST + "testdevuser.jsp";
	public static string ITEM = HOST + "item.jsp";
	public static string SHOP = HOST + "shop.jsp";
	public static string SHOP_5R = HOST + "shop5R.jsp";
	public static string PACKAGESHOP = HOST + "packageshop.jsp";
	public static string PURCHASE_CHECK = HOST + "iappurchasecheck.jsp";
	public static string PLAYER = HOST + "player.jsp";
	public static string ONEDOLLAR = HOST + "onedollar.jsp";
	public static string CHAT = HOST + "chat.jsp";
	public static string FAMILYPACKAGE = HOST + "familypackage.jsp";
	public static string TALKBOX = HOST + "talkbox.jsp";
	public static string ACCOUNTMANAGE = HOST + "accountmanage.jsp";
	
	/// <summary>
	/// The page name is written here and again in setUrl. Keep the two identical, or the value will
	/// change once setUrl runs.
	/// </summary>
	public static string VERSION = HOST + "version_296.jsp";
	public static string FRIENDUNITLOAD = HOST + "friendunitload.jsp";
	public static string CUTSCENE = HOST + "cutscene.jsp";
	
	public static string GUILD = HOST + "guild.jsp";
	public static string INFINITYTOWER = HOST + "infinitytower.jsp";	
	public static string PVP = HOST + "pvp.jsp";
	public static string PVP_MATCHUP = HOST + "pvp_matchup.jsp";
	public static string RELAY_PVP = HOST + "relay_pvp.jsp";
	public static string RELAY_PVP_MATCHUP = HOST + "relay_pvp_matchup.jsp";
	public static string UPGRADESTONEPACKAGE = HOST + "upgradestonepackage.jsp";
	public static string MESSAGE = HOST + "message.jsp";
	public static string FRIEND = HOST + "friend.jsp";	
	public static string CHANNEL = HOST + "channel.jsp";	
	public static string ATTENDANCE = HOST + "attendance.jsp";
	public static string EVENT_ATTENDANCE = HOST + "event_attendance.jsp";
	public static string STAGECLEAR = HOST + "stageclear.jsp";
	public static string STAGEFAIL = HOST + "stagefail.jsp";
	public static string INVEN = HOST + "inven.jsp";
	public static string MERCENARY = HOST + "guild_mercenary.jsp";
	public static string RAID = HOST + "raiddlg.jsp";
	public static string GUILDWAR = HOST + "guildwar.jsp";
	public static string GUILDWAR_MATCHUP = HOST + "guildwar_matchup.jsp";
	public static string ACCESSORY = HOST + "accessory.jsp";
	public static string ACCESSMENT = HOST + "assessment.jsp";
	public static string RUINS = HOST + "ruins.jsp";
	public static string CHALLENGETOWER = HOST + "challengetower.jsp";
	public static string ELLANBUFF = HOST + "ellanbuff.jsp";
	public static string PRAID = HOST + "p_raid.jsp";
	public static string BLACKMARKET = HOST + "blackmarket.jsp";
	public static string ACCOUNTINFO = HOST + "accountinfo.jsp";
	public static string ELLANBLESS = HOST + "ellanbless.jsp";
	public static string NARRATION = HOST + "narration.jsp";
	public static string MISSION = HOST + "mission.jsp";
	public static string CONTINUOUS_LOGIN = HOST + "continuelogin.jsp";
	

	/// <summary>
	/// An absolute address that does not depend on GAME_SERVER or HOST, so moving the server does
	/// not affect it.
	/// </summary>
	public static string WITHDRAWN = "http://m.publisher.example/terms/190";

	public static string TAPJOYREWARD = HOST + "tapjoyreward.jsp";
	public static string LOGSTAT = HOST + "logstat.jsp";
	public static string GUIDEMISSION = HOST + "guidemission.jsp";

	/// <summary>
	/// Starts empty, which makes getAssetBundleUrl add no extra folder. When set, it names a single
	/// folder without a trailing slash, because the method appends one.
	/// </summary>
	public static string bundleServerDir = string.Empty;

	public static string COUPONUSE = HOST + "coupon_use.jsp";
	
	public static string GODJAIL = HOST + "godjail.jsp";	
	public static string GODJAIL_MATCH = HOST + "godjail_matchup.jsp";

	
	public static string HOTTIMEURL = HOST + "hottimeurl.jsp";

	public static string SPECIALDUNGEON = HOST + "specialdungeon.jsp";
	public static string CHANGEELLAN = HOST + "changeellan.jsp";
	
	/// <summary>
	/// Rebuilds every HOST-based endpoint from the current value of HOST. Call it after reassigning
	/// HOST. It does not touch GAME_SERVER, HOST, HOSTFILE_URL, CDN_URL, DATA_URL or
	/// bundleServerDir, so changing GAME_SERVER alone alters nothing here unless HOST is rebuilt
	/// first.
	/// </summary>
	public static void setUrl()
    {
		VIEWMAP = HOST + "viewmap.jsp";
		TOWN = HOST + "town.jsp";
		STAGE = HOST + "stage.jsp";
		TESTSTAGE = HOST + "dveloper_test_stage.jsp";
		SCENARIO = HOST + "scenario.jsp";
		STAGELOAD = HOST + "stageload.jsp";
		TESTSTAGELOAD = HOST + "developer_test_stageload.jsp";
		USER = HOST + "user.jsp";
		STATUS = HOST + "status.jsp";
		POTION = HOST + "potion.jsp";
		QUEST = HOST + "quest.jsp";
		UNIT = HOST + "unit.jsp";
		UNIT_TRANSCENDANCE = HOST + "unit_transcendance.jsp";
		COSTUME_LOAD = HOST + "costumeload.jsp";
		UNIT_LOAD = HOST + "unitload.jsp";
		UNIT_STORAGE = HOST + "unit_storage.jsp";
		TRAINING = HOST + "training.jsp";
		FAMILYLEVELREWARD = HOST + "familylevelreward.jsp";
		LEVELUPCASH = HOST + "levelupcash.jsp";
		FAMILYMISSION = HOST + "familymission.jsp";
		TEST = HOST + "testdevuser.jsp";
		ITEM = HOST + "item.jsp";
		SHOP = HOST + "shop.jsp";
		SHOP_5R = HOST + "shop5R.jsp";
		PACKAGESHOP = HOST + "packageshop.jsp";
		PURCHASE_CHECK = HOST + "iappurchasecheck.jsp";
		PLAYER = HOST + "player.jsp";
		ONEDOLLAR = HOST + "onedollar.jsp";
		CHAT = HOST + "chat.jsp";
		FAMILYPACKAGE = HOST + "familypackage.jsp";
		TALKBOX = HOST + "talkbox.jsp";
		ACCOUNTMANAGE = HOST + "accountmanage.jsp";
	
		VERSION = HOST + "version_296.jsp";
		FRIENDUNITLOAD = HOST + "friendunitload.jsp";
		CUTSCENE = HOST + "cutscene.jsp";
	
		GUILD = HOST + "guild.jsp";
		INFINITYTOWER = HOST + "infinitytower.jsp";	
		PVP = HOST + "pvp.jsp";
		PVP_MATCHUP = HOST + "pvp_matchup.jsp";
		RELAY_PVP = HOST + "relay_pvp.jsp";
		RELAY_PVP_MATCHUP = HOST + "relay_pvp_matchup.jsp";
		UPGRADESTONEPACKAGE = HOST + "upgradestonepackage.jsp";
		MESSAGE = HOST + "message.jsp";
		FRIEND = HOST + "friend.jsp";	
		CHANNEL = HOST + "channel.jsp";	
		ATTENDANCE = HOST + "attendance.jsp";
		EVENT_ATTENDANCE = HOST + "event_attendance.jsp";
		STAGECLEAR = HOST + "stageclear.jsp";
		STAGEFAIL = HOST + "stagefail.jsp";
		INVEN = HOST + "inven.jsp";
		MERCENARY = HOST + "guild_mercenary.jsp";
		RAID = HOST + "raiddlg.jsp";
		GUILDWAR = HOST + "guildwar.jsp";
		GUILDWAR_MATCHUP = HOST + "guildwar_matchup.jsp";
		ACCESSORY = HOST + "accessory.jsp";
		ACCESSMENT = HOST + "assessment.jsp";
		RUINS = HOST + "ruins.jsp";
		CHALLENGETOWER = HOST + "challengetower.jsp";
		ELLANBUFF = HOST + "ellanbuff.jsp";
		PRAID = HOST + "p_raid.jsp";
		BLACKMARKET = HOST + "blackmarket.jsp";
		ACCOUNTINFO = HOST + "accountinfo.jsp";
		ELLANBLESS = HOST + "ellanbless.jsp";
		NARRATION = HOST + "narration.jsp";
		MISSION = HOST + "mission.jsp";
		CONTINUOUS_LOGIN = HOST + "continuelogin.jsp";
	
	
		// Puts back the same fixed address, undoing any runtime change to WITHDRAWN.
		WITHDRAWN = "http://m.publisher.example/terms/190";
	
		TAPJOYREWARD = HOST + "tapjoyreward.jsp";
		LOGSTAT = HOST + "logstat.jsp";
		GUIDEMISSION = HOST + "guidemission.jsp";

		COUPONUSE = HOST + "coupon_use.jsp";
		
		// RUNE is assigned out of field order here. Any new endpoint field needs a matching line
		// in this method, or it will keep its old host after a host change.
		RUNE = HOST + "rune.jsp";
		
		GODJAIL = HOST + "godjail.jsp";	
		GODJAIL_MATCH = HOST + "godjail_matchup.jsp";
		
		HOTTIMEURL = HOST + "hottimeurl.jsp";

		SPECIALDUNGEON = HOST + "specialdungeon.jsp";
		CHANGEELLAN = HOST + "changeellan.jsp";
    }

	public static string getAssetBundleUrl()
    {
        string path = CDN_URL;
		// Only DEV, QA and LIVE add a folder. Any other server type falls through with no
		// environment segment, and the platform segment follows CDN_URL directly.
		switch (EVNEREN.ServerData.serverType)
        {
			case EVNEREN.ServerData.SERVER_TYPE.DEV:
				path += ("dev/");
				break;
			case EVNEREN.ServerData.SERVER_TYPE.QA:
				path += ("test/");
				break;
			case EVNEREN.ServerData.SERVER_TYPE.LIVE:
				path += ("live/");
				break;
        }

        // Only Android and the iPhone player get a platform folder. Any other runtime, such as the
        // editor or a desktop build, gets none.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
			path += "android/";
        }
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
			path += "ios/";
        }

		// A null or empty value skips this folder, so the path ends after the platform or
		// environment segment and still carries a trailing slash.
		if (string.IsNullOrEmpty(bundleServerDir) == false)
		{
			path += bundleServerDir + "/";
		}

        return path;
    }
}
