using UnityEngine;

// The costume event dialog that opens costumeDetailDialog: shown again when the detail dialog closes, and
// closed when the detail dialog opens the costume shop in its place.
public class costumeEventPrefab : MonoBehaviour {
	public void show() {
		gameObject.SetActive(true);
	}

	public void sameShopDialogOpenCallback() {
		Destroy(gameObject);
	}
}
