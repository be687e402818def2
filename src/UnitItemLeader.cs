/*
 * Shows one hero from a server JSON token in the leader picker and reports it to the picker on a
 * tap. Awake caches the child widgets, so init must run after it. init builds a UnitCommonModel
 * from the token and looks up the base stats by unit id plus grade. If the unit has a costume in
 * use, its id replaces both the atlas id and the sprite name. clicked sends the server id with the
 * sprite name on display, so the saved look is whatever init chose.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One hero in the leader picker: picture, name, grade and level; a tap saves it as the account's
/// leader with the look it shows (its costume, else its own model).
/// </summary>
public class UnitItemLeader : MonoBehaviour
{
	private AccountLeaderManager parent;
	private UnitCommonModel common;

	private UISprite unitSprite;
	private UISprite starSprite;
	private UILabel nameLabel;
	private UILabel levelLabel;

	void Awake()
	{
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		levelLabel = transform.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
	}

	public void init(JToken unitToken, AccountLeaderManager parent, int type)
	{
		this.parent = parent;
		common = new UnitCommonModel();
		common.setUnitInfo(unitToken);

		UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade];
		string newID = common.unitId;
		string newSprite = stat.prefabs;
		playerCostume costume = ServerData.getUseCostume(common.serverId);
		if(costume != null) {
			newSprite = costume.costume_id;
			newID = costume.costume_id;
		}
		unitSprite.atlas = ServerData.changeStringToAtlas(newID);
		unitSprite.spriteName = newSprite;
		// An untranscended unit shows its max grade and current grade, e.g. maxGrade 6 and grade 4
		// give "6Star4"; any transcendance replaces that, e.g. 2 gives "7Star2".
		starSprite.spriteName = common.transcendance == 0 ? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;
		nameLabel.text = ServerData.getUnitNameColor(common.grade) + stat.unitName;
		levelLabel.text = "Lv." + common.level;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clicked()
	{
		parent.leaderSave(common.serverId, unitSprite.spriteName);
	}
}
