/*
 * Fills a battle dialog's grid with buff icon buttons for a list of units, and closes the dialog
 * by destroying it. Awake caches the grid child first, then initSpecialBufBattleInfo clones one
 * button prefab per icon. The grid is told to lay itself out again only after all buttons exist.
 */
using UnityEngine;
using EVNEREN;

public class SpecialHeroBufBattleDialog : MonoBehaviour
{
	private GameObject gridObj;
	public void initSpecialBufBattleInfo(BetterList<UnitCommonModel> list,bool isShowApoBuf3 = false)
	{
		BetterList<UnitCommonModel> listSortByGrade = new BetterList<UnitCommonModel>();
		var boolApoBuf1 = false;
		// Insertion sort by descending grade in which ties keep their input order. For example,
		// grades 3, 7, 3 become 7, 3, 3, because each new item moves past every entry whose grade
		// is not lower than its own.
		for(var i=0;i< list.size;i++)
		{
			var index = 0;
			for(var j=0;j< listSortByGrade.size;j++)
			{
				if(list[i].grade > listSortByGrade[j].grade)
					break;
				index ++;
			}
			listSortByGrade.Insert(index,list[i]);
		}
		for(var i=0;i< listSortByGrade.size;i++)
		{
			var unitModel = listSortByGrade[i];
			var key = unitModel.unitId + unitModel.grade;
			var stat = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
			// Stops at the first unit whose stat row has apo_buf1, so a single such unit is enough
			// to show the icons.
			if(!string.IsNullOrEmpty(stat.apo_buf1))
			{
				boolApoBuf1 = true;
				break;
			}
		}
		if(boolApoBuf1)
		{
			var apoBuf1ItemButton = NGUITools.AddChild(gridObj,ResourceFactory.Load("prefabs/battleInterface/disciplesStageItemButton") as GameObject);
			apoBuf1ItemButton.transform.FindChild("BuffIcon").GetComponent<UISprite>().spriteName = "DisciplesIcon";
			var boolShowTintApoBuf1 = 0;
			for(var i=0;i< list.size;i++)
			{
				// Walks the unsorted input, and only units of grade 6 or above get their own icon,
				// named from the unit id plus the suffix 2.
				if(list[i].grade > 5)
				{
					var apoBufItemButton = NGUITools.AddChild(gridObj,ResourceFactory.Load("prefabs/battleInterface/disciplesStageItemButton") as GameObject);
					boolShowTintApoBuf1 ++;
					apoBufItemButton.transform.FindChild("BuffIcon").GetComponent<UISprite>().spriteName = list[i].unitId + "2";
				}
			}
		}
		if(isShowApoBuf3)
		{
			var apoBuf3ItemButton = NGUITools.AddChild(gridObj,ResourceFactory.Load("prefabs/battleInterface/disciplesStageItemButton") as GameObject);
			apoBuf3ItemButton.transform.FindChild("BuffIcon").GetComponent<UISprite>().spriteName = "HeroIcon";
		}
		// Set after all children are added so the grid arranges the new buttons.
		gridObj.GetComponent<UIGrid>().repositionNow = true;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
	
	#region //初始化
	void Awake ()
	{
		gridObj = transform.FindChild("BuffPanel/grid").gameObject;
	}
	#endregion
}
