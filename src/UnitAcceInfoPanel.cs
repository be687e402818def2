using UnityEngine;

/// <summary>
/// The hero screen's accessory panel that works with UnitAcceUpDialog: the accessory info panel of
/// InvenAcceInfoDialog, whose level-up and compose buttons open UnitAcceUpDialog beside it. Its
/// closing is reported to the hero's accessory list (UnitAcceAddDialog).
/// </summary>
public class UnitAcceInfoPanel : InvenAcceInfoDialog
{
	private GameObject upDialogObj;

	public InvenAccessoryModel AcceModel
	{
		get { return model; }
	}

	/// <summary>
	/// Composes this accessory with the material accessory of that server id.
	/// </summary>
	public void requestAcceCompose(long stuffServerId)
	{
		requestAccEvolve(stuffServerId);
	}

	/// <summary>
	/// 0 feeds materials (level up); evolve and trade compose with one partner.
	/// </summary>
	protected override void openUpDialog(int kind)
	{
		if(upDialogObj != null) {
			return;
		}
		upDialogObj = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/UnitDialog/UnitAcceUpDialog") as GameObject);
		upDialogObj.transform.localPosition = new Vector3(270, 0, -4);
		upDialogObj.GetComponent<UnitAcceUpDialog>().init(model, this, kind == 0, dataTableModel);
		setAccUp(true);
	}

	protected override GameObject upDialogObject()
	{
		return upDialogObj;
	}

	/// <summary>
	/// UnitAcceUpDialog closes itself after this.
	/// </summary>
	public void upDialogCloseCallback()
	{
		upDialogObj = null;
		setAccUp(false);
		resetLevelUpGage();
	}

	[Beebyte.Obfuscator.SkipRename]
	public override void close()
	{
		if(isAccUp) {
			return;
		}
		if(baseDialog != null && baseDialog.equipDialog != null) {
			baseDialog.equipDialog.unitAccInfoPanelCloseCallback(this);
		}
		Destroy(gameObject);
	}
}
