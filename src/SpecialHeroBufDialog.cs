/*
 * Fills a grid with buff buttons for a list of units and tracks the one description popup those
 * buttons open. initSpecialBufInfo adds a shared disciples button, plus one button per
 * grade-above-5 unit with apo_buf1, but only when some unit has apo_buf1; it then adds at most one
 * hero button for apo_buf3. Each button gets this dialog's GameObject and a running index, and
 * opens or closes its popup through the Get/Set pair on tempActiveObj.
 */
using UnityEngine;
using EVNEREN;

/// <summary>
/// SpecialHeroBufDialog 유닛 or 영웅 특별 버프 정보 리스트
/// </summary>
public class SpecialHeroBufDialog : MonoBehaviour 
{
	/// <summary>
	/// Found in Awake, so initSpecialBufInfo must run after Awake.
	/// </summary>
	private GameObject gridObj;

	private bool isCheckApo3Buf	= false;

	/// <summary>
	/// The popup currently open from any item button. Unity's overloaded null check reports it as
	/// null once it is destroyed, so the next click opens a new one.
	/// </summary>
	GameObject tempActiveObj = null;

	public void initSpecialBufInfo(BetterList<UnitCommonModel> list, bool isCheckApo3Buf = false)
	{
		this.isCheckApo3Buf = isCheckApo3Buf;
		BetterList<UnitCommonModel> sortList = new BetterList<UnitCommonModel> ();
		bool isDisciplesBuf = false;
		int disciplesBufIndex = 0;

		// Insertion sort by descending grade. A unit goes before the first entry with a lower
		// grade and after equal ones, so grades 3,7,5,7 give 7,7,5,3.
		for(int i=0; i<list.size; i++)
		{
			int index = 0 ; 
			for(int j=0; j<sortList.size; j++)
			{
				if(list[i].grade > sortList[j].grade)
				{
					break;
				}
				++index;
			}

			sortList.Insert(index, list[i]);
		}

		for (int i=0; i<sortList.size; i++) 
		{
			UnitCommonModel model = sortList[i];
			// Stat hash keys are unitId followed by grade. A missing key casts to a null stat, and
			// the field read then throws.
			string unitKey = model.unitId + model.grade;
			UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitKey];
			if(!string.IsNullOrEmpty(stat.apo_buf1))
			{
				isDisciplesBuf = true;
				disciplesBufIndex = i;
				break;
			}
		}

		int count = 0;

		if(isDisciplesBuf == true)
		{
			// The shared disciples button uses the highest-graded unit with apo_buf1 and index 0,
			// which places its popup at the first position.
			GameObject item = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesItemButton") as GameObject);
			string unitKey = sortList[disciplesBufIndex].unitId + sortList[disciplesBufIndex].grade;
			UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitKey];
			item.GetComponent<SpecialHeroBufItemButton>().initItem(stat, gameObject, true, 0);
			item.transform.FindChild("BuffIcon").GetComponent<UISprite>().spriteName = "DisciplesIcon";

			// Walks the unsorted list, so these buttons follow input order and take indexes 1, 2
			// and so on.
			for (int i=0; i<list.size; i++) 
			{
				UnitCommonModel model = list[i];
				if(model.grade > 5)
				{
					string key = model.unitId + model.grade;
					UnitBaseStatModel stat1 = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key];
					if(!string.IsNullOrEmpty(stat1.apo_buf1))
					{
						++count;
						GameObject disciplesItem = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesItemButton") as GameObject);
						disciplesItem.GetComponent<SpecialHeroBufItemButton>().initItem(stat1, gameObject, false, count);
						disciplesItem.transform.FindChild("BuffIcon").GetComponent<UISprite>().spriteName = model.unitId + "2";
					}
				}
			}
		}

		for(int i=0; i<list.size; i++)
		{
			UnitCommonModel model = list[i];
			if(model.grade > 5)
			{
				string key = model.unitId + model.grade;
				UnitBaseStatModel stat1 = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key];
				if(!string.IsNullOrEmpty(stat1.apo_buf3))
				{
					++count;
					GameObject disciplesItem = NGUITools.AddChild(gridObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesItemButton") as GameObject);
					disciplesItem.GetComponent<SpecialHeroBufItemButton>().initItem(stat1, gameObject, false, count);
					disciplesItem.transform.FindChild("BuffIcon").GetComponent<UISprite>().spriteName = "HeroIcon";
					// Stops at the first match, so at most one hero button is added, with the
					// index after the disciples buttons.
					break;
				}
			}
		}

		gridObj.GetComponent<UIGrid>().repositionNow = true;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickClose()
	{
		Destroy(gameObject);
	}

	void Awake()
	{
		gridObj = transform.FindChild("BuffPanel/grid").gameObject;
	}

	public void SetTempCommentDialog(GameObject obj){
		tempActiveObj = obj;
	}

	public GameObject GetTempCommentDialog(){
		return tempActiveObj;
	}
}
