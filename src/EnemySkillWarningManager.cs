using UnityEngine;

/// <summary>The warning mark over an enemy about to use its skill; the unit returns it to the pool.</summary>
public class EnemySkillWarningManager : MonoBehaviour
{
	private void OnEnable()
	{
		iTween.PunchScale(gameObject, new Vector3(1.3f, 1.3f, 1f), 0.5f);
	}
}
