using UnityEngine;

/// <summary>
/// A supporter's 3D bullet: a Bullet3DManager bullet of the supporter's master that leaves from the
/// supporter's own position instead of the master's muzzle.
/// </summary>
public class BulletSupporter3DManager : Bullet3DManager
{
	public void init(Vector3 startPos, UnitManager master, float attackerScale, UnitCommonModel masterCommonModel, BetterList<UnitManager> hitterList, float destoryDelay, bool isDeco, int damageDevide, AttackModel.HITEFFECT_TYPE hitEffect)
	{
		Vector3 masterPos = master.MyTransform.localPosition;
		float muzzleX = masterCommonModel.rangeStartX * attackerScale;
		float addStartX = startPos.x - masterPos.x + (master.IsEnemy ? muzzleX : -muzzleX);
		float addStartY = startPos.y - masterPos.y - masterCommonModel.rangeStartY * attackerScale + 83f;
		base.init(master, attackerScale, masterCommonModel, hitterList, destoryDelay, isDeco, damageDevide, 0f, 0f, addStartX, addStartY);
	}
}
