/*
 * Shows one unit's rune slots and stat totals. Awake resolves every child widget by hierarchy
 * path. init then takes a ZodiacManager and a UnitCommonModel and fills fourteen slot backgrounds,
 * star sprites and rune icons. It also places the first nine slot buttons from a per-background
 * coordinate table, locks slots 10 to 14 by transcendence level, and writes two stat text blocks.
 * Every later method reads the stored common model, so init must run before any slot click, label
 * refresh or getCommonServerid. A selection sub-panel is created on demand by change,
 * re-initialised on every init, and destroyed by close, which also tells the parent before this
 * object goes away.
 */
using UnityEngine;

public class RuneEquipPrefab : MonoBehaviour {
	/// <summary>
	/// Owner passed to init. It supplies the panel that hosts the selection sub-panel, is handed to
	/// that sub-panel and to rune info dialogs, and is notified from close.
	/// </summary>
	private ZodiacManager parent;
	/// <summary>
	/// Unit being displayed. It is null until init runs, and every slot handler, label builder and
	/// getCommonServerid dereference it without a check.
	/// </summary>
	private UnitCommonModel common;

	/// <summary>
	/// Selection sub-panel. It is null while none is open; change creates it at most once, and
	/// close destroys it and sets it back to null.
	/// </summary>
	private ZodiacSelectManager zodiacSelectManager;

	/// <summary>
	/// Title label, filled by init as zodiacName followed by the unit name in parentheses.
	/// </summary>
	private UILabel zodiacLabel;
	/// <summary>
	/// Icon sprite whose name comes from common.zodiacBgName, the same value that chooses the slot
	/// layout in getSlotPosition.
	/// </summary>
	private UISprite zodiacSprite;

	// 룬슬롯 배경 스프라이트.
	private UISprite runeBgSprite1;
	private UISprite runeBgSprite2;
	private UISprite runeBgSprite3;
	private UISprite runeBgSprite4;
	private UISprite runeBgSprite5;
	private UISprite runeBgSprite6;
	private UISprite runeBgSprite7;
	private UISprite runeBgSprite8;
	private UISprite runeBgSprite9;
	private UISprite runeBgSprite10;
	private UISprite runeBgSprite11;
	private UISprite runeBgSprite12;
	private UISprite runeBgSprite13;
	private UISprite runeBgSprite14;
	// 룬슬롯 별 스프라이트.
	private UISprite runeStarSprite1;
	private UISprite runeStarSprite2;
	private UISprite runeStarSprite3;
	private UISprite runeStarSprite4;
	private UISprite runeStarSprite5;
	private UISprite runeStarSprite6;
	private UISprite runeStarSprite7;
	private UISprite runeStarSprite8;
	private UISprite runeStarSprite9;
	private UISprite runeStarSprite10;
	private UISprite runeStarSprite11;
	private UISprite runeStarSprite12;
	private UISprite runeStarSprite13;
	private UISprite runeStarSprite14;
	// 룬슬롯 무기 스프라이트.
	private UISprite runeSprite1;
	private UISprite runeSprite2;
	private UISprite runeSprite3;
	private UISprite runeSprite4;
	private UISprite runeSprite5;
	private UISprite runeSprite6;
	private UISprite runeSprite7;
	private UISprite runeSprite8;
	private UISprite runeSprite9;
	private UISprite runeSprite10;
	private UISprite runeSprite11;
	private UISprite runeSprite12;
	private UISprite runeSprite13;
	private UISprite runeSprite14;

	/// <summary>
	/// Container of both stat blocks. state toggles it, and its active flag after the toggle
	/// decides the button caption.
	/// </summary>
	private GameObject statePanel;
	/// <summary>
	/// stateLabel and stateValueLabel are filled in parallel, one row per stat, so row i of each
	/// belongs together.
	/// </summary>
	private UILabel stateLabel;
	private UILabel stateValueLabel;

	/// <summary>
	/// Set-bonus block, filled by setSetOptionLabel with the same row pairing as the state labels.
	/// </summary>
	private UILabel setOptionLabel;
	private UILabel setOptionValueLabel;

	/// <summary>
	/// Caption of the button that toggles statePanel; only state writes it.
	/// </summary>
	private UILabel stateButtonLabel;
	
	/// <summary>
	/// Flips statePanel's visibility. activeSelf is read after SetActive, so the caption matches
	/// the new state: CL00157 when the panel has just been shown, CL02561 when it has just been
	/// hidden. Calling it twice returns both panel and caption to where they started.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void state() {
		this.statePanel.SetActive(!this.statePanel.activeSelf);

		if(this.statePanel.activeSelf == true) {
			this.stateButtonLabel.text = EVNEREN.Lang.getString("CL00157");
		} else {
			this.stateButtonLabel.text = EVNEREN.Lang.getString("CL02561");
		}
	}
	
	/// <summary>
	/// Opens the selection sub-panel only if none is open, so repeated calls while it exists do
	/// nothing. The prefab is added under parent.getAddPanel(), initialised with the same parent
	/// and unit as this panel, then moved to a fixed local offset within that host.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void change() {
		if(this.zodiacSelectManager == null) {
			this.zodiacSelectManager = NGUITools.AddChild( this.parent.getAddPanel() , ( ResourceFactory.Load("prefabs/ZodiacDialog/zodiacSelectPrefab") as GameObject ) ).GetComponent<ZodiacSelectManager>();

			// Init runs right after creation so the sub-panel has parent and unit before it is
			// shown; later unit changes reach it through refreshZodiacSelectManager.
			this.zodiacSelectManager.init(this.parent, this.common);
			this.zodiacSelectManager.transform.localPosition = new Vector3(295.82f, -34.58f, 0.0f);
		}
	}

	/// <summary>
	/// Re-initialises an open selection sub-panel with the current parent and unit; when none is
	/// open it does nothing. init calls this after storing the new unit, so an open sub-panel
	/// follows the unit shown here.
	/// </summary>
	public void refreshZodiacSelectManager() {
		if(this.zodiacSelectManager != null) {
			this.zodiacSelectManager.init(this.parent, this.common);
		}
	}

	/// <summary>
	/// slotClicked1 to slotClicked14 each pass the matching runeModelN of the current unit to
	/// showRuneInfo. Slots 10 to 14 are not checked against their lock objects here; only the
	/// model's own fields decide whether a dialog opens.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked1() {
		this.showRuneInfo(this.common.runeModel1);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked2() {
		this.showRuneInfo(this.common.runeModel2);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked3() {
		this.showRuneInfo(this.common.runeModel3);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked4() {
		this.showRuneInfo(this.common.runeModel4);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked5() {
		this.showRuneInfo(this.common.runeModel5);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked6() {
		this.showRuneInfo(this.common.runeModel6);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked7() {
		this.showRuneInfo(this.common.runeModel7);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked8() {
		this.showRuneInfo(this.common.runeModel8);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked9() {
		this.showRuneInfo(this.common.runeModel9);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked10() {
		this.showRuneInfo(this.common.runeModel10);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked11() {
		this.showRuneInfo(this.common.runeModel11);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked12() {
		this.showRuneInfo(this.common.runeModel12);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked13() {
		this.showRuneInfo(this.common.runeModel13);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void slotClicked14() {
		this.showRuneInfo(this.common.runeModel14);
	}

	/// <summary>
	/// Opens a rune info dialog only when the slot holds a model whose equipPlayerunitId is 0 or
	/// more. A null model or an id of -1 or lower does nothing. Each qualifying click adds a new
	/// dialog.
	/// </summary>
	private void showRuneInfo(RuneModel model) {
		if(model != null && model.equipPlayerunitId > -1L) {
			// The dialog is parented to the shared dialog panel rather than to this object, so
			// destroying this panel in close does not remove it.
			GameObject infoDialog = NGUITools.AddChild( EVNEREN.ServerData.dialogPanel , ResourceFactory.Load("prefabs/ZodiacDialog/runeItemInfoDialog") as GameObject );
			// The dialog gets the same ZodiacManager as this panel, plus the clicked slot's model.
			infoDialog.GetComponent<RuneItemInfoManager>().init(this.parent, model);
		}
	}
	
	/// <summary>
	/// Returns the server id of the unit set by init; before init, common is null and this throws.
	/// </summary>
	public long getCommonServerid() {
		return this.common.serverId;
	}

	//////////////////////////////////////////////////////////////////////////////////////////
	// init
	//////////////////////////////////////////////////////////////////////////////////////////
	public void init( ZodiacManager parent , UnitCommonModel common ) {
		// Both references are stored before anything else because refreshZodiacSelectManager and
		// the two label builders called at the end read them from the fields rather than from the
		// parameters.
		this.parent = parent;
		this.common = common;

		// Looks up base stats with the key formed by common.unitId + common.grade. The as cast
		// yields null for a value of another type, and the next statement would then throw when it
		// reads unitName.
		UnitBaseStatModel baseStatModel = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[ ( common.unitId + common.grade ) ] as UnitBaseStatModel;


		// For example, a zodiacName of "A" and a unitName of "B" give "A(B)". A null zodiacName is
		// concatenated as an empty string.
		this.zodiacLabel.text = common.zodiacName + "(" + baseStatModel.unitName + ")";


		// The background name set here is reused below as the key for slot positions. An icon name
		// without a layout entry leaves slots 1 to 9 at the zero position.
		this.zodiacSprite.spriteName = common.zodiacBgName;

		// 슬롯(룬슬롯) 배경.
		this.runeBgSprite1.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot1);
		// Each slot's background and star sprites both derive from the same common.zodiacSlotN
		// value, index for index; slot N always uses zodiacSlotN for both.
		this.runeBgSprite2.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot2);
		this.runeBgSprite3.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot3);
		this.runeBgSprite4.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot4);
		this.runeBgSprite5.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot5);
		this.runeBgSprite6.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot6);
		this.runeBgSprite7.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot7);
		this.runeBgSprite8.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot8);
		this.runeBgSprite9.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot9);
		this.runeBgSprite10.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot10);
		this.runeBgSprite11.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot11);
		this.runeBgSprite12.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot12);
		this.runeBgSprite13.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot13);
		this.runeBgSprite14.spriteName = EVNEREN.ServerData.getRuneSlotBgSpriteName(common.zodiacSlot14);

		// 슬롯(룬슬롯) 별.
		this.runeStarSprite1.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot1);
		this.runeStarSprite2.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot2);
		this.runeStarSprite3.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot3);
		this.runeStarSprite4.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot4);
		this.runeStarSprite5.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot5);
		this.runeStarSprite6.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot6);
		this.runeStarSprite7.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot7);
		this.runeStarSprite8.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot8);
		this.runeStarSprite9.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot9);
		this.runeStarSprite10.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot10);
		this.runeStarSprite11.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot11);
		this.runeStarSprite12.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot12);
		this.runeStarSprite13.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot13);
		this.runeStarSprite14.spriteName = EVNEREN.ServerData.getRuneSlotStarSpriteName(common.zodiacSlot14);

		// 룬 이미지
		if(common.runeModel1 != null && !string.IsNullOrEmpty(common.runeModel1.runeId)) {
			// A rune icon is shown only when the slot model exists and its runeId is neither null
			// nor empty. The runeId itself is used as the sprite name, so it must match a sprite
			// in the atlas.
			this.runeSprite1.gameObject.SetActive(true);
			this.runeSprite1.spriteName = common.runeModel1.runeId;
		} else {
			// An empty slot only hides the icon object. Its previous spriteName stays on the
			// hidden sprite until a later init shows a rune there again.
			this.runeSprite1.gameObject.SetActive(false);
		}
		
		// Slots 2 to 14 repeat the slot 1 rule exactly, each reading its own runeModelN.
		if(common.runeModel2 != null && !string.IsNullOrEmpty(common.runeModel2.runeId)) {
			this.runeSprite2.gameObject.SetActive(true);
			this.runeSprite2.spriteName = common.runeModel2.runeId;
		} else {
			this.runeSprite2.gameObject.SetActive(false);
		}
		
		if(common.runeModel3 != null && !string.IsNullOrEmpty(common.runeModel3.runeId)) {
			this.runeSprite3.gameObject.SetActive(true);
			this.runeSprite3.spriteName = common.runeModel3.runeId;
		} else {
			this.runeSprite3.gameObject.SetActive(false);
		}
		
		if(common.runeModel4 != null && !string.IsNullOrEmpty(common.runeModel4.runeId)) {
			this.runeSprite4.gameObject.SetActive(true);
			this.runeSprite4.spriteName = common.runeModel4.runeId;
		} else {
			this.runeSprite4.gameObject.SetActive(false);
		}
		
		if(common.runeModel5 != null && !string.IsNullOrEmpty(common.runeModel5.runeId)) {
			this.runeSprite5.gameObject.SetActive(true);
			this.runeSprite5.spriteName = common.runeModel5.runeId;
		} else {
			this.runeSprite5.gameObject.SetActive(false);
		}
		
		if(common.runeModel6 != null && !string.IsNullOrEmpty(common.runeModel6.runeId)) {
			this.runeSprite6.gameObject.SetActive(true);
			this.runeSprite6.spriteName = common.runeModel6.runeId;
		} else {
			this.runeSprite6.gameObject.SetActive(false);
		}
		
		if(common.runeModel7 != null && !string.IsNullOrEmpty(common.runeModel7.runeId)) {
			this.runeSprite7.gameObject.SetActive(true);
			this.runeSprite7.spriteName = common.runeModel7.runeId;
		} else {
			this.runeSprite7.gameObject.SetActive(false);
		}
		
		if(common.runeModel8 != null && !string.IsNullOrEmpty(common.runeModel8.runeId)) {
			this.runeSprite8.gameObject.SetActive(true);
			this.runeSprite8.spriteName = common.runeModel8.runeId;
		} else {
			this.runeSprite8.gameObject.SetActive(false);
		}
		
		if(common.runeModel9 != null && !string.IsNullOrEmpty(common.runeModel9.runeId)) {
			this.runeSprite9.gameObject.SetActive(true);
			this.runeSprite9.spriteName = common.runeModel9.runeId;
		} else {
			this.runeSprite9.gameObject.SetActive(false);
		}

		if(common.runeModel10 != null && !string.IsNullOrEmpty(common.runeModel10.runeId)) {
			this.runeSprite10.gameObject.SetActive(true);
			this.runeSprite10.spriteName = common.runeModel10.runeId;
		} else {
			this.runeSprite10.gameObject.SetActive(false);
		}

		if(common.runeModel11 != null && !string.IsNullOrEmpty(common.runeModel11.runeId)) {
			this.runeSprite11.gameObject.SetActive(true);
			this.runeSprite11.spriteName = common.runeModel11.runeId;
		} else {
			this.runeSprite11.gameObject.SetActive(false);
		}

		if(common.runeModel12 != null && !string.IsNullOrEmpty(common.runeModel12.runeId)) {
			this.runeSprite12.gameObject.SetActive(true);
			this.runeSprite12.spriteName = common.runeModel12.runeId;
		} else {
			this.runeSprite12.gameObject.SetActive(false);
		}

		if(common.runeModel13 != null && !string.IsNullOrEmpty(common.runeModel13.runeId)) {
			this.runeSprite13.gameObject.SetActive(true);
			this.runeSprite13.spriteName = common.runeModel13.runeId;
		} else {
			this.runeSprite13.gameObject.SetActive(false);
		}

		if(common.runeModel14 != null && !string.IsNullOrEmpty(common.runeModel14.runeId)) {
			this.runeSprite14.gameObject.SetActive(true);
			this.runeSprite14.spriteName = common.runeModel14.runeId;
		} else {
			this.runeSprite14.gameObject.SetActive(false);
		}
		
		// Moves the slot button itself, the Rune sprite's parent, within SlotPanel, and only for
		// slots 1 to 9. Slots 10 to 14 keep whatever position the prefab gives them. For example,
		// with "ZODIAC3", slot 5 lands at (0, -310, 0).
		this.runeSprite1.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 1);
		this.runeSprite2.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 2);
		this.runeSprite3.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 3);
		this.runeSprite4.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 4);
		this.runeSprite5.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 5);
		this.runeSprite6.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 6);
		this.runeSprite7.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 7);
		this.runeSprite8.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 8);
		this.runeSprite9.transform.parent.localPosition = this.getSlotPosition(common.zodiacBgName, 9);

		// Lock K is active while transcendance is below K. With transcendance 2, locks 1 and 2 are
		// hidden and locks 3 to 5 stay visible, so slots 10 and 11 open and slots 12 to 14 stay
		// locked. A value of 0 or less shows all five locks; 5 or more hides them all.
		this.specialLockObj1.SetActive(common.transcendance < 1);
		this.specialLockObj2.SetActive(common.transcendance < 2);
		this.specialLockObj3.SetActive(common.transcendance < 3);
		this.specialLockObj4.SetActive(common.transcendance < 4);
		this.specialLockObj5.SetActive(common.transcendance < 5);

		// Runs after common is replaced so an open selection sub-panel shows the same unit as this
		// panel.
		this.refreshZodiacSelectManager();

		// Both builders read common.runeSetModel for every stat, so it must be non-null before
		// init reaches here.
		this.setStateLabel();
		this.setSetOptionLabel();
	}
	
	/// <summary>
	/// Lock overlays bound in Awake to the LockPanel children of item10Button to item14Button, so
	/// lock K covers slot K+9.
	/// </summary>
	private GameObject specialLockObj1;
	private GameObject specialLockObj2;
	private GameObject specialLockObj3;
	private GameObject specialLockObj4;
	private GameObject specialLockObj5;

	/// <summary>
	/// Lists each stat's rune total with the set-bonus part removed: the rune_item value minus the
	/// matching runeSetModel value. A row appears only when that difference is above zero. For
	/// example, rune_itemUnitAtk 150 with runeSetModel.atk 30 gives an atk row with
	/// changeStateValue("atk", 120); equal values or a larger set value leave the row out.
	/// </summary>
	private void setStateLabel() {
		// Both labels are cleared first because every row is appended with +=. Without this, each
		// repeated init would stack a second copy of the rows.
		this.stateLabel.text = string.Empty;
		this.stateValueLabel.text = string.Empty;

		if(common.rune_itemUnitMaxHp - common.runeSetModel.hp > 0) {
			// The name and value for one stat are always appended together, so the two labels keep
			// the same row count and order.
			this.stateLabel.text += EVNEREN.ServerData.changeStateName("hp");
			this.stateValueLabel.text += string.Empty + EVNEREN.ServerData.changeStateValue("hp", common.rune_itemUnitMaxHp - common.runeSetModel.hp);
		}
		
		if(common.rune_itemMaxMana - common.runeSetModel.mana > 0) {
			// Every later row starts with a newline so it sits on its own line under the previous
			// one; the hp row has no newline because it is the first candidate.
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("mana");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("mana", common.rune_itemMaxMana - common.runeSetModel.mana);
		}

		if(common.rune_itemUnitAtk - common.runeSetModel.atk > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("atk");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("atk", common.rune_itemUnitAtk - common.runeSetModel.atk);
		}

		if(common.rune_itemUnitPDef - common.runeSetModel.pDef > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("p_def");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("p_def", common.rune_itemUnitPDef - common.runeSetModel.pDef);
		}
		
		if(common.rune_itemUnitMDef - common.runeSetModel.mDef > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("m_def");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("m_def", common.rune_itemUnitMDef - common.runeSetModel.mDef);
		}

		if(common.rune_itemMaxAtk - common.runeSetModel.maxAtk > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("max_atk");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("max_atk", common.rune_itemMaxAtk - common.runeSetModel.maxAtk);
		}	
		
		if(common.rune_itemMinAtk - common.runeSetModel.minAtk > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("min_atk");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("min_atk", common.rune_itemMinAtk - common.runeSetModel.minAtk);
		}
		
		if(common.rune_itemCriRate - common.runeSetModel.criRate > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("cri");
			// Critical rate and critical damage get a "%" after the formatted value. Rows without
			// the suffix, such as hp or atk, show changeStateValue's output as is.
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("cri", common.rune_itemCriRate - common.runeSetModel.criRate) + "%";
		}
		
		if(common.rune_itemCriDamRate - common.runeSetModel.criDamRate > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("cri_dam");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("cri_dam", common.rune_itemCriDamRate - common.runeSetModel.criDamRate) + "%";
		}

		if(common.rune_itemHitRate - common.runeSetModel.hitRate > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("hit");
			// Hit and evade are formatted with changeStateIncValue instead of changeStateValue and
			// get no "%" suffix.
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateIncValue("hit", common.rune_itemHitRate - common.runeSetModel.hitRate);
		}
		
		if(common.rune_itemEvadeRate - common.runeSetModel.evadeRate > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("evade");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateIncValue("evade", common.rune_itemEvadeRate - common.runeSetModel.evadeRate);
		}
		
		if(common.rune_itemIgnoreRate - common.runeSetModel.ignoreRate > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("ignore_rate");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("ignore_rate", common.rune_itemIgnoreRate - common.runeSetModel.ignoreRate) + "%";
		}

		if(common.rune_itemWeakRate - common.runeSetModel.weakRate > 0) {
			// From weakness through cancel resistance, the row name comes from a Lang string key
			// rather than changeStateName. The value still goes through changeStateValue with its
			// own stat key.
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00087");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("weak", common.rune_itemWeakRate - common.runeSetModel.weakRate) + "%";
		}
		
		if(common.rune_itemDotRegist - common.runeSetModel.dotRegist > 0) {
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00088");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("dot_reg", common.rune_itemDotRegist - common.runeSetModel.dotRegist);
		}
		
		if(common.rune_itemStunRegist - common.runeSetModel.stunRegist > 0) {
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00089");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("stun_reg", common.rune_itemStunRegist - common.runeSetModel.stunRegist);
		}
		
		if(common.rune_itemDebufRegist - common.runeSetModel.debufRegist > 0) {
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00090");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("debuf_reg", common.rune_itemDebufRegist - common.runeSetModel.debufRegist);
		}
		
		if(common.rune_itemRegistIgnore - common.runeSetModel.registIgnore > 0) {
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00091");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("reg_ignore", common.rune_itemRegistIgnore - common.runeSetModel.registIgnore);
		}
		
		if(common.rune_itemPierceRegist - common.runeSetModel.pierceRegist > 0) {
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00092");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("pierce_reg", common.rune_itemPierceRegist - common.runeSetModel.pierceRegist);
		}
		
		if(common.rune_itemCancelRegist - common.runeSetModel.cancelRegist > 0) {
			this.stateLabel.text += "\n" + EVNEREN.Lang.getString("CL00099");
			// Cancel resistance is the only Lang-named row that also gets a "%" suffix.
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("cancel_reg", common.rune_itemCancelRegist - common.runeSetModel.cancelRegist) + "%";
		}
		
		// The remaining rows return to changeStateName. Attack speed, vamp, mana cost, cooldown
		// and skill damage get "%", while hp and mana regeneration do not.
		if(common.rune_itemAtkSpeed - common.runeSetModel.atkSpeed > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("atk_speed");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("atk_speed", common.rune_itemAtkSpeed - common.runeSetModel.atkSpeed) + "%";
		}
		
		if(common.rune_itemVamp - common.runeSetModel.vamp > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("vamp");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("vamp", common.rune_itemVamp - common.runeSetModel.vamp) + "%";
		}

		if(common.rune_itemHpGen - common.runeSetModel.hpGen > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("hp_regen");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("hp_regen", common.rune_itemHpGen - common.runeSetModel.hpGen);
		}

		if(common.rune_itemManaGen - common.runeSetModel.manaGen > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("mana_regen");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("mana_regen", common.rune_itemManaGen - common.runeSetModel.manaGen);
		}

		if(common.rune_itemNeedManaDown - common.runeSetModel.needManaDown > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("need_mana_down");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("need_mana_down", common.rune_itemNeedManaDown - common.runeSetModel.needManaDown) + "%";
		}
		
		if(common.rune_itemSkillCooltimeDown - common.runeSetModel.skillCooltimeDown > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("skillcooltime_down");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("skillcooltime_down", common.rune_itemSkillCooltimeDown - common.runeSetModel.skillCooltimeDown) + "%";
		}
		
		if(common.rune_itemSkillDamage - common.runeSetModel.skillDamage > 0) {
			this.stateLabel.text += "\n" + EVNEREN.ServerData.changeStateName("skilldamage");
			this.stateValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("skilldamage", common.rune_itemSkillDamage - common.runeSetModel.skillDamage) + "%";
		}
	}

	/// <summary>
	/// Builds the set-bonus block with the same stat order, names, formatters and "%" suffixes as
	/// setStateLabel, but shows the runeSetModel values directly and lists only those above zero.
	/// For example, runeSetModel.atk 30 gives an atk row of changeStateValue("atk", 30), and a 0 or
	/// negative value adds no row.
	/// </summary>
	private void setSetOptionLabel() {
		// The labels are cleared for the same reason as in setStateLabel: rows are appended, and
		// init may run more than once on the same panel.
		this.setOptionLabel.text = string.Empty;
		this.setOptionValueLabel.text = string.Empty;

		if(common.runeSetModel.hp > 0) {
			this.setOptionLabel.text += EVNEREN.ServerData.changeStateName("hp");
			this.setOptionValueLabel.text += string.Empty + EVNEREN.ServerData.changeStateValue("hp", common.runeSetModel.hp);
		}
		
		if(common.runeSetModel.mana > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("mana");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("mana", common.runeSetModel.mana);
		}
		
		if(common.runeSetModel.atk > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("atk");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("atk", common.runeSetModel.atk);
		}
		
		if(common.runeSetModel.pDef > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("p_def");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("p_def", common.runeSetModel.pDef);
		}
		
		if(common.runeSetModel.mDef > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("m_def");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("m_def", common.runeSetModel.mDef);
		}
		
		if(common.runeSetModel.maxAtk > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("max_atk");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("max_atk", common.runeSetModel.maxAtk);
		}	
		
		if(common.runeSetModel.minAtk > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("min_atk");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("min_atk", common.runeSetModel.minAtk);
		}
		
		if(common.runeSetModel.criRate > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("cri");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("cri", common.runeSetModel.criRate) + "%";
		}
		
		if(common.runeSetModel.criDamRate > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("cri_dam");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("cri_dam", common.runeSetModel.criDamRate) + "%";
		}
		
		if(common.runeSetModel.hitRate > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("hit");
			// As in setStateLabel, hit and evade use changeStateIncValue with no suffix.
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateIncValue("hit", common.runeSetModel.hitRate);
		}
		
		if(common.runeSetModel.evadeRate > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("evade");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateIncValue("evade", common.runeSetModel.evadeRate);
		}
		
		if(common.runeSetModel.ignoreRate > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("ignore_rate");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("ignore_rate", common.runeSetModel.ignoreRate) + "%";
		}
		
		if(common.runeSetModel.weakRate > 0) {
			// Weakness and the resistance rows take their names from the same Lang keys used in
			// setStateLabel, so the two blocks label a stat alike.
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00087");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("weak", common.runeSetModel.weakRate) + "%";
		}
		
		if(common.runeSetModel.dotRegist > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00088");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("dot_reg", common.runeSetModel.dotRegist);
		}
		
		if(common.runeSetModel.stunRegist > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00089");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("stun_reg", common.runeSetModel.stunRegist);
		}
		
		if(common.runeSetModel.debufRegist > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00090");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("debuf_reg", common.runeSetModel.debufRegist);
		}
		
		if(common.runeSetModel.registIgnore > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00091");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("reg_ignore", common.runeSetModel.registIgnore);
		}
		
		if(common.runeSetModel.pierceRegist > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00092");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("pierce_reg", common.runeSetModel.pierceRegist);
		}
		
		if(common.runeSetModel.cancelRegist > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.Lang.getString("CL00099");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("cancel_reg", common.runeSetModel.cancelRegist) + "%";
		}
		
		if(common.runeSetModel.atkSpeed > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("atk_speed");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("atk_speed", common.runeSetModel.atkSpeed) + "%";
		}
		
		if(common.runeSetModel.vamp > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("vamp");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("vamp", common.runeSetModel.vamp) + "%";
		}
		
		if(common.runeSetModel.hpGen > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("hp_regen");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("hp_regen", common.runeSetModel.hpGen);
		}
		
		if(common.runeSetModel.manaGen > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("mana_regen");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("mana_regen", common.runeSetModel.manaGen);
		}
		
		if(common.runeSetModel.needManaDown > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("need_mana_down");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("need_mana_down", common.runeSetModel.needManaDown) + "%";
		}
		
		if(common.runeSetModel.skillCooltimeDown > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("skillcooltime_down");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("skillcooltime_down", common.runeSetModel.skillCooltimeDown) + "%";
		}
		
		if(common.runeSetModel.skillDamage > 0) {
			this.setOptionLabel.text += "\n" + EVNEREN.ServerData.changeStateName("skilldamage");
			this.setOptionValueLabel.text += "\n" + EVNEREN.ServerData.changeStateValue("skilldamage", common.runeSetModel.skillDamage) + "%";
		}
	}

	
	/// <summary>
	/// Destroys the selection sub-panel and clears its field, tells the parent through
	/// runeEquipPrefabCloseCallback, and then destroys this object. Unity's Destroy takes effect at
	/// the end of the frame, so this panel still exists while the parent's callback runs.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	public void close () {
		if(this.zodiacSelectManager != null) {
			Destroy(this.zodiacSelectManager.gameObject);
			this.zodiacSelectManager = null;
		}
		this.parent.runeEquipPrefabCloseCallback();
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Binds every widget by its path under this object. Awake runs when the prefab is
	/// instantiated, before any caller can reach init. A renamed or missing child makes FindChild
	/// return null, and the chained GetComponent or gameObject access then throws.
	/// </summary>
	private void Awake () {
		this.zodiacLabel = transform.FindChild("LabelPanel/ZodiacLabel").GetComponent<UILabel>();

		this.zodiacSprite = transform.FindChild("SpriteBG/ZodiacIcon").GetComponent<UISprite>();

		// Slot N lives at SlotPanel/itemNButton. That button holds three children: "slot" for the
		// background, "starsprite" for the star and "Rune" for the icon. The Rune child's parent
		// is the button that init moves and showRuneEquipEffect decorates.
		this.runeBgSprite1 = transform.FindChild("SlotPanel/item1Button/slot").GetComponent<UISprite>();
		this.runeBgSprite2 = transform.FindChild("SlotPanel/item2Button/slot").GetComponent<UISprite>();
		this.runeBgSprite3 = transform.FindChild("SlotPanel/item3Button/slot").GetComponent<UISprite>();
		this.runeBgSprite4 = transform.FindChild("SlotPanel/item4Button/slot").GetComponent<UISprite>();
		this.runeBgSprite5 = transform.FindChild("SlotPanel/item5Button/slot").GetComponent<UISprite>();
		this.runeBgSprite6 = transform.FindChild("SlotPanel/item6Button/slot").GetComponent<UISprite>();
		this.runeBgSprite7 = transform.FindChild("SlotPanel/item7Button/slot").GetComponent<UISprite>();
		this.runeBgSprite8 = transform.FindChild("SlotPanel/item8Button/slot").GetComponent<UISprite>();
		this.runeBgSprite9 = transform.FindChild("SlotPanel/item9Button/slot").GetComponent<UISprite>();
		this.runeBgSprite10 = transform.FindChild("SlotPanel/item10Button/slot").GetComponent<UISprite>();
		this.runeBgSprite11 = transform.FindChild("SlotPanel/item11Button/slot").GetComponent<UISprite>();
		this.runeBgSprite12 = transform.FindChild("SlotPanel/item12Button/slot").GetComponent<UISprite>();
		this.runeBgSprite13 = transform.FindChild("SlotPanel/item13Button/slot").GetComponent<UISprite>();
		this.runeBgSprite14 = transform.FindChild("SlotPanel/item14Button/slot").GetComponent<UISprite>();

		this.runeStarSprite1 = transform.FindChild("SlotPanel/item1Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite2 = transform.FindChild("SlotPanel/item2Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite3 = transform.FindChild("SlotPanel/item3Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite4 = transform.FindChild("SlotPanel/item4Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite5 = transform.FindChild("SlotPanel/item5Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite6 = transform.FindChild("SlotPanel/item6Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite7 = transform.FindChild("SlotPanel/item7Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite8 = transform.FindChild("SlotPanel/item8Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite9 = transform.FindChild("SlotPanel/item9Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite10 = transform.FindChild("SlotPanel/item10Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite11 = transform.FindChild("SlotPanel/item11Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite12 = transform.FindChild("SlotPanel/item12Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite13 = transform.FindChild("SlotPanel/item13Button/starsprite").GetComponent<UISprite>();
		this.runeStarSprite14 = transform.FindChild("SlotPanel/item14Button/starsprite").GetComponent<UISprite>();

		this.runeSprite1 = transform.FindChild("SlotPanel/item1Button/Rune").GetComponent<UISprite>();
		this.runeSprite2 = transform.FindChild("SlotPanel/item2Button/Rune").GetComponent<UISprite>();
		this.runeSprite3 = transform.FindChild("SlotPanel/item3Button/Rune").GetComponent<UISprite>();
		this.runeSprite4 = transform.FindChild("SlotPanel/item4Button/Rune").GetComponent<UISprite>();
		this.runeSprite5 = transform.FindChild("SlotPanel/item5Button/Rune").GetComponent<UISprite>();
		this.runeSprite6 = transform.FindChild("SlotPanel/item6Button/Rune").GetComponent<UISprite>();
		this.runeSprite7 = transform.FindChild("SlotPanel/item7Button/Rune").GetComponent<UISprite>();
		this.runeSprite8 = transform.FindChild("SlotPanel/item8Button/Rune").GetComponent<UISprite>();
		this.runeSprite9 = transform.FindChild("SlotPanel/item9Button/Rune").GetComponent<UISprite>();
		this.runeSprite10 = transform.FindChild("SlotPanel/item10Button/Rune").GetComponent<UISprite>();
		this.runeSprite11 = transform.FindChild("SlotPanel/item11Button/Rune").GetComponent<UISprite>();
		this.runeSprite12 = transform.FindChild("SlotPanel/item12Button/Rune").GetComponent<UISprite>();
		this.runeSprite13 = transform.FindChild("SlotPanel/item13Button/Rune").GetComponent<UISprite>();
		this.runeSprite14 = transform.FindChild("SlotPanel/item14Button/Rune").GetComponent<UISprite>();
		
		// statePanel contains both the per-stat grid under gridPanel and the set-bonus block under
		// seriesPanel, so toggling it shows or hides both.
		this.statePanel = transform.FindChild("StatePanel").gameObject;
		this.stateLabel = transform.FindChild("StatePanel/gridPanel/dragItem/state1").GetComponent<UILabel>();
		this.stateValueLabel = transform.FindChild("StatePanel/gridPanel/dragItem/state1Value").GetComponent<UILabel>();

		this.stateButtonLabel = transform.FindChild("ButtonPanel/StateButton/Label").GetComponent<UILabel>();
		
		this.setOptionLabel = transform.FindChild("StatePanel/seriesPanel/state1").GetComponent<UILabel>();
		this.setOptionValueLabel = transform.FindChild("StatePanel/seriesPanel/state1Value").GetComponent<UILabel>();

		// The five lock objects start at item10Button, so specialLockObj1 belongs to slot 10 and
		// specialLockObj5 to slot 14.
		specialLockObj1 = transform.FindChild("SlotPanel/item10Button/LockPanel").gameObject;
		specialLockObj2 = transform.FindChild("SlotPanel/item11Button/LockPanel").gameObject;
		specialLockObj3 = transform.FindChild("SlotPanel/item12Button/LockPanel").gameObject;
		specialLockObj4 = transform.FindChild("SlotPanel/item13Button/LockPanel").gameObject;
		specialLockObj5 = transform.FindChild("SlotPanel/item14Button/LockPanel").gameObject;
	}

	/// <summary>
	/// Adds an equip effect to the button of slot slotNum, the Rune sprite's parent, and schedules
	/// its removal one second later. The prefab is loaded on each call. A slotNum outside 1 to 14
	/// matches no case, leaves obj null and does nothing.
	/// </summary>
	public void showRuneEquipEffect(int slotNum) {
		GameObject obj = null;
		switch(slotNum) {
		case 1:
			// The effect becomes a child of the slot button, so it follows the button's position.
			// It also goes away with the panel if close runs within the second.
			obj = NGUITools.AddChild(this.runeSprite1.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 2:
			obj = NGUITools.AddChild(this.runeSprite2.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 3:
			obj = NGUITools.AddChild(this.runeSprite3.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 4:
			obj = NGUITools.AddChild(this.runeSprite4.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 5:
			obj = NGUITools.AddChild(this.runeSprite5.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 6:
			obj = NGUITools.AddChild(this.runeSprite6.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 7:
			obj = NGUITools.AddChild(this.runeSprite7.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 8:
			obj = NGUITools.AddChild(this.runeSprite8.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 9:
			obj = NGUITools.AddChild(this.runeSprite9.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 10:
			obj = NGUITools.AddChild(this.runeSprite10.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 11:
			obj = NGUITools.AddChild(this.runeSprite11.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 12:
			obj = NGUITools.AddChild(this.runeSprite12.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 13:
			obj = NGUITools.AddChild(this.runeSprite13.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		case 14:
			obj = NGUITools.AddChild(this.runeSprite14.transform.parent.gameObject, (ResourceFactory.Load("prefabs/ZodiacDialog/runeEquipEffect") as GameObject) );
			break;
		}

		// Destroy with a 1f delay removes the effect after one second without a coroutine or timer
		// on this object.
		if(obj != null) {
			Destroy(obj, 1f);
		}
	}

	/// <summary>
	/// Looks up slot num's local position within SlotPanel for one background name. The outer
	/// switch covers "ZODIAC1" to "ZODIAC10" and the inner switch covers slots 1 to 9. Any other
	/// name or number falls through and returns the zero vector, and z is always 0. For example,
	/// "ZODIAC1" with num 4 returns (-100, -145, 0).
	/// </summary>
	private Vector3 getSlotPosition(string zodiacBgName, int num) {
		Vector3 pos = Vector3.zero;
		switch(zodiacBgName) {
		// Each layout lists all nine slots. Positions are only read here, so editing a layout
		// means changing its case and nothing else.
		case "ZODIAC1": {
			switch(num) {
			case 1: pos.x = -220f; pos.y = -145.0f; break;
			case 2: pos.x = -205f; pos.y = -255.0f; break;
			case 3: pos.x = -125f; pos.y = -345.0f; break;
			case 4: pos.x = -100f; pos.y = -145.0f; break;
			case 5: pos.x = 20f; pos.y = -125.0f; break;
			case 6: pos.x = 60f; pos.y = -240.0f; break;
			case 7: pos.x = 200f; pos.y = -125.0f; break;
			case 8: pos.x = 180f; pos.y = -240.0f; break;
			case 9: pos.x = 160f; pos.y = -345.0f; break;
			}
		} break;
		case "ZODIAC2": {
			switch(num) {
			case 1: pos.x = -205f; pos.y = -125.0f; break;
			case 2: pos.x = -230f; pos.y = -270.0f; break;
			case 3: pos.x = -195f; pos.y = -370.0f; break;
			case 4: pos.x = -95f; pos.y = -250.0f; break;
			case 5: pos.x = 20f; pos.y = -230.0f; break;
			case 6: pos.x = 100f; pos.y = -125.0f; break;
			case 7: pos.x = 245f; pos.y = -125.0f; break;
			case 8: pos.x = 235f; pos.y = -260.0f; break;
			case 9: pos.x = 215f; pos.y = -380.0f; break;
			}
		} break;
		case "ZODIAC3": {
			switch(num) {
			case 1: pos.x = -150f; pos.y = -125.0f; break;
			case 2: pos.x = -230f; pos.y = -230.0f; break;
			case 3: pos.x = -170f; pos.y = -330.0f; break;
			case 4: pos.x = -70f; pos.y = -215.0f; break;
			case 5: pos.x = 0f; pos.y = -310.0f; break;
			case 6: pos.x = 70f; pos.y = -215.0f; break;
			case 7: pos.x = 150f; pos.y = -125.0f; break;
			case 8: pos.x = 230f; pos.y = -230.0f; break;
			case 9: pos.x = 170f; pos.y = -330.0f; break;
			}
		} break;
		case "ZODIAC4": {
			switch(num) {
			case 1: pos.x = -180f; pos.y = -130.0f; break;
			case 2: pos.x = -195f; pos.y = -240.0f; break;
			case 3: pos.x = -195f; pos.y = -350.0f; break;
			case 4: pos.x = -70f; pos.y = -180.0f; break;
			case 5: pos.x = 0f; pos.y = -275.0f; break;
			case 6: pos.x = 70f; pos.y = -180.0f; break;
			case 7: pos.x = 180f; pos.y = -130.0f; break;
			case 8: pos.x = 195f; pos.y = -240.0f; break;
			case 9: pos.x = 195f; pos.y = -350.0f; break;
			}
		} break;
		// "ZODIAC5" and "ZODIAC6" hold identical values for slots 4 to 9 but are separate copies,
		// so a change to one does not carry over to the other.
		case "ZODIAC5": {
			switch(num) {
			case 1: pos.x = -275f; pos.y = -150.0f; break;
			case 2: pos.x = -135f; pos.y = -220.0f; break;
			case 3: pos.x = -250f; pos.y = -275.0f; break;
			case 4: pos.x = 0f; pos.y = -150.0f; break;
			case 5: pos.x = -30f; pos.y = -330.0f; break;
			case 6: pos.x = 135f; pos.y = -205.0f; break;
			case 7: pos.x = 260f; pos.y = -140.0f; break;
			case 8: pos.x = 155f; pos.y = -330.0f; break;
			case 9: pos.x = 285f; pos.y = -330.0f; break;
			}
		} break;
		case "ZODIAC6": {
			switch(num) {
			case 1: pos.x = -275f; pos.y = -165.0f; break;
			case 2: pos.x = -155f; pos.y = -120.0f; break;
			case 3: pos.x = -150f; pos.y = -330.0f; break;
			case 4: pos.x = 0f; pos.y = -150.0f; break;
			case 5: pos.x = -30f; pos.y = -330.0f; break;
			case 6: pos.x = 135f; pos.y = -205.0f; break;
			case 7: pos.x = 260f; pos.y = -140.0f; break;
			case 8: pos.x = 155f; pos.y = -330.0f; break;
			case 9: pos.x = 285f; pos.y = -330.0f; break;
			}
		} break;
		case "ZODIAC7": {
			switch(num) {
			case 1: pos.x = -240f; pos.y = -135.0f; break;
			case 2: pos.x = -115f; pos.y = -120.0f; break;
			case 3: pos.x = -150f; pos.y = -240.0f; break;
			case 4: pos.x = 0f; pos.y = -150.0f; break;
			case 5: pos.x = 25f; pos.y = -300.0f; break;
			case 6: pos.x = 120f; pos.y = -205.0f; break;
			case 7: pos.x = 240f; pos.y = -140.0f; break;
			case 8: pos.x = 155f; pos.y = -345.0f; break;
			case 9: pos.x = 255f; pos.y = -270.0f; break;
			}
		} break;
		// "ZODIAC8" and "ZODIAC9" share slots 5 to 7 as separate copies, in the same way as
		// "ZODIAC5" and "ZODIAC6".
		case "ZODIAC8": {
			switch(num) {
			case 1: pos.x = -280f; pos.y = -190.0f; break;
			case 2: pos.x = -160f; pos.y = -130.0f; break;
			case 3: pos.x = -200f; pos.y = -350.0f; break;
			case 4: pos.x = -80f; pos.y = -305.0f; break;
			case 5: pos.x = 45f; pos.y = -290.0f; break;
			case 6: pos.x = 60f; pos.y = -170.0f; break;
			case 7: pos.x = 170f; pos.y = -120.0f; break;
			case 8: pos.x = 205f; pos.y = -240.0f; break;
			case 9: pos.x = 290f; pos.y = -145.0f; break;
			}
		} break;
		case "ZODIAC9": {
			switch(num) {
			case 1: pos.x = -280f; pos.y = -215.0f; break;
			case 2: pos.x = -200f; pos.y = -120.0f; break;
			case 3: pos.x = -165f; pos.y = -250.0f; break;
			case 4: pos.x = -55f; pos.y = -205.0f; break;
			case 5: pos.x = 45f; pos.y = -290.0f; break;
			case 6: pos.x = 60f; pos.y = -170.0f; break;
			case 7: pos.x = 170f; pos.y = -120.0f; break;
			case 8: pos.x = 160f; pos.y = -245.0f; break;
			case 9: pos.x = 280f; pos.y = -180.0f; break;
			}
		} break;
		// The last layout handled. A background name beyond "ZODIAC10" needs its own case here, or
		// slots 1 to 9 all stack at the zero position.
		case "ZODIAC10": {
			switch(num) {
			case 1: pos.x = -220f; pos.y = -370.0f; break;
			case 2: pos.x = -205f; pos.y = -195.0f; break;
			case 3: pos.x = -120f; pos.y = -285.0f; break;
			case 4: pos.x = -80f; pos.y = -155.0f; break;
			case 5: pos.x = 10f; pos.y = -245.0f; break;
			case 6: pos.x = 40f; pos.y = -115.0f; break;
			case 7: pos.x = 205f; pos.y = -120.0f; break;
			case 8: pos.x = 190f; pos.y = -230.0f; break;
			case 9: pos.x = 130f; pos.y = -330.0f; break;
			}
		} break;
		}

		// pos starts as Vector3.zero and is changed only by a matching inner case, so an unmatched
		// slot number within a known layout also yields the zero vector.
		return pos;
	}
}
