/*
 * Floating damage or heal number. init sets the text and starts a coroutine that drops the label
 * 200 units and drifts the object 30 units right over 1.6 seconds, then returns it to the pool.
 * Positive values get a "+" and, if color change is enabled, a green color.
 */
using UnityEngine;
using System.Collections;

public class SkillButtonDamageLabelManager : MonoBehaviour 
{

	Transform myTran;
	UILabel label;
	Vector3 labelPos;
	bool isChangeColor = true;
	
	void Awake()
	{
		myTran = transform;
		label = transform.GetChild(0).GetComponent<UILabel>();
		// Stores the label's starting position so a reused pooled item can be reset to it in init.
		labelPos = label.transform.localPosition;
	}
	
	IEnumerator runAndDestroy()
	{
		// Waits one frame before reading the position, so a position the caller sets after init is
		// the one used.
		yield return null;
		
		float targetX = myTran.localPosition.x +30;
		
		iTween.MoveTo(label.gameObject,iTween.Hash("islocal",true,"y",-200,"time",1.6f,"easetype",iTween.EaseType.easeOutQuad));
		iTween.MoveTo(gameObject,iTween.Hash("islocal",true,"x",targetX,"time",1.6f,"easetype",iTween.EaseType.easeInExpo));
		
		yield return new WaitForSeconds(1.6f);
		CommonPool.returnToPool(gameObject);
	}
	
	
	public void init(int damage)
	{
		label.transform.localPosition = labelPos;
		// Zero and negative values are shown as they are, for example "0" or "-15".
		if(damage>0)
		{	
			if(isChangeColor)
			{
				label.color = Color.green;
			}
			label.text = "+"+damage.ToString();
		}else{
			label.text = damage.ToString();
		}
		StartCoroutine(runAndDestroy());
	}

	public void setIsChangeColor(bool isColor)
	{
		isChangeColor = isColor;
	}
}
