/*
 * Renders one kill-count reward row from JSON, looking up its child widgets on each init call
 * rather than in Awake.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ResultComItemButton : MonoBehaviour 
{
    private Transform labelPanelTrans;
	private UILabel NameLabel;
	private UILabel killLabel;
	private UISprite itemFaceSprite;
	private UILabel QuantityLabel;
	private GameObject complete;

	public void init(JToken result, int count)
	{
		labelPanelTrans = this.transform.FindChild("LabelPanel");
		NameLabel = labelPanelTrans.FindChild("NameLabel").GetComponent<UILabel>();		
		killLabel = labelPanelTrans.FindChild("KillLabel").GetComponent<UILabel>();		
		
		itemFaceSprite = this.transform.FindChild("ItemFace").GetComponent<UISprite>();
        QuantityLabel = labelPanelTrans.FindChild("QuantityLabel").GetComponent<UILabel>();		
		complete = this.transform.FindChild("complete").gameObject;

		int killcount = result.Value<int>("killcount");
		string type = result.Value<string>("type");
		string contents = result.Value<string>("contents");
        string tempName = Lang.getString(contents);
		int quantity = result.Value<int>("quantity");		
		
		killLabel.text = killcount + " " + "KILL";
        // The "#,###" format adds group separators, so 12345 prints as "12,345", and a quantity of
        // 0 prints as an empty string.
        QuantityLabel.text = string.Format("{0:#,###}", quantity);
		
		// RUBY and GOLD use the type as the sprite name and append the quantity to the name. Other
		// types use contents as both the sprite and the name key.
		if(type.CompareTo("RUBY") == 0)
		{
			this.itemFaceSprite.spriteName = type;
			NameLabel.text = tempName + " " + quantity;
		}
		else if(type.CompareTo("GOLD") == 0)
		{
			this.itemFaceSprite.spriteName = type;
			NameLabel.text = tempName + " " + quantity;
		}
		else 
		{
			this.itemFaceSprite.spriteName = contents;
			this.NameLabel.text = tempName;
	    }
        
		// if it is continue reward		
		if(result.Value<string>("reward") != null)
		{
			// A missing reward key or "no" hides the complete mark; any other value shows it and
			// clears the quantity text.
			if(result.Value<string>("reward").Equals("no"))
			{
				complete.SetActive(false);
			}
			else 
			{
				complete.SetActive(true);
				QuantityLabel.text = string.Empty;
			}
		}
		else 
		{
			complete.SetActive(false);
		}            
	}
}
