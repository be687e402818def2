/*
 * Shows one reward entry parsed from JSON. Awake caches the sprite and labels, then init sets the
 * icon from content and builds the name according to the reward type.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class InfinityRewardItem : MonoBehaviour 
{
	private UISprite itemSprite;
	private UILabel killcountLabel;
	private UILabel nameLabel;	
		
	private string type;
	private string content;
	private int quantity;
	private int killcount;
	
	public void init(JToken result)
	{
		type = result.Value<string>("type");
		content = result.Value<string>("content");
		quantity = result.Value<int>("quantity");				
		killcount = result.Value<int>("killcount");						
		
		
		itemSprite.spriteName = content;		
		
		// GOLD and RUBY names are template strings filled with the quantity; type must be non-null
		// or CompareTo throws.
		if(type.CompareTo("GOLD") == 0)
		{
            nameLabel.text = LangFormatString.formatString(Lang.getString("CL00239"), new string[]{quantity.ToString()});
		}
		else if(type.CompareTo("RUBY") == 0)
		{
            nameLabel.text = LangFormatString.formatString(Lang.getString("CL01048"), new string[]{quantity.ToString()});
		}
		else 
		{
			// Other types look up the item by content; when the lookup yields null, the name label
			// keeps its previous text.
			BaseItemModel item = ServerData.itemId2BaseItemModelHash[content] as BaseItemModel;
			if(item != null)
			{
				nameLabel.text = item.itemName;
			}
		}		
	}
	
	void Awake () 
	{
		Transform itemTransform = transform.FindChild("Item");
		Transform labelTransform = transform.FindChild("Label");
		
		this.itemSprite = itemTransform.FindChild("itemSprite").GetComponent<UISprite>();
		this.killcountLabel = labelTransform.FindChild("killcountLabel").GetComponent<UILabel>();
		this.nameLabel = labelTransform.FindChild("nameLabel").GetComponent<UILabel>();		
    }
}
