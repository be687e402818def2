using UnityEngine;
using EVNEREN;

/// <summary>
/// One running hot time (a bonus time of a kind: "specifichero", "specifictrade", "combineFamily", ...)
/// on a screen that it boosts: the kind's icon, and on a tap a note that opens to the left or right
/// of the icon. A family hot time shows the family mark.
/// </summary>
public class HotTimeItemButton : MonoBehaviour {
	public enum POPUP_ALIGN {
		LEFT,
		RIGHT
	}

	private UISprite iconSprite;
	private GameObject familyObj;
	private GameObject popupObj;
	private UILabel popupLabel;

	void Awake() {
		iconSprite = transform.FindChild("IconSprite").GetComponent<UISprite>();
		familyObj = transform.FindChild("FamilySprite").gameObject;
		popupObj = transform.FindChild("PopUp").gameObject;
		popupLabel = popupObj.transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void init(HotTimeModel model, POPUP_ALIGN align) {
		iconSprite.spriteName = "hottime_" + model.type;
		familyObj.SetActive(model.isFamilyTime);
		// The note's text is the hot time's name in the language table, under HOTTIME_ and its kind.
		popupLabel.text = Lang.getString("HOTTIME_" + model.type);
		Vector3 pos = popupObj.transform.localPosition;
		pos.x = align == POPUP_ALIGN.LEFT ? -Mathf.Abs(pos.x) : Mathf.Abs(pos.x);
		popupObj.transform.localPosition = pos;
		popupObj.SetActive(false);
	}

	[Beebyte.Obfuscator.SkipRename]
	void clicked() {
		popupObj.SetActive(!popupObj.activeSelf);
	}
}
