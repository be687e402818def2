/*
 * Skill controller subtype whose init only forwards to the base init.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class SkillAimController : SkillController
{
	public override void init(UnitManager parentUnit, float coolDelay, float maxCoolTime)
	{
		base.init(parentUnit, coolDelay, maxCoolTime);
	}
}
