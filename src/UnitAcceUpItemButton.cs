/*
 * One material cell in UnitAcceUpDialog. init shows the accessory's sprite, name, level and grade
 * outline. In upgrade mode clicked toggles the cell in the dialog's selection, and refuses to add
 * it when isMaxLevelRegistered reports the current picks already reach max level. In compose mode
 * a click makes this cell the dialog's single composeItem and flips the previous one off. After an
 * upgrade, upgradeTweenStart spawns a flying copy, and tweenCompleteCallback reports to the dialog
 * and destroys this cell.
 */
using System;
using Beebyte.Obfuscator;
using UnityEngine;

[Skip]
public class UnitAcceUpItemButton : MonoBehaviour
{
	private UnitAcceUpDialog unitAcceUpDialogParent;

	private UISprite itemSprite;

	private UISprite teduri;

	private UILabel levelLabel;

	private UILabel nameLabel;

	private UILabel state1Label;

	private UILabel state2Label;

	/// <summary>
	/// The selection state; changeSelect and composeChangeSelect mirror it into the two button
	/// objects.
	/// </summary>
	private bool isSelect;

	private GameObject selectedButtonObj;

	private GameObject selectButtonObj;

	public InvenAccessoryModel accModel
	{
		get;
		set;
	}

	private void Awake()
	{
		Transform transform = base.transform.FindChild("Item");
		this.itemSprite = transform.FindChild("Sprite").GetComponent<UISprite>();
		this.teduri = transform.FindChild("Teduri").GetComponent<UISprite>();
		this.selectButtonObj = base.transform.FindChild("SelectButton").gameObject;
		this.selectedButtonObj = base.transform.FindChild("SelectedButton").gameObject;
		this.selectedButtonObj.SetActive(false);
		Transform transform2 = base.transform.FindChild("LabelPanel");
		this.levelLabel = transform2.FindChild("Level").GetComponent<UILabel>();
		this.nameLabel = transform2.FindChild("NameLabel").GetComponent<UILabel>();
		this.state1Label = transform2.FindChild("state1").GetComponent<UILabel>();
		this.state2Label = transform2.FindChild("state2").GetComponent<UILabel>();
		this.state1Label.text = string.Empty;
		this.state2Label.text = string.Empty;
		this.isSelect = false;
	}

	public void init(InvenAccessoryModel model, UnitAcceUpDialog unitAcceParent)
	{
		this.unitAcceUpDialogParent = unitAcceParent;
		this.accModel = model;
		string itemid = model.itemid;
		// A null itemid leaves a blank cell with a null accModel. Clicking it in upgrade mode does
		// nothing.
		if (itemid != null)
		{
			this.itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.itemid);
			this.itemSprite.spriteName = model.itemid;
			this.nameLabel.text = model.acceName;
			if (model.level >= EVNEREN.ServerData.ACCESSORYMAXLEVEL)
			{
				this.levelLabel.text = "MAX";
			}
			else
			{
				// Unlike the add-dialog cell, level 0 shows "+0" rather than a blank label.
				this.levelLabel.text = "+" + model.level;
			}
			EVNEREN.ServerData.setOutLineCol(this.teduri, model.grade);
		}
		else
		{
			this.accModel = null;
			this.itemSprite.spriteName = "default";
			this.levelLabel.text = string.Empty;
		}
	}

	public void clicked()
	{
		if (this.unitAcceUpDialogParent.isUpgrade)
		{
			if (this.accModel == null)
			{
				return;
			}
			this.isSelect = !this.isSelect;
			if (this.isSelect)
			{
				// The state is already toggled here, so a refusal flips it back and the cell stays
				// unselected.
				if (this.unitAcceUpDialogParent.isMaxLevelRegistered())
				{
					this.isSelect = !this.isSelect;
					EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00294", false), false);
					return;
				}
				this.selectedButtonObj.SetActive(true);
				this.unitAcceUpDialogParent.registerItemSelected(this, true);
				// selectList is a Hashtable keyed by serverid, so adding the same serverid twice
				// would throw.
				this.unitAcceUpDialogParent.selectList.Add(this.accModel.serverid, this.accModel);
			}
			else
			{
				this.selectedButtonObj.SetActive(false);
				this.unitAcceUpDialogParent.registerItemSelected(this, false);
				this.unitAcceUpDialogParent.selectList.Remove(this.accModel.serverid);
			}
			this.changeSelect();
		}
		else
		{
			this.isSelect = !this.isSelect;
			if (this.isSelect)
			{
				this.selectedButtonObj.SetActive(true);
				// The previous partner is toggled off before this cell replaces it, so only one
				// partner shows as selected.
				if (this.unitAcceUpDialogParent.composeItem != null)
				{
					this.unitAcceUpDialogParent.composeItem.composeChangeSelect();
				}
				this.unitAcceUpDialogParent.composeItem = this;
				this.unitAcceUpDialogParent.getNeedGold(true);
			}
			else
			{
				this.selectedButtonObj.SetActive(false);
				this.unitAcceUpDialogParent.composeItem = null;
				this.unitAcceUpDialogParent.getNeedGold(false);
			}
			this.changeSelect();
		}
	}

	public void tweenCompleteCallback()
	{
		// The dialog is told before Destroy, which Unity carries out at the end of the frame.
		this.unitAcceUpDialogParent.tweenCompleteCallback(this);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void upgradeTweenStart(Vector3 targetGlobalPos)
	{
		// The copy is parented to the dialog rather than to this cell and sits just in front of
		// the item sprite (z minus 0.01). It gets this cell's level text, grade and sprite name.
		GameObject gameObject = NGUITools.AddChild(this.unitAcceUpDialogParent.gameObject, ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemTweenItem") as GameObject);
		Vector3 position = this.itemSprite.transform.position;
		position.z -= 0.01f;
		gameObject.transform.position = position;
		gameObject.GetComponent<InvenAcceItemTweenItem>().init(base.gameObject, this.levelLabel.text, this.accModel.grade, this.itemSprite.spriteName, targetGlobalPos);
	}

	private void changeSelect()
	{
		if (this.isSelect)
		{
			this.selectButtonObj.SetActive(false);
			this.selectedButtonObj.SetActive(true);
		}
		else
		{
			this.selectedButtonObj.SetActive(false);
			this.selectButtonObj.SetActive(true);
		}
	}

	/// <summary>
	/// The dialog calls this on the old composeItem so that a newly picked cell can replace it
	/// without going through clicked.
	/// </summary>
	public void composeChangeSelect()
	{
		this.isSelect = !this.isSelect;
		if (this.isSelect)
		{
			this.selectButtonObj.SetActive(false);
			this.selectedButtonObj.SetActive(true);
		}
		else
		{
			this.selectButtonObj.SetActive(true);
			this.selectedButtonObj.SetActive(false);
		}
	}
}
