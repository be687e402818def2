using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One hero in the black market item dialog's hero panel: a hero that can use the item, marked when
/// it stands in the player's team.
/// </summary>
public class BlackUnitItemButton : MonoBehaviour {
	private UISprite unitSprite;
	private UISprite outLineSprite;
	private UILabel levelLabel;
	private GameObject teamObj;

	void Awake() {
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		outLineSprite = transform.FindChild("OutLine").GetComponent<UISprite>();
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		teamObj = transform.FindChild("TeamSprite").gameObject;
	}

	public void init(JToken unit, bool isTeam) {
		UnitCommonModel common = new UnitCommonModel();
		common.setUnitInfo(unit, false);
		string key = common.unitId + common.grade;
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
		unitSprite.atlas = ServerData.changeStringToAtlas(key);
		unitSprite.spriteName = stat != null ? stat.prefabs : key;
		ServerData.setOutLineCol(outLineSprite, common.grade);
		levelLabel.text = "Lv." + common.level;
		teamObj.SetActive(isTeam);
	}
}
