/*
 * Makes a charging unit spawn a skill effect in the unit container each time its skill hit
 * resolves. It also clears the continuous-hit count whenever the skill button HP is refreshed.
 */
using UnityEngine;
using Spine;
using JsonFx.Json;

public class C0083Manager : UnitChargingManager
{
	private GameObject skillUseEffectObj;

	protected override void chargingAction ()
	{
		base.chargingAction ();

		makeChargingEffect (-195f, 380f);
	}

	public override void refreshSkillButtonHp (int previousDamage)
	{
		base.refreshSkillButtonHp (previousDamage);
		// Runs after the base refresh, so the count is zero once the refresh finishes.
		continueHittingCount = 0;
	}

	protected override void enemySkillHittedMotion (bool isAirboneCheck, int damageDevide, bool isSpecial = false)
	{
		// Always passes isSpecial as false, whatever the caller asked for.
		base.enemySkillHittedMotion (isAirboneCheck, damageDevide, false);

		// The offset is mirrored for enemies. A unit at x = 100 places the effect at 400 as an
		// ally, or at -200 as an enemy, and 65 units up.
		float moveAhead = isEnemy ? -300 : 300;

		Vector3 pos = myTransform.localPosition;
		skillUseEffectObj = CommonPool.AddChild (getBattle().getUnitContainer (), UnitFactory.getSkillUseEffectPrefabPath (UnitId));
		skillUseEffectObj.transform.localPosition = new Vector3 (pos.x + moveAhead, pos.y + 65f, pos.z);
	}
}
