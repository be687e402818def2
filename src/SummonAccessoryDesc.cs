/*
 * Fills an accessory description panel from a server token. init grows the panel with a scale
 * tween and builds an InvenAccessoryModel. It then writes six name/value label pairs. Rows 1–3
 * show the fixed options, adding an upgrade increment when the accessory's level is above zero.
 * Rows 4–6 show the random options without an increment. Awake caches the labels, so it must run
 * before init; any option whose id is null or empty has both of its labels cleared.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class SummonAccessoryDesc : MonoBehaviour {
	private UILabel nameLabel;
	
	private UILabel state1Label;
	private UILabel state2Label;
	private UILabel state3Label;
	private UILabel state4Label;
	private UILabel state5Label;
	private UILabel state6Label;
	
	private UILabel state1valueLabel;
	private UILabel state2valueLabel;
	private UILabel state3valueLabel;
	private UILabel state4valueLabel;
	private UILabel state5valueLabel;
	private UILabel state6valueLabel;

	private InvenAccessoryModel model;

	public void init( JToken result ) {
		iTween.ScaleTo( gameObject, iTween.Hash( "x", 1f, "y", 1f, "z", 1f, "islcoal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack ) );

		// The token may hold the accessory under an "accessory" key or be the accessory itself; a
		// missing key falls back to the whole token.
		JToken accessory = result.Value<JToken>( "accessory" );
		if( accessory == null ) {
			accessory = result;
		}
		
		model = new InvenAccessoryModel( accessory );
		
		// model.acceName feeds the title label; the rows below are filled in a fixed order, State1
		// through State6.
		nameLabel.text = model.acceName;
		
//		option_id
		if( model.option_id1 != null && !model.option_id1.Equals( string.Empty ) ) {
			string option_id = model.option_id1;
			
			state1Label.text = ServerData.changeStateName( option_id );
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The base value is formatted by ServerData.changeStateValue, which is given the
			// option id as well as the raw value.
			sb.Append( ServerData.changeStateValue( option_id, model.option1_value ) );
			// The increment is appended only for upgraded accessories; at level 0 only the base
			// value is shown.
			if( model.level > 0 ) {
				// NGUI color tag; it is never closed, so the increment and any trailing "%" both
				// take that color.
				sb.Append( "[cffe14]+" );
				sb.Append( ServerData.changeStateValue( option_id, model.option1_inc_value ) );
			}
			// For example, if changeStateValue returns 10 and 3 for a percent stat at level 1, the
			// label reads 10 and then +3% in the tag's color.
			if( ServerData.statePercent( option_id ) ) {
				sb.Append( "%" );		
			}
			// Rows 2 and 3 below repeat this logic with option 2 and option 3 fields.
			state1valueLabel.text = sb.ToString();
		}
		else {
				state1Label.text = string.Empty;
				state1valueLabel.text = string.Empty;
		}
//--------------------------------------------------------------------------------------------------
		if( model.option_id2 != null && !model.option_id2.Equals( string.Empty ) ) {
			string option_id = model.option_id2;
			
			state2Label.text = ServerData.changeStateName( option_id );
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( ServerData.changeStateValue( option_id, model.option2_value ) );
			if( model.level > 0 ) {
				sb.Append( "[cffe14]+" );
				sb.Append( ServerData.changeStateValue( option_id, model.option2_inc_value ) );
			}
			if( ServerData.statePercent( option_id ) ) {
				sb.Append( "%" );		
			}
			state2valueLabel.text = sb.ToString();
		}
		else {
				state2Label.text = string.Empty;
				state2valueLabel.text = string.Empty;
		}
//--------------------------------------------------------------------------------------------------
		if( model.option_id3 != null && !model.option_id3.Equals( string.Empty ) ) {
			string option_id = model.option_id3;
			
			state3Label.text = ServerData.changeStateName( option_id );
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( ServerData.changeStateValue( option_id, model.option3_value ) );
			if( model.level > 0 ) {
				sb.Append( "[cffe14]+" );
				sb.Append( ServerData.changeStateValue( option_id, model.option3_inc_value ) );
			}
			if( ServerData.statePercent( option_id ) ) {
				sb.Append( "%" );		
			}
			state3valueLabel.text = sb.ToString();
		}
		else {
				state3Label.text = string.Empty;
				state3valueLabel.text = string.Empty;
		}
		
//		random_option
//--------------------------------------------------------------------------------------------------
		if( model.random_option1 != null && !model.random_option1.Equals( string.Empty ) ) {
			string option_id = model.random_option1;
			
			state4Label.text = ServerData.changeStateName( option_id );
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Only the percent sign is optional here; rows 5 and 6 follow the same pattern.
			sb.Append( ServerData.changeStateValue( option_id, model.random_option1_value ) );
			if( ServerData.statePercent( option_id ) ) {
				sb.Append( "%" );		
			}
			state4valueLabel.text = sb.ToString();
		}
		else {
				state4Label.text = string.Empty;
				state4valueLabel.text = string.Empty;
		}
//--------------------------------------------------------------------------------------------------
		if( model.random_option2 != null && !model.random_option2.Equals( string.Empty ) ) {
			string option_id = model.random_option2;
			
			state5Label.text = ServerData.changeStateName( option_id );
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( ServerData.changeStateValue( option_id, model.random_option2_value ) );
			if( ServerData.statePercent( option_id ) ) {
				sb.Append( "%" );		
			}
			state5valueLabel.text = sb.ToString();
		}
		else {
				state5Label.text = string.Empty;
				state5valueLabel.text = string.Empty;
		}
//--------------------------------------------------------------------------------------------------
		if( model.random_option3 != null && !model.random_option3.Equals( string.Empty ) ) {
			string option_id = model.random_option3;
			
			state6Label.text = ServerData.changeStateName( option_id );
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( ServerData.changeStateValue( option_id, model.random_option3_value ) );
			if( ServerData.statePercent( option_id ) ) {
				sb.Append( "%" );		
			}
			state6valueLabel.text = sb.ToString();
		}
		else {
				state6Label.text = string.Empty;
				state6valueLabel.text = string.Empty;
		}
	}
	
	private void Awake() {
		// Find and FindChild both look up a direct child by name; a missing child makes
		// GetComponent fail with a null reference.
		nameLabel = transform.Find( "nameLabel" ).GetComponent<UILabel>();
		
		// State1–State3 hold the fixed options and State4–State6 the random ones, matching the
		// order used in init.
		state1Label = transform.FindChild( "State1" ).GetComponent<UILabel>();
		state2Label = transform.FindChild( "State2" ).GetComponent<UILabel>();
		state3Label = transform.FindChild( "State3" ).GetComponent<UILabel>();
		state4Label = transform.FindChild( "State4" ).GetComponent<UILabel>();
		state5Label = transform.FindChild( "State5" ).GetComponent<UILabel>();
		state6Label = transform.FindChild( "State6" ).GetComponent<UILabel>();

		state1valueLabel = transform.FindChild( "State1Value" ).GetComponent<UILabel>();
		state2valueLabel = transform.FindChild( "State2Value" ).GetComponent<UILabel>();
		state3valueLabel = transform.FindChild( "State3Value" ).GetComponent<UILabel>();
		state4valueLabel = transform.FindChild( "State4Value" ).GetComponent<UILabel>();
		state5valueLabel = transform.FindChild( "State5Value" ).GetComponent<UILabel>();
		state6valueLabel = transform.FindChild( "State6Value" ).GetComponent<UILabel>();
	}
}
