/*
 * Shows a coloured gained-item line for one id, then waits one second, fades the object out over
 * one second and destroys it.
 */
using UnityEngine;
using System.Collections;

public class GainItemAlert : MonoBehaviour {
	private UILabel nameLabel;
	
	
	public void init(string itemid, string dropAccName=null)
	{
		string reward="";
		string itemname="";
		// Ids starting with C take the unit name unless they contain TICKET. Those, and all ids
		// not starting with C or A, use the item table.
		if(itemid.StartsWith("C")&&!itemid.Contains("TICKET"))
		{
			// The bracketed hex prefix is an NGUI colour tag for the rest of the label text.
			reward += "[7284FFFF]";
			UnitBaseStatModel baseStatModel = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[itemid] as UnitBaseStatModel;
			itemname=baseStatModel.unitName;
		}
		else if(itemid.StartsWith("A"))
		{
			// Only this branch reads dropAccName, which is used as a language key.
			itemname = EVNEREN.Lang.getString(dropAccName);
			reward += "[7284FFFF]";
		}
		else {
			BaseItemModel baseItemModel = EVNEREN.ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
			itemname=baseItemModel.itemName;
			reward += "[81EA3EFF]";
		}
		this.nameLabel.text = reward+ LangFormatString.formatString(EVNEREN.Lang.getString ("CL01843"), new string[]{itemname});
		StartCoroutine(dealyDestroy());
	}

	IEnumerator dealyDestroy()
	{
		yield return new WaitForSeconds(1.0f);
		TweenAlpha.Begin(this.gameObject, 1.0f, 0.0f);
		yield return new WaitForSeconds(1.0f);
		Destroy(this.gameObject);
	}
	
	void Awake ()
	{
		nameLabel = transform.FindChild ("nameLabel").GetComponent<UILabel>();

	}
}
