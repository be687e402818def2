/*
 * Shows a popup describing one unit option while this control is pressed and destroys it on
 * release; both handlers do nothing until init has stored the data and set isInit.
 */
using UnityEngine;
using EVNEREN;

public class AccSpecialOptionClickManager : MonoBehaviour {

	string unitid;
	string option;
	float optionValue;
	public bool isInit = false;

	GameObject popUpObj;

	public void init(string unitid, string option, float optionValue)
	{
		this.unitid = unitid;
		this.option = option;
		this.optionValue = optionValue;

		isInit = true;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void press()
	{
		if(isInit)
		{
			if(popUpObj!=null)	Destroy(popUpObj);

			popUpObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/InvenItem/unitOptionButton") as GameObject);
			popUpObj.GetComponent<AccSpecialOptionDialog>().init(unitid, option, optionValue);
			Vector3 addPos = new Vector3(180f, 88f, 0f);

			// 바운더리를 벗어나는지 체크함
			if(gameObject.transform.position.x > 0.5f)
			{
				// The popup is a child, so addPos is relative to this control; right of world x
				// 0.5 its x is pulled left, e.g. at local x 50, 50+180 exceeds 70 and x becomes
				// 120-50 = 70.
				if(gameObject.transform.localPosition.x+180f>70f)
				{
					addPos.x = 120f - gameObject.transform.localPosition.x;
				}
			}
			popUpObj.transform.localPosition = addPos;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void release()
	{
		if(isInit)
		{
			if(popUpObj!=null) Destroy(popUpObj);
		}
	}


}
