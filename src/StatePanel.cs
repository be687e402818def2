/*
 * Fills and animates a unit stat panel. Awake caches the NGUI labels at fixed child paths and sets
 * the localized headings. init is then called with a unit's computed stats. It writes the four
 * basic stats, their growth values and a two-column detail list, splitting each stat into the
 * unit's own part and a colored bonus from mark and accessory items. On the first init the panel
 * slides to local y 0 with its grid hidden, and visibleText shows the grid when the move ends.
 * close hides the grid and slides the panel down to local y -450, after which destroyObj removes
 * it.
 */
using UnityEngine;
using EVNEREN;
using System.Text;
using Beebyte.Obfuscator;

[Skip]
public class StatePanel : MonoBehaviour {
	private Transform myTrans;
	/// <summary>
	/// Parent of every stat label. It is hidden while the panel slides in or out and made visible
	/// again by visibleText.
	/// </summary>
	private Transform gridTrans;

	private UILabel stateTitle;

	private UILabel atk;
	private UILabel hp;
	private UILabel mdef;
	private UILabel pdef;
	/// <summary>
	/// Growth labels, filled directly from the calculatedInc values with no base and bonus split.
	/// </summary>
	private UILabel incAtk;
	private UILabel incHp;
	private UILabel incMdef;
	private UILabel incPdef;

	/// <summary>
	/// Two multi-line labels written in step: row n of detailTitle names the stat whose value is
	/// row n of detailValue.
	/// </summary>
	private UILabel detailTitle;
	private UILabel detailValue;

	/// <summary>
	/// Reused as a new builder for each basic stat and then for the detail titles; sb2 holds only
	/// the detail values.
	/// </summary>
	private StringBuilder sb;
	private StringBuilder sb2;

	/// <summary>
	/// True until the first init finishes its setup, so the slide-in plays once and later init
	/// calls only rewrite text.
	/// </summary>
	private bool firstLoad;

	void Awake() {
		firstLoad = true;
		myTrans = transform;
		// Every FindChild path here must match the prefab hierarchy. A missing child yields null,
		// and the GetComponent call after it then throws.
		Transform LabelTrans = myTrans.FindChild("Label");
		stateTitle = LabelTrans.FindChild("State").GetComponent<UILabel>();
		stateTitle.text = Lang.getString("CL00254");

		gridTrans = myTrans.FindChild("GridPanel");
		Transform addChild = gridTrans.FindChild("AddChild");
		Transform DetailsLabel = addChild.FindChild("DetailsLabel");
		detailTitle = DetailsLabel.FindChild("Detail_Title").GetComponent<UILabel>();
		detailValue = DetailsLabel.FindChild("Detail_Value").GetComponent<UILabel>();

		Transform StateTitle = addChild.FindChild("StateTitle");
		StateTitle.FindChild("Basic_Health").GetComponent<UILabel>().text = Lang.getString("CL00077");
		StateTitle.FindChild("Basic_Attack").GetComponent<UILabel>().text = Lang.getString("CL00078");
		StateTitle.FindChild("Basic_Defence").GetComponent<UILabel>().text = Lang.getString("CL00079");
		StateTitle.FindChild("Basic_MagicDefence").GetComponent<UILabel>().text = Lang.getString("CL00080");

        // The StateValue children reuse the names of the StateTitle children. Basic_* labels get
        // current values in init and Grow_* labels get growth values.
        Transform StateValue = addChild.FindChild("StateValue");
		incHp = StateValue.FindChild("Grow_Health").GetComponent<UILabel>();
		incAtk = StateValue.FindChild("Grow_Attack").GetComponent<UILabel>();
		incPdef = StateValue.FindChild("Grow_Defence").GetComponent<UILabel>();
		incMdef = StateValue.FindChild("Grow_MagicDefence").GetComponent<UILabel>();

		hp = StateValue.FindChild("Basic_Health").GetComponent<UILabel>();
		atk = StateValue.FindChild("Basic_Attack").GetComponent<UILabel>();
		pdef = StateValue.FindChild("Basic_Defence").GetComponent<UILabel>();
		mdef = StateValue.FindChild("Basic_MagicDefence").GetComponent<UILabel>();
	}

	/// <summary>
	/// Hides the grid first so no text shows during the 0.3 second move to local y -450. iTween
	/// then calls destroyObj by name when the move ends.
	/// </summary>
	private void close() {
		gridTrans.gameObject.SetActive(false);
		iTween.MoveTo(this.gameObject, iTween.Hash("y", -450f, "time", 0.3f, "islocal", true, "easytype", iTween.EaseType.easeInCirc, "oncomplete", "destroyObj"));
	}

	/// <summary>
	/// Target of the close animation's oncomplete callback, which is looked up by name, so renaming
	/// this method stops the panel from being destroyed.
	/// </summary>
	private void destroyObj() {
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Must run after Awake, because every label field used here is assigned there.
	/// </summary>
	public void init(UnitCommonModel common, UnitBaseStatModel stat) {
		incAtk.text = common.calculatedIncUnitAtk.ToString();
		incHp.text = common.calculatedIncUnitMaxHp.ToString();
		incPdef.text = common.calculatedIncUnitPDef.ToString();
		incMdef.text = common.calculatedIncUnitMDef.ToString();

		sb = new StringBuilder();

		sb = new StringBuilder();
		// Base HP is the unit's own max HP minus the mark item's part, and the bonus is the total
		// minus that base. Example: unitOnlyMaxHp 1200, mark_itemUnitMaxHp 200 and
		// calculatedUnitMaxHp 1500 give base 1000 and the text 1000[cffe14] + 500.
		sb.Append(common.unitOnlyMaxHp - common.mark_itemUnitMaxHp);
		// The bonus is appended only when a mark or accessory item adds HP. [cffe14] is an NGUI
		// color tag that tints the text after it.
		if(common.mark_itemUnitMaxHp > 0 || common.accessory_itemUnitMaxHp > 0) {
			sb.Append( "[cffe14] + " );
			sb.Append( common.calculatedUnitMaxHp - (common.unitOnlyMaxHp - common.mark_itemUnitMaxHp) );
		}
		hp.text = sb.ToString();

        sb = new StringBuilder();
		// The attack base also subtracts the mark's own baseAtk. Because the bonus is the total
		// minus this base, that amount shows up in the colored part.
		sb.Append(common.unitOnlyAtk - common.markModel.baseAtk - common.mark_itemUnitAtk);
		// A mark attack value of either sign triggers the bonus here, so a negative mark value
		// still shows the colored part; the accessory value must be positive.
		if(common.mark_itemUnitAtk != 0 || common.accessory_itemUnitAtk > 0) {
			sb.Append( "[cffe14] + " );
			sb.Append( common.calculatedUnitAtk - (common.unitOnlyAtk - common.markModel.baseAtk - common.mark_itemUnitAtk) );
		}
		atk.text = sb.ToString();

        sb = new StringBuilder();
		// Physical and magic defence follow the same base-minus-mark and total-minus-base rule as
		// HP.
		sb.Append(common.unitOnlyPDef - common.mark_itemUnitPDef);
		if(common.mark_itemUnitPDef > 0 || common.accessory_itemUnitPDef > 0) {
			sb.Append( "[cffe14] + " );
			sb.Append( common.calculatedUnitPDef - (common.unitOnlyPDef - common.mark_itemUnitPDef) );
		}
		pdef.text = sb.ToString();

        sb = new StringBuilder();
		sb.Append(common.unitOnlyMDef - common.mark_itemUnitMDef);
		if(common.mark_itemUnitMDef > 0 || common.accessory_itemUnitMDef > 0) {
			sb.Append( "[cffe14] + " );
			sb.Append( common.calculatedUnitMDef - (common.unitOnlyMDef - common.mark_itemUnitMDef) );
		}
		mdef.text = sb.ToString();

		// Titles go into sb and values into sb2, each row ending with a newline so both columns
		// keep the same order. A row is added only when the stat's calculated total is above zero;
		// a stat at zero or below leaves no row in either column.
		sb = new StringBuilder();
		sb2 = new StringBuilder();
		// Reused by every row: first set to the base part, then overwritten with the bonus part.
		float calculatedValue = 0;
		int indexNum = 0;
		if( common.calculatedMaxMana > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00081"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyMaxMana - common.mark_itemMaxMana;

            // The base is the unit's own value minus the mark item's part, converted for display
            // by ServerData.changeStateValue under the stat's key. The bonus is the mark plus
            // accessory sum, converted under the same key.
            calculatedValue = ServerData.changeStateValue("maxmana", calculatedValue);
			sb2.Append(calculatedValue);

			if(common.mark_itemMaxMana > 0 || common.accessory_itemMaxMana > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemMaxMana + common.accessory_itemMaxMana);
                calculatedValue = ServerData.changeStateValue("maxmana", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}
		if( common.calculatedCriRate > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00082"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyCriRate - common.mark_itemCriRate;
            calculatedValue = ServerData.changeStateValue("cri", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemCriRate > 0 || common.accessory_itemCriRate > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemCriRate + common.accessory_itemCriRate);
                calculatedValue = ServerData.changeStateValue("cri", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			// Rate rows get a % suffix after the bonus. Max mana, hit, evade, max and min attack,
			// HP regen and mana regen rows have none.
			sb2.Append("%");
			sb2.Append("\n");
		}
		if( common.calculatedCriDamRate > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00083"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyCriDamRate - common.mark_itemCriDamRate;
            calculatedValue = ServerData.changeStateValue("cri_dam", calculatedValue);
			// Critical damage shows 100 plus the converted base, while its bonus is shown without
			// the 100. Example: a converted base of 50 and a bonus of 20 display as 150[cffe14] +
			// 20[-]%.
			sb2.Append( calculatedValue +100);
			if(common.mark_itemCriDamRate > 0 || common.accessory_itemCriDamRate > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemCriDamRate + common.accessory_itemCriDamRate);
                calculatedValue = ServerData.changeStateValue("cri_dam", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}

		if( common.calculatedHitRate > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00084"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyHitRate - common.mark_itemHitRate;
            calculatedValue = ServerData.changeStateValue("hit", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemHitRate > 0 || common.accessory_itemHitRate > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemHitRate + common.accessory_itemHitRate);
                calculatedValue = ServerData.changeStateValue("hit", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}
		if( common.calculatedEvadeRate > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00085"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyEvadeRate - common.mark_itemEvadeRate;
            calculatedValue = ServerData.changeStateValue("evade", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemEvadeRate > 0 || common.accessory_itemEvadeRate > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemEvadeRate + common.accessory_itemEvadeRate);
                calculatedValue = ServerData.changeStateValue("evade", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}
		if( common.calculatedIgnoreRate > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00086"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyIgnoreRate - common.mark_itemIgnoreRate;
            calculatedValue = ServerData.changeStateValue("ignore_rate", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemIgnoreRate > 0 || common.accessory_itemIgnoreRate > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemIgnoreRate + common.accessory_itemIgnoreRate);
                calculatedValue = ServerData.changeStateValue("ignore_rate", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}
		if( common.calculatedWeakRate > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00087"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyWeakRate - common.mark_itemWeakRate;
            calculatedValue = ServerData.changeStateValue("week", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemWeakRate > 0 || common.accessory_itemWeakRate > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemWeakRate + common.accessory_itemWeakRate);
                calculatedValue = ServerData.changeStateValue("week", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}

		if( common.calculatedDotRegist > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00088"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyDotRegist - common.mark_itemDotRegist;
            calculatedValue = ServerData.changeStateValue("dot_reg", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemDotRegist > 0 || common.accessory_itemDotRegist > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemDotRegist + common.accessory_itemDotRegist);
                calculatedValue = ServerData.changeStateValue("dot_reg", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}

		if( common.calculatedStunRegist > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00089"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyStunRegist - common.mark_itemStunRegist;
            calculatedValue = ServerData.changeStateValue("stun_reg", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemStunRegist > 0 || common.accessory_itemStunRegist > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemStunRegist + common.accessory_itemStunRegist);
                calculatedValue = ServerData.changeStateValue("stun_reg", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}

		if( common.calculatedDebufRegist > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00090"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyDebufRegist - common.mark_itemDebufRegist;
            calculatedValue = ServerData.changeStateValue("debuf_reg", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemDebufRegist > 0 || common.accessory_itemDebufRegist > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemDebufRegist + common.accessory_itemDebufRegist);
                calculatedValue = ServerData.changeStateValue("debuf_reg", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}
		
		if( common.calculatedRegistIgnore > 0 ) {
			sb.Append(Lang.getString("CL00091"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyRegistIgnore - common.mark_itemRegistIgnore;
            calculatedValue = ServerData.changeStateValue("reg_ignore", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemRegistIgnore > 0 || common.accessory_itemRegistIgnore > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemRegistIgnore + common.accessory_itemRegistIgnore);
                calculatedValue = ServerData.changeStateValue("reg_ignore", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}
		
		if( common.calculatedPierceRegist > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00092"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyPierceRegist - common.mark_itemPierceRegist;
            calculatedValue = ServerData.changeStateValue("pierce_reg", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemPierceRegist > 0 || common.accessory_itemPierceRegist > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemPierceRegist + common.accessory_itemPierceRegist);
                calculatedValue = ServerData.changeStateValue("pierce_reg", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}

		if( common.calculatedAtkSpeed > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00093"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyAtkSpeed - common.mark_itemAtkSpeed;
            calculatedValue = ServerData.changeStateValue("atk_speed", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemAtkSpeed > 0 || common.accessory_itemAtkSpeed > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemAtkSpeed + common.accessory_itemAtkSpeed);
                calculatedValue = ServerData.changeStateValue("atk_speed", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}

		if( common.calculatedMaxAtk > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00094"));
			sb.Append("\n");
			// The max attack base removes both the mark's general attack part and its max-attack
			// part. The bonus is the calculated total minus that base, not a sum of item fields.
			calculatedValue = common.unitOnlyMaxAtk - common.mark_itemUnitAtk - common.mark_itemMaxAtk;
            calculatedValue = ServerData.changeStateValue("max_atk", calculatedValue);
			sb2.Append(calculatedValue);
			// The bonus shows when any item adds max attack or general attack. As in the basic
			// attack row, the mark's general attack counts at any non-zero value.
			if(common.mark_itemMaxAtk > 0 || common.accessory_itemMaxAtk > 0 || common.mark_itemUnitAtk != 0 || common.accessory_itemUnitAtk > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = common.calculatedMaxAtk - (common.unitOnlyMaxAtk - common.mark_itemUnitAtk - common.mark_itemMaxAtk);
                calculatedValue = ServerData.changeStateValue("max_atk", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}

		if( common.calculatedMinAtk > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00095"));
			sb.Append("\n");
			// Min attack uses the same base and bonus rules as max attack, with its own min-attack
			// item fields.
			calculatedValue = common.unitOnlyMinAtk - common.mark_itemUnitAtk - common.mark_itemMinAtk;
            calculatedValue = ServerData.changeStateValue("min_atk", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemMinAtk > 0 || common.accessory_itemMinAtk > 0 || common.mark_itemUnitAtk != 0 || common.accessory_itemUnitAtk > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = common.calculatedMinAtk - (common.unitOnlyMinAtk - common.mark_itemUnitAtk - common.mark_itemMinAtk);
                calculatedValue = ServerData.changeStateValue("min_atk", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}
			
		if( common.calculatedVamp > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00096"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyVamp - common.mark_itemVamp;
            calculatedValue = ServerData.changeStateValue("vamp", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemVamp > 0 || common.accessory_itemVamp > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemVamp + common.accessory_itemVamp);
                calculatedValue = ServerData.changeStateValue("vamp", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}
				
		if( common.calculatedHpGen > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00097"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyHpGen - common.mark_itemHpGen;
            calculatedValue = ServerData.changeStateValue("hp_regen", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemHpGen > 0 || common.accessory_itemHpGen > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemHpGen + common.accessory_itemHpGen);
                calculatedValue = ServerData.changeStateValue("hp_regen", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}
					
		if( common.calculatedManaGen > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("CL00098"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyManaGen - common.mark_itemManaGen;
            calculatedValue = ServerData.changeStateValue("mana_regen", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemManaGen > 0 || common.accessory_itemManaGen > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemManaGen + common.accessory_itemManaGen);
                calculatedValue = ServerData.changeStateValue("mana_regen", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("\n");
		}

		if( common.calculatedCancelRegist > 0 ) {
			indexNum++;
			sb.Append(Lang.getString("ITEM24"));
			sb.Append("\n");
			calculatedValue = common.unitOnlyCancelRegist - common.mark_itemCancelRegist;
            calculatedValue = ServerData.changeStateValue("cancel_reg", calculatedValue);
			sb2.Append(calculatedValue);
			if(common.mark_itemCancelRegist > 0 || common.accessory_itemCancelRegist > 0) {
				sb2.Append( "[cffe14] + " );
				calculatedValue = (common.mark_itemCancelRegist + common.accessory_itemCancelRegist);
                calculatedValue = ServerData.changeStateValue("cancel_reg", calculatedValue);
	            sb2.Append(calculatedValue);
				sb2.Append( "[-]" );
			}
			sb2.Append("%");
			sb2.Append("\n");
		}
		// TrimEnd drops the last row's trailing newline so neither label ends with a blank line.
		// When no row qualifies, both labels become empty.
		detailTitle.text = sb.ToString().TrimEnd();
		detailValue.text = sb2.ToString().TrimEnd();

		// Only the first call animates: it hides the grid, moves the panel to local y 0 over 0.3
		// seconds and has iTween call visibleText by name on arrival. Later calls leave position
		// and grid visibility unchanged.
		if(firstLoad) {
			firstLoad = false;
			gridTrans.gameObject.SetActive(false);
			iTween.MoveTo(this.gameObject, iTween.Hash("y", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "visibleText"));
		}
	}

	/// <summary>
	/// Animation callback that shows the grid once the panel has reached its place.
	/// </summary>
	void visibleText() {
		gridTrans.gameObject.SetActive(true);
	}
}
