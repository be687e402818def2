using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The accessory info panel of the bag and hero screens (InvenAcceInfoDialog), a child of
/// InvenAcceBaseDialog: the same panel and requests as EquipItemInfoDialog, with the side dialogs
/// opened and closed by InvenAcceBaseDialog. In the bag (isInvenDialog) the item is looked at on its
/// own; on the hero screen it goes on or off the hero of the open UnitDialog.
/// </summary>
public class InvenAcceInfoDialog : EquipItemInfoDialog
{
	public InvenAcceBaseDialog baseDialog;
	protected bool isInvenDialog;

	public void init(InvenAccessoryModel model, UnitAcceTableModel dataTableModel, bool isInvenDialog, bool isHeroRightInfo)
	{
		this.isInvenDialog = isInvenDialog;
		baseDialog = transform.parent.GetComponent<InvenAcceBaseDialog>();
		UnitDialog hero = heroDialog();
		unitCommonModel = hero != null ? hero.common : null;
		setModel(model, dataTableModel, isHeroRightInfo);
	}

	private UnitDialog heroDialog()
	{
		if(baseDialog == null || baseDialog.equipDialog == null) {
			return null;
		}
		return baseDialog.equipDialog.unitParent;
	}

	public void setCloseButtonDisable()
	{
		closeButtonObj.SetActive(false);
	}

	public void refreshButton()
	{
		refreshInfo();
	}

	[Beebyte.Obfuscator.SkipRename]
	public override void close()
	{
		if(isAccUp) {
			return;
		}
		if(isInvenDialog && baseDialog != null) {
			baseDialog.setInvenCloseMainInfoDlg();
		} else {
			Destroy(gameObject);
		}
	}

	protected override void openUpDialog(int kind)
	{
		if(baseDialog == null) {
			return;
		}
		if(isInvenDialog) {
			baseDialog.setInvenAddUpDlg((InvenAcceUpDialog.ACC_UP_TYPE)kind, dataTableModel);
		} else {
			baseDialog.setHeroAddRightUpAtLeftInfo((InvenAcceUpDialog.ACC_UP_TYPE)kind, dataTableModel);
		}
	}

	protected override void openGrindDialog()
	{
		if(baseDialog == null) {
			return;
		}
		if(isInvenDialog) {
			baseDialog.setInvenAddGrindDlg(model);
		} else {
			baseDialog.setHeroAddRightGrindDlg(model);
		}
	}

	protected override GameObject upDialogObject()
	{
		InvenAcceUpDialog upDlg = baseDialog != null ? baseDialog.GetComponentInChildren<InvenAcceUpDialog>() : null;
		return upDlg != null ? upDlg.gameObject : null;
	}

	protected override void initGrindFixDialog(GameObject obj, JToken reply, string previousName, float previousValue)
	{
		obj.GetComponent<InvenGrindOptionFixDialog>().init(this, reply, previousName, previousValue);
	}

	protected override void closeGrindDialog()
	{
		isGrind = false;
		if(baseDialog == null) {
			return;
		}
		if(isInvenDialog) {
			baseDialog.setInvenCloseGrindDlg();
		} else {
			baseDialog.setHeroCloseRightGrindDlg();
		}
	}

	/// <summary>
	/// Equipped on the hero: the hero dialog floats the item's stats up and reloads the hero, and
	/// the accessory screen closes.
	/// </summary>
	protected override void equipChanged()
	{
		UnitDialog hero = heroDialog();
		if(hero == null) {
			return;
		}
		hero.upLabelList = model.isEquip ? tmpUpLabelList : new List<UnitDialog.upLabelStr>();
		hero.requestOneUnitLoad();
		baseDialog.closeDialog();
	}

	public override void upgradeDlgCloseCallback(bool noRefresh = false)
	{
		isAccUp = false;
		closeButtonObj.SetActive(!isHeroRightInfo);
		resetLevelUpGage();
		if(baseDialog == null) {
			return;
		}
		if(isInvenDialog) {
			baseDialog.setInvenCloseUpDlg();
		} else {
			baseDialog.setHeroCloseRightUpDlg(noRefresh);
		}
	}
}
