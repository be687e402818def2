/*
 * Shows the result dialog after an accessory upgrade. Awake caches the child transforms, labels
 * and sprites by path. init fills them from an InvenAccessoryModel, then plays a timed reveal
 * sequence, and close fades the dialog out and destroys it. init must run after Awake, because
 * initInfoFromModel writes into the cached labels and effectStart toggles the cached effect
 * objects. The shared EVNEREN.ServerData.isBackKeyLock flag is set in init and cleared at the end
 * of delayDestroy, just after the optional parent dialog resets its item list.
 */
using UnityEngine;
using System.Collections;
using System.Text;

[global::Beebyte.Obfuscator.Skip]
public class InvenAcceComposeResultManager : MonoBehaviour {
	
	
	private InvenAccessoryModel model;
	
	private Transform myTrans;
	
	private Transform mainPanelTran;
	private Transform labelPanelTrans;
	private Transform spritePanelTrans;
	
	private EquipItemInfoDialog parentDlg;
	
	private GameObject evolveEffectObj;
	private GameObject evolveFlashObj;
	private GameObject evolveFlashObj2;
	
	
	private UIPanel resultDialogPanel;
	
	private UILabel nameLabel;
	private UILabel gradeLabel;
	private UILabel state1_Label;
	private UILabel state2_Label;
	private UILabel state3_Label;
	private UILabel state4_Label;
	private UILabel state5_Label;
	private UILabel state6_Label;
	private UILabel state7_Label;
	
	private UILabel state1_value_Label;
	private UILabel state2_value_Label;
	private UILabel state3_value_Label;
	private UILabel state4_value_Label;
	private UILabel state5_value_Label;
	private UILabel state6_value_Label;
	private UILabel state7_value_Label;
	
	private UILabel descLabel;
	
	private UISprite itemSprite;
	private UISprite teduriSprite;
	private UISprite starSprite;
	
	private GameObject skillPanel;
	private UISprite iconSprite;
	
	private UILabel specialOptionLabel;
	private UILabel conditionLabel;
	
	/// <summary>
	/// Looks up each child by name or path. If a named child is missing, FindChild yields null and
	/// the chained call throws. Only the SkillPanel lookup is guarded: skillPanel and iconSprite
	/// stay null without it, and initInfoFromModel checks skillPanel before using either.
	/// </summary>
	void Awake()
	{
		myTrans = transform;
		
		mainPanelTran = myTrans.FindChild("PanelButton");
		resultDialogPanel = mainPanelTran.GetComponent<UIPanel>();
		
		labelPanelTrans = mainPanelTran.FindChild("LabelPanel");
		spritePanelTrans = mainPanelTran.FindChild("SpritePanel");
		
		
		evolveEffectObj = transform.FindChild("evolution").gameObject;
		evolveFlashObj = transform.FindChild("evolutionLight1").gameObject;
		evolveFlashObj2 = transform.FindChild("EcBackground1").gameObject;
		
		
		nameLabel = labelPanelTrans.FindChild("Name").GetComponent<UILabel>();
		gradeLabel = labelPanelTrans.FindChild("Grade").GetComponent<UILabel>();
		descLabel = labelPanelTrans.FindChild("upgradetext").GetComponent<UILabel>();
		
		Transform labelStateTrans = labelPanelTrans.FindChild("State");
		
		state1_Label = labelStateTrans.FindChild("State1").GetComponent<UILabel>();
		state2_Label = labelStateTrans.FindChild("State2").GetComponent<UILabel>();
		state3_Label = labelStateTrans.FindChild("State3").GetComponent<UILabel>();
		state4_Label = labelStateTrans.FindChild("State4").GetComponent<UILabel>();
		state5_Label = labelStateTrans.FindChild("State5").GetComponent<UILabel>();
		state6_Label = labelStateTrans.FindChild("State6").GetComponent<UILabel>();
		state7_Label = labelStateTrans.FindChild("State7").GetComponent<UILabel>();
		
		state1_value_Label = labelStateTrans.FindChild("State1Value").GetComponent<UILabel>();
		state2_value_Label = labelStateTrans.FindChild("State2Value").GetComponent<UILabel>();
		state3_value_Label = labelStateTrans.FindChild("State3Value").GetComponent<UILabel>();
		state4_value_Label = labelStateTrans.FindChild("State4Value").GetComponent<UILabel>();
		state5_value_Label = labelStateTrans.FindChild("State5Value").GetComponent<UILabel>();
		state6_value_Label = labelStateTrans.FindChild("State6Value").GetComponent<UILabel>();
		state7_value_Label = labelStateTrans.FindChild("State7Value").GetComponent<UILabel>();
		
		specialOptionLabel = transform.FindChild("PanelButton/SkillPanel/SpecialOptionLabel").GetComponent<UILabel>();
		conditionLabel = transform.FindChild("PanelButton/SkillPanel/ConditionLabel").GetComponent<UILabel>();
		
		//SpriteTrans
		itemSprite = spritePanelTrans.FindChild("Item").FindChild("Sprite").GetComponent<UISprite>();
			
		teduriSprite = spritePanelTrans.FindChild("Item").FindChild("Teduri").GetComponent<UISprite>();
		
		starSprite = spritePanelTrans.FindChild("Item").FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();
		
		if(transform.FindChild("PanelButton").FindChild("SkillPanel") != null)
		{
			skillPanel = transform.FindChild("PanelButton").FindChild("SkillPanel").gameObject;
			iconSprite = skillPanel.transform.FindChild("SkillSprite").GetComponent<UISprite>();
		}
	}
	
	/// <summary>
	/// The model is stored before initInfoFromModel runs, since that method reads only the field.
	/// parent may be null, in which case no list reset happens on close.
	/// </summary>
	public void init(InvenAccessoryModel model, string descTxt = null, EquipItemInfoDialog parent= null)
	{
		this.model = model;
		initInfoFromModel();
		// The panel is filled first but hidden, so the stats appear only when effectStart fades
		// the panel in after the evolution effect.
		resultDialogPanel.alpha = 0;
		parentDlg = parent;
		
		// A null descTxt falls back to a localized default string; an empty string is shown as
		// given.
		if (descTxt != null)
		{
			descLabel.text = descTxt;
		}
		else
		{
			descLabel.text = EVNEREN.Lang.getString("CL00349", false);	
		}
		
		// The back key stays locked through the whole effect and dialog; only delayDestroy
		// releases it here.
		EVNEREN.ServerData.isBackKeyLock = true;
		StartCoroutine(effectStart());
	}
	/// <summary>
	/// Runs the reveal timeline. At 0s the evolution effect turns on. At 1.5s it turns off and the
	/// first flash turns on. At 1.8s the second flash turns on and the panel fades from 0 to 1 over
	/// 0.3s. At 2.3s a completion effect and sound play, and that effect is destroyed 1s later.
	/// </summary>
	private IEnumerator effectStart()
	{
		evolveEffectObj.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		evolveEffectObj.SetActive(false);
		evolveFlashObj.SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		
		evolveFlashObj2.SetActive(true);
		
		TweenAlpha.Begin(resultDialogPanel.gameObject, 0.3f, 1.0f);
		
		yield return new WaitForSeconds(0.5f);
		
		// The effect is parented to the item sprite, so it appears over the item icon rather than
		// at the dialog root.
		GameObject completeEffectObj = NGUITools.AddChild(itemSprite.gameObject,
		ResourceFactory.Load("prefabs/InvenItem/InvenAcceUpgradeEffect") as GameObject);
		EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/equip_enhance") as AudioClip,1.0f);
		Destroy(completeEffectObj,1.0f);
	}
	
	[global::Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		CCLog.Log("onclicked");
		
		// Closing is deferred to a coroutine so the fade-out can play before the object is
		// destroyed.
		StartCoroutine(delayDestroy());
	}
	private IEnumerator delayDestroy()
	{
		CCLog.Log("delayDestroy");
		// Both the result panel and the root object fade to 0 over 0.3s. The wait below matches
		// that duration, so the fade finishes before the parent list is refreshed and the object
		// is destroyed.
		TweenAlpha.Begin(resultDialogPanel.gameObject, 0.3f, 0.0f);
		TweenAlpha.Begin(gameObject, 0.3f, 0.0f);
		yield return new WaitForSeconds(0.3f);
		
		if(parentDlg != null)
			parentDlg.resetItemList();
		
		EVNEREN.ServerData.isBackKeyLock = false;
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Fills seven stat rows. Rows 1 to 3 show the fixed options, with an increment added when
	/// level is above 0. Rows 4 and 5 show the random options without any increment. Row 6 is
	/// always blanked, and the skill panel is shown or hidden instead. Row 7 shows the unique
	/// option.
	/// </summary>
	private void initInfoFromModel() 
	{
		//SpriteTrans
		itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.itemid);
		
		// Sprite names are built by concatenation: the item id followed by the grade for the icon,
		// and "Star" followed by the grade for the star.
		itemSprite.spriteName = model.itemid + model.grade;
		
		starSprite.spriteName = "Star" + model.grade;
		
		teduriSprite.spriteName = EVNEREN.ServerData.getItemGradeFrame(model.itemid);
		
		//LabelTrans
		gradeLabel.text = EVNEREN.ServerData.getItemGradeName(model.itemid);

		StringBuilder tempTxtStr = new StringBuilder();
		
		
		
		// Example: level 3 and name "Ring" give "+3 Ring".
		nameLabel.text = "+" + model.level + " " + model.acceName;
		
		// A null or empty option id blanks both the name and value labels, so no stale text from
		// the prefab remains.
		if(model.option_id1 != null && !model.option_id1.Equals(string.Empty))
		{
			string state1 = model.option_id1;
			state1_Label.text = EVNEREN.ServerData.changeStateName(state1);
			
			tempTxtStr = new StringBuilder();
			// The value string is built as base value, then optional increment, then optional
			// percent sign. For a percent stat at level 3 with converted values 10 and 2, the
			// label reads "10[cffe14]+2%".
			tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state1,model.option1_value));
			//강화레벨이 0이상일 경우 말고는 증가수치를 표시하지 않기로, 는 한국측 요청.
			if(model.level > 0)
			{
				// [cffe14] is an NGUI colour tag, so the "+" and the increment after it are tinted
				// differently from the base value.
				tempTxtStr.Append("[cffe14]+");
				tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state1,model.option1_inc_value));
			}
			if(EVNEREN.ServerData.statePercent(state1))
			{
				tempTxtStr.Append("%");
			}
			state1_value_Label.text = tempTxtStr.ToString();
		}
		else
		{
			state1_Label.text = string.Empty;
			state1_value_Label.text = string.Empty;
		}
		
		if(model.option_id2 != null && !model.option_id2.Equals(string.Empty))
		{
			string state2 = model.option_id2;
			state2_Label.text = EVNEREN.ServerData.changeStateName(state2);
			tempTxtStr = new StringBuilder();
			tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state2,model.option2_value));
			//강화레벨이 0이상일 경우 말고는 증가수치를 표시하지 않기로, 는 한국측 요청.
			if(model.level > 0)
			{
				tempTxtStr.Append("[cffe14]+");
				tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state2,model.option2_inc_value));
			}
			if(EVNEREN.ServerData.statePercent(state2))
			{
				tempTxtStr.Append("%");
			}
			state2_value_Label.text = tempTxtStr.ToString();
		}
		else
		{
			state2_Label.text = string.Empty;
			state2_value_Label.text = string.Empty;
		}
		
		if(model.option_id3 != null && !model.option_id3.Equals(string.Empty))
		{
			string state3 = model.option_id3;
			state3_Label.text = EVNEREN.ServerData.changeStateName(state3);
			tempTxtStr = new StringBuilder();
			tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state3,model.option3_value));
			//강화레벨이 0이상일 경우 말고는 증가수치를 표시하지 않기로, 는 한국측 요청.
			if(model.level > 0)
			{
				tempTxtStr.Append("[cffe14]+");
				tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state3,model.option3_inc_value));
			}
			if(EVNEREN.ServerData.statePercent(state3))
			{
				tempTxtStr.Append("%");
			}
			state3_value_Label.text = tempTxtStr.ToString();
		}
		else
		{
			state3_Label.text = string.Empty;
			state3_value_Label.text = string.Empty;
		}
		
		// Random options skip the level check and never show an increment segment.
		if(model.random_option1 != null && !model.random_option1.Equals( string.Empty))
		{
			string state4 = model.random_option1;
			state4_Label.text = EVNEREN.ServerData.changeStateName(state4);
			tempTxtStr = new StringBuilder();
			tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state4,model.random_option1_value));
			if(EVNEREN.ServerData.statePercent(state4))
			{
				tempTxtStr.Append("%");
			}
			state4_value_Label.text = tempTxtStr.ToString();
		}
		else
		{
			state4_Label.text = string.Empty;
			state4_value_Label.text = string.Empty;
		}
		
		if(model.random_option2 != null && !model.random_option2.Equals( string.Empty))
		{
			string state5 = model.random_option2;
			state5_Label.text = EVNEREN.ServerData.changeStateName(state5);
			tempTxtStr = new StringBuilder();
			tempTxtStr.Append(EVNEREN.ServerData.changeStateValue(state5,model.random_option2_value));
			if(EVNEREN.ServerData.statePercent(state5))
			{
				tempTxtStr.Append("%");
			}
			state5_value_Label.text = tempTxtStr.ToString();
		}
		else
		{
			state5_Label.text = string.Empty;
			state5_value_Label.text = string.Empty;
		}
		
		// The skill description is filled with three values: value times 100, the duration, and
		// success rate times 100. For example, a value of 0.5 and a rate of 0.25 become "50" and
		// "25".
		if(!string.IsNullOrEmpty(model.skillOptionDesc))
		{
			string descTxt = LangFormatString.buffFormatString(model.skillOptionDesc, new string[] { ((model.skillOptionValue*100f)).ToString(),
																		model.skillOptionDuration.ToString() ,((model.skillOptionSuccessRate*100f)).ToString() });
			
			// Invoke codes 1, 2, 11 and 14 each select a localized condition text. Any other code
			// leaves conditionLabel with whatever text it already had.
			if(model.skillOptionInvoke == 1)//공격
			{
				conditionLabel.text = EVNEREN.Lang.getString("CL02494", false);
			}
			else if(model.skillOptionInvoke == 2)//피격
			{
				conditionLabel.text = EVNEREN.Lang.getString("CL02495", false);
			}
			else if(model.skillOptionInvoke == 11)//시작시
			{
				conditionLabel.text = EVNEREN.Lang.getString("CL02496", false);
			}
			else if(model.skillOptionInvoke == 14)//소환마
			{
				conditionLabel.text = EVNEREN.Lang.getString("CL02497", false);
			}
			
			// The description is prefixed with an NGUI colour tag that includes alpha.
			specialOptionLabel.text = "[00FF95FF]"+descTxt;
			state6_Label.text = string.Empty;
			state6_value_Label.text = string.Empty;
			
			if(skillPanel != null)
			{
				skillPanel.SetActive(true);
				
				iconSprite.spriteName = model.skillicon;
				// When the skill panel is shown, the row 6 name label is moved to a fixed local
				// position next to it.
				state6_Label.transform.localPosition = new Vector3(-119f, -75f, 0);
			}
		}
		else
		{
			state6_Label.text = string.Empty;
			state6_value_Label.text = string.Empty;
			
			if(skillPanel != null)
			{
				skillPanel.SetActive(false);
			}
		}

		// The unique option row is filled only when the flag equals exactly 1. Any other value
		// blanks row 7.
		if (model.unique_option_enable == 1)
		{
			string state7 = model.unique_option_id ;
			string tmpStateLabel = EVNEREN.ServerData.changeStateName(state7);
			float tmpStateValue = EVNEREN.ServerData.changeStateValue(state7, model.unique_option_value);
			bool tmpStatePercent = EVNEREN.ServerData.statePercent(state7);
			state7_Label.text   = tmpStateLabel;
			tempTxtStr = new StringBuilder();
			// Percent stats are formatted with one decimal and a trailing "%", so 12.34 gives
			// "12.3%". Other stats use the default float text and have no suffix.
			if (tmpStatePercent == true)
			{
				tempTxtStr.Append(string.Format("{0:F1}",tmpStateValue));
				tempTxtStr.Append("%");
			}
			else
			{
				tempTxtStr.Append(tmpStateValue);
			}
			state7_value_Label.text = tempTxtStr.ToString();
		}
		else
		{
			state7_value_Label.text = string.Empty;
			state7_Label.text = string.Empty;
		}
	}
}
