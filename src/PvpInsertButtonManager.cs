using UnityEngine;

/// <summary>
/// A button of the PvP battle that puts a waiting hero into the fight; the battle turns it back on
/// (setTrue) each time one of the player's heroes falls and a slot opens.
/// </summary>
public class PvpInsertButtonManager : MonoBehaviour {
	private BoxCollider boxCollider;
	private UISprite buttonSprite;

	void Awake() {
		boxCollider = GetComponent<BoxCollider>();
		buttonSprite = transform.FindChild("Background").GetComponent<UISprite>();
	}

	public void setTrue() {
		boxCollider.enabled = true;
		buttonSprite.color = Color.white;
	}
}
