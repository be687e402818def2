/*
 * Fills one costume list entry from a costumeModel and opens the costume detail dialog when
 * clicked. init looks up the unit's stat row by unit id plus grade, then shows the name, type,
 * skill-control icon and disciples marker, and greys the entry out when the unit is not owned.
 * Entries without a unit id are hidden. Clicking hides the parent CostumeDialog and opens
 * costumeDetailDialog with the model and that dialog's object.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class costumeUnitItemButton : MonoBehaviour
{
	public costumeModel model;
	Transform mytrans;
	UISprite unitSprite;
	UILabel nameLabel;
	GameObject specialAddSpriteObj;
	GameObject newSpriteObj;
	GameObject DisableSprite;
	UISprite typeSprite;
	UISprite skillTypeSprite;
	UISprite teduriSprite;
	UISprite unitCardBgSprite;
	public CostumeDialog mainCostumeDlg { get; set; }
	public UnitBaseStatModel stat { get; set; }


	public JToken token { get; set; }
	public bool isFront { get; set; }
	public int position { get; set; }

	string unitId;
	int level;
	int isNew;
	string myName;
	string type;
	bool isMaster;
	System.Text.StringBuilder sb;
	int upSelect;
	Vector3 scaleVec;

	bool bHasUnit;
	int nUnitGrade;



	void Awake()
	{
		mytrans = transform;
		unitSprite = mytrans.FindChild("UnitSprite").GetComponent<UISprite>();
		nameLabel = mytrans.FindChild("Label").FindChild("Name").GetComponent<UILabel>();
		specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;
		newSpriteObj = transform.FindChild("NewSprite").gameObject;
		typeSprite = transform.FindChild("UnitType").GetComponent<UISprite>();
		skillTypeSprite = transform.FindChild("SkillType").GetComponent<UISprite>();
		teduriSprite = transform.FindChild("teduriSprite").GetComponent<UISprite>();
		unitCardBgSprite = transform.FindChild("UnitCardBG").GetComponent<UISprite>();
		DisableSprite = transform.FindChild("DisableSprite").gameObject;
	}

	/// <summary>
	/// Must run after Awake, since it uses the cached child widgets; grade forms the stat key
	/// together with the unit id, e.g. "100" and 2 give "1002".
	/// </summary>
	public void init(costumeModel model, CostumeDialog dlg, bool has, int grade)
	{
		mainCostumeDlg = dlg;
		newSpriteObj.SetActive(false);
		this.model = model;
		bHasUnit = has;
		nUnitGrade = grade;

		if(model.unit_id != null && model.unit_id.Length > 0)
		{
			string unit_id_grade = model.unit_id + "" + nUnitGrade;
			stat = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unit_id_grade] as UnitBaseStatModel;
		}


		if(model.unit_id != null && model.unit_id.Length > 0)
		{
			gameObject.SetActive(true);
			UnitCommonModel commonModel = new UnitCommonModel();
			// A temporary common model is set up only to read the unit's control flags for the
			// skill-type icon below.
			commonModel.setEnemyInfo(model.unit_id, grade.ToString(), 1);
			UnitFactory.setRangeDefaultProperty(commonModel);

			newSpriteObj.SetActive(false);

			typeSprite.spriteName = stat.type;


			unitId = model.unit_id;
			nameLabel.text = myName = stat.unitName;


			// The atlas is chosen by the costume id, while the sprite name is the unit's default
			// prefab.
			unitSprite.atlas = ServerData.changeStringToAtlas(model.costume_id);
			unitSprite.spriteName = stat.prefabs;
			unitSprite.gameObject.SetActive(true);

			if(!string.IsNullOrEmpty(stat.apo_buf1))
			{
				specialAddSpriteObj.gameObject.SetActive(true);
			}
			else
			{
				specialAddSpriteObj.gameObject.SetActive(false);
			}
		
			// Toggle control takes priority over aim, and aim over charging; when none of them
			// applies, the icon is hidden.
			if(commonModel.isToggleControlUnit || commonModel.isSkillToggleControlUnit)
			{
				skillTypeSprite.spriteName = "toggle";
			}
			else if(commonModel.isAimControlUnit)
			{
				skillTypeSprite.spriteName = "aim";
			}
			else if(commonModel.isChargingUnit)
			{
				skillTypeSprite.spriteName = "charge";
			}
			else
			{
				skillTypeSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}

		// Applied even when the entry is hidden; the overlay shows for units the player does not
		// own.
		DisableSprite.SetActive(!bHasUnit);
	}


	[Beebyte.Obfuscator.SkipRename]
	void clicked()
	{
		if(mainCostumeDlg != null)
		{
			mainCostumeDlg.onShow(false);
		}
		
		
		// Opens the detail dialog under the shared dialog panel and passes the main dialog's
		// object along with the model.
		GameObject newdialogObj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/CostumeDialog/costumeDetailDialog") as GameObject, 50f, new Vector3());
		costumeDetailDialog dlg = newdialogObj.GetComponent<costumeDetailDialog>();
		dlg.init(model, mainCostumeDlg.gameObject);

	}

}
