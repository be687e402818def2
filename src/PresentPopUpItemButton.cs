/*
 * Fills one entry of the present popup. It picks the atlas and sprite from the item id using the
 * same rules as PresentItemButton, and shows the message one frame after init. All lookups and
 * assignments happen inside init, so the object has no Awake.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class PresentPopUpItemButton : MonoBehaviour {

	// local
	private UILabel msgLabel = null;

	public void init(JToken token) {

		UISprite itemSprite = transform.FindChild("Sprite").GetComponent<UISprite>();
		msgLabel = transform.FindChild("Label").GetComponent<UILabel>();
		// The label stays hidden until dealy turns it back on in the next frame.
		msgLabel.gameObject.SetActive(false);

		string tempItem = token.Value<string>("item");
		string msg = token.Value<string>("msg");

		string atlasName = tempItem;
		bool check = false;
		string unit_id = null;

		if (!tempItem.Equals ("CLEAR_TICKET")) {
			if (tempItem.StartsWith ("C") || tempItem.StartsWith ("L")) {
				if (!tempItem.Contains ("POWDER")) {
					if (tempItem.StartsWith ("C") || tempItem.StartsWith ("L")) {
						// For costume ids, the part before the first S picks the atlas, and the
						// full id stays as the sprite name.
						if (tempItem.Contains ("S")) {
							char charSplit = 'S';
							string[] strArray = tempItem.Split (charSplit);

							unit_id = strArray [0];
							check = true;
						} else {
							// If the lookup returns null, the item id is kept as the sprite name.
							UnitBaseStatModel usm = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [tempItem];
							if (usm != null)
								atlasName = usm.prefabs;
						}
					} else {
						UnitBaseStatModel usm = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [tempItem];
						atlasName = usm.prefabs;
					}
				}
			}
		}

		if (!check) {
			itemSprite.atlas = ServerData.changeStringToAtlas (atlasName);
			itemSprite.spriteName = atlasName;
		} else {
			itemSprite.atlas = ServerData.changeStringToAtlas (unit_id);
			itemSprite.spriteName = tempItem;
		}

		msgLabel.text = msg;

		StartCoroutine (dealy ());
	}

	private IEnumerator dealy() {
		yield return null;
		msgLabel.gameObject.SetActive (true);
	}
}
