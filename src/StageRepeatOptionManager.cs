/*
 * Drives the repeat-stage settings popup. It shows the gold and stamina figures passed to init and
 * mirrors six global auto-stage flags in ServerData as check marks. The user can flip each flag,
 * and the change is persisted to PlayerPrefs under a key suffixed with ServerData.uid. Two tab
 * handlers switch between the settings and help panels. Starting the repeat turns on the
 * auto-stage, auto-battle and speed-up prefs, saves them and asks the owning StageInfoDialog to
 * join, so init must have supplied that dialog first; closing turns auto-stage off and destroys
 * the popup.
 */
using UnityEngine;
using EVNEREN;
 
public class StageRepeatOptionManager : MonoBehaviour {
	
	private StageInfoDialog stageInfoDlg;
	
	private GameObject optionObj;
	private GameObject helpObj;
	
	private GameObject optionSelectObj;
	private GameObject helpSelectObj;
		
	private GameObject heroCheckObj;
	private GameObject equipmentCheckObj;
	private GameObject raidCheckObj;
	private GameObject failedCheckObj;
	private GameObject runeCheckObj;
	private GameObject maxLvCheckObj;
	
	private UILabel goldLabel;
	private UILabel staminaLabel;
	
	// Use this for initialization
	void Awake(){
		// All lookups use fixed child paths; a child renamed in the prefab makes FindChild return
		// null, and the access that follows throws.
		optionObj = transform.FindChild("SettingPanel").gameObject;
		helpObj = transform.FindChild("HelpPanel").gameObject;
		
		optionSelectObj = transform.FindChild("ButtonPanel/TapButton/SettingButton/on").gameObject;
		helpSelectObj = transform.FindChild("ButtonPanel/TapButton/HelpButton/on").gameObject;
		
		
		goldLabel = transform.FindChild("SettingPanel/LabelPanel/GoldLabel").GetComponent<UILabel>();
		staminaLabel = transform.FindChild("SettingPanel/ButtonPanel/RepeatButton/SpendStaminaLabel").GetComponent<UILabel>();
		
		
		heroCheckObj = transform.FindChild("SettingPanel/ButtonPanel/conditionButton1/yesSprite").gameObject;
		equipmentCheckObj = transform.FindChild("SettingPanel/ButtonPanel/conditionButton2/yesSprite").gameObject;
		raidCheckObj = transform.FindChild("SettingPanel/ButtonPanel/conditionButton3/yesSprite").gameObject;
		failedCheckObj = transform.FindChild("SettingPanel/ButtonPanel/conditionButton4/yesSprite").gameObject;
		runeCheckObj = transform.FindChild("SettingPanel/ButtonPanel/conditionButton5/yesSprite").gameObject;
		maxLvCheckObj = transform.FindChild("SettingPanel/ButtonPanel/conditionButton6/yesSprite").gameObject;
		
		// Check marks start from the current ServerData flags, so the popup reflects values set
		// before it opened.
		heroCheckObj.SetActive(ServerData.autoHeroCheck);
		equipmentCheckObj.SetActive(ServerData.autoEquipmentCheck);
		raidCheckObj.SetActive(ServerData.autoRaidCheck);
		failedCheckObj.SetActive(ServerData.autoFailedCheck);
		runeCheckObj.SetActive(ServerData.autoRuneCheck);
		maxLvCheckObj.SetActive(ServerData.maxLvCheck);
	}
	
	/// <summary>
	/// Call after instantiation; stageInfo is kept for startRepeatStage.
	/// </summary>
	public void init(int repeatGold, int needStamina, StageInfoDialog stageInfo){
		
		// Gold is formatted with thousands separators by getNumberFormatComma, while stamina is
		// shown as a plain integer.
		goldLabel.text = ServerData.getNumberFormatComma(repeatGold);
		staminaLabel.text = needStamina.ToString();
		stageInfoDlg = stageInfo;
	}
	[Beebyte.Obfuscator.SkipRename]
	void heroCheck(){
		// Each toggle flips the shared ServerData flag, stores 1 for on or 2 for off under its
		// per-uid key, then syncs its check mark. The other five handlers repeat this with their
		// own flag and key, and none of them calls PlayerPrefs.Save.
		ServerData.autoHeroCheck = !ServerData.autoHeroCheck;
		if(ServerData.autoHeroCheck){
			PlayerPrefs.SetInt("AUTOSTAGE_HERO"+ServerData.uid, 1);
		}else{
			PlayerPrefs.SetInt("AUTOSTAGE_HERO"+ServerData.uid, 2);
		}
		heroCheckObj.SetActive(ServerData.autoHeroCheck);
	}
	[Beebyte.Obfuscator.SkipRename]
	void maxlvcheck(){
		ServerData.maxLvCheck = !ServerData.maxLvCheck;
		if(ServerData.maxLvCheck){
			PlayerPrefs.SetInt("AUTOSTAGE_MAXLV"+ServerData.uid, 1);
		}else{
			PlayerPrefs.SetInt("AUTOSTAGE_MAXLV"+ServerData.uid, 2);
		}
		maxLvCheckObj.SetActive(ServerData.maxLvCheck);
	}
	[Beebyte.Obfuscator.SkipRename]
	void equipmentCheck(){
		ServerData.autoEquipmentCheck = !ServerData.autoEquipmentCheck;
		if(ServerData.autoEquipmentCheck){
			PlayerPrefs.SetInt("AUTOSTAGE_EQUIPMENT"+ServerData.uid, 1);
		}else{
			PlayerPrefs.SetInt("AUTOSTAGE_EQUIPMENT"+ServerData.uid, 2);
		}
		equipmentCheckObj.SetActive(ServerData.autoEquipmentCheck);
	}
	[Beebyte.Obfuscator.SkipRename]
	void raidCheck(){
		ServerData.autoRaidCheck = !ServerData.autoRaidCheck;
		if(ServerData.autoRaidCheck){
			PlayerPrefs.SetInt("AUTOSTAGE_RAID"+ServerData.uid, 1);
		}else{
			PlayerPrefs.SetInt("AUTOSTAGE_RAID"+ServerData.uid, 2);
		}
		raidCheckObj.SetActive(ServerData.autoRaidCheck);
	}
	[Beebyte.Obfuscator.SkipRename]
	void failedCheck(){
		ServerData.autoFailedCheck = !ServerData.autoFailedCheck;
		if(ServerData.autoFailedCheck){
			PlayerPrefs.SetInt("AUTOSTAGE_FAILED"+ServerData.uid, 1);
		}else{
			PlayerPrefs.SetInt("AUTOSTAGE_FAILED"+ServerData.uid, 2);
		}
		failedCheckObj.SetActive(ServerData.autoFailedCheck);
	}
	[Beebyte.Obfuscator.SkipRename]
	void runeCheck(){
		ServerData.autoRuneCheck = !ServerData.autoRuneCheck;
		if(ServerData.autoRuneCheck){
			PlayerPrefs.SetInt("AUTOSTAGE_RUNE"+ServerData.uid, 1);
		}else{
			PlayerPrefs.SetInt("AUTOSTAGE_RUNE"+ServerData.uid, 2);
		}
		runeCheckObj.SetActive(ServerData.autoRuneCheck);
	}
	[Beebyte.Obfuscator.SkipRename]
	void option(){
		// Both tab handlers set the highlight and the panel together, so after either call exactly
		// one of settings or help is visible.
		optionSelectObj.SetActive(true);
		helpSelectObj.SetActive(false);
		
		optionObj.SetActive(true);
		helpObj.SetActive(false);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void help(){
		optionSelectObj.SetActive(false);
		helpSelectObj.SetActive(true);
		
		optionObj.SetActive(false);
		helpObj.SetActive(true);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void startRepeatStage(){
		// The in-memory flag and the per-uid prefs for auto-stage, auto-battle and speed-up are
		// all set to 1.
		ServerData.isAutoStage = true;
		PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 1);
		
		string isAutoBattle = "stageautobattle";
		PlayerPrefs.SetInt(isAutoBattle+ServerData.uid, 1);
	
		string isSpeedUp = "stagespeedon";
		PlayerPrefs.SetInt(isSpeedUp+ServerData.uid, 1);
		
		// Save writes every pending pref to disk, including earlier toggle changes, before the
		// stage join starts.
		PlayerPrefs.Save();
		stageInfoDlg.join();
	}
	[Beebyte.Obfuscator.SkipRename]
	void close(){
		// Closing clears auto-stage, both the flag and its pref (set to 0), regardless of its
		// value when the popup opened; no Save call follows here.
		ServerData.isAutoStage = false;
		PlayerPrefs.SetInt("AUTOSTAGE"+ServerData.uid, 0);
		Destroy(gameObject);
	}
	
}
