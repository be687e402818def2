using UnityEngine;

/// <summary>
/// The battle's store of the small objects that units show over themselves: hp bars (one look for
/// the player's units, one for enemies) and passive description boxes. AbstractBattleManager adds
/// it to itself; each call hands out an object made from its prefab and kept under this object
/// until the unit takes it.
/// </summary>
public class EffectPool : MonoBehaviour
{
	public static string MY_HP_INDICATOR = "prefabs/battle/myHpIndicator";
	public static string ENEMY_HP_INDICATOR = "prefabs/battle/enemyHpIndicator";
	public static string PASSIVE_DESC_BOX = "prefabs/battle/passiveDescBox";

	public EnemyHpIndicatorManager getMyHpIndicator()
	{
		return make(MY_HP_INDICATOR).GetComponent<EnemyHpIndicatorManager>();
	}

	public EnemyHpIndicatorManager getEnemyHpIndicator()
	{
		return make(ENEMY_HP_INDICATOR).GetComponent<EnemyHpIndicatorManager>();
	}

	public PassiveDescBox getPassiveBoxDesc()
	{
		return make(PASSIVE_DESC_BOX).GetComponent<PassiveDescBox>();
	}

	private GameObject make(string path)
	{
		return NGUITools.AddChild(gameObject, ResourceFactory.Load(path) as GameObject);
	}
}
