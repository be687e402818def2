/*
 * Gold confirmation popup: init stores a target and method name and shows the cost with comma
 * grouping, and ok sends that message to the target before destroying the popup.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class UnitEquipLevelUpPopUp : MonoBehaviour {
	
	private UILabel goldLabel;
	
	private GameObject targetObj;
	private string funcName;
	
	public void init(GameObject targetObj, string funcName, int gold) {
		this.targetObj = targetObj;
		this.funcName = funcName;
		goldLabel.text = EVNEREN.ServerData.getNumberFormatComma(gold);
	}
	
	private void ok() {
		targetObj.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		close();
	}
	
	private void close() {
		Destroy(gameObject);
	}
	
	void Awake() {
		goldLabel = transform.FindChild("labelPanel").FindChild("goldLabel").GetComponent<UILabel>();
	}
}
