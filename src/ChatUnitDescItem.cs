/*
 * A popup panel that shows one unit's standing model, level, star grade, four calculated stats and
 * its skill buttons. Awake caches the child widgets by name, and initStatModel must run after it
 * to fill them. initStatModel builds a UnitCommonModel at ServerData.UNITMAXLEVEL, calculates
 * stats through an AttackModelManager, looks up the passive model, spawns the unit prefab and sets
 * up the buttons. The click handlers then reuse common, stat, atkManager and passiveModel to open
 * skill or passive popups under the matching button. Start plays the scale-up animation, and close
 * destroys the panel with everything parented to it.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class ChatUnitDescItem : MonoBehaviour {

	//unit info
    public UnitCommonModel common { get; set; }
    public UnitBaseStatModel stat { get; set; }
    public AttackModelManager atkManager { get; set; }
	
	Transform animPanel;
	
	UILabel nameLabel;
	UISprite starSprite;
	
	UILabel stateValueLabel1;
	UILabel stateValueLabel2;
	UILabel stateValueLabel3;
	UILabel stateValueLabel4;
	
	Transform skillButtonTrans;
	GameObject activeObj;
	GameObject skillObj1;
	GameObject skillObj2;
	GameObject skillObj3;
	UISprite activeSprite;
	UISprite skillSprite1;
	UISprite skillSprite2;
	UISprite skillSprite3;
	UISprite activeLinkSprite;
	UISprite skillLinkSprite1;
	UISprite skillLinkSprite2;
	UISprite skillLinkSprite3;
	PassiveBufModel passiveModel;
	
	//skillstat modify
	BetterList<int> skillBeforeList;
	BetterList<int> skillAfterList;
	int skillResultNum;
	
	
	/// <summary>
	/// Does nothing when stat is null, so the panel is neither activated nor filled in that case.
	/// </summary>
	public void initStatModel(UnitBaseStatModel stat, string unitid, string grade){
		if (stat != null) {
			this.stat = stat;
			common = new UnitCommonModel();
	        common.setEnemyInfo(unitid,grade,ServerData.UNITMAXLEVEL);
			
			// Id and grade are joined with no separator, so unitid "10" and grade "5" give the key
			// "105".
			string unitKey = unitid + ""+ grade;
			
			
			
			// atkManager is created and stats are calculated only when setEnemyInfo produced a
			// non-empty unitId.
			if (common.unitId != null && common.unitId.Length > 0) {
				atkManager = new AttackModelManager(unitKey,null);
		        common.calculateUnitStat(stat, atkManager, false);
			}
			
			
			// The passive model is keyed by id and max grade with an underscore, e.g. "10_6", so
			// the same passive set is shown whatever grade is displayed.
			string passiveKey = unitid + "_" + stat.maxGrade;
			string curPassiveKey = unitid + "_" + grade;
			
			// The "as" cast yields null for a missing key; a null passiveModel hides the active
			// button and skips all passive setup below.
			passiveModel = ServerData.unitid2PassiveBufModelHash[passiveKey] as PassiveBufModel;
			
			gameObject.SetActive(true);
			
			
			nameLabel.text = "Lv."+ common.level + " " + stat.unitName;
			// With maxGrade 6 and grade "4" the sprite name is "6Star4".
			starSprite.spriteName = stat.maxGrade+"Star"+grade;
			
			
			GameObject unitObj = NGUITools.AddChild(animPanel.gameObject,ResourceFactory.Load("prefabs/battle/UNIT/"+stat.prefabs) as GameObject);
			
			unitObj.transform.localPosition = new Vector3(-3, 25, -12);
			unitObj.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			
			// Layer 11 is later overwritten by the call that sets 12, so 12 is the layer the model
			// ends with.
			ServerData.SetLayerRecursively(unitObj, 11);
			
			// Destroy takes effect at the end of the frame, so UnitManager is still attached for
			// the rest of this method.
			Destroy(unitObj.GetComponent<UnitManager>());
			
			Transform anim = unitObj.transform.FindChild("animMon").FindChild("anim");
			SkeletonAnimation sanim = anim.GetComponent<SkeletonAnimation>();
			sanim.state.SetAnimation(0, "stand", true);
			
			// Only the first Renderer found among the children gets sortingOrder 11.
			unitObj.GetComponentInChildren<Renderer>().sortingOrder = 11;
			ServerData.SetLayerRecursively(unitObj, 12);
			
			
            
            // Each raw stat goes through ServerData.changeStateValue with its own key ("atk",
            // "hp", "p_def", "m_def") before display.
            stateValueLabel1.text = ServerData.changeStateValue("atk",common.calculatedUnitAtk).ToString();
            stateValueLabel2.text = ServerData.changeStateValue("hp",common.calculatedUnitMaxHp).ToString();
            stateValueLabel3.text = ServerData.changeStateValue("p_def",common.calculatedUnitPDef).ToString();
            stateValueLabel4.text = ServerData.changeStateValue("m_def",common.calculatedUnitMDef).ToString();
			
			//handler button
			if (atkManager.skillAttackModel1 != null && passiveModel != null) {
				activeSprite.spriteName = passiveModel.skillIcon1;
			}else{
				activeObj.SetActive(false);
			}
			
			if (passiveModel != null) {
                //passive info
                UnitBaseStatModel baseStat = ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.maxGrade] as UnitBaseStatModel;
                int countNum = baseStat.unlockPassiveNum;
				
				// For example, countNum 2 shows buttons 1 and 2 and hides button 3.
				skillObj1.SetActive(countNum>0);
				skillObj2.SetActive(countNum>1);
				skillObj3.SetActive(countNum>2);
				
				skillSprite1.spriteName = passiveModel.passiveIcon1;
				skillSprite2.spriteName = passiveModel.passiveIcon2;
				skillSprite3.spriteName = passiveModel.passiveIcon3;
				
				activeLinkSprite.gameObject.SetActive(false);
				skillLinkSprite1.spriteName = passiveModel.linkPassiveIcon1;
				skillLinkSprite2.spriteName = passiveModel.linkPassiveIcon2;
				skillLinkSprite3.spriteName = passiveModel.linkPassiveIcon3;
				
				// These max skill levels are copied into common so the popups describe skills at
				// their max levels.
				common.skillLevel = stat.activeMaxSkillLevel;
				common.passiveLevel1 = stat.passiveMaxSkillLevel1;
				common.passiveLevel2 = stat.passiveMaxSkillLevel2;
				common.passiveLevel3 = stat.passiveMaxSkillLevel3;
			}
			
			
            // These checks use the passed stat's unlockPassiveNum rather than baseStat's. So with
            // baseStat 3 and stat 1, all three buttons are shown, but buttons 2 and 3 are grayed
            // and lose their Teduri child.
            if (stat.unlockPassiveNum < 1) {
				skillSprite1.color = Color.gray;
				skillLinkSprite1.color = Color.gray;
				
				skillButtonTrans.FindChild("skillButton1").FindChild("Teduri").gameObject.SetActive(false);
			
			}
			
            if (stat.unlockPassiveNum < 2) {
				skillSprite2.color = Color.gray;
				skillLinkSprite2.color = Color.gray;
				skillButtonTrans.FindChild("skillButton2").FindChild("Teduri").gameObject.SetActive(false);
			}
			
            if (stat.unlockPassiveNum < 3) {
				skillSprite3.color = Color.gray;
				skillLinkSprite3.color = Color.gray;
				skillButtonTrans.FindChild("skillButton3").FindChild("Teduri").gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Each click adds a new SkillPopupButton under the active button, built from the first skill
	/// attack model, the passive model and common. Depth 42 and sortingOrder 13 are higher than the
	/// unit model's sortingOrder of 11.
	/// </summary>
	void activeClicked() {
		GameObject obj = NGUITools.AddChild(activeObj, ResourceFactory.Load("prefabs/UnitDialog/SkillPopupButton") as GameObject);
		obj.GetComponent<SkillPopupScript>().init(atkManager.skillAttackModel1, passiveModel, common ,1, false, SkillPopupScript.TYPE.COMMON, false);
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;
	}
	/// <summary>
	/// Builds the text for passive slot 1 with ServerData.makePassiveDesc and shows it in a new
	/// PassivePopupButton under that slot's button. Earlier popups are not removed here.
	/// </summary>
	void passive1Clicked() {
		string ments = ServerData.makePassiveDesc(passiveModel, stat, common, 1);;
		GameObject obj = NGUITools.AddChild(skillObj1, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		obj.GetComponent<PassivePopupButton>().init(ments, PassivePopupButton.TYPE.COMMON, 1);
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;
	}
	/// <summary>
	/// Same as passive1Clicked, but for slot 2.
	/// </summary>
	void passive2Clicked() {
		string ments = ServerData.makePassiveDesc(passiveModel, stat, common, 2);;
		GameObject obj = NGUITools.AddChild(skillObj2, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		obj.GetComponent<PassivePopupButton>().init(ments, PassivePopupButton.TYPE.COMMON, 1);
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;
	}
	/// <summary>
	/// Same as passive1Clicked, but for slot 3.
	/// </summary>
	void passive3Clicked() {
		string ments = ServerData.makePassiveDesc(passiveModel, stat, common, 3);;
		GameObject obj = NGUITools.AddChild(skillObj3, ResourceFactory.Load("prefabs/UnitDialog/PassivePopupButton") as GameObject);
		obj.GetComponent<PassivePopupButton>().init(ments, PassivePopupButton.TYPE.COMMON, 1);
		obj.GetComponent<UIPanel>().depth = 42;
		obj.GetComponent<UIPanel>().sortingOrder = 13;
	}
	
	
	/// <summary>
	/// Destroying the root also removes the spawned unit model and any popups, since they are all
	/// children.
	/// </summary>
	void close(){
		Destroy(gameObject);
	}
	
	void Start() {
		// The panel starts shrunk to 0.1 so that scaleUpDialog can animate it up to size.
		transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		DialogPopUpAnimation.scaleUpDialog (gameObject, true, false);
	}
	
	
	void Awake(){
		// Every lookup depends on fixed child names; a renamed child makes FindChild return null
		// and the chained call throw.
		animPanel = transform.FindChild("AnimPanel");
		
		starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		
		
		
		Transform statLabelParent = transform.FindChild("StatLabel");
		stateValueLabel1 = statLabelParent.FindChild("State1Value").GetComponent<UILabel>();
		stateValueLabel2 = statLabelParent.FindChild("State2Value").GetComponent<UILabel>();
		stateValueLabel3 = statLabelParent.FindChild("State3Value").GetComponent<UILabel>();
		stateValueLabel4 = statLabelParent.FindChild("State4Value").GetComponent<UILabel>();
		
		skillButtonTrans = transform.FindChild("skillPanel");
		activeObj = skillButtonTrans.FindChild("activeSkillButton").gameObject;
		skillObj1 = skillButtonTrans.FindChild("skillButton1").gameObject;
		skillObj2 = skillButtonTrans.FindChild("skillButton2").gameObject;
		skillObj3 = skillButtonTrans.FindChild("skillButton3").gameObject;
		
		activeSprite = activeObj.transform.FindChild("skillIcon").GetComponent<UISprite>();
		skillSprite1 = skillObj1.transform.FindChild("skillIcon").GetComponent<UISprite>();
		// Slot 1 takes its icon from "skillIcon", while slots 2 and 3 use a child named "Sprite".
		skillSprite2 = skillObj2.transform.FindChild("Sprite").GetComponent<UISprite>();
		skillSprite3 = skillObj3.transform.FindChild("Sprite").GetComponent<UISprite>();
		
		activeLinkSprite = activeObj.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite1 = skillObj1.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite2 = skillObj2.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
		skillLinkSprite3 = skillObj3.transform.FindChild("Sprite_Acc").GetComponent<UISprite>();
	}
}
