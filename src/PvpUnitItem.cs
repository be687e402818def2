/*
 * Fills a unit icon from a unit model and its base stats: atlas from the unit id, sprite from the
 * stat prefab name, plus star, level and upgrade text. Awake must run first to cache the children.
 */
using UnityEngine;
using EVNEREN;

public class PvpUnitItem : MonoBehaviour
{
	private UISprite unitSprite;

	private UISprite starSprite;

	private UILabel levelLabel;

	private UILabel upgradeLabel;

	private void Awake()
	{
		unitSprite = base.transform.FindChild("Sprite").GetComponent<UISprite>();
		starSprite = base.transform.FindChild("Star").GetComponent<UISprite>();
		levelLabel = base.transform.FindChild("Level").GetComponent<UILabel>();
		upgradeLabel = base.transform.FindChild("Upgrade").GetComponent<UILabel>();
	}

	public void init(UnitCommonModel model, UnitBaseStatModel stat)
	{
		unitSprite.atlas = ServerData.changeStringToAtlas(model.unitId);
		unitSprite.spriteName = stat.prefabs;
		// The star sprite name is the larger of maxGrade and grade, then Star, then grade:
		// maxGrade 5 with grade 3 gives 5Star3.
		int shownGrade = model.maxGrade;
		int grade = model.grade;
		if (shownGrade < grade)
		{
			shownGrade = grade;
		}
		starSprite.spriteName = shownGrade + "Star" + grade;
		levelLabel.text = "Lv." + model.level;
		upgradeLabel.text = "+" + model.grade;
	}
}
