/*
 * Confirmation popup for adding storage slots. init shows the current count, the count after
 * adding storageValue, the price, and the player's cash from ServerData.cash, and keeps the caller
 * to answer to. ok runs the parent's invenaddExe and then closes. Both paths destroy the popup, so
 * each instance serves one display.
 */
using UnityEngine;
using JsonFx.Json;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class ZodiacExpansionManager : MonoBehaviour {
	private ZodiacManager parent;
	
	private UILabel basicCostLabel;
	private UILabel afterCostLabel;
	private UILabel cashLabel;
	private UILabel userCashLabel;

// ================================================================================================================
// public ========================================================================================================
// ================================================================================================================
	public void init(ZodiacManager parent, int price, int storageValue, int inven) {
		this.parent = parent;

		basicCostLabel.text = inven.ToString();
		afterCostLabel.text = (inven + storageValue).ToString();
		cashLabel.text = ServerData.getNumberFormatComma(price);
		userCashLabel.text = ServerData.getNumberFormatComma(ServerData.cash);
	}

	/// <summary>
	/// Destroys itself right after the request, so the parent must not expect this object to exist
	/// afterwards.
	/// </summary>
	private void ok() {
		parent.invenaddExe();
		close();
	}
	
	private void close() {
		Destroy(this.gameObject);
	}

	void Awake() {
		basicCostLabel = transform.FindChild("SlotPlusPaenl").FindChild("LabelPanel").FindChild("basicCostLabel").GetComponent<UILabel>();
		afterCostLabel = transform.FindChild("SlotPlusPaenl").FindChild("LabelPanel").FindChild("afterCostLabel").GetComponent<UILabel>();
		cashLabel = transform.FindChild("cashLabel").GetComponent<UILabel>();
		userCashLabel = transform.FindChild("usercashLabel").GetComponent<UILabel>();
	}
}
