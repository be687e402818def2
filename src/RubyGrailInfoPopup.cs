using UnityEngine;

/// <summary>
/// The small note under the town's grail icon: the rubies it gives each day and the days still to
/// be received, marked when it is the premium grail. A tap closes it.
/// </summary>
public class RubyGrailInfoPopup : MonoBehaviour {
	private UILabel cashLabel;
	private UILabel dayLabel;
	private GameObject premiumObj;

	void Awake() {
		cashLabel = transform.FindChild("CashLabel").GetComponent<UILabel>();
		dayLabel = transform.FindChild("DayLabel").GetComponent<UILabel>();
		premiumObj = transform.FindChild("PremiumSprite").gameObject;
	}

	/// <summary>
	/// totalDay is the days still to be received, restDay the days the grail still runs.
	/// </summary>
	public void init(int totalDay, int dailyCash, int restDay, bool isPremium) {
		cashLabel.text = "x" + dailyCash;
		dayLabel.text = totalDay + " / " + restDay;
		premiumObj.SetActive(isPremium);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy(gameObject);
	}
}
