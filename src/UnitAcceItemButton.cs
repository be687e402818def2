/*
 * Shows one accessory as a cell in the accessory-add dialog. Awake caches the child widgets by
 * path, and init must come after it because init fills those widgets from an InvenAccessoryModel
 * and keeps a reference to the owning UnitAcceAddDialog. When clicked, the cell passes itself, its
 * model and its accessory type to that dialog's equipAcceItemClickCallback. It skips the callback
 * when its SelectPanel is active.
 */
using Beebyte.Obfuscator;
using UnityEngine;

[Skip]
public class UnitAcceItemButton : MonoBehaviour
{
	/// <summary>
	/// Set by init; clicked calls back into it and the weapon-type check reads its unitParent.
	/// </summary>
	private UnitAcceAddDialog unitAcceAddDialogParent;

	private InvenAccessoryModel model;

	private UISprite itemSprite;

	private UISprite teduri;

	private UISprite starSprite;

	private GameObject weaponTypeCheckObj;

	private UILabel levelLabel;

	/// <summary>
	/// Stays 0 until init stores the type, which clicked hands back to the dialog unchanged.
	/// </summary>
	private int currentAccessoryType;

	private GameObject LockObj;

	/// <summary>
	/// Cached from the SelectPanel child; clicked treats an active panel as already selected and
	/// skips the callback.
	/// </summary>
	public GameObject selecteSprite
	{
		get;
		set;
	}

	private void Awake()
	{
		Transform transform = base.transform;
		Transform bgTrans = transform.FindChild("SpriteBG");
		this.itemSprite = bgTrans.FindChild("itemSprite").GetComponent<UISprite>();
		this.teduri = bgTrans.FindChild("Sprite_outline").GetComponent<UISprite>();
		this.starSprite = transform.FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();
		this.selecteSprite = transform.FindChild("SelectPanel").gameObject;
		this.weaponTypeCheckObj = transform.FindChild("typeCheckPanel").gameObject;
		this.LockObj = transform.FindChild("LockPanel").gameObject;
		Transform labelTrans = base.transform.FindChild("LabelPanel");
		this.levelLabel = labelTrans.FindChild("Level").GetComponent<UILabel>();
		this.currentAccessoryType = 0;
	}

	/// <summary>
	/// Shows or hides the lock overlay; init calls it with the model's itemLock flag.
	/// </summary>
	public void refresh(bool _lock)
	{
		this.LockObj.SetActive(_lock);
	}

	public void init(InvenAccessoryModel model, int accessoryType, UnitAcceAddDialog unitAcceParent, bool recommendation = false)
	{
		this.unitAcceAddDialogParent = unitAcceParent;
		this.model = model;
		string itemid = model.itemid;
		this.currentAccessoryType = accessoryType;
		if (itemid != null)
		{
			this.itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.itemid);
			// The sprite name is the item id with the grade appended, so grade 3 picks the sprite
			// ending in "3", and the star sprite becomes "Star3".
			this.itemSprite.spriteName = model.itemid + model.grade;
			this.starSprite.spriteName = "Star" + model.grade;
			// A level at or above ACCESSORYMAXLEVEL shows "MAX", a positive level shows "+n"
			// (level 4 gives "+4"), and 0 or less leaves the label blank.
			if (model.level >= EVNEREN.ServerData.ACCESSORYMAXLEVEL)
			{
				this.levelLabel.text = "MAX";
			}
			else if (model.level > 0)
			{
				this.levelLabel.text = "+" + model.level;
			}
			else
			{
				this.levelLabel.text = string.Empty;
			}
			this.teduri.spriteName = EVNEREN.ServerData.getItemGradeFrame(model.itemid);
			// The recommendation badge appears only when it is asked for and the item is not type
			// 4, or it is type 4 and its weapon type matches the unit's.
			if (recommendation && (model.type != 4 || model.weaponType == unitAcceParent.unitParent.common.weaponType))
			{
				GameObject gameObject = NGUITools.AddChild(base.gameObject, ResourceFactory.Load("prefabs/UnitDialog/GoodObj") as GameObject);
				gameObject.transform.localPosition = new Vector3(-40f, 36f, -6f);
			}
			// A type 4 item whose weapon type differs from the unit's shows the type-check overlay
			// instead.
			if (model.type == 4 && model.weaponType != this.unitAcceAddDialogParent.unitParent.common.weaponType)
			{
				this.weaponTypeCheckObj.SetActive(true);
			}
			this.refresh(model.itemLock);
		}
		else
		{
			// With no item id the cell drops its model, so clicked passes a null model to the
			// dialog.
			this.model = null;
			this.itemSprite.spriteName = "default";
		}
	}

	public void clicked()
	{
		// During the equipment tutorial, nextTutorial is called with this cell's name both before
		// and after the click is forwarded.
		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT)
		{
			EVNEREN.ServerData.nextTutorial(base.gameObject.name);
		}
		if (!this.selecteSprite.activeSelf)
		{
			this.unitAcceAddDialogParent.equipAcceItemClickCallback(this, this.model, this.currentAccessoryType);
		}
		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT)
		{
			EVNEREN.ServerData.nextTutorial(base.gameObject.name);
		}
	}

	/// <summary>
	/// Stops any running iTween on obj, pushes it to z 40, then moves it to local x 0, y 0 over one
	/// second and calls "close" on obj when the move ends.
	/// </summary>
	private void moveObject(GameObject obj)
	{
		iTween.Stop(obj);
		Vector3 localPosition = obj.transform.localPosition;
		localPosition.z = 40f;
		obj.transform.localPosition = localPosition;
		iTween.MoveTo(obj, iTween.Hash(new object[]
		{
			"x",
			0,
			"y",
			0,
			"time",
			1f,
			"islocal",
			true,
			"oncompleteTarget",
			obj,
			"oncomplete",
			"close"
		}));
	}

	/// <summary>
	/// Reads from the model stored by init.
	/// </summary>
	public long getAccessoryServerId()
	{
		return this.model.serverid;
	}
}
