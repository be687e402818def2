// Stand-in for the publisher's NPA account SDK: signs in one local guest and answers each request through its listener on the next frame; the game platform, web pages, plates and Facebook calls show nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NPA {
	public class NPAccount {
		const string GuestKey = "NPAccount.guest";

		static NPAccount instance;

		bool isGamePlatformConnected;
		// Achievement id -> steps done, kept for this run.
		readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

		public static NPAccount Instance {
			get {
				if (instance == null) {
					instance = new NPAccount();
				}
				return instance;
			}
		}

		// Signs in the guest of this device: made on the first sign-in and kept in PlayerPrefs.
		public void Login(INPListener listener) {
			string guest = PlayerPrefs.GetString(GuestKey, string.Empty);
			if (guest.Length == 0) {
				guest = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(GuestKey, guest);
				PlayerPrefs.Save();
			}
			JObject result = new JObject();
			result["npsn"] = guest;
			result["npacode"] = guest.Substring(0, 12).ToUpperInvariant();
			result["nptoken"] = Guid.NewGuid().ToString("N");
			result["logintype"] = "guest";
			Answer(listener, NPRequestTypeTag.Login, result);
		}

		public NPLocale getLocale() {
			string name = System.Globalization.CultureInfo.CurrentUICulture.Name;
			if (name.StartsWith("ko")) {
				return NPLocale.KO_KR;
			}
			if (name.StartsWith("ja")) {
				return NPLocale.JA_JP;
			}
			if (name == "zh-TW" || name.StartsWith("zh-Hant")) {
				return NPLocale.ZH_TW;
			}
			return NPLocale.EN_US;
		}

		public bool IsEnableGamePlatform() {
			return isGamePlatformConnected;
		}

		public void ConnectGamePlatform(INPListener listener) {
			isGamePlatformConnected = true;
			Answer(listener, NPRequestTypeTag.ConnectGamePlatform, null);
		}

		public void DisconnectGamePlatform(INPListener listener) {
			isGamePlatformConnected = false;
			Answer(listener, NPRequestTypeTag.DisconnectGamePlatform, null);
		}

		public void showLeaderBoard(string leaderBoardId, INPListener listener) {
			Answer(listener, NPRequestTypeTag.ShowLeaderBoard, null);
		}

		public void showAchievement(INPListener listener) {
			Answer(listener, NPRequestTypeTag.ShowAchievement, null);
		}

		public void unlockAchievement(string achievementId) {
			achievements[achievementId] = 1;
		}

		public void loadAchievementData(bool forceReload, INPListener listener) {
			JArray list = new JArray();
			foreach (KeyValuePair<string, int> achievement in achievements) {
				JObject item = new JObject();
				item["achievementID"] = achievement.Key;
				item["name"] = achievement.Key;
				item["currentSteps"] = achievement.Value;
				list.Add(item);
			}
			JObject result = new JObject();
			result["acheivements"] = list;
			Answer(listener, NPRequestTypeTag.LoadAchievementData, result);
		}

		// Nothing is captured: there is no screen.
		public void ScreenCapture(INPListener listener) {
			Answer(listener, NPRequestTypeTag.ScreenCapture, null);
		}

		// The settlement policy notice is taken as read and agreed.
		public void ShowSettlementFund(string itemName, string price, INPListener listener) {
			Answer(listener, NPRequestTypeTag.NPRequestTypeGetPolicy, null);
		}

		public void ShowPlate(int plateType, NPCSInfo info, INPPlateListener listener) {
		}

		public void ShowWeb(string title, string url) {
		}

		public void ResetBadgeCount(int count) {
		}

		public void FBActivateApp() {
		}

		public void FBFetchDeferredAppLink(INPListener listener) {
		}

		public void FBLogEvent(string eventName) {
		}

		public void FBLogPurchase(double price, string currencyCode, Dictionary<string, string> parameters) {
		}

		// The answer comes on the next frame, as the SDK's answers come from outside the frame; it is dropped if the
		// listener is gone by then.
		void Answer(INPListener listener, NPRequestTypeTag tag, JObject result) {
			JObject json = new JObject();
			json["errorCode"] = 0;
			json["errorText"] = string.Empty;
			if (result != null) {
				json["result"] = result;
			}
			NPResult npResult = new NPResult(tag, json);
			MonoBehaviour behaviour = listener as MonoBehaviour;
			if (ReferenceEquals(behaviour, null)) {
				listener.OnResult(npResult);
			} else if (behaviour != null) {
				behaviour.StartCoroutine(AnswerLater(listener, npResult));
			}
		}

		static IEnumerator AnswerLater(INPListener listener, NPResult npResult) {
			yield return null;
			listener.OnResult(npResult);
		}
	}

	public class NPResult {
		public NPRequestTypeTag requestTag;
		public SimpleJSON.JSONNode resultJson;

		internal NPResult(NPRequestTypeTag requestTag, JObject json) {
			this.requestTag = requestTag;
			resultJson = SimpleJSON.JSONNode.Wrap(json);
		}
	}

	public enum NPRequestTypeTag {
		Login,
		ConnectGamePlatform,
		DisconnectGamePlatform,
		ShowLeaderBoard,
		ShowAchievement,
		LoadAchievementData,
		ScreenCapture,
		NPRequestTypeGetPolicy,
		NPRequestTypeFetchDeferredAppLink,
		NPRequestTypeOnPush,
		NPRequestTypeOffPush
	}

	public enum NPLocale {
		KO_KR,
		JA_JP,
		ZH_TW,
		EN_US
	}

	// Kinds of plate (the publisher's notice pages) for ShowPlate.
	public static class NPCStype {
		public const int NPCStypeCommercial = 0;
		public const int NPCStypeTransactions = 1;
	}

	public static class INPCountry {
		public const int INPC_IN = 0;
		public const int INPC_JP = 1;
	}

	// Values that the plate shows, by key.
	public class NPCSInfo {
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public string this[string key] {
			set { values[key] = value; }
		}
	}

	public interface INPListenerType {
	}

	public interface INPListener : INPListenerType {
		void OnResult(NPResult npResult);
	}

	public interface INPPlateListener : INPListenerType {
		void OnActionPerformedResult(NPResult npResult);
	}
}
