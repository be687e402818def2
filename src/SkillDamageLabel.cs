/// <summary>A skill hit's number: held longer than a plain hit.</summary>
public class SkillDamageLabel : DamageLabel
{
	protected override void Awake()
	{
		base.Awake();
		holdTime = 0.6f;
		riseY = 60f;
	}
}
