/*
 * Confirmation popup for a training upgrade. init shows the current level, the next level and the
 * gold price from the model, and ok calls the parent's upgradeStartOk before destroying itself.
 * Awake must cache the three labels before init is called.
 */
using UnityEngine;
using HTTPREQUEST;
using JsonFx.Json;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitTrainingUpgradeConfirm : MonoBehaviour {

	private UnitTrainingInfoManager parent;
	private UnitTrainingModel model;

	UILabel beforeLabel;
	UILabel afterLabel;
	UILabel goldLabel;

	
	public void init (UnitTrainingInfoManager parent, UnitTrainingModel model) {
		this.parent = parent;
		this.model = model;

		beforeLabel.text = "Lv." + model.level;
		// The target level shown is always one above the model's current level.
		afterLabel.text = "Lv." + (model.level + 1);

		goldLabel.text = ServerData.getNumberFormatComma (model.upgradeprice);
	}

	void ok () {
		parent.upgradeStartOk ();
		close ();
	}

	void close () {
		Destroy(gameObject);
	}

	void Awake () {
		Transform textPanelTrans = transform.FindChild ("LabelPanel");
		beforeLabel = textPanelTrans.FindChild ("beforeLabel").GetComponent<UILabel>();
		afterLabel = textPanelTrans.FindChild ("afterLabel").GetComponent<UILabel>();
		goldLabel = textPanelTrans.FindChild ("goldLabel").GetComponent<UILabel>();
	}
}
