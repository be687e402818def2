/*
 * Shows the details of one rune in a popup and turns the player's button presses into calls back
 * to its ZodiacManager. Awake first looks up every label, sprite and button in the child hierarchy
 * by path. init then fills them from a RuneModel and picks which action buttons are visible. The
 * button handlers hand the model to the parent. Level up, trade and evolve also destroy the popup;
 * equip and release leave it open, and release goes through a confirm dialog first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using EVNEREN;

/// <summary>
/// The prefab's child objects must exist at the paths used in Awake. Those references are then used
/// by init and by the handlers.
/// </summary>
public class RuneItemInfoManager : MonoBehaviour
{
	/// <summary>
	/// Set in init. Used to equip, release and switch tabs, and read for its selectUnitModel when
	/// deciding the set-option state.
	/// </summary>
	private ZodiacManager parent;
	/// <summary>
	/// Set in init and passed unchanged to every parent call. init also writes maxLevel back into
	/// it.
	/// </summary>
	private RuneModel model;
	private UISprite runeSprite;
	private UISprite bgSprite;
	private UILabel upgradeLabel;
	private UILabel typeLabel;
	private UILabel nameLabel;
	private UILabel rareLabel;
	private UILabel gradeLabel;
	private UILabel stateNameLabel1; // 주속성 이름.
	private UILabel stateNameLabel2; // 랜덤속성 1 이름.
	private UILabel stateNameLabel3; // 랜덤속성 2 이름.
	private UILabel stateNameLabel4; // 랜덤속성 3 이름.
	private UILabel stateNameLabel5; // 랜덤속성 4 이름.
	private UILabel stateValueLabel1; // 주속성 값.
	private UILabel stateValueLabel2; // 랜덤속성 1 값.
	private UILabel stateValueLabel3; // 랜덤속성 2 값.
	private UILabel stateValueLabel4; // 랜덤속성 3 값.
	private UILabel stateValueLabel5; // 랜덤속성 4 값.
	private UILabel setOptionLabel;
	private UILabel setOptionValueLabel;
	private GameObject setOptionDisableObj;
	private GameObject equipButtonObj; // 장비 버튼.
	private GameObject releaseButtonObj; // 장비 해제 버튼.
	/// <summary>
	/// Refers to the same SetPanel object as runeSetOptionDesc below. showSetOption toggles its
	/// visibility.
	/// </summary>
	private GameObject runeSetDescObj; // 태그 설명 오브젝트.
    private RuneSetOptionDesc runeSetOptionDesc;
	private GameObject levelUpButton; // 강화.
	private GameObject tradeButton; // 변경.
	private GameObject evolveButton; // 진화.

	// 문자열 테이블 관련.
	private static Dictionary<string, int> stateStringTable;

	/* init
	 * param : ZodiacManager parent 부모객체.
	 * param : RuneModel model 표시할 객체의 모델.
	 * return : void
	 */
	public void init(ZodiacManager parent, RuneModel model) {
		// init must run after Awake, because every label and button it writes was looked up there.
		// Calling it again re-applies the whole view for the given model.
		this.parent = parent;
		this.model = model;

		// An equipPlayerunitId above -1 means the rune is equipped, so the release button is shown
		// instead of the equip button. For example, -1 shows equip and 7 shows release.
		if(model.equipPlayerunitId > -1) {
			equipButtonObj.SetActive(false);
			releaseButtonObj.SetActive(true);
		} else {
			equipButtonObj.SetActive(true);
			releaseButtonObj.SetActive(false);
		}

		runeSprite.spriteName = model.runeId;
		bgSprite.spriteName = "grade" + model.grade;

		// 강화수치 표기. 음수값을 표기할리는 없을것이다.
		if(model.runeLevel > 0) {
			// For example, runeLevel 3 shows "+3", while level 0 shows nothing.
			upgradeLabel.text = "+" + model.runeLevel;
		} else {
			upgradeLabel.text = string.Empty;
		}
		typeLabel.text = this.getTypeLang();
		nameLabel.text = model.runeName;
		rareLabel.text = this.getRareLang();
		gradeLabel.text = LangFormatString.formatString(Lang.getString("CL01248", false), new string[] { model.grade.ToString() });
		// Every type except "4" gets a cap of 15. Type "4" gets 0, so for it the level check below
		// is never true and it falls into the else branch. The secret-rune block further down then
		// overrides that branch's button choice.
		if(model.runeType != "4") {
			model.maxLevel = 15;
		} else {
			model.maxLevel = 0;
		}

		// 강화 레벨이 최대치보다 낮은 경우 강화버튼을 활성화.
		if(model.runeLevel < model.maxLevel) {
			levelUpButton.SetActive(true);
			tradeButton.SetActive(false);
			evolveButton.SetActive(false);
		} else {
			// 아닌 경우.
			levelUpButton.SetActive(false);
			// 5등급 이하의 룬만.
			if(model.grade < 6) {
				tradeButton.SetActive(true);
				evolveButton.SetActive(true);
			} else {
				tradeButton.SetActive(false);
				evolveButton.SetActive(false);
			}
		}

		// 시크릿룬.
		if(model.runeType == "4") {
			if(model.grade < 6) {
				evolveButton.SetActive(true);
			} else {
				evolveButton.SetActive(false);
			}
			levelUpButton.SetActive(false);
			tradeButton.SetActive(false);
		}

		// 주속성
		if(!string.IsNullOrEmpty(model.optionId)) {
			stateNameLabel1.text = ServerData.changeStateName(model.optionId);
			string id1 = model.optionId;
			float value1 = 0;
			// For "hit" and "evade", the value is converted with changeStateIncValue; every other
			// id uses changeStateValue. The random and increment values below use the same split,
			// but the set option always uses changeStateValue.
			if(id1.Equals("hit") || id1.Equals("evade")) {
				value1 = ServerData.changeStateIncValue(id1, model.optionValue);
			} else {
				value1 = ServerData.changeStateValue(id1, model.optionValue);
			}
			float incValue = 0;
			bool isPercent = ServerData.statePercent(id1);
			StringBuilder sb = new StringBuilder();
			// Percent stats are written with one decimal; other stats use the float's default
			// ToString.
			if(isPercent) {
				sb.Append(String.Format("{0:F1}", value1));
			} else {
				sb.Append(value1.ToString());
			}
			// 강화하면 강화치를 색상이 출력해줍니다.
			if(model.runeLevel > 0) {
				if(id1.Equals("hit") || id1.Equals("evade")) {
					incValue = ServerData.changeStateIncValue(id1, model.optionIncValue);
				} else {
					incValue = ServerData.changeStateValue(id1, model.optionIncValue);
				}
				sb.Append("[cffe14]+");
				if(isPercent) {
					sb.Append(String.Format("{0:F1}", incValue));
				} else {
					sb.Append(incValue);
				}
			}

			if(isPercent) {
				sb.Append("%");
			}
			// The main value is shown even when it is zero or negative, unlike the random options
			// below, which blank their value in that case.
			stateValueLabel1.text = sb.ToString();
		} else {
			stateNameLabel1.text = string.Empty;
			stateValueLabel1.text = string.Empty;
		}

		// 랜덤속성 1
		if(!string.IsNullOrEmpty(model.randomOption1)) {
			stateNameLabel2.text = ServerData.changeStateName(model.randomOption1);
			string id2 = model.randomOption1;
			float value2 = 0;
			if(id2.Equals("hit") || id2.Equals("evade")) {
				value2 = ServerData.changeStateIncValue(id2, model.randomOptionValue1);
			} else {
				value2 = ServerData.changeStateValue(id2, model.randomOptionValue1);
			}
			bool isPercent = ServerData.statePercent(id2);
			StringBuilder sb2 = new StringBuilder();
			if(isPercent) {
				sb2.Append(String.Format("{0:F1}", value2));
			} else {
				sb2.Append(value2.ToString());
			}
			if(isPercent) {
				sb2.Append("%");
			}

			// For example, a converted value of 0 shows the stat name next to an empty value.
			if(value2 > 0) {
				stateValueLabel2.text = sb2.ToString();
			} else {
				stateValueLabel2.text = string.Empty;
			}
		} else {
			stateNameLabel2.text = string.Empty;
			stateValueLabel2.text = string.Empty;
		}

		// 랜덤속성 2
		if(!string.IsNullOrEmpty(model.randomOption2)) {
			stateNameLabel3.text = ServerData.changeStateName(model.randomOption2);
			string id3 = model.randomOption2;
			float value3 = 0;
			if(id3.Equals("hit") || id3.Equals("evade")) {
				value3 = ServerData.changeStateIncValue(id3, model.randomOptionValue2);
			} else {
				value3 = ServerData.changeStateValue(id3, model.randomOptionValue2);
			}
			bool isPercent = ServerData.statePercent(id3);
			StringBuilder sb3 = new StringBuilder();
			if(isPercent) {
				sb3.Append(String.Format("{0:F1}", value3));
			} else {
				sb3.Append(value3.ToString());
			}
			if(isPercent) {
				sb3.Append("%");
			}

			if(value3 > 0) {
				stateValueLabel3.text = sb3.ToString();
			} else {
				stateValueLabel3.text = string.Empty;
			}
		} else {
			stateNameLabel3.text = string.Empty;
			stateValueLabel3.text = string.Empty;
		}

		// 랜덤속성 3
		if(!string.IsNullOrEmpty(model.randomOption3)) {
			stateNameLabel4.text = ServerData.changeStateName(model.randomOption3);
			string id4 = model.randomOption3;
			float value4 = 0;
			if(id4.Equals("hit") || id4.Equals("evade")) {
				value4 = ServerData.changeStateIncValue(id4, model.randomOptionValue3);
			} else {
				value4 = ServerData.changeStateValue(id4, model.randomOptionValue3);
			}
			bool isPercent = ServerData.statePercent(id4);
			StringBuilder sb4 = new StringBuilder();
			if(isPercent) {
				sb4.Append(String.Format("{0:F1}", value4));
			} else {
				sb4.Append(value4.ToString());
			}
			if(isPercent) {
				sb4.Append("%");
			}

			if(value4 > 0) {
				stateValueLabel4.text = sb4.ToString();
			} else {
				stateValueLabel4.text = string.Empty;
			}
		} else {
			stateNameLabel4.text = string.Empty;
			stateValueLabel4.text = string.Empty;
		}

		// 랜덤속성 4
		if(!string.IsNullOrEmpty(model.randomOption4)) {
			stateNameLabel5.text = ServerData.changeStateName(model.randomOption4);
			string id5 = model.randomOption4;
			float value5 = 0;
			if(id5.Equals("hit") || id5.Equals("evade")) {
				value5 = ServerData.changeStateIncValue(id5, model.randomOptionValue4);
			} else {
				value5 = ServerData.changeStateValue(id5, model.randomOptionValue4);
			}
			bool isPercent = ServerData.statePercent(id5);
			StringBuilder sb5 = new StringBuilder();
			if(isPercent) {
				sb5.Append(String.Format("{0:F1}", value5));
			} else {
				sb5.Append(value5.ToString());
			}
			if(isPercent) {
				sb5.Append("%");
			}

			if(value5 > 0) {
				stateValueLabel5.text = sb5.ToString();
			} else {
				stateValueLabel5.text = string.Empty;
			}
		} else {
			stateNameLabel5.text = string.Empty;
			stateValueLabel5.text = string.Empty;
		}

		// 세트 효과.
		if(!string.IsNullOrEmpty(model.setOptionId)) {
			// The set value is always converted with changeStateValue, including for "hit" and
			// "evade".
			float setvalue = ServerData.changeStateValue(model.setOptionId, model.setOptionValue);
			setOptionLabel.text = ServerData.changeStateName(model.setOptionId);
			bool isPercent = ServerData.statePercent(model.setOptionId);
			StringBuilder sb2 = new StringBuilder();
			if(isPercent) {
				sb2.Append(String.Format("{0:F1}", setvalue));
			} else {
				sb2.Append(setvalue.ToString());
			}
			if(isPercent) {
				sb2.Append("%");
			}
			if(setvalue > 0) {
				setOptionValueLabel.text = sb2.ToString();
			} else {
				setOptionValueLabel.text = string.Empty;
			}

			// The disable overlay is hidden only when a unit is selected on the parent and that
			// unit's rune set model returns an option id for this rune's serverid. Otherwise the
			// overlay is shown.
			if(this.parent.selectUnitModel != null && !string.IsNullOrEmpty(this.parent.selectUnitModel.runeSetModel.getOptionId(model.serverid))) {
				setOptionDisableObj.SetActive(false);
				CCLog.Log("set option value is : " + setvalue + ", and main value is : " + this.parent.selectUnitModel.runeSetModel.getOptionValue(model.serverid));
			}
			else {
				setOptionDisableObj.SetActive(true);
			}

		} else {
			// When the rune has no set option, setOptionDisableObj is left as it was. The state
			// passed to the set description below then comes from the prefab or from an earlier
			// init.
			setOptionLabel.text = string.Empty;
			setOptionValueLabel.text = string.Empty;
		}

        if(this.runeSetOptionDesc != null)
        {
            // Receives whether the disable overlay ended up active, plus the parent's
            // selectUnitModel, which may be null at this point.
            this.runeSetOptionDesc.init(this.parent.selectUnitModel, this.model, this.setOptionDisableObj.activeSelf);
        }
	}
	
	/* showSetOption
	 * 세트 옵션 표시.
	 * return : void
	 */
	[Beebyte.Obfuscator.SkipRename]
	private void showSetOption() {
		// 현재 활성화 상태 라면 비활성화.
		if(runeSetDescObj.activeSelf) {
			// Pressing again while the panel is open closes it. Opening is skipped for runes
			// without a set option, so the button then does nothing.
			runeSetDescObj.SetActive(false);
		} else { // 비활성화 라면 활성화. 단 해당 룬이 세트효과가 없다면 표시하지 않음.
			if(!string.IsNullOrEmpty(model.setOptionId)) {
				runeSetDescObj.SetActive(true);
			}
		}
	}
	
	#region Getter
	/// <summary>
	/// Maps runeType "1" to "4" to localized type names; any other value shows an empty label.
	/// </summary>
	private string getTypeLang() {
		switch(model.runeType) {
		case "1":
			return Lang.getString("CL02555", false);
		case "2":
			return Lang.getString("CL02556", false);
		case "3":
			return Lang.getString("CL02557", false);
		case "4":
			return Lang.getString("CL02558", false);
		default:
			return string.Empty;
		}
	}
	/// <summary>
	/// Maps rare 1 to 5 to localized rarity names; any other value, including 0, gives an empty
	/// label.
	/// </summary>
	private string getRareLang() {
		switch(model.rare) {
		case 1:
			return Lang.getString("CL01033", false);
		case 2:
			return Lang.getString("CL01034", false);
		case 3:
			return Lang.getString("CL01035", false);
		case 4:
			return Lang.getString("CL01037", false);
		case 5:
			return Lang.getString("CL01038", false);
		default:
			return string.Empty;
		}
	}
	#endregion
	
	#region button eventhandler
	/// <summary>
	/// Leaves the popup open and passes itself along with the model, so the parent can refer back
	/// to this instance.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void equipClicked() {
		this.parent.equip(this.model, this);
	}

	/// <summary>
	/// Opens a gold cost confirmation using the price the parent computes for this rune. The name
	/// "releaseConfirmed" is passed as a string to consumeDialog, so renaming that method must keep
	/// this string in step.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void releaseClicked() {
		ServerData.consumeDialog(this.gameObject, "releaseConfirmed", Lang.getString("CL02612", false), "gold", parent.calculateRuneReleasePrice(this.model).ToString(), Lang.getString("CL02613", false), string.Empty, null);
	}

	/// <summary>
	/// Runs after the release dialog above is confirmed. Like equip, it passes this instance to the
	/// parent and does not close the popup.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void releaseConfirmed() {
		this.parent.release(this.model, this);
	}

	/// <summary>
	/// Level up, trade and evolve all switch the parent to the matching tab for this model first,
	/// then destroy the popup.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void levelupClicked() {
		this.parent.selectLevelUpTap(this.model);
		close();
	}

	[Beebyte.Obfuscator.SkipRename]
	private void trade() {
		this.parent.selectTradeTap(this.model);
		close();
	}

	[Beebyte.Obfuscator.SkipRename]
	private void evolve() {
		this.parent.selectEvolveTab(this.model);
		close();
	}

	/// <summary>
	/// Public entry point for closing the popup from outside this class.
	/// </summary>
	public void closeCallback() {
		close();
	}

	/// <summary>
	/// Unity's Destroy removes this popup at the end of the current frame, so code that runs after
	/// close in the same handler still executes.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void close() {
		// 해제.
		Destroy(this.gameObject);
	}
	#endregion

	/// <summary>
	/// Transform.FindChild returns null when a path is missing, so a renamed child in the prefab
	/// makes the following GetComponent or gameObject access throw here.
	/// </summary>
	void Awake() {
		runeSprite = this.transform.FindChild("SpritePanel/Item/Rune").GetComponent<UISprite>();
		bgSprite = this.transform.FindChild("SpritePanel/Item/ItemBG").GetComponent<UISprite>();
		upgradeLabel = this.transform.FindChild("SpritePanel/Item/UpgradeLabel").GetComponent<UILabel>();
		typeLabel = this.transform.FindChild("LabelPanel/TypeLabel").GetComponent<UILabel>();
		nameLabel = this.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		rareLabel = this.transform.FindChild("LabelPanel/RareLabel").GetComponent<UILabel>();
		gradeLabel = this.transform.FindChild("LabelPanel/GradeLabel").GetComponent<UILabel>();
		stateNameLabel1 = this.transform.FindChild("LabelPanel/State/State1").GetComponent<UILabel>();
		stateNameLabel2 = this.transform.FindChild("LabelPanel/State/State2").GetComponent<UILabel>();
		stateNameLabel3 = this.transform.FindChild("LabelPanel/State/State3").GetComponent<UILabel>();
		stateNameLabel4 = this.transform.FindChild("LabelPanel/State/State4").GetComponent<UILabel>();
		stateNameLabel5 = this.transform.FindChild("LabelPanel/State/State5").GetComponent<UILabel>();
		stateValueLabel1 = this.transform.FindChild("LabelPanel/State/State1Value").GetComponent<UILabel>();
		stateValueLabel2 = this.transform.FindChild("LabelPanel/State/State2Value").GetComponent<UILabel>();
		stateValueLabel3 = this.transform.FindChild("LabelPanel/State/State3Value").GetComponent<UILabel>();
		stateValueLabel4 = this.transform.FindChild("LabelPanel/State/State4Value").GetComponent<UILabel>();
		stateValueLabel5 = this.transform.FindChild("LabelPanel/State/State5Value").GetComponent<UILabel>();
		equipButtonObj = this.transform.FindChild("ButtonPanel/EquipButton").gameObject;
		releaseButtonObj = this.transform.FindChild("ButtonPanel/ReleaseButton").gameObject;
		setOptionLabel = this.transform.FindChild("LabelPanel/State/Series").GetComponent<UILabel>();
		setOptionValueLabel = this.transform.FindChild("LabelPanel/State/SeriesValue").GetComponent<UILabel>();
		setOptionDisableObj = this.transform.FindChild("ButtonPanel/SetButton/disable").gameObject;
        // Both fields come from the one SetPanel child: this one holds its description component
        // and runeSetDescObj holds its GameObject.
        runeSetOptionDesc = this.transform.FindChild("SetPanel").GetComponent<RuneSetOptionDesc>();
        runeSetDescObj = this.transform.FindChild("SetPanel").gameObject;
		levelUpButton = this.transform.FindChild("ButtonPanel/LevelUpButton").gameObject;
		tradeButton = this.transform.FindChild("ButtonPanel/tradeButton").gameObject;
		evolveButton = this.transform.FindChild("ButtonPanel/EvolveButton").gameObject;
	}
}
