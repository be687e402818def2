using UnityEngine;

/// <summary>A critical hit's number: rises higher and is held longer than a plain hit, with a punch.</summary>
public class CriticalDamageLabel : DamageLabel
{
	protected override void Awake()
	{
		base.Awake();
		holdTime = 0.6f;
		riseY = 70f;
	}

	private void OnEnable()
	{
		iTween.PunchScale(gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.5f);
	}
}
