// Stand-in for the Tapjoy ads and analytics manager: it accepts every event, placement and parameter and does nothing.
public class TapjoyUnityManager {
	public static int continousStageFailCount;

	public static void init() {
	}

	public static void preLoad() {
	}

	public static void setUserLevel(int level) {
	}

	public static void showPlacement(string placementName) {
	}

	public static void popupButtonPlacement(string placementName, int count) {
	}

	public static void trackEvent(string category, string name, params object[] values) {
	}

	// The parameter builders feed only trackEvent, so they build nothing.
	public static string getDayName(params object[] values) {
		return string.Empty;
	}

	public static string getProductIdToName(params object[] values) {
		return string.Empty;
	}

	public static string getLoginParameter(params object[] values) {
		return string.Empty;
	}

	public static string getPurchaseParameter(params object[] values) {
		return string.Empty;
	}

	public static string getGachaParameter(params object[] values) {
		return string.Empty;
	}

	public static string getCashParameter(params object[] values) {
		return string.Empty;
	}

	public static string getGoldParameter(params object[] values) {
		return string.Empty;
	}

	public static string getSocietyParameter(params object[] values) {
		return string.Empty;
	}

	public static string getDungeonParameter(params object[] values) {
		return string.Empty;
	}

	public static string getDailyStageParameter(params object[] values) {
		return string.Empty;
	}

	public static string getPvpParameter(params object[] values) {
		return string.Empty;
	}

	public static string getPersonalRaidParameter(params object[] values) {
		return string.Empty;
	}

	public static string getSummonUnitParameter(params object[] values) {
		return string.Empty;
	}

	public static string getSummonUnitListParameter(params object[] values) {
		return string.Empty;
	}

	public static string getEvolveParameter(params object[] values) {
		return string.Empty;
	}

	public static string getTradeParameter(params object[] values) {
		return string.Empty;
	}

	public static string getReTradeParameter(params object[] values) {
		return string.Empty;
	}

	public static string getTranscendanceParameter(params object[] values) {
		return string.Empty;
	}
}
