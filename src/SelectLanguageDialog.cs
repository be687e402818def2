using UnityEngine;
using EVNEREN;

/// <summary>
/// The language choice shown before the first sign-in (and from the options, isChange). Each
/// language button sends its own handler; the choice is kept in ServerData.lang and PlayerPrefs.
/// </summary>
public class SelectLanguageDialog : MonoBehaviour
{
	private GameObject target;
	private bool isChange;

	public void init(GameObject target, bool isChange)
	{
		this.target = target;
		this.isChange = isChange;
	}

	private void select(LanguageType type)
	{
		ServerData.lang = (int)type;
		PlayerPrefs.SetInt("lang", (int)type);
		Destroy(gameObject);
		if(isChange) {
			Lang.koreanHashGen.Clear();
			ServerData.resetGame(false);
		}
		else if(target != null) {
			target.SendMessage("selectLanguageCallback", SendMessageOptions.DontRequireReceiver);
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedKorean() { select(LanguageType.Korean); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedEnglish() { select(LanguageType.English); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedJapanese() { select(LanguageType.Japanese); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedTaiwan() { select(LanguageType.TaiwanTW); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedFrance() { select(LanguageType.France); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedGermany() { select(LanguageType.Germany); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clickedThailand() { select(LanguageType.Thailand); }
}
