/*
 * A popup that lists items as buttons in a grid, shows the details of the one selected, and
 * reports the choice back to a MessageAddPanel. Awake looks up every label, sprite and sub-panel
 * by its child path, so it must run before anything else touches them. init then creates one
 * button per JArray entry and gives each a reference to this manager. setCurrentAcce stores the
 * chosen item in model and fills one of two detail panels, depending on item type. getunit sends
 * the stored item's id and grade, with the index num from init, to the parent and destroys the
 * popup.
 */
using System;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

/// <summary>
/// Every lookup in Awake uses a fixed child path, so this component only works on a GameObject
/// whose hierarchy has equipItemInfoPanel, acceItemInfoPanel and ItemListPanel/GridPanel/Grid laid
/// out as Awake expects.
/// </summary>
public class AcceSelectManager : MonoBehaviour {
	/// <summary>
	/// Set by init; getunit reports the final selection to it through getSelectAcce.
	/// </summary>
	MessageAddPanel					parent;
	/// <summary>
	/// The item currently shown. setCurrentAcce sets it and cancleSelectedAcce clears it; while it
	/// is null, getunit does nothing.
	/// </summary>
	InvenAccessoryModel				model;

	/// <summary>
	/// Parent object under which init adds the item buttons; it is the GameObject of grid, taken in
	/// Awake.
	/// </summary>
	GameObject						gridObj;
	UIGrid							grid;
	

	/// <summary>
	/// The equipment detail panel and the accessory detail panel below are toggled so that
	/// setCurrentAcce leaves exactly one of them active, and cancleSelectedAcce hides both.
	/// </summary>
	GameObject						equipPanel;
	GameObject						accePanel;
	
	UILabel							equipTitleLabel;
	UILabel							equipNameLabel;
	UILabel							equipLevelLabel;
	UILabel							equipGradeLabel;
	/// <summary>
	/// Seven label rows, State1 to State7 in that order, added in Awake. Index i is row i+1, and
	/// setCurrentAcce fills rows from index 0 upward.
	/// </summary>
	BetterList<UILabel>				equipStateLabelList;
	BetterList<UILabel>				equipStateValueLabelList;
	
	UISprite						equipItemSprite;
	UISprite						equipStarSprite;
	UISprite						equipTeduriSprite;
	
	/// <summary>
	/// Six special-unit slots per panel. Slot n is shown only when the item's s_unitid_n is
	/// non-empty; the Disable children and UnitSprite sprites at the same index belong to the same
	/// slot.
	/// </summary>
	GameObject						equipSpecialUnit1;
	GameObject						equipSpecialUnit2;
	GameObject						equipSpecialUnit3;
	GameObject						equipSpecialUnit4;
	GameObject						equipSpecialUnit5;
	GameObject						equipSpecialUnit6;
	GameObject						equipSpecialUnitDisable1;
	GameObject						equipSpecialUnitDisable2;
	GameObject						equipSpecialUnitDisable3;
	GameObject						equipSpecialUnitDisable4;
	GameObject						equipSpecialUnitDisable5;
	GameObject						equipSpecialUnitDisable6;
	UISprite						equipSpecialUnitSprite1;
	UISprite						equipSpecialUnitSprite2;
	UISprite						equipSpecialUnitSprite3;
	UISprite						equipSpecialUnitSprite4;
	UISprite						equipSpecialUnitSprite5;
	UISprite						equipSpecialUnitSprite6;

	/// <summary>
	/// Shown only for items whose type is exactly 4, and then one of its three icons is lit
	/// according to weaponType.
	/// </summary>
	GameObject						weaponTypePanel;
	UISprite						weaponMeleeSprite;
	UISprite						weaponRangeSprite;
	UISprite						weaponMagicSprite;

	UILabel							acceTitleLabel;
	UILabel							acceNameLabel;
	UILabel							acceLevelLabel;
	UILabel							acceGradeLabel;
	/// <summary>
	/// Unlike the equipment panel, the accessory panel has only six state rows, so its clearing
	/// loop in setCurrentAcce stops at 6 instead of 7.
	/// </summary>
	BetterList<UILabel>				acceStateLabelList;
	BetterList<UILabel>				acceStateValueLabelList;
	
	UISprite						acceItemSprite;
	UISprite						acceStarSprite;
	UISprite						acceTeduriSprite;
	
	GameObject						acceSpecialUnit1;
	GameObject						acceSpecialUnit2;
	GameObject						acceSpecialUnit3;
	GameObject						acceSpecialUnit4;
	GameObject						acceSpecialUnit5;
	GameObject						acceSpecialUnit6;
	GameObject						acceSpecialUnitDisable1;
	GameObject						acceSpecialUnitDisable2;
	GameObject						acceSpecialUnitDisable3;
	GameObject						acceSpecialUnitDisable4;
	GameObject						acceSpecialUnitDisable5;
	GameObject						acceSpecialUnitDisable6;
	UISprite						acceSpecialUnitSprite1;
	UISprite						acceSpecialUnitSprite2;
	UISprite						acceSpecialUnitSprite3;
	UISprite						acceSpecialUnitSprite4;
	UISprite						acceSpecialUnitSprite5;
	UISprite						acceSpecialUnitSprite6;

	UILabel							skillOptionLabel;
	UILabel							conditionLabel;
	GameObject						skillPanel;
	UISprite						iconSprite;

	/// <summary>
	/// Result of the last setEquipSpecialUnit or setAccSpecialUnit call. It decides whether
	/// setCurrentAcce adds the special-option row after the regular options.
	/// </summary>
	private bool					isSpecial;
	/// <summary>
	/// One entry per button created in init. It is replaced, not appended to, each time init runs.
	/// </summary>
	private BetterList<AcceSelectItemButton>	buttonList;
	/// <summary>
	/// Slot index received by init and passed back unchanged to the parent in getunit.
	/// setCurrentAcce declares its own local num, so the row counting there never changes this
	/// field.
	/// </summary>
	private int						num;

    /// <summary>
    /// Drops the selection: with model null, getunit will not report anything, and neither detail
    /// panel stays visible.
    /// </summary>
    public void cancleSelectedAcce() {
		model						= null;

		accePanel.SetActive(false);
		equipPanel.SetActive(false);
	}

    /// <summary>
    /// Stores item as model and renders it. Types above 3 go to the equipment panel and the rest to
    /// the accessory panel. In each panel, up to three regular options and one special option are
    /// written to consecutive state rows, and any rows left over are blanked.
    /// </summary>
    public void setCurrentAcce(InvenAccessoryModel item) {
		// Local row counter that shadows the field num. It counts how many state rows have been
		// written so far, starting at row 0 for each call.
		int num						= 0;

		//setting
		model						= item;
		// Calls selectEnable on every button created by init before the new item's details are
		// drawn.
		for(int i=0; i<buttonList.size; i++) {
			buttonList[i].selectEnable();
		}

		// Equipment branch: any type above 3. Type 4 additionally gets the weapon-type panel
		// further down.
		if(item.type>3) {//장비아이템

			// The item sprite name joins itemid and grade; with grade 3 it ends in "3", and the
			// star sprite becomes "Star3". The atlas is chosen from itemid first so the sprite
			// name resolves in the right atlas.
			equipItemSprite.atlas			= ServerData.changeStringToAtlas(item.itemid);
			equipItemSprite.spriteName		= item.itemid + item.grade;
			equipStarSprite.spriteName		= "Star"+item.grade;		
			equipTeduriSprite.spriteName	= ServerData.getItemGradeFrame(item.itemid);

			// Must run before the option rows, because the special row at the end depends on the
			// isSpecial it returns. It also shows or hides the six unit slots.
			isSpecial					= setEquipSpecialUnit(item);
			

			equipGradeLabel.text		= ServerData.getItemGradeName(item.itemid);
			equipNameLabel.text			= item.acceName;

			// Each option block below replaces this builder with a fresh one, so text from one row
			// never carries into the next.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// An option is skipped when its id is null or empty, and it then takes no row. The
			// state id is read from model, which is the same object as item here.
			if(item.option_id1!=null && !item.option_id1.Equals(string.Empty)) {
				string stateId							= model.option_id1;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.option1_value);
				float value_max							= ServerData.changeStateValue(stateId, item.option1_value_max);
				bool isPercent							= ServerData.statePercent(stateId);

				equipStateLabelList[num].text			= stateName;

				sb										= new System.Text.StringBuilder();
				// Percent stats show one decimal on both ends of the range: a min of 12.5 and a
				// max of 20 become "12.5 ~ 20.0%".
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append(" ~ ");
					sb.Append(string.Format("{0:F1}", value_max));
					sb.Append("%");
				}
				else {
					
					// Non-percent values use the default float text, so 30 and 45 become "30 ~ 45"
					// with no fixed decimals.
					sb.Append(value_min);
					
					sb.Append(" ~ ");
					sb.Append(value_max);
				}
				
				equipStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			// Because num only advances for options that are present, an empty option_id1 makes
			// this option land in row 0 instead of row 1.
			if(item.option_id2!=null && !item.option_id2.Equals(string.Empty)) {
				string stateId							= model.option_id2;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.option2_value);
				float value_max							= ServerData.changeStateValue(stateId, item.option2_value_max);
				bool isPercent							= ServerData.statePercent(stateId);
				
				equipStateLabelList[num].text			= stateName;
				
				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append(" ~ ");
					sb.Append(string.Format("{0:F1}", value_max));
					sb.Append("%");
				}
				else {
					
					sb.Append(value_min);
					
					sb.Append(" ~ ");
					sb.Append(value_max);
				}
				
				equipStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			if(item.option_id3!=null && !item.option_id3.Equals(string.Empty)) {
				string stateId							= model.option_id3;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.option3_value);
				float value_max							= ServerData.changeStateValue(stateId, item.option3_value_max);
				bool isPercent							= ServerData.statePercent(stateId);
				
				equipStateLabelList[num].text			= stateName;

				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append(" ~ ");
					sb.Append(string.Format("{0:F1}", value_max));
					sb.Append("%");
				}
				else {
					
					sb.Append(value_min);
					
					sb.Append(" ~ ");
					sb.Append(value_max);
				}
				
				equipStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			// The special option shows one value, not a range. It is read from s_option_id and
			// s_option_value, which are shared by all six unit slots.
			if(isSpecial) {
				string stateId							= model.s_option_id;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.s_option_value);
				bool isPercent							= ServerData.statePercent(stateId);
				
				// The colour is reset to white so the NGUI inline colour tag prefixed to the name
				// sets the visible tint, rather than it being mixed with the label's own colour.
				equipStateLabelList[num].color = Color.white;

				equipStateLabelList[num].text			= "[FFF700FF]" + stateName;
				
				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append("%");
				}
				else {
					
					sb.Append(value_min);
				}
				
				equipStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			
			// Blanks every row after the last one written, so a previous item's stats do not
			// remain. For example, two options plus a special option leave num at 3, and rows 3 to
			// 6 are cleared.
			if(num<7) {
				for(int i=num; i<7; i++) {
					equipStateLabelList[i].text			= string.Empty;
					equipStateValueLabelList[i].text	= string.Empty;
				}
			}

			accePanel.SetActive(false);
			equipPanel.SetActive(true);

			// Exactly one icon is lit when weaponType is 1, 2 or 3. Type 2, for example, gives
			// "disweapon1", "weapon2" and "disweapon3", and any other value leaves all three
			// dimmed.
			if(model.type == 4) {
				weaponTypePanel.SetActive(true);
				int type = model.weaponType;
				if(type == 1) {
					weaponMeleeSprite.spriteName = "weapon1";
				}
				else {
					weaponMeleeSprite.spriteName = "disweapon1";
				}
				if(type == 2) {
					weaponRangeSprite.spriteName = "weapon2";
				}
				else {
					weaponRangeSprite.spriteName = "disweapon2";
				}
				if(type == 3) {
					weaponMagicSprite.spriteName = "weapon3";
				}
				else {
					weaponMagicSprite.spriteName = "disweapon3";
				}
			}
			else {
				weaponTypePanel.SetActive(false);
			}
		}
		else {//악세사리 아이템

			// The accessory branch repeats the equipment steps against the accessory panel's own
			// sprites, labels and unit slots.
			acceItemSprite.atlas			= ServerData.changeStringToAtlas(item.itemid);
			acceItemSprite.spriteName		= item.itemid + item.grade;
			acceStarSprite.spriteName		= "Star"+item.grade;		
			acceTeduriSprite.spriteName		= ServerData.getItemGradeFrame(item.itemid);
			
			// As in the equipment branch, this sets isSpecial and the unit slots before any rows
			// are written.
			isSpecial						= setAccSpecialUnit(item);
			
			acceGradeLabel.text				= ServerData.getItemGradeName(item.itemid);
			acceNameLabel.text				= item.acceName;
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Same row-filling and number formatting as the equipment branch, writing into
			// acceStateLabelList and acceStateValueLabelList instead.
			if(item.option_id1!=null && !item.option_id1.Equals(string.Empty)) {
				string stateId							= model.option_id1;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.option1_value);
				float value_max							= ServerData.changeStateValue(stateId, item.option1_value_max);
				bool isPercent							= ServerData.statePercent(stateId);
				
				acceStateLabelList[num].text			= stateName;
				
				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append(" ~ ");
					sb.Append(string.Format("{0:F1}", value_max));
					sb.Append("%");
				}
				else {
					
					sb.Append(value_min);
					
					sb.Append(" ~ ");
					sb.Append(value_max);
				}
				
				acceStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			if(item.option_id2!=null && !item.option_id2.Equals(string.Empty)) {
				string stateId							= model.option_id2;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.option2_value);
				float value_max							= ServerData.changeStateValue(stateId, item.option2_value_max);
				bool isPercent							= ServerData.statePercent(stateId);
				
				acceStateLabelList[num].text			= stateName;
				
				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append(" ~ ");
					sb.Append(string.Format("{0:F1}", value_max));
					sb.Append("%");
				}
				else {
					
					sb.Append(value_min);
					
					sb.Append(" ~ ");
					sb.Append(value_max);
				}
				
				acceStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			if(item.option_id3!=null && !item.option_id3.Equals(string.Empty)) {
				string stateId							= model.option_id3;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.option3_value);
				float value_max							= ServerData.changeStateValue(stateId, item.option3_value_max);
				bool isPercent							= ServerData.statePercent(stateId);
				
				acceStateLabelList[num].text			= stateName;
				
				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append(" ~ ");
					sb.Append(string.Format("{0:F1}", value_max));
					sb.Append("%");
				}
				else {

					sb.Append(value_min);
					
					sb.Append(" ~ ");
					sb.Append(value_max);
				}
				
				acceStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			// Written after however many regular options were present, so with all three present
			// it occupies the fourth row (index 3).
			if(isSpecial) {
				string stateId							= model.s_option_id;
				string stateName						= ServerData.changeStateName(stateId);
				float value_min							= ServerData.changeStateValue(stateId, item.s_option_value);
				bool isPercent							= ServerData.statePercent(stateId);
				
				acceStateLabelList[num].color = Color.white;
				
				acceStateLabelList[num].text			= "[FFF700FF]" + stateName;
				
				sb										= new System.Text.StringBuilder();
				if(isPercent) {
					
					sb.Append(string.Format("{0:F1}", value_min));
					
					sb.Append("%");
				}
				else {
					
					sb.Append(value_min);
				}
				
				acceStateValueLabelList[num].text		= sb.ToString();
				
				num++;
			}
			
			// The accessory panel has six rows, so clearing stops at index 5. Three options plus a
			// special option leave rows 4 and 5 blank.
			if(num<6) {
				for(int i=num; i<6; i++) {
					acceStateLabelList[i].text				= string.Empty;
					acceStateValueLabelList[i].text			= string.Empty;
				}
			}

			// The reverse of the equipment branch. The weapon-type panel is left as it was, but it
			// sits inside the equipment panel, which is hidden here.
			accePanel.SetActive(true);
			equipPanel.SetActive(false);
		}
		
	}

	/// <summary>
	/// Walks the six equipment unit slots in order. A slot with a non-empty unit id is shown, its
	/// click handler is initialised with that id plus the item's shared special option, its Disable
	/// child is activated, and its sprite is set to the unit id from the atlas for that id. A slot
	/// with an empty id is hidden. The result is true if any slot was filled.
	/// </summary>
	private bool setEquipSpecialUnit(InvenAccessoryModel inItem) {
		bool isSpecial									= false;
		
		// IsNullOrEmpty treats null and "" alike, so both hide the slot.
		if(!string.IsNullOrEmpty(inItem.s_unitid_1)) {
			equipSpecialUnit1.SetActive(true);
			
			// Every slot gets the same s_option_id and s_option_value; only the unit id differs
			// from slot to slot.
			equipSpecialUnit1.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_1, inItem.s_option_id, inItem.s_option_value);
			
			equipSpecialUnitDisable1.SetActive(true);
			equipSpecialUnitSprite1.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_1);
			equipSpecialUnitSprite1.spriteName			= inItem.s_unitid_1;
			isSpecial									= true;
		}
		else {
			equipSpecialUnit1.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_2)) {
			equipSpecialUnit2.SetActive(true);
			
			equipSpecialUnit2.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_2, inItem.s_option_id, inItem.s_option_value);
			
			equipSpecialUnitDisable2.SetActive(true);
			equipSpecialUnitSprite2.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_2);
			equipSpecialUnitSprite2.spriteName			= inItem.s_unitid_2;
			isSpecial									= true;
		}
		else {
			equipSpecialUnit2.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_3)) {
			equipSpecialUnit3.SetActive(true);
			
			equipSpecialUnit3.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_3, inItem.s_option_id, inItem.s_option_value);
			
			equipSpecialUnitDisable3.SetActive(true);
			equipSpecialUnitSprite3.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_3);
			equipSpecialUnitSprite3.spriteName			= inItem.s_unitid_3;
			isSpecial									= true;
		}
		else {
			equipSpecialUnit3.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_4)) {
			equipSpecialUnit4.SetActive(true);
			
			equipSpecialUnit4.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_4, inItem.s_option_id, inItem.s_option_value);
			
			equipSpecialUnitDisable4.SetActive(true);
			equipSpecialUnitSprite4.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_4);
			equipSpecialUnitSprite4.spriteName			= inItem.s_unitid_4;
			isSpecial									= true;
		}
		else {
			equipSpecialUnit4.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_5)) {
			equipSpecialUnit5.SetActive(true);
			
			equipSpecialUnit5.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_5, inItem.s_option_id, inItem.s_option_value);
			
			equipSpecialUnitDisable5.SetActive(true);
			equipSpecialUnitSprite5.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_5);
			equipSpecialUnitSprite5.spriteName			= inItem.s_unitid_5;
			isSpecial									= true;
		}
		else {
			equipSpecialUnit5.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_6)) {
			equipSpecialUnit6.SetActive(true);
			
			equipSpecialUnit6.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_6, inItem.s_option_id, inItem.s_option_value);
			
			equipSpecialUnitDisable6.SetActive(true);
			equipSpecialUnitSprite6.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_6);
			equipSpecialUnitSprite6.spriteName			= inItem.s_unitid_6;
			isSpecial									= true;
		}
		else {
			equipSpecialUnit6.SetActive(false);
		}

		// False only when all six unit ids are null or empty.
		return isSpecial;
	}

	/// <summary>
	/// Same six-slot procedure as setEquipSpecialUnit, applied to the accessory panel's slot
	/// objects.
	/// </summary>
	private bool setAccSpecialUnit(InvenAccessoryModel inItem) {
		bool isSpecial									= false;
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_1)) {
			acceSpecialUnit1.SetActive(true);
			
			acceSpecialUnit1.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_1, inItem.s_option_id, inItem.s_option_value);
			
			acceSpecialUnitDisable1.SetActive(true);
			acceSpecialUnitSprite1.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_1);
			acceSpecialUnitSprite1.spriteName			= inItem.s_unitid_1;
			isSpecial									= true;
		}
		else {
			acceSpecialUnit1.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_2)) {
			acceSpecialUnit2.SetActive(true);
			
			acceSpecialUnit2.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_2, inItem.s_option_id, inItem.s_option_value);
			
			acceSpecialUnitDisable2.SetActive(true);
			acceSpecialUnitSprite2.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_2);
			acceSpecialUnitSprite2.spriteName			= inItem.s_unitid_2;
			isSpecial									= true;
		}
		else {
			acceSpecialUnit2.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_3)) {
			acceSpecialUnit3.SetActive(true);
			
			acceSpecialUnit3.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_3, inItem.s_option_id, inItem.s_option_value);
			
			acceSpecialUnitDisable3.SetActive(true);
			acceSpecialUnitSprite3.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_3);
			acceSpecialUnitSprite3.spriteName			= inItem.s_unitid_3;
			isSpecial									= true;
		}
		else {
			acceSpecialUnit3.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_4)) {
			acceSpecialUnit4.SetActive(true);
			
			acceSpecialUnit4.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_4, inItem.s_option_id, inItem.s_option_value);
			
			acceSpecialUnitDisable4.SetActive(true);
			acceSpecialUnitSprite4.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_4);
			acceSpecialUnitSprite4.spriteName			= inItem.s_unitid_4;
			isSpecial									= true;
		}
		else {
			acceSpecialUnit4.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_5)) {
			acceSpecialUnit5.SetActive(true);
			
			acceSpecialUnit5.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_5, inItem.s_option_id, inItem.s_option_value);
			
			acceSpecialUnitDisable5.SetActive(true);
			acceSpecialUnitSprite5.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_5);
			acceSpecialUnitSprite5.spriteName			= inItem.s_unitid_5;
			isSpecial									= true;
		}
		else {
			acceSpecialUnit5.SetActive(false);
		}
		
		if(!string.IsNullOrEmpty(inItem.s_unitid_6)) {
			acceSpecialUnit6.SetActive(true);
			
			acceSpecialUnit6.GetComponent<AccSpecialOptionClickManager>().init(inItem.s_unitid_6, inItem.s_option_id, inItem.s_option_value);
			
			acceSpecialUnitDisable6.SetActive(true);
			acceSpecialUnitSprite6.atlas				= ServerData.changeStringToAtlas(inItem.s_unitid_6);
			acceSpecialUnitSprite6.spriteName			= inItem.s_unitid_6;
			isSpecial									= true;
		}
		else {
			acceSpecialUnit6.SetActive(false);
		}

		return isSpecial;
	}

    /// <summary>
    /// Builds the item list. Each element of result must hold an "accedata" entry, which is passed
    /// to its button. inNum is kept and returned to maParent when getunit runs. An empty array
    /// creates no buttons, and the grid is still repositioned.
    /// </summary>
    public void init(JArray result, MessageAddPanel maParent, int inNum) {
		parent										= maParent;
		num											= inNum;
		// A new list each call, so setCurrentAcce only reaches buttons made by the latest init.
		buttonList									= new BetterList<AcceSelectItemButton>();

		// The button prefab is loaded once and instantiated for each entry in the loop.
		GameObject go				= ResourceFactory.Load("prefabs/ShopDialog/selectItemButton") as GameObject;
		// Only the button for index 0 receives true; every later button receives false.
		bool first					= true;
		
		for(int i=0;i<result.Count;i++) {

			// NGUITools.AddChild creates the prefab copy under the grid object, and the
			// AcceSelectItemButton component is read from the copy.
			AcceSelectItemButton button	= NGUITools.AddChild(gridObj, go).GetComponent<AcceSelectItemButton>();
			button.init(result[i]["accedata"], this, first);
			buttonList.Add(button);

			first					= false;
		}
		
		// Lays out the newly added children; without this call the buttons would remain where they
		// were instantiated.
		grid.Reposition();
	}

	///////////////////////////////////////////// 인스펙터 에디터 버튼

    [SkipRename]
    void getunit () {
		// Only acts once setCurrentAcce has stored a model. It sends the field num set by init,
		// not the local counter from setCurrentAcce, along with the item's id and grade, and then
		// destroys the popup.
		if(model!=null) {
			parent.getSelectAcce(num, model.itemid, model.grade);

			close();
		}
	}

    /// <summary>
    /// Destroys the whole GameObject this component is on, taking the grid buttons and both panels
    /// with it.
    /// </summary>
    [SkipRename]
    void close () {
		Destroy(gameObject);
	}

	/// <summary>
	/// Caches every UI reference by child path once, when the object is created. The setCurrentAcce
	/// branches, setEquipSpecialUnit, setAccSpecialUnit and init all assume these fields are
	/// already filled.
	/// </summary>
	void Awake() {
		Transform equipPanelTs 						= transform.FindChild("equipItemInfoPanel");
		Transform accePanelTs						= transform.FindChild("acceItemInfoPanel");

		equipPanel									= equipPanelTs.gameObject;
		accePanel									= accePanelTs.gameObject;
			
		equipTitleLabel 							= equipPanelTs.FindChild("LabelPanel/Title").GetComponent<UILabel>();
		equipNameLabel 								= equipPanelTs.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		equipLevelLabel 							= equipPanelTs.FindChild("LabelPanel/Level").GetComponent<UILabel>();
		equipGradeLabel 							= equipPanelTs.FindChild("LabelPanel/Grade").GetComponent<UILabel>();
		
		equipStateLabelList							= new BetterList<UILabel>();
		equipStateValueLabelList					= new BetterList<UILabel>();
		
		
		// The rows are added in name order, State1 to State7, so that the list index matches the
		// order in which setCurrentAcce fills rows.
		Transform labelTs 							= equipPanelTs.FindChild("LabelPanel/State");
		equipStateLabelList.Add(labelTs.FindChild("State1").GetComponent<UILabel>());
		equipStateLabelList.Add(labelTs.FindChild("State2").GetComponent<UILabel>());
		equipStateLabelList.Add(labelTs.FindChild("State3").GetComponent<UILabel>());
		equipStateLabelList.Add(labelTs.FindChild("State4").GetComponent<UILabel>());
		equipStateLabelList.Add(labelTs.FindChild("State5").GetComponent<UILabel>());
		equipStateLabelList.Add(labelTs.FindChild("State6").GetComponent<UILabel>());
		equipStateLabelList.Add(labelTs.FindChild("State7").GetComponent<UILabel>());
		
		
		// The value labels are added in the same order as the name labels, so index i in both
		// lists refers to the same row.
		equipStateValueLabelList.Add(labelTs.FindChild("State1Value").GetComponent<UILabel>());
		equipStateValueLabelList.Add(labelTs.FindChild("State2Value").GetComponent<UILabel>());
		equipStateValueLabelList.Add(labelTs.FindChild("State3Value").GetComponent<UILabel>());
		equipStateValueLabelList.Add(labelTs.FindChild("State4Value").GetComponent<UILabel>());
		equipStateValueLabelList.Add(labelTs.FindChild("State5Value").GetComponent<UILabel>());
		equipStateValueLabelList.Add(labelTs.FindChild("State6Value").GetComponent<UILabel>());
		equipStateValueLabelList.Add(labelTs.FindChild("State7Value").GetComponent<UILabel>());
		
		equipItemSprite 							= equipPanelTs.FindChild("SpritePanel/Item/Sprite").GetComponent<UISprite>();
		equipStarSprite 							= equipPanelTs.FindChild("SpritePanel/Item/StarSprite/star").GetComponent<UISprite>();
		equipTeduriSprite 							= equipPanelTs.FindChild("SpritePanel/Item/Teduri").GetComponent<UISprite>();
		
		equipSpecialUnit1							= equipPanelTs.FindChild("UnitOptionPanel/Unit1").gameObject;
		equipSpecialUnit2							= equipPanelTs.FindChild("UnitOptionPanel/Unit2").gameObject;
		equipSpecialUnit3							= equipPanelTs.FindChild("UnitOptionPanel/Unit3").gameObject;
		equipSpecialUnit4							= equipPanelTs.FindChild("UnitOptionPanel/Unit4").gameObject;
		equipSpecialUnit5							= equipPanelTs.FindChild("UnitOptionPanel/Unit5").gameObject;
		equipSpecialUnit6							= equipPanelTs.FindChild("UnitOptionPanel/Unit6").gameObject;
		equipSpecialUnitDisable1					= equipPanelTs.FindChild("UnitOptionPanel/Unit1/Disable").gameObject;
		equipSpecialUnitDisable2					= equipPanelTs.FindChild("UnitOptionPanel/Unit2/Disable").gameObject;
		equipSpecialUnitDisable3					= equipPanelTs.FindChild("UnitOptionPanel/Unit3/Disable").gameObject;
		equipSpecialUnitDisable4					= equipPanelTs.FindChild("UnitOptionPanel/Unit4/Disable").gameObject;
		equipSpecialUnitDisable5					= equipPanelTs.FindChild("UnitOptionPanel/Unit5/Disable").gameObject;
		equipSpecialUnitDisable6					= equipPanelTs.FindChild("UnitOptionPanel/Unit6/Disable").gameObject;
		equipSpecialUnitSprite1						= equipPanelTs.FindChild("UnitOptionPanel/Unit1/UnitSprite").GetComponent<UISprite>();
		equipSpecialUnitSprite2						= equipPanelTs.FindChild("UnitOptionPanel/Unit2/UnitSprite").GetComponent<UISprite>();
		equipSpecialUnitSprite3						= equipPanelTs.FindChild("UnitOptionPanel/Unit3/UnitSprite").GetComponent<UISprite>();
		equipSpecialUnitSprite4						= equipPanelTs.FindChild("UnitOptionPanel/Unit4/UnitSprite").GetComponent<UISprite>();
		equipSpecialUnitSprite5						= equipPanelTs.FindChild("UnitOptionPanel/Unit5/UnitSprite").GetComponent<UISprite>();
		equipSpecialUnitSprite6						= equipPanelTs.FindChild("UnitOptionPanel/Unit6/UnitSprite").GetComponent<UISprite>();

		// The weapon panel lives inside the equipment panel, so it can only be visible while
		// equipPanel is active.
		weaponTypePanel								= equipPanelTs.FindChild("weaponInfoPanel").gameObject;
		weaponMeleeSprite							= equipPanelTs.FindChild("weaponInfoPanel/weapon1/weaponIcon").GetComponent<UISprite>();
		weaponRangeSprite							= equipPanelTs.FindChild("weaponInfoPanel/weapon2/weaponIcon").GetComponent<UISprite>();
		weaponMagicSprite							= equipPanelTs.FindChild("weaponInfoPanel/weapon3/weaponIcon").GetComponent<UISprite>();
		
		
		acceTitleLabel 								= accePanelTs.FindChild("LabelPanel/Title").GetComponent<UILabel>();
		acceNameLabel 								= accePanelTs.FindChild("LabelPanel/Name").GetComponent<UILabel>();
		acceLevelLabel 								= accePanelTs.FindChild("LabelPanel/Level").GetComponent<UILabel>();
		acceGradeLabel 								= accePanelTs.FindChild("LabelPanel/Grade").GetComponent<UILabel>();
		
		acceStateLabelList							= new BetterList<UILabel>();
		acceStateValueLabelList						= new BetterList<UILabel>();
		
		// The shared labelTs variable is pointed at the accessory panel's own State container
		// before the six rows are added.
		labelTs 									= accePanelTs.FindChild("LabelPanel/State");
		acceStateLabelList.Add(labelTs.FindChild("State1").GetComponent<UILabel>());
		acceStateLabelList.Add(labelTs.FindChild("State2").GetComponent<UILabel>());
		acceStateLabelList.Add(labelTs.FindChild("State3").GetComponent<UILabel>());
		acceStateLabelList.Add(labelTs.FindChild("State4").GetComponent<UILabel>());
		acceStateLabelList.Add(labelTs.FindChild("State5").GetComponent<UILabel>());
		acceStateLabelList.Add(labelTs.FindChild("State6").GetComponent<UILabel>());
		
		acceStateValueLabelList.Add(labelTs.FindChild("State1Value").GetComponent<UILabel>());
		acceStateValueLabelList.Add(labelTs.FindChild("State2Value").GetComponent<UILabel>());
		acceStateValueLabelList.Add(labelTs.FindChild("State3Value").GetComponent<UILabel>());
		acceStateValueLabelList.Add(labelTs.FindChild("State4Value").GetComponent<UILabel>());
		acceStateValueLabelList.Add(labelTs.FindChild("State5Value").GetComponent<UILabel>());
		acceStateValueLabelList.Add(labelTs.FindChild("State6Value").GetComponent<UILabel>());
		
		acceItemSprite 								= accePanelTs.FindChild("SpritePanel/Item/Sprite").GetComponent<UISprite>();
		acceStarSprite 								= accePanelTs.FindChild("SpritePanel/Item/StarSprite/star").GetComponent<UISprite>();
		acceTeduriSprite 							= accePanelTs.FindChild("SpritePanel/Item/Teduri").GetComponent<UISprite>();
		
		acceSpecialUnit1							= accePanelTs.FindChild("UnitOptionPanel/Unit1").gameObject;
		acceSpecialUnit2							= accePanelTs.FindChild("UnitOptionPanel/Unit2").gameObject;
		acceSpecialUnit3							= accePanelTs.FindChild("UnitOptionPanel/Unit3").gameObject;
		acceSpecialUnit4							= accePanelTs.FindChild("UnitOptionPanel/Unit4").gameObject;
		acceSpecialUnit5							= accePanelTs.FindChild("UnitOptionPanel/Unit5").gameObject;
		acceSpecialUnit6							= accePanelTs.FindChild("UnitOptionPanel/Unit6").gameObject;
		acceSpecialUnitDisable1						= accePanelTs.FindChild("UnitOptionPanel/Unit1/Disable").gameObject;
		acceSpecialUnitDisable2						= accePanelTs.FindChild("UnitOptionPanel/Unit2/Disable").gameObject;
		acceSpecialUnitDisable3						= accePanelTs.FindChild("UnitOptionPanel/Unit3/Disable").gameObject;
		acceSpecialUnitDisable4						= accePanelTs.FindChild("UnitOptionPanel/Unit4/Disable").gameObject;
		acceSpecialUnitDisable5						= accePanelTs.FindChild("UnitOptionPanel/Unit5/Disable").gameObject;
		acceSpecialUnitDisable6						= accePanelTs.FindChild("UnitOptionPanel/Unit6/Disable").gameObject;
		acceSpecialUnitSprite1						= accePanelTs.FindChild("UnitOptionPanel/Unit1/UnitSprite").GetComponent<UISprite>();
		acceSpecialUnitSprite2						= accePanelTs.FindChild("UnitOptionPanel/Unit2/UnitSprite").GetComponent<UISprite>();
		acceSpecialUnitSprite3						= accePanelTs.FindChild("UnitOptionPanel/Unit3/UnitSprite").GetComponent<UISprite>();
		acceSpecialUnitSprite4						= accePanelTs.FindChild("UnitOptionPanel/Unit4/UnitSprite").GetComponent<UISprite>();
		acceSpecialUnitSprite5						= accePanelTs.FindChild("UnitOptionPanel/Unit5/UnitSprite").GetComponent<UISprite>();
		acceSpecialUnitSprite6						= accePanelTs.FindChild("UnitOptionPanel/Unit6/UnitSprite").GetComponent<UISprite>();
		
		// These four lookups (skillOptionLabel, conditionLabel, skillPanel, iconSprite) all
		// resolve under the accessory panel.
		skillOptionLabel							= accePanelTs.FindChild("LabelPanel/SpecialOptionLabel").GetComponent<UILabel>();
		conditionLabel								= accePanelTs.FindChild("LabelPanel/ConditionLabel").GetComponent<UILabel>();
		
		skillPanel									= accePanelTs.FindChild("SkillPanel").gameObject;
		iconSprite									= accePanelTs.FindChild("SkillPanel/SkillSprite").GetComponent<UISprite>();
		
		// The grid is found outside both detail panels; its GameObject becomes the parent that
		// init adds buttons to.
		grid										= transform.FindChild("ItemListPanel/GridPanel/Grid").GetComponent<UIGrid>();
		gridObj										= grid.gameObject;
	}
}
