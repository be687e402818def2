using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;

namespace EVNEREN
{
	/// <summary>
	/// The common dialogs, toasts, loading covers, scene changes and sounds. The client's own prefabs
	/// (Resources: "toast", "ServerLoading", "ConfirmDialog", "ConfirmOnlyDialog", "UserNotifyDialog",
	/// "ConnectionRetryConfirmDialog", "ShopConfirmDialog", "Loading", "CutSceneLoading",
	/// "dialogFade") open as the scripts named here; the contents' dialogs come from their bundles.
	/// </summary>
	public partial class ServerData
	{
		/// <summary>
		/// Runs the coroutines of these helpers; it lives across scene loads.
		/// </summary>
		private class Runner : MonoBehaviour
		{
		}

		private static Runner runner;
		private static GameObject serverLoadingObj;
		private static CutSceneLoading cutSceneLoadingObj;
		private static CutSceneLoading titleLogoObj;
		private static GameObject dialogFadeObj;
		private static AudioSource bgmSource;
		private static AudioSource effectSource;

		private static Runner getRunner()
		{
			if (runner == null) {
				GameObject obj = new GameObject("ServerDataRunner");
				Object.DontDestroyOnLoad(obj);
				runner = obj.AddComponent<Runner>();
			}
			return runner;
		}

		/// <summary>
		/// A copy of the prefab under parent (at the top when there is no parent).
		/// </summary>
		private static GameObject open(GameObject parent, Object prefab)
		{
			if (parent != null) {
				return NGUITools.AddChild(parent, prefab as GameObject);
			}
			return (GameObject)Object.Instantiate(prefab);
		}

		private static GameObject getPopUp()
		{
			if (popUpPanel == null) {
				popUpPanel = GameObject.Find("PopUp");
			}
			return popUpPanel;
		}

		/// <summary>
		/// The loading panel, kept across scene loads so a cover opened before a scene change is
		/// still there (with its Loading) when the next scene starts.
		/// </summary>
		private static GameObject getLoadingPanel()
		{
			GameObject panel = GameObject.Find("LoadingPanel");
			if (panel == null) {
				panel = new GameObject("LoadingPanel");
			}
			if (panel.transform.parent == null) {
				Object.DontDestroyOnLoad(panel);
			}
			return panel;
		}

		#region toasts and loading covers
		public static GameObject showToast(string text)
		{
			return showToast(text, false);
		}

		/// <summary>
		/// A one-line notice that removes itself (see ToastManager); immediately shows it at once
		/// for one second.
		/// </summary>
		public static GameObject showToast(string text, bool immediately)
		{
			if (text == null) {
				return null;
			}
			GameObject obj = open(getPopUp(), Resources.Load("toast"));
			obj.GetComponent<ToastManager>().init(text, immediately);
			return obj;
		}

		/// <summary>
		/// The waiting cover while a request is out; only one is open at a time.
		/// </summary>
		public static void ServerLoading()
		{
			if (serverLoadingObj != null) {
				return;
			}
			serverLoadingObj = open(getLoadingPanel(), Resources.Load("ServerLoading"));
		}

		public static void ServerLoadingDelete()
		{
			if (serverLoadingObj != null) {
				Object.Destroy(serverLoadingObj);
				serverLoadingObj = null;
			}
		}

		/// <summary>
		/// Removes every cover in the loading panel.
		/// </summary>
		public static void deleteLoadingItem(GameObject loadingPanel)
		{
			deleteItem(loadingPanel);
			serverLoadingObj = null;
		}

		/// <summary>
		/// Destroys every child of obj.
		/// </summary>
		public static void deleteItem(GameObject obj)
		{
			if (obj == null) {
				return;
			}
			foreach (Transform child in obj.transform) {
				Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Destroys the hidden children of obj (dialogs left behind inactive).
		/// </summary>
		public static void deleteActiveFalseItem(GameObject obj)
		{
			foreach (Transform child in obj.transform) {
				if (!child.gameObject.activeSelf) {
					Object.Destroy(child.gameObject);
				}
			}
		}

		/// <summary>
		/// Covers the screen with a fade (isIn) before a dialog opens, or takes the cover away.
		/// immediately skips the fade.
		/// </summary>
		public static void dialogFadeIn()
		{
			dialogFadeIn(true, false);
		}

		public static void dialogFadeIn(bool isIn)
		{
			dialogFadeIn(isIn, false);
		}

		public static void dialogFadeIn(bool isIn, bool immediately)
		{
			if (isIn) {
				if (dialogFadeObj == null) {
					dialogFadeObj = open(getPopUp(), Resources.Load("dialogFade"));
				}
				UISprite sprite = dialogFadeObj.GetComponentInChildren<UISprite>();
				if (immediately) {
					sprite.alpha = 1f;
				}
				else {
					sprite.alpha = 0f;
					TweenAlpha.Begin(sprite.gameObject, 0.3f, 1f);
				}
			}
			else if (dialogFadeObj != null) {
				Object.Destroy(dialogFadeObj);
				dialogFadeObj = null;
			}
		}
		#endregion

		#region dialogs
		/// <summary>
		/// Asks for a confirmation: OK sends func to target, No sends cancelFunc. A confirmation
		/// already open is replaced.
		/// </summary>
		public static ConfirmDialog ConfirmDialog(GameObject target, string func, string text, string cancelFunc = null, int type = 0)
		{
			GameObject old = GameObject.Find("ConfirmDialog(Clone)");
			if (old != null) {
				Object.Destroy(old);
			}
			return ConfirmDialogNotDelete(target, func, text, cancelFunc, type);
		}

		/// <summary>
		/// A confirmation opened beside any that are already open.
		/// </summary>
		public static ConfirmDialog ConfirmDialogNotDelete(GameObject target, string func, string text, string cancelFunc = null, int type = 0)
		{
			GameObject obj = open(getPopUp(), Resources.Load("ConfirmDialog"));
			ConfirmDialog dialog = obj.GetComponent<ConfirmDialog>();
			dialog.init(target, func, text, cancelFunc, type);
			return dialog;
		}

		/// <summary>
		/// The confirmation that ends the game (quit); it stays open over whatever else is.
		/// </summary>
		public static ConfirmDialog gameOverDialog(GameObject target, string func, string text, string cancelFunc = null, int type = 0)
		{
			return ConfirmDialogNotDelete(target, func, text, cancelFunc, type);
		}

		/// <summary>
		/// Asks to confirm a stage start whose result the full hero slots would lose.
		/// </summary>
		public static ConfirmDialog slotConfirmDialog(GameObject target, string func, string text, int stageNum, int type)
		{
			return ConfirmDialog(target, func, text, null, type);
		}

		public static void ConfirmOnlyDialog(GameObject target, string func, string text)
		{
			GameObject obj = open(getPopUp(), Resources.Load("ConfirmOnlyDialog"));
			obj.GetComponent<ConfirmOnlyDialog>().init(target, func, text);
		}

		public static void ShopConfirmDialog(GameObject target, string func, string text, string title)
		{
			GameObject obj = open(getPopUp(), Resources.Load("ShopConfirmDialog"));
			obj.GetComponent<ShopConfirmDialog>().init(target, func, text, title);
		}

		/// <summary>
		/// Asks to spend price of priceType (ruby, gold, SOCIETYPOINT, or a real-money price "won")
		/// on title. When the player has too little, errorText (where it is empty, the currency's
		/// shortage notice) is shown instead (and, for ruby, the way to the ruby shop).
		/// </summary>
		public static void consumeDialog(GameObject target, string func, string title, string priceType, string price, string text, string errorText, string cancelFunc = null)
		{
			long amount;
			long.TryParse(price, out amount);
			long owned = long.MaxValue;
			bool isRuby = false;
			string shortage = null;
			switch (priceType != null ? priceType.ToUpper() : string.Empty) {
			case "RUBY":
			case "CASH":
				owned = cash;
				isRuby = true;
				shortage = "CL00588";
				break;
			case "GOLD":
				owned = gold;
				shortage = "CL00590";
				break;
			case "SOCIETYPOINT":
				owned = societypoint;
				break;
			}
			if (owned < amount) {
				showToast(string.IsNullOrEmpty(errorText) ? Lang.getString(shortage) : errorText);
				if (isRuby) {
					rubyPurchaseDialog(target);
				}
				return;
			}
			ShopConfirmDialog(target, func, text + "\n" + price, title);
		}

		/// <summary>
		/// Not enough rubies: opens the ruby shop, which returns to returnObj when it closes.
		/// </summary>
		public static void rubyPurchaseDialog(GameObject returnObj = null)
		{
			InterfaceManager im = getInterfaceManager();
			if (im != null) {
				im.stageCashClicked(returnObj);
				if (returnObj != null) {
					addBeforeUiObject(returnObj);
				}
			}
		}

		/// <summary>
		/// The store's price of productId where the store knows the product, else price.
		/// </summary>
		public static string storePrice(string productId, string price)
		{
			Prime31.GoogleSkuInfo payment = IAPManager.iapManager.getFindGoogleSku(productId);
			return payment != null ? payment.price : price;
		}

		/// <summary>
		/// The settlement notice's answer for productId: only an agreed notice starts the store's
		/// billing, which alone can pay for it.
		/// </summary>
		public static void settlementResult(NPA.NPResult npResult, string productId)
		{
			isPurchaseClicked = false;
			if (npResult.requestTag != NPA.NPRequestTypeTag.NPRequestTypeGetPolicy) {
				return;
			}
			if (npResult.resultJson["errorCode"].AsInt == 0) {
				IAPManager.iapManager.purchaseCash(productId);
			} else {
				showToast(Lang.getString("CL01366"), false);
			}
		}

		/// <summary>
		/// A notice with one button; a connection error also stops the game until it is closed.
		/// </summary>
		public static void UserNotifyDialog(string text, GameObject obj = null, string func = null)
		{
			GameObject dialog = open(getPopUp(), Resources.Load("UserNotifyDialog"));
			dialog.GetComponent<UserNotifyDialog>().init(text, obj, func);
		}

		/// <summary>
		/// A request failed after its retries: OK sends it again for target.
		/// </summary>
		public static void connectionRetryConfirm(GameObject target, HttpRequest request, string text)
		{
			GameObject dialog = open(getPopUp(), Resources.Load("ConnectionRetryConfirmDialog"));
			dialog.GetComponent<ConnectionRetryConfirmDialog>().init(target, request, text);
		}

		/// <summary>
		/// The help text (content description) of the screen named screenName.
		/// </summary>
		public static void helpDialogCall(GameObject parent, string screenName)
		{
			GameObject obj = open(getPopUp(), ResourceFactory.Load("prefabs/HelpDialog/helpDialog"));
			obj.GetComponent<HelpDialog>().init(parent, screenName);
		}

		public static void unitHelpDialogCall(GameObject parent, string screenName)
		{
			open(getPopUp(), ResourceFactory.Load("prefabs/HelpDialog/unitHelpDialog"));
		}

		/// <summary>
		/// Shows what a reply gave ("toastreward": one reward or a list of them).
		/// </summary>
		public static void showRewardToast(JToken reward, ShopItem parent = null)
		{
			if (reward == null) {
				return;
			}
			JArray list = reward as JArray;
			if (list == null) {
				list = new JArray(reward);
			}
			showRewardListToast(list, parent);
		}

		public static void showRewardListToast(JArray rewardList, ShopItem parent)
		{
			GameObject obj = open(getPopUp(), ResourceFactory.Load("prefabs/ConfirmDialog/toastRewardDialog"));
			obj.GetComponent<ToastRewardDialog>().init(rewardList, parent);
		}

		/// <summary>
		/// The rewards of a unit that reached the top training level, once.
		/// </summary>
		public static void unitMaxLevelPopUp()
		{
			JArray list = unitMaxLevelRewardList;
			unitMaxLevelRewardList = null;
			if (list != null && list.Count > 0) {
				showRewardListToast(list, null);
			}
		}

		public static void accountLevelUpDialog(JToken result, bool isShowFirstClear, StageCompleteDialog stageComplete)
		{
			GameObject obj = open(getPopUp(), ResourceFactory.Load("prefabs/INTERFACE/accountLevelUpDialog"));
			obj.GetComponent<AccountLevelUpManager>().init(result, isShowFirstClear, stageComplete);
		}

		public static void stageStarConditionDialog(BattleStarConditionModel model)
		{
			GameObject obj = open(getPopUp(), ResourceFactory.Load("prefabs/StageInfoDialog/stageStarConditionDialog"));
			obj.GetComponent<StageStarConditionManager>().init(model);
		}

		/// <summary>
		/// The battle tip of that kind, unless the player ticked it away (PlayerPrefs kind + "_" + uid
		/// is 1, see BattlePopUpTutorialManager).
		/// </summary>
		public static void battleTutorialPopUp(BattlePopUpTutorialManager.TUTORIALTYPE type, UnitManager unit = null)
		{
			if (PlayerPrefs.GetInt(type.ToString() + "_" + uid) == 1) {
				return;
			}
			GameObject obj = open(getPopUp(), ResourceFactory.Load("prefabs/Tutorial/battlePopUpTutorial"));
			obj.GetComponent<BattlePopUpTutorialManager>().init(type, unit);
		}

		/// <summary>
		/// Opens the dialog prefab under parent, at position (depth z), sliding to the middle when
		/// it starts elsewhere.
		/// </summary>
		public static GameObject add_NewDialog(GameObject parent, GameObject prefab, float z = 0f, Vector3 position = default(Vector3))
		{
			GameObject obj = open(parent, prefab);
			obj.transform.localPosition = new Vector3(position.x, position.y, z);
			if (position.x != 0f || position.y != 0f) {
				iTween.MoveTo(obj, iTween.Hash("x", 0f, "y", 0f, "islocal", true, "time", 0.3f));
			}
			return obj;
		}
		#endregion

		#region scenes
		/// <summary>
		/// Opens the loading screen and loads the scene; the loading screen stays until the new
		/// scene removes it (TownLoader fills and ends it). isDesc shows the stage pictures instead
		/// of a hero.
		/// </summary>
		public static void SceneLoading(float time, string sceneName, bool isDesc = false)
		{
			ServerLoadingDelete();
			GameObject panel = getLoadingPanel();
			deleteItem(panel);
			Loading loading = open(panel, Resources.Load("Loading")).GetComponent<Loading>();
			if (isDesc) {
				loading.initDesc();
			}
			else {
				loading.init(time, randomLoadingModel());
			}
			Application.LoadLevel(sceneName);
		}

		/// <summary>
		/// A loading picture: one of the server's speech entries, when it sent any.
		/// </summary>
		private static LoadingModel randomLoadingModel()
		{
			LoadingModel model = new LoadingModel();
			if (speechData != null && speechData.Count > 0) {
				model.setModel(speechData[Random.Range(0, speechData.Count)]);
			}
			return model;
		}

		/// <summary>
		/// The cover a cut scene starts behind (type 1: a stage start, without the title logo).
		/// </summary>
		public static void cutSceneLoading(int type)
		{
			deleteCutSceneLoading();
			cutSceneLoadingObj = open(getLoadingPanel(), Resources.Load("CutSceneLoading")).GetComponent<CutSceneLoading>();
			if (type == 1) {
				cutSceneLoadingObj.setDisableTitleLogoForStageStart();
			}
		}

		public static void deleteCutSceneLoading()
		{
			if (cutSceneLoadingObj != null) {
				cutSceneLoadingObj.close();
				cutSceneLoadingObj = null;
			}
		}

		/// <summary>
		/// A cut scene step that fades out to black (0) or white (1), showing the step's text.
		/// </summary>
		public static void cutSceneFadeOut(int type, CutSceneModel model)
		{
			CutSceneLoading fade = open(getLoadingPanel(), Resources.Load(type == 1 ? "CutSceneLoadingWhite" : "CutSceneLoading")).GetComponent<CutSceneLoading>();
			fade.setLabelText(Lang.getString(model.dialogtext));
			fade.setFadeOut(model);
		}

		/// <summary>
		/// The title logo after the opening story; it stays until deleteTitleLogo.
		/// </summary>
		public static void showTitleLogo()
		{
			deleteTitleLogo();
			titleLogoObj = open(getLoadingPanel(), Resources.Load("CutSceneLoading")).GetComponent<CutSceneLoading>();
		}

		public static void deleteTitleLogo()
		{
			if (titleLogoObj != null) {
				titleLogoObj.close();
				titleLogoObj = null;
			}
		}
		#endregion

		#region sounds
		/// <summary>
		/// Plays the music in a loop (replacing what plays), when the music option is on.
		/// </summary>
		public static void playBGM(AudioClip clip, float volume = 1f)
		{
			if (bgmSource == null) {
				bgmSource = getRunner().gameObject.AddComponent<AudioSource>();
			}
			bgmSource.Stop();
			if (!optionBGMOn || clip == null) {
				return;
			}
			bgmSource.clip = clip;
			bgmSource.loop = true;
			bgmSource.volume = volume * optionBGMVol;
			bgmSource.Play();
		}

		public static void stopBGM()
		{
			if (bgmSource != null) {
				bgmSource.Stop();
			}
		}

		/// <summary>
		/// Plays a sound once, when the effect sound option is on.
		/// </summary>
		public static void playEffectSound(AudioClip clip, float volume = 1f)
		{
			if (!optionEffectSoundOn || clip == null) {
				return;
			}
			if (effectSource == null) {
				effectSource = getRunner().gameObject.AddComponent<AudioSource>();
			}
			effectSource.PlayOneShot(clip, volume * optionEffectSoundVol);
		}

		/// <summary>
		/// Plays a sound on obj and returns its source, so the caller can stop it (a charge, a
		/// voice); null when effect sounds are off.
		/// </summary>
		public static AudioSource playUnitStoppableSound(GameObject obj, AudioClip clip, float volume = 1f)
		{
			if (!optionEffectSoundOn || clip == null || obj == null) {
				return null;
			}
			AudioSource source = obj.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume * optionEffectSoundVol;
			source.Play();
			return source;
		}
		#endregion
	}
}
