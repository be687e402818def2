/*
 * Minus button of a UnitEquipStuffItem: init stores the owning item, and any drag over the button
 * calls setRelease on it, cancelling that item's add and subtract holds.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class UnitEquipStuffItemSub : MonoBehaviour {

	private Vector3 currentPosition = new Vector3();
	private UnitEquipStuffItem parent;

	public void init(UnitEquipStuffItem parent) {
		this.parent = parent;
	}
	
	void Awake() {
		currentPosition = this.transform.localPosition;
	}

	void OnDrag(Vector2 delta) {
		if(delta.x+5f >= currentPosition.x || delta.x+5f <= currentPosition.x || delta.y+5f >= currentPosition.y || delta.y+5f <= currentPosition.y) {
			parent.setRelease();
			currentPosition = this.transform.localPosition;
		}
	}

}
