/*
 * A selectable entry in a fragment combination dialog, holding an id, type, grade, count and
 * checked flag that the dialog fills through initDefaultItem or the setters before wiring it with
 * init. Clicking a checked entry unchecks it, hides its "SelectSprite" child and passes null to
 * the dialog's RefreshCenterItemInfo. Clicking an unchecked entry checks it and passes this
 * component instead, but only after passing checks. The dialog must report IsGetPossableClicked
 * true, and an entry above grade zero needs the dialog's previous-grade item present with a count
 * above 9. OnClickItem also rejects grade zero, while OnClickEvolItem accepts it.
 */
using UnityEngine;
using EVNEREN;

public class InvenFragmentItem : MonoBehaviour 
{
	/// <summary>
	/// Values start at 0; the type is only stored and handed back through the getter and setter.
	/// </summary>
	public enum eItemType { SHORT=0, TANKER, RANGE, MAGIC, SUPPORT, FRAGMENT }

	string itemId = "NONE";
	private eItemType itemType {
		get;
		set;
	}
	private FragmentsCombinationDialog parentDialog;
	private bool isChecked = false;
	private int itemCount = 0;
	private int itemGrade = 0;
	
	public eItemType GetItemType()
	{
		return itemType;
	}
	
	public void SetITemType(eItemType type)
	{
		itemType = type;
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickItem()
	{
		// While the dialog reports false, clicks change nothing, not even unchecking.
		if(parentDialog.IsGetPossableClicked() == false)
		{
			return;
		}
		
		if(isChecked == true)
		{
			isChecked = false;
			this.gameObject.transform.FindChild("SelectSprite").gameObject.SetActive(false);
			parentDialog.RefreshCenterItemInfo( null );
		}
		else
		{
			// The material check runs before the grade-zero check, so grade 0 skips it and is
			// rejected just below, while grade 2 passes if the previous item's count is at least
			// 10.
			if(itemGrade > 0)
			{
				bool isExistBeforeItemCount = IsExistBeforeItemCount();
				if( !isExistBeforeItemCount )
				{
					ServerData.showToast(Lang.getString("CL00106"),false);
					return;
				}
			}
			
			if(itemGrade == 0)
			{
				ServerData.showToast( Lang.getString("CL01905"), false );
				return;
			}

			isChecked = true;
			this.gameObject.transform.FindChild("SelectSprite").gameObject.SetActive(true);
			parentDialog.RefreshCenterItemInfo( this );
		}
	}
	
	public string GetItemID()
	{
		return itemId;
	}
	
	public void SetItemID(string itemID)
	{
		itemId = itemID;
	}
	
	public int GetItemGrade()
	{
		return itemGrade;
	}
	
	public void SetItemGrade(int grade)
	{
		itemGrade = grade;
	}
	
	public int GetItemCount()
	{
		return itemCount;
	}
	
	public void SetItemCount(int count)
	{
		itemCount = count;
	}
	
	public bool GetItemChecked()
	{
		return isChecked;
	}
	
	public void SetItemChecked( bool isCheck )
	{
		isChecked = isCheck;
	}
	
	/// <summary>
	/// Sets state only and leaves the sprite alone; call it before init, because init reads itemId
	/// to choose its labels.
	/// </summary>
	public void initDefaultItem( bool isCheck, int count, int grade, string id )
	{
		isChecked = isCheck;
		itemCount = count;
		itemGrade = grade;
		itemId = id;
	}
	
	
	/// <summary>
	/// Must run before any click, since both handlers dereference parentDialog; the selection
	/// sprite is hidden whatever isChecked holds.
	/// </summary>
	public void init( FragmentsCombinationDialog dialog )
	{
		parentDialog = dialog;
		this.gameObject.transform.FindChild("SelectSprite").gameObject.SetActive(false);
		// Only these five ids get name and description labels from the item table; other ids keep
		// the labels they already have.
		if(itemId == "E3001" || itemId == "E3002" || itemId == "E3003" || itemId == "E3004" || itemId == "E3005" )
		{
			BaseItemModel baseItem = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemId];
			this.transform.FindChild("LabelPanel/StoneLabel").GetComponent<UILabel>().text = baseItem.itemName;
			this.transform.FindChild("LabelPanel/DescLabel").GetComponent<UILabel>().text = baseItem.iteminfo;
		}
	}

	/// <summary>
	/// The dialog decides which id is the previous grade; the scan stops at the first match, so a
	/// count of 9 fails, 10 passes, and an empty list gives false.
	/// </summary>
	private bool IsExistBeforeItemCount()
	{
		bool result = false;

		string beforItemID = parentDialog.GetBeforItemID(this);
		for(int i = 0; i < parentDialog.getFItems().Count; i++)
		{
			if( parentDialog.getFItems()[i].itemId == beforItemID && parentDialog.getFItems()[i].itemCount > 9 )
			{
				result = true;
				break;
			}
		}

		return result;
	}
	
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickEvolItem()
	{
		if(parentDialog.IsGetPossableClicked() == false)
		{
			return;
		}
		
		if(isChecked == true)
		{
			isChecked = false;
			this.gameObject.transform.FindChild("SelectSprite").gameObject.SetActive(false);
			parentDialog.RefreshCenterItemInfo( null );
		}
		else
		{
			// II이상 일경우 II 는 재료로.. 
			if(itemGrade > 0)
			{
				bool isExistBeforeItemCount = IsExistBeforeItemCount();
				
				if(isExistBeforeItemCount == false)
				{
					ServerData.showToast(Lang.getString("CL00106"),false);
					return;
				}
			}
			
			isChecked = true;
			this.gameObject.transform.FindChild("SelectSprite").gameObject.SetActive(true);
			parentDialog.RefreshCenterItemInfo( this );
		}
	}

}
