using UnityEngine;
using EVNEREN;

/// <summary>
/// Confirms buying more hero slots: the slot count now and after, the price and the player's rubies;
/// ok asks the hero inventory to buy.
/// </summary>
public class SlotExpansionManager : MonoBehaviour
{
	private const int EXPANSION_COUNT = 5;

	private InvenHeroDialog parent;

	private UILabel basicCostLabel;
	private UILabel afterCostLabel;
	private UILabel cashLabel;
	private UILabel userCashLabel;

	void Awake()
	{
		basicCostLabel = transform.FindChild("SlotPlusPaenl/LabelPanel/basicCostLabel").GetComponent<UILabel>();
		afterCostLabel = transform.FindChild("SlotPlusPaenl/LabelPanel/afterCostLabel").GetComponent<UILabel>();
		cashLabel = transform.FindChild("cashLabel").GetComponent<UILabel>();
		userCashLabel = transform.FindChild("usercashLabel").GetComponent<UILabel>();
	}

	public void init(InvenHeroDialog parent, int maxUnitCount)
	{
		this.parent = parent;
		basicCostLabel.text = maxUnitCount.ToString();
		afterCostLabel.text = Mathf.Min(maxUnitCount + EXPANSION_COUNT, ServerData.UNITMAXCOUNT).ToString();
		cashLabel.text = ServerData.getNumberFormatComma(parent.getExpandPrice());
		userCashLabel.text = ServerData.getNumberFormatComma(ServerData.cash);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ok()
	{
		parent.invenaddExe();
		close();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
}
