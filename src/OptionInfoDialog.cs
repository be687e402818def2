using UnityEngine;
using EVNEREN;

/// <summary>
/// The options (the account menu's and the battle pause dialogs' options button): the music and effect sound
/// switches, kept as IntroAnim reads them at the start (isBgm and isEffectSound 2 on, 1 off, with their volumes) and
/// in ServerData; the language button opens the language choice, which starts the game again in the new language.
/// </summary>
public class OptionInfoDialog : MonoBehaviour
{
	private GameObject bgmOn;
	private GameObject effectSoundOn;

	void Awake()
	{
		bgmOn = transform.FindChild("BgmButton").FindChild("On").gameObject;
		effectSoundOn = transform.FindChild("EffectSoundButton").FindChild("On").gameObject;
		bgmOn.SetActive(ServerData.optionBGMOn);
		effectSoundOn.SetActive(ServerData.optionEffectSoundOn);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void bgmClicked()
	{
		ServerData.optionBGMOn = !ServerData.optionBGMOn;
		ServerData.optionBGMVol = ServerData.optionBGMOn ? 1f : 0f;
		PlayerPrefs.SetInt("isBgm", ServerData.optionBGMOn ? 2 : 1);
		PlayerPrefs.SetFloat("bgmVolume", ServerData.optionBGMVol);
		if(!ServerData.optionBGMOn) {
			ServerData.stopBGM();
		}
		bgmOn.SetActive(ServerData.optionBGMOn);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void effectSoundClicked()
	{
		ServerData.optionEffectSoundOn = !ServerData.optionEffectSoundOn;
		ServerData.optionEffectSoundVol = ServerData.optionEffectSoundOn ? 1f : 0f;
		PlayerPrefs.SetInt("isEffectSound", ServerData.optionEffectSoundOn ? 2 : 1);
		PlayerPrefs.SetFloat("effectSoundVolume", ServerData.optionEffectSoundVol);
		effectSoundOn.SetActive(ServerData.optionEffectSoundOn);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void languageClicked()
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.LoadFromResource("selectLanguageDialog") as GameObject);
		obj.GetComponent<SelectLanguageDialog>().init(gameObject, true);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
}
