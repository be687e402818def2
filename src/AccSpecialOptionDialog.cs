/*
 * Fills a popup's two labels from the unit stat table and the option's display name and value;
 * Awake caches the labels, so init must run after it.
 */
using UnityEngine;
using EVNEREN;

public class AccSpecialOptionDialog : MonoBehaviour {

	UILabel infoLabel;
	UILabel optionLabel;

	public void init(string unitid, string option, float optionValue)
	{
		// The lookup key appends "1" to the unit id; with no model found, both labels keep their
		// prefab text.
		UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash[unitid+"1"] as UnitBaseStatModel;
		if(model!=null)
		{
			infoLabel.text = LangFormatString.formatString(Lang.getString("CL01252", false), new string[] { model.unitName });
			optionLabel.text = LangFormatString.formatString(Lang.getString("CL01253", false), new string[] { ServerData.changeStateName(option), ServerData.changeStateValue(option, optionValue)+"" });

			bool isPer = ServerData.statePercent(option);
			if(isPer) optionLabel.text += "%";
		}
	}

	// Use this for initialization
	void Awake () {
		infoLabel = transform.FindChild("infoLabel").GetComponent<UILabel>();
		optionLabel = transform.FindChild("optionLabel").GetComponent<UILabel>();
	}
}
