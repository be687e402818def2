/*
 * Confirmation popup for a production order. It shows the total cost, the currency icon and a
 * description. ok hands the decision to the option dialog's doCombination, which destroys this
 * popup except when it returns early. close destroys only the popup.
 */
using UnityEngine;

public class ProductionPopupManager : MonoBehaviour
{
	private UILabel priceLabel;
	private UILabel descLabel;
	private ProductionOptionDialog parent;
	private UISprite typeicon;

	private void Awake()
	{
		priceLabel = transform.FindChild("LabelPanel/priceLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("LabelPanel/descLabel").GetComponent<UILabel>();

		typeicon = transform.FindChild("MainBGButton/goldIcon").GetComponent<UISprite>();
	}

	public void init(recipeModel model, int count, ProductionOptionDialog dlgParent)
	{
		parent = dlgParent;
		// Shows the same total as the option dialog: cost 200 times count 4 shows "800".
		priceLabel.text = (model.cost * count).ToString();
		// The icon sprite is named after the cost type string, the same way as the option dialog's
		// gold icon.
		typeicon.spriteName = model.costType;
		descLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02964", false), new string[]{EVNEREN.Lang.getString(model.productName, false), count.ToString() });	// %s %d개 제조 시 제조비용입니다.
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void ok()
	{
		// The popup is not destroyed here. doCombination removes it, except on its early returns
		// (the unpicked-slot warning and the ELLAN_SEAL shortfall), where it stays open.
		parent.doCombination();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void close()
	{
		Destroy(gameObject);
	}
}
