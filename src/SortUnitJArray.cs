/*
 * Sorts a JSON array of unit records. Each entry's id, unitid, level, weaponenlev, grade and
 * newcheck fields are copied into a SortObj, which also remembers the entry's position. An ordered
 * list is then built by insertion: each record is walked past every list entry it should follow
 * and inserted before the first one it should precede. A new JArray is filled by looking up the
 * source tokens through those stored positions. The methods differ in their sort keys, and
 * sortUnitJArrayInInvenHero, sortUnitJArrayInTeamDialog and sortUnitJArray also empty the input
 * array before returning.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class SortUnitJArray {

	/// <summary>
	/// Holds the sort keys of one JSON entry; index is the entry's position in the source array and
	/// is the only link back to its token when the result is built.
	/// </summary>
	private struct SortObj
	{
		public long serverId;
		public string unitid;
		public int index;
		public int level;
		public int weaponLevel;
		public int grade;
		public int isNewCheck;
		/// <summary>
		/// 2 for ids found in the team array, 1 for ids in the mine array; the default 0 sorts
		/// after both because this key is compared in descending order.
		/// </summary>
		public int isTeamUnit;
	}

	public SortUnitJArray() {
	}

	/// <summary>
	/// Team membership comes first (higher isTeamUnit first), then newcheck ascending. After that,
	/// sortType 0 compares grade, level and weaponLevel descending, and sortType 1 compares level,
	/// grade and weaponLevel descending. In both, a final tie is broken by unitid with the greater
	/// string first.
	/// </summary>
	public static JArray sortUnitJArrayInInvenHero(JArray array, long[] myTeamServerIdArray, long[] myMineServerIdArray, int sortType) {
		BetterList<SortObj> inArray = new BetterList<SortObj>();
		for(int i = 0; i < array.Count; i++)
		{
			JToken asdf = array[i];
			SortObj data = new SortObj();
			data.serverId = array[i].Value<long>("id");
			data.unitid = array[i].Value<string>("unitid");
			data.index = i;
			data.level = array[i].Value<int>("level");
			data.weaponLevel = array[i].Value<int>("weaponenlev");
			data.grade = array[i].Value<int>("grade");
			data.isNewCheck = array[i].Value<int>("newcheck");
			// The mine loop runs after the team loop, so an id present in both arrays ends with
			// isTeamUnit 1, not 2.
			for(int j = 0; j < myTeamServerIdArray.Length; j++)
			{
				if(data.serverId == myTeamServerIdArray[j])
				{
					data.isTeamUnit = 2;
				}
			}
			for(int k = 0; k < myMineServerIdArray.Length; k++)
			{
				if(data.serverId == myMineServerIdArray[k])
				{
					data.isTeamUnit = 1;
				}
			}
			inArray.Add(data);
		}

		
		// list stays sorted after every insertion, so each new record needs one front-to-back scan
		// to find its slot; the whole sort is quadratic in the number of entries.
		BetterList<SortObj> list = new BetterList<SortObj>();
		if(sortType == 0)
		{
			for(int i = 0; i< inArray.size; i++)
			{
				// The loop step raises fromCount only when an iteration does not break, so it ends
				// as the number of entries the record must follow. Example, with equal earlier
				// keys and grades [5, 3] already in list: a grade 4 record passes 5 (fromCount 1)
				// and breaks at 3, so it is inserted at 1, giving [5, 4, 3].
				int fromCount = 0;
				for(int j = 0; j< list.size; fromCount++, j++)
				{
					if(inArray[i].isTeamUnit > list[j].isTeamUnit)
					{
						break;
					}
					else if(inArray[i].isTeamUnit == list[j].isTeamUnit)
					{
						if(inArray[i].isNewCheck < list[j].isNewCheck)
						{
							break;
						}
						else if(inArray[i].isNewCheck == list[j].isNewCheck)
						{
							if(inArray[i].grade > list[j].grade)
							{
								break;
							}
							else if(inArray[i].grade == list[j].grade)
							{
								if(inArray[i].level > list[j].level)
								{
									break;
								}
								else if(inArray[i].level == list[j].level)
								{
									if(inArray[i].weaponLevel > list[j].weaponLevel)
									{
										break;
									}
									else if(inArray[i].weaponLevel == list[j].weaponLevel)
									{
										// Breaking on an equal unitid as well as a greater one
										// puts a record whose keys all match an earlier one in
										// front of it, so fully equal entries end up in reverse
										// input order.
										if(inArray[i].unitid.CompareTo(list[j].unitid) == 1 || inArray[i].unitid.CompareTo(list[j].unitid) == 0)
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			list.Insert(fromCount, inArray[i]);
			}
		}
		else if(sortType==1)
		{
			// Same insertion as sortType 0 except that level is compared before grade.
			for(int i = 0; i< inArray.size; i++)
			{
				int fromCount = 0;
				for(int j = 0; j< list.size; fromCount++, j++)
				{
					if(inArray[i].isTeamUnit > list[j].isTeamUnit)
					{
						break;
					}
					else if(inArray[i].isTeamUnit == list[j].isTeamUnit)
					{
						if(inArray[i].isNewCheck < list[j].isNewCheck)
						{
							break;
						}
						else if(inArray[i].isNewCheck == list[j].isNewCheck)
						{
							if(inArray[i].level > list[j].level)
							{
								break;
							}
							else if(inArray[i].level == list[j].level)
							{
								if(inArray[i].grade > list[j].grade)
								{
									break;
								}
								else if(inArray[i].grade == list[j].grade)
								{
									if(inArray[i].weaponLevel > list[j].weaponLevel)
									{
										break;
									}
									else if(inArray[i].weaponLevel == list[j].weaponLevel)
									{
										if(inArray[i].unitid.CompareTo(list[j].unitid) == 1 || inArray[i].unitid.CompareTo(list[j].unitid) == 0)
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			list.Insert(fromCount, inArray[i]);
			}
		}

		// Result tokens are read from array through the stored index, so this loop has to run
		// before array is cleared below.
		JArray testArray2 = new JArray();
		for(int i = 0; i< list.size; i++)
		{
			testArray2.Add(array[list[i].index]);
		}
		
		// Callers lose the contents of the array they passed in; only the returned array holds the
		// entries.
		array.Clear();
		list.Clear();
		
		return testArray2;
	}

	/// <summary>
	/// Sorts by level, then grade, then weaponLevel for eSortType.Level, or grade, then level, then
	/// weaponLevel for eSortType.Grade. All three keys are descending for DESC and ascending for
	/// ASC. There is no team, newcheck or unitid key here, and the input array is left intact.
	/// </summary>
	public static JArray dynamicSortEquipInvenHero(JArray array, InvenEquipDialogManager.eSortUpDown sortUpDown, InvenEquipDialogManager.eSortType sortType) 
	{
		BetterList<SortObj> inArray = new BetterList<SortObj>();
		for(int i = 0; i < array.Count; i++)
		{
			JToken asdf = array[i];
			SortObj data = new SortObj();
			data.serverId = array[i].Value<long>("id");
			data.unitid = array[i].Value<string>("unitid");
			data.index = i;
			data.level = array[i].Value<int>("level");
			data.weaponLevel = array[i].Value<int>("weaponenlev");
			data.grade = array[i].Value<int>("grade");
			data.isNewCheck = array[i].Value<int>("newcheck");
			inArray.Add(data);
		}

		BetterList<SortObj> list = new BetterList<SortObj>();

		if(sortType == InvenEquipDialogManager.eSortType.Level)
		{
			if(sortUpDown == InvenEquipDialogManager.eSortUpDown.DESC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					// Here fromCount is raised in the body after the comparisons, which gives the
					// same count as the loop-step form. Entries equal on all three keys never
					// break, so a later record goes after earlier equal ones and ties keep their
					// input order.
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].level > list[j].level)
						{
							break;
						}
						else if(inArray[i].level == list[j].level)
						{
							if(inArray[i].grade > list[j].grade)
							{
								break;
							}
							else if(inArray[i].grade == list[j].grade)
							{
								if(inArray[i].weaponLevel > list[j].weaponLevel)
								{
									break;
								}
							}
						}

						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
			else if(sortUpDown == InvenEquipDialogManager.eSortUpDown.ASC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						// Every comparison is flipped from the DESC branch. Example: list levels
						// [1, 4] and a new level 3 record, which passes 1 and stops at 4, giving
						// [1, 3, 4].
						if(inArray[i].level < list[j].level)
						{
							break;
						}
						else if(inArray[i].level == list[j].level)
						{
							if(inArray[i].grade < list[j].grade)
							{
								break;
							}
							else if(inArray[i].grade == list[j].grade)
							{
								if(inArray[i].weaponLevel < list[j].weaponLevel)
								{
									break;
								}
							}
						}
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
		}

		// A separate if rather than else-if; only one sortType value matches, so list is filled by
		// at most one block.
		if(sortType == InvenEquipDialogManager.eSortType.Grade)
		{
			if(sortUpDown == InvenEquipDialogManager.eSortUpDown.DESC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].grade > list[j].grade)
						{
							break;
						}
						else if(inArray[i].grade == list[j].grade)
						{
							if(inArray[i].level > list[j].level)
							{
								break;
							}
							else if(inArray[i].level == list[j].level)
							{
								if(inArray[i].weaponLevel > list[j].weaponLevel)
								{
									break;
								}
							}
						}
						
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
			else if(sortUpDown == InvenEquipDialogManager.eSortUpDown.ASC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].grade < list[j].grade)
						{
							break;
						}
						else if(inArray[i].grade == list[j].grade)
						{
							if(inArray[i].level < list[j].level)
							{
								break;
							}
							else if(inArray[i].level == list[j].level)
							{
								if(inArray[i].weaponLevel < list[j].weaponLevel)
								{
									break;
								}
							}
						}
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
		}


		// The input array is not cleared here, so the caller keeps its original order.
		JArray testArray2 = new JArray();
		for(int i = 0; i< list.size; i++)
		{
			testArray2.Add(array[list[i].index]);
		}
		
		list.Clear();
		
		return testArray2;
	}

	/// <summary>
	/// Uses the same key orders and direction handling as dynamicSortEquipInvenHero, but is
	/// selected by the InvenHeroDialog enums; ties on all keys keep input order and array is left
	/// unchanged.
	/// </summary>
	public static JArray dynamicSortSellInvenHero(JArray array, InvenHeroDialog.eSortUpDown sortUpDown, InvenHeroDialog.eSortType sortType) 
	{
		BetterList<SortObj> inArray = new BetterList<SortObj>();
		for(int i = 0; i < array.Count; i++)
		{
			JToken asdf = array[i];
			SortObj data = new SortObj();
			data.serverId = array[i].Value<long>("id");
			data.unitid = array[i].Value<string>("unitid");
			data.index = i;
			data.level = array[i].Value<int>("level");
			data.weaponLevel = array[i].Value<int>("weaponenlev");
			data.grade = array[i].Value<int>("grade");
			data.isNewCheck = array[i].Value<int>("newcheck");
			inArray.Add(data);
		}

		BetterList<SortObj> list = new BetterList<SortObj>();

		if(sortType == InvenHeroDialog.eSortType.Level)
		{
			if(sortUpDown == InvenHeroDialog.eSortUpDown.DESC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].level > list[j].level)
						{
							break;
						}
						else if(inArray[i].level == list[j].level)
						{
							if(inArray[i].grade > list[j].grade)
							{
								break;
							}
							else if(inArray[i].grade == list[j].grade)
							{
								if(inArray[i].weaponLevel > list[j].weaponLevel)
								{
									break;
								}
							}
						}
						
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
			else if(sortUpDown == InvenHeroDialog.eSortUpDown.ASC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].level < list[j].level)
						{
							break;
						}
						else if(inArray[i].level == list[j].level)
						{
							if(inArray[i].grade < list[j].grade)
							{
								break;
							}
							else if(inArray[i].grade == list[j].grade)
							{
								if(inArray[i].weaponLevel < list[j].weaponLevel)
								{
									break;
								}
							}
						}
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
		}

		if(sortType == InvenHeroDialog.eSortType.Grade)
		{
			if(sortUpDown == InvenHeroDialog.eSortUpDown.DESC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].grade > list[j].grade)
						{
							break;
						}
						else if(inArray[i].grade == list[j].grade)
						{
							if(inArray[i].level > list[j].level)
							{
								break;
							}
							else if(inArray[i].level == list[j].level)
							{
								if(inArray[i].weaponLevel > list[j].weaponLevel)
								{
									break;
								}
							}
						}
						
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
			else if(sortUpDown == InvenHeroDialog.eSortUpDown.ASC)
			{
				for(int i = 0; i< inArray.size; i++)
				{
					int fromCount = 0;
					for(int j = 0; j< list.size; j++)
					{
						if(inArray[i].grade < list[j].grade)
						{
							break;
						}
						else if(inArray[i].grade == list[j].grade)
						{
							if(inArray[i].level < list[j].level)
							{
								break;
							}
							else if(inArray[i].level == list[j].level)
							{
								if(inArray[i].weaponLevel < list[j].weaponLevel)
								{
									break;
								}
							}
						}
						fromCount++;
					}
					list.Insert(fromCount, inArray[i]);
				}
			}
		}


		JArray testArray2 = new JArray();
		for(int i = 0; i< list.size; i++)
		{
			testArray2.Add(array[list[i].index]);
		}
		
		list.Clear();
		
		return testArray2;
	}

	/// <summary>
	/// Uses the same keys as sortType 0 above: isTeamUnit descending, newcheck ascending, then
	/// grade, level and weaponLevel descending, and unitid with the greater string first. The
	/// passed array is cleared.
	/// </summary>
	public static JArray sortUnitJArrayInTeamDialog(JArray array) {
		long[] teamServerIdArray = new long[array.Count];
		BetterList<SortObj> inArray = new BetterList<SortObj>();
		for(int i = 0; i < array.Count; i++)
		{
			JToken asdf = array[i];
			SortObj data = new SortObj();
			data.serverId = array[i].Value<long>("id");
			data.unitid = array[i].Value<string>("unitid");
			data.index = i;
			data.level = array[i].Value<int>("level");
			data.weaponLevel = array[i].Value<int>("weaponenlev");
			data.grade = array[i].Value<int>("grade");
			data.isNewCheck = array[i].Value<int>("newcheck");
			for(int j = 0; j < teamServerIdArray.Length; j++)
			{
				if(data.serverId == teamServerIdArray[j])
				{
					data.isTeamUnit = 1;
				}
			}
			inArray.Add(data);
		}

		BetterList<SortObj> list = new BetterList<SortObj>();
		for(int i = 0; i< inArray.size; i++)
		{
			int fromCount = 0;
			for(int j = 0; j< list.size; fromCount++, j++)
			{
				if(inArray[i].isTeamUnit > list[j].isTeamUnit)
				{
					break;
				}
				else if(inArray[i].isTeamUnit == list[j].isTeamUnit)
				{
					if(inArray[i].isNewCheck < list[j].isNewCheck)
					{
						break;
					}
					else if(inArray[i].isNewCheck == list[j].isNewCheck)
					{
						if(inArray[i].grade > list[j].grade)
						{
							break;
						}
						else if(inArray[i].grade == list[j].grade)
						{
							if(inArray[i].level > list[j].level)
							{
								break;
							}
							else if(inArray[i].level == list[j].level)
							{
								if(inArray[i].weaponLevel > list[j].weaponLevel)
								{
									break;
								}
								else if(inArray[i].weaponLevel == list[j].weaponLevel)
								{
									if(inArray[i].unitid.CompareTo(list[j].unitid) == 1 || inArray[i].unitid.CompareTo(list[j].unitid) == 0)
									{
										break;
									}
								}
							}
						}
					}
				}
			}
			list.Insert(fromCount, inArray[i]);
		}
		
		JArray testArray2 = new JArray();
		for(int i = 0; i< list.size; i++)
		{
			testArray2.Add(array[list[i].index]);
		}
		
		array.Clear();
		list.Clear();
		
		return testArray2;
	}
	
	/// <summary>
	/// Sorts by grade, level and weaponLevel descending, then unitid with the greater string first;
	/// id and newcheck are not read because none of these keys uses them.
	/// </summary>
	public static JArray sortUnitJArray(JArray array) {
		BetterList<SortObj> inArray = new BetterList<SortObj>();
		for(int i = 0; i < array.Count; i++)
		{
			JToken asdf = array[i];
			SortObj data = new SortObj();
			data.unitid = array[i].Value<string>("unitid");
			data.index = i;
			data.level = array[i].Value<int>("level");
			data.weaponLevel = array[i].Value<int>("weaponenlev");
			data.grade = array[i].Value<int>("grade");
			inArray.Add(data);
		}
		// Taken once, since inArray does not change during the insertion pass.
		int size = inArray.size;
		
		
		BetterList<SortObj> list = new BetterList<SortObj>();
		for(int i = 0; i< size; i++)
		{
			int fromCount = 0;
			for(int j = 0; j< list.size; fromCount++, j++)
			{
				if(inArray[i].grade > list[j].grade)
				{
					break;
				}
				else if(inArray[i].grade == list[j].grade)
				{
					if(inArray[i].level > list[j].level)
					{
						break;
					}
					else if(inArray[i].level == list[j].level)
					{
						if(inArray[i].weaponLevel > list[j].weaponLevel)
						{
							break;
						}
						else if(inArray[i].weaponLevel == list[j].weaponLevel)
						{
							if(inArray[i].unitid.CompareTo(list[j].unitid) == 1 || inArray[i].unitid.CompareTo(list[j].unitid) == 0)
							{
								break;
							}
						}
					}
				}
			}
			list.Insert(fromCount, inArray[i]);
		}
		JArray testArray2 = new JArray();
		for(int i = 0; i< list.size; i++)
		{
			testArray2.Add(array[list[i].index]);
		}
		
		array.Clear();
		list.Clear();
		
		return testArray2;
	}
}
