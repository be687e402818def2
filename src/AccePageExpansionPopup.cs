/*
 * Confirmation popup for buying another accessory page. init stores a target object and method
 * name, and shows the page count plus one and plus two, the price, and the user's cash. ok sends
 * the stored message and then destroys the popup, while close only destroys it.
 */
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class AccePageExpansionPopup : MonoBehaviour
{
	private GameObject funcObj;
	private string callbackFunc;

	UILabel userCashLabel;
	UILabel cashLabel;
	UILabel basicCostLabel;
	UILabel afterCostLabel;

	void Awake()
	{
		userCashLabel = transform.FindChild("usercashLabel").GetComponent<UILabel>();
		cashLabel = transform.FindChild("cashLabel").GetComponent<UILabel>();
		basicCostLabel = transform.FindChild("SlotPlusPaenl/LabelPanel/basicCostLabel").GetComponent<UILabel>();
		afterCostLabel = transform.FindChild("SlotPlusPaenl/LabelPanel/afterCostLabel").GetComponent<UILabel>();
	}

	/// <summary>
	/// Call init only after Awake has cached the labels.
	/// </summary>
	public void init(GameObject funcObj, string callbackFunc, int cashPrice)
	{
		this.funcObj = funcObj;
		this.callbackFunc = callbackFunc;
		
		int basic = ServerData.accessoryMaxPage;
		basicCostLabel.text = (basic + 1).ToString();
		afterCostLabel.text = (basic + 2).ToString();
		
		cashLabel.text = ServerData.getNumberFormatComma(cashPrice);
		userCashLabel.text = ServerData.getNumberFormatComma(ServerData.cash);
	}

	private void ok()
	{
		// DontRequireReceiver means no error is raised if nothing on funcObj has a method with
		// that name.
		funcObj.SendMessage(callbackFunc, SendMessageOptions.DontRequireReceiver);
		close();
	}

	private void close()
	{
		Destroy(gameObject);
	}
}
