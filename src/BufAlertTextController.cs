/*
 * Keeps two stacks of buff alert popups, one for each side of the screen, each spawned from a
 * pooled prefab under the parent object. A new alert first pushes every existing alert on its side
 * down one slot, then joins that side's list, so list order is spawn order. Items leave the list
 * by calling removeAlert themselves, either when they fade out or when a skill cancel reaches
 * them.
 */
using UnityEngine;


public class BufAlertTextController
{
	private GameObject parentObject;
	private string leftPrefabPath;
	private string rightPrefabPath;
	
	private BetterList<BufAlertTextItemManager> leftList= new BetterList<BufAlertTextItemManager>();
	private BetterList<BufAlertTextItemManager> rightList= new BetterList<BufAlertTextItemManager>();
	
	
	public BufAlertTextController(GameObject parentObj)
	{
		parentObject = parentObj;
		leftPrefabPath = "prefabs/battleinterface/bufalerttextleftPrefab";
		rightPrefabPath = "prefabs/battleinterface/bufalerttextrightPrefab";
	}
	
	/// <summary>
	/// isLeft chooses both the prefab and the list. It is also passed to init, so the item later
	/// asks removeAlert to remove it from the same list. Older items are moved down before the new
	/// one is added, so the new one never moves itself.
	/// </summary>
	public void addAlert(UnitManager caster, bool isLeft, string title, string desc, bool isPassive)
	{
		GameObject insObj;
		if(isLeft)
		{
			insObj = CommonPool.AddChild(parentObject, leftPrefabPath);
		}
		else
		{
			insObj = CommonPool.AddChild(parentObject, rightPrefabPath);
		}
		
		BufAlertTextItemManager manager = insObj.GetComponent<BufAlertTextItemManager>();
		manager.init(isLeft,title, desc, this, caster);
		
		if(isLeft)
		{
			for(int i=0;i<leftList.size;i++)
			{
				leftList[i].moveDown();
			}
			leftList.Add(manager);
		}
		else
		{
			for(int i=0;i<rightList.size;i++)
			{
				rightList[i].moveDown();
			}
			rightList.Add(manager);
		}
		
	}
	
	/// <summary>
	/// Searches the left list before the right one and stops at the first match. If a caster has
	/// several alerts, only the oldest one is dismissed. With no match, nothing happens.
	/// </summary>
	public void showSkillCancelEffect(UnitManager caster)
	{
		BufAlertTextItemManager target = null;
		for(int i = 0; i < leftList.size; i++)
		{
			if(leftList[i].caster == caster)
			{
				target = leftList[i];
				break;
			}
		}
		if(target == null)
		{
			for(int i = 0; i < rightList.size; i++)
			{
				if(rightList[i].caster == caster)
				{
					target = rightList[i];
					break;
				}
			}
		}
		if(target != null)
		{
			target.showSkillCancelEffect();
		}
	}
	
	/// <summary>
	/// The remaining items keep the positions moveDown gave them; they do not move back up when one
	/// is removed.
	/// </summary>
	public void removeAlert(bool isLeft,BufAlertTextItemManager item)
	{
		if(isLeft)
		{
			leftList.Remove(item);
		}
		else
		{
			rightList.Remove(item);
		}
	}
	
}
