/*
 * Holds shared battle constants for shot charge timing, positions and effect prefab paths, and
 * builds a unit's prefab path from its id.
 */
using UnityEngine;



using System.Collections.Generic;


public partial class UnitFactory
{
	public const float CHARGE_MAXTIME = 2f; //シュート溜めの最大所要時間
	public const float CHARGE_MINTIME = 0.6f; //シュート溜めの最小所要時間
	public static float LOW_Y = -100f;
	/// <summary>
	/// With no initializer, this reads 0 until something assigns it.
	/// </summary>
	public static float HIGH_Y;
	public static float FOWARD_X = -200f;
	public static float BACK_X = -460f;
	
	public static string transcendanceStageAura1 = "prefabs/battle/transcendanceEffect/transcendanceStageAura1";
	public static string transcendanceFriendAura1 = "prefabs/battle/transcendanceEffect/transcendanceFriendAura1";
	private static Dictionary<string, int> lookupTableA;
	private static Dictionary<string, int> lookupTableB;
	private static Dictionary<string, int> lookupTableC;
	
	public static string getUnitPrefabPath (string unitId)
	{
		// For "u01" this gives "prefabs/battle/UNIT/u01"; a null id gives just the folder path.
		return ("prefabs/battle/UNIT/" + unitId);
	}


}
