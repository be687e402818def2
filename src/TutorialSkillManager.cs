using UnityEngine;

/// <summary>
/// The skill guide of the tutorial battle: it points at the skill buttons until one of the player's
/// units uses its skill, or the battle ends.
/// </summary>
public class TutorialSkillManager : MonoBehaviour
{
	private TutorialBattleManager battle;

	public void init(TutorialBattleManager battle)
	{
		this.battle = battle;
	}

	private void Update()
	{
		if (battle == null) {
			return;
		}
		bool isSkillUsed = battle.getIsBattleFinished();
		for (int i = 0; i < battle.MyUnitList.size && !isSkillUsed; i++) {
			UnitManager.UNIT_STATE state = battle.MyUnitList[i].CurrentState;
			isSkillUsed = state == UnitManager.UNIT_STATE.SKILL_ATTACKING || state == UnitManager.UNIT_STATE.SKILL_CHARGING;
		}
		if (isSkillUsed) {
			Destroy(gameObject);
		}
	}
}
