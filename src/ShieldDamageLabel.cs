/// <summary>Damage taken by a shield, shown lower than the hp damage so both can be read.</summary>
public class ShieldDamageLabel : DamageLabel
{
	protected override void Awake()
	{
		base.Awake();
		riseY = 30f;
	}
}
