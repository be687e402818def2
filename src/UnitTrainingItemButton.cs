using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One unit in the training camp's unit picker: picture, name and level; a unit in the stage team
/// or already training is marked and can't be picked. A tap hands the unit to the picker.
/// </summary>
public class UnitTrainingItemButton : MonoBehaviour
{
	private UnitTrainingSelectManager parent;
	private JToken token;
	private UnitCommonModel common;
	private bool isUsable;

	private UISprite unitSprite;
	private UISprite starSprite;
	private UILabel nameLabel;
	private UILabel levelLabel;
	private GameObject disableObj;

	void Awake()
	{
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		levelLabel = transform.FindChild("Label").FindChild("Level_Value").GetComponent<UILabel>();
		disableObj = transform.FindChild("DisablePanel").gameObject;
	}

	public void init(JToken token, UnitTrainingSelectManager parent, int type)
	{
		this.token = token;
		this.parent = parent;
		common = new UnitCommonModel();
		common.setUnitInfo(token);
		UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade];
		unitSprite.atlas = ServerData.changeStringToAtlas(common.unitId);
		unitSprite.spriteName = stat.prefabs;
		starSprite.spriteName = common.transcendance == 0 ? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;
		nameLabel.text = ServerData.getUnitNameColor(common.grade) + stat.unitName;
		levelLabel.text = "Lv." + common.level;
		string contents = token.Value<string>("contents");
		isUsable = string.IsNullOrEmpty(contents);
		disableObj.SetActive(!isUsable);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clicked()
	{
		if(!isUsable) {
			return;
		}
		parent.setUnit(token);
	}
}
