/*
 * Toggle button for one accessory in a selection list. init builds an InvenAccessoryModel from a
 * JSON token and sets the item, frame and star sprites. clicked switches the SelectPanel highlight
 * and tells the owning AcceSelectManager to select or cancel. Awake caches the child widgets, so
 * init must come after it.
 */
using UnityEngine;
using EVNEREN;

public class AcceSelectItemButton : MonoBehaviour {

	private AcceSelectManager parent = null;
	private InvenAccessoryModel model = null;
	private GameObject selectObj = null;

	private UISprite itemSprite;
	private UISprite teduri;
	private UISprite starSprite;
	private GameObject levelObj;
	
	/// <summary>
	/// The parent reference is stored here, and clicked needs it later.
	/// </summary>
	public void init(Newtonsoft.Json.Linq.JToken result, AcceSelectManager asParent, bool first = false)
	{
		parent = asParent;
		int grade = result.Value<int>("grade");
		string itemid = result.Value<string>("itemid");
		model = new InvenAccessoryModel(result);

		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
		itemSprite.spriteName = model.itemid + model.grade;

		teduri.atlas = ServerData.changeStringToAtlas(model.itemid);
		teduri.spriteName = ServerData.getItemGradeFrame(model.itemid);

		starSprite.spriteName = "Star" + model.grade;
	}

	void Awake()
	{
		itemSprite = transform.FindChild("SpriteBG/Sprite").GetComponent<UISprite>();
		teduri = transform.FindChild("SpriteBG/Teduri").GetComponent<UISprite>();
		levelObj = transform.FindChild("LabelPanel/Level").gameObject;
		starSprite = transform.FindChild("StarSprite/star").GetComponent<UISprite>();

		selectObj = transform.FindChild("SelectPanel").gameObject;
	}

	[Beebyte.Obfuscator.SkipRename]
	void clicked()
	{
		// The highlight's activeSelf is the only selection state, so the first click selects and
		// the next one cancels.
		if (!selectObj.activeSelf)
		{
			parent.setCurrentAcce(model);

			selectObj.SetActive(true);
		}
		else
		{
			parent.cancleSelectedAcce();
			selectObj.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the highlight without calling the manager, unlike clicked.
	/// </summary>
	public void selectEnable()
	{
		selectObj.SetActive(false);
	}
}
