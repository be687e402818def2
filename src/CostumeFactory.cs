using EVNEREN;

/// <summary>
/// Fills in how a costume changes a unit's shots. A costume of a unit whose normal attack is
/// ranged brings its own bullet (the bullet path takes the costume id in place of the unit id), and
/// one whose skill fires a bullet brings its own skill bullet. The unit's attacks are those of its
/// lowest grade found in the attack table.
/// </summary>
public class CostumeFactory
{
	public static void setProperty(costumeModel model)
	{
		model.isBulletCostume = false;
		model.isSkillBulletCostume = false;
		if (string.IsNullOrEmpty(model.unit_id)) {
			return;
		}
		for (int grade = 1; grade <= ServerData.UNITMAXGRADE; grade++) {
			if (ServerData.unitidAtkNum2AttackModelHash[model.unit_id + grade + "1"] == null) {
				continue;
			}
			AttackModelManager attack = new AttackModelManager(model.unit_id + grade);
			model.isBulletCostume = !attack.normalAttackModel.isMeleeUnit;
			model.isSkillBulletCostume = attack.skillAttackModel1 != null && attack.skillAttackModel1.isSkillBullet;
			return;
		}
	}
}
