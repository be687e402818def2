/*
 * Fills a popup with one unit's portrait, grade stars, name, level and stats, then plays its
 * scale-up animation. Awake caches the child widgets, so init must run after it. The base stats
 * are looked up by unit id plus grade. A costume is looked up only when isMine is true, and then
 * its id replaces both the atlas id and the sprite name. close destroys the whole popup object.
 */
using UnityEngine;
using EVNEREN;

/// <summary>
/// The preview a long press on a unit card opens: the unit's picture, name, grade, level and main
/// stats. isMine marks the player's own unit (its costume is shown); a tap closes it.
/// </summary>
public class UnitPreviewManager : MonoBehaviour
{
	private UISprite unitSprite;
	private UISprite starSprite;
	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel atkLabel;
	private UILabel hpLabel;
	private UILabel pdefLabel;
	private UILabel mdefLabel;

	void Awake()
	{
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		atkLabel = transform.FindChild("AtkLabel").GetComponent<UILabel>();
		hpLabel = transform.FindChild("HpLabel").GetComponent<UILabel>();
		pdefLabel = transform.FindChild("PDefLabel").GetComponent<UILabel>();
		mdefLabel = transform.FindChild("MDefLabel").GetComponent<UILabel>();
	}

	public void init(UnitCommonModel common, bool isMine)
	{
		UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade];
		string spriteId = common.unitId;
		string spriteName = stat.prefabs;
		// Other players' units always show the base model, because the costume lookup by serverId
		// is skipped for them.
		if(isMine) {
			playerCostume costume = ServerData.getUseCostume(common.serverId);
			if(costume != null) {
				spriteId = costume.costume_id;
				spriteName = costume.costume_id;
			}
		}
		unitSprite.atlas = ServerData.changeStringToAtlas(spriteId);
		unitSprite.spriteName = spriteName;
		// E.g. maxGrade 5 and grade 3 give "5Star3"; a transcendance of 1 gives "7Star1" whatever
		// the grade.
		starSprite.spriteName = common.transcendance == 0 ? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;
		nameLabel.text = ServerData.getUnitNameColor(common.grade) + stat.unitName;
		levelLabel.text = "Lv." + common.level;
		// Shows the stat values already stored on the model; nothing is recalculated here.
		atkLabel.text = common.calculatedUnitAtk.ToString();
		hpLabel.text = common.calculatedUnitMaxHp.ToString();
		pdefLabel.text = common.calculatedUnitPDef.ToString();
		mdefLabel.text = common.calculatedUnitMDef.ToString();
		// Called after every widget is set, so the popup grows in with its content already filled.
		DialogPopUpAnimation.scaleUpDialog(gameObject);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
}
