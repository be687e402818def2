using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace EVNEREN
{
	/// <summary>
	/// The helpers that act on the town: its interface (InterfaceManager), the NPCs, the screens
	/// stacked under an open one, the tutorial, the guide mission and the local pushes.
	/// </summary>
	public partial class ServerData
	{
		private static bool isTownLoaded;
		private static BetterList<GameObject> beforeUiList = new BetterList<GameObject>();

		/// <summary>
		/// The town's interface, when the town is up.
		/// </summary>
		private static InterfaceManager getInterfaceManager()
		{
			if (townmanager != null && townmanager.info != null) {
				return townmanager.info;
			}
			GameObject obj = GameObject.Find("Interface");
			return obj != null ? obj.GetComponent<InterfaceManager>() : null;
		}

		#region town interface
		/// <summary>
		/// Asks the server for the player's values again (the interface's view-map request).
		/// </summary>
		public static void viewmap()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.requestviewmap();
			}
		}

		public static void familyNewCheck()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.requestFamilyNewCheck();
			}
		}

		public static void familyNewCheckForcePopup()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.requestFamilyNewCheckForcePopup();
			}
		}

		public static void refreshGoldNCash()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.refreshGoldNCash();
			}
		}

		/// <summary>
		/// Shows every player value on the interface again.
		/// </summary>
		public static void playerSetting()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.SendMessage("setPlayerSetting", SendMessageOptions.DontRequireReceiver);
			}
		}

		public static void refreshAllIndicator()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.refreshNewIndicatorAni();
			}
		}

		public static void refreshInterfaceLeaderImage()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.refreshLeaderImage();
			}
		}

		/// <summary>
		/// Slides the player's info panel aside while a screen is open (move), or back.
		/// </summary>
		public static void setCharacterInfoPanel(bool move)
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.setCharacterInfoPanel(move);
			}
		}

		/// <summary>
		/// Hides the town behind a full screen, or shows it again.
		/// </summary>
		public static void setVisibleTown(bool isView)
		{
			if (townmanager != null) {
				townmanager.setVisible(isView);
			}
		}

		/// <summary>
		/// The open screen's top-bar buttons (account, stamina, ruby, gold, mail, chat) act for obj. The
		/// handler sits on the top bar (CharacterInfoPanel), not on the Interface, whose own handlers of
		/// the same names would then run twice for one tap.
		/// </summary>
		public static void addInterfaceFunc(GameObject obj)
		{
			GameObject iface = GameObject.Find("Interface");
			if (iface == null) {
				return;
			}
			GameObject bar = iface.transform.FindChild("CharacterInfoPanel").gameObject;
			InterfaceFuncManager func = bar.GetComponent<InterfaceFuncManager>();
			if (func == null) {
				func = bar.AddComponent<InterfaceFuncManager>();
			}
			func.init(obj);
		}

		/// <summary>
		/// The NPCs again from the server.
		/// </summary>
		public static void npcrefresh()
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.npcrefresh();
			}
		}

		/// <summary>
		/// A reply's changed quest NPC ("questObj", with the NPC's "baseid"): that NPC is set again;
		/// without one, all the NPCs from the server.
		/// </summary>
		public static void npcrefresh(JToken questObj)
		{
			if (questObj == null) {
				npcrefresh();
				return;
			}
			string baseid = questObj.Value<string>("baseid");
			for (int i = 0; i < NpcManager.npcList.size; i++) {
				NpcInfo npc = NpcManager.npcList[i];
				if (npc.npcName.CompareTo(baseid) == 0) {
					npc.init(questObj, false, townmanager);
					break;
				}
			}
		}

		/// <summary>
		/// A reply's "newpresent" marks new mail.
		/// </summary>
		public static void checkNewPresent(JToken reply)
		{
			if (reply != null && reply.Value<int>("newpresent") == 1) {
				newMessage = true;
				refreshAllIndicator();
			}
		}

		/// <summary>
		/// Whether the town was loaded before in this session (the first load shows the daily
		/// popups); the first call answers false.
		/// </summary>
		public static bool isAleadyLoad()
		{
			bool loaded = isTownLoaded;
			isTownLoaded = true;
			return loaded;
		}

		/// <summary>
		/// The next town load counts as the first again.
		/// </summary>
		public static void alreadyLoadRelease()
		{
			isTownLoaded = false;
		}

		/// <summary>
		/// Forgets the town's objects before another scene replaces it.
		/// </summary>
		public static void initTownReferences()
		{
			townmanager = null;
			townBG3DManager = null;
			playerinfo = null;
			dialogPanel = null;
			popUpPanel = null;
			teamDialogPanel = null;
			beforeUiList.Clear();
		}

		/// <summary>
		/// The family package offer, once a day (or now, force), when the player can buy one.
		/// </summary>
		public static void packageFirstPopUpCheck(bool force = false)
		{
			if (!isfamilyPackage) {
				return;
			}
			string key = "packagePopup" + uid;
			string today = DateTime.Now.ToString("yyyyMMdd");
			if (!force && PlayerPrefs.GetString(key) == today) {
				return;
			}
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				PlayerPrefs.SetString(key, today);
				im.familypackageClicked();
			}
		}
		#endregion

		#region screens under the open one
		/// <summary>
		/// Hides obj while another screen opens over it; returnUiObject shows it again.
		/// </summary>
		public static void addBeforeUiObject(GameObject obj)
		{
			beforeUiList.Add(obj);
			obj.SetActive(false);
		}

		/// <summary>
		/// Shows the last hidden screen again; false when there is none.
		/// </summary>
		public static bool returnUiObject()
		{
			while (beforeUiList.size > 0) {
				GameObject obj = beforeUiList[beforeUiList.size - 1];
				beforeUiList.RemoveAt(beforeUiList.size - 1);
				if (obj != null) {
					obj.SetActive(true);
					return true;
				}
			}
			return false;
		}

		public static void destroyAllBeforeUi()
		{
			for (int i = 0; i < beforeUiList.size; i++) {
				if (beforeUiList[i] != null) {
					UnityEngine.Object.Destroy(beforeUiList[i]);
				}
			}
			beforeUiList.Clear();
		}
		#endregion

		#region tutorial and guide mission
		/// <summary>
		/// Tells the tutorial that the named object was reached or tapped.
		/// </summary>
		public static void nextTutorial(string name)
		{
			if (TutorialManager.tutorialmanager != null) {
				TutorialManager.tutorialmanager.next(name);
			}
		}

		/// <summary>
		/// Removes the tutorial's pointer dialog and its account button from addObj.
		/// </summary>
		public static void deleteTutorial(GameObject addObj)
		{
			if (addObj == null) {
				return;
			}
			foreach (Transform child in addObj.transform) {
				if (child.name == "tutorialPrefab(Clone)" || child.name == "accountButton(Clone)") {
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
		}

		/// <summary>
		/// Whether the guide mission under way counts this kind of action.
		/// </summary>
		public static bool checkGuideMissionProgress(GuideMissionModel.TYPE type)
		{
			return guideModel != null && !guideModel.isEnd && guideModel.currentType == type;
		}

		/// <summary>
		/// Takes the guide mission's progress from the reply's "guideMission".
		/// </summary>
		public static void addGuideMissionProgress()
		{
			if (guideModel == null || guideMission == null || guideMission.Type == JTokenType.Null) {
				return;
			}
			guideModel.progress = guideMission.Value<int>("progress");
			guideModel.isEnd = guideModel.progress >= guideModel.clearcount;
		}
		#endregion

		#region local pushes
		/// <summary>
		/// Schedules the "stamina full" notice for when the stamina will be full again: the time to
		/// the next point, then gentime's interval per missing point.
		/// </summary>
		public static void refreshStaminaLocalPush()
		{
			if (stamina >= staminamax) {
				return;
			}
			ELANNotification notification = getRunner().gameObject.AddComponent<ELANNotification>();
			notification.title = Lang.getString("CL_STAMINA_PUSH_TITLE");
			notification.message = Lang.getString("CL_STAMINA_PUSH");
			notification.useVibration = true;
			notification.useSound = false;
			notification.delayTypeTime = EnumTimeType.TSecond;
			notification.delay = (int)(gentime + (staminamax - stamina - 1) * STAMINA_INTERVAL);
			notification.send();
		}

		/// <summary>
		/// Seconds per stamina point.
		/// </summary>
		private const int STAMINA_INTERVAL = 300;

		/// <summary>
		/// The come-back notices three and seven days after today's attendance.
		/// </summary>
		public static void refreshDay3Day7LocalPush()
		{
			int[] days = { 3, 7 };
			for (int i = 0; i < days.Length; i++) {
				ELANNotification notification = getRunner().gameObject.AddComponent<ELANNotification>();
				notification.title = Lang.getString("CL_DAY" + days[i] + "_PUSH_TITLE");
				notification.message = Lang.getString("CL_DAY" + days[i] + "_PUSH");
				notification.useVibration = true;
				notification.useSound = false;
				notification.delayTypeTime = EnumTimeType.TSecond;
				notification.delay = days[i] * 24 * 60 * 60;
				notification.send();
			}
		}
		#endregion
	}
}
