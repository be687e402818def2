/*
 * Shows one guild mission card from a GuildMissionModel: title, condition, required level and
 * member count, a mission icon and up to three reward slots. The first slot always shows the EXP
 * reward. The second and third show reward1 and reward2, and each is hidden when its id is empty.
 * The accept button passes the model id to GuildMissionManager.accept, and currentMission toggles
 * the selection highlight.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuildMissionItem : MonoBehaviour {
	private GuildMissionManager manager;
	
	/// <summary>
	/// Kept so accept can report which mission was chosen.
	/// </summary>
	private GuildMissionModel model;
	
	private UILabel missionTitleLabel, conditionLabel, memberLabel, levelLabel;
	private UISprite missionSprite;
	
	private GameObject reward1, reward2, reward3;
	private UISprite rewardSprite1, rewardSprite2, rewardSprite3;
	
	private UILabel rewardLabel1, rewardLabel2, rewardLabel3;
	
	private GameObject disableObj;
	
	private GameObject selectObj;
	
	/// <summary>
	/// Must run after Awake, which resolves every label and sprite used here.
	/// </summary>
	public void init (GuildMissionModel model, GuildMissionManager manager, bool currentMission) {
		this.model = model;
		this.manager = manager;
		missionTitleLabel.text = model.title;
		conditionLabel.text = model.condition;
		levelLabel.text = LangFormatString.formatString(Lang.getString("CL01681"), new string[] { model.level.ToString() });
		memberLabel.text = LangFormatString.formatString(Lang.getString("CL01682"), new string[] { model.membercount.ToString() });
		
		missionSprite.spriteName = model.cleartype;
		
		// Slot one is fixed to the EXP sprite and the model's exp amount; for example, exp 50
		// shows X 50.
		rewardSprite1.spriteName = "EXP";
		rewardLabel1.text = "X "+model.exp;
		
		if(!string.IsNullOrEmpty(model.reward1)) {
			// The atlas is chosen from the reward id before the sprite name is set, so the name is
			// looked up in that atlas.
			rewardSprite2.atlas = ServerData.changeStringToAtlas(model.reward1);
			rewardSprite2.spriteName = model.reward1;
			
			// RUBY, GOLD and POSION_EN show only a count. Any other id is looked up in the item
			// table, and its name goes above the count; for example, count 3 shows the name, a
			// line break, then X 3.
			if(model.reward1.CompareTo("RUBY") == 0 || model.reward1.CompareTo("GOLD") == 0 || model.reward1.CompareTo("POSION_EN") == 0)
				rewardLabel2.text = "X "+model.rewardcount1;
			else {
				BaseItemModel itemModel = ServerData.itemId2BaseItemModelHash[model.reward1] as BaseItemModel;
				rewardLabel2.text = itemModel.itemName+"\nX "+model.rewardcount1;
			}
			
		} else {
			// An empty reward id hides the whole slot; nothing in this class shows it again.
			reward2.SetActive(false);
		}
		
		// Same handling as the second slot, using reward2 and rewardcount2.
		if(!string.IsNullOrEmpty(model.reward2)) {
			rewardSprite3.atlas = ServerData.changeStringToAtlas(model.reward2);
			rewardSprite3.spriteName = model.reward2;
			if(model.reward2.CompareTo("RUBY") == 0 || model.reward2.CompareTo("GOLD") == 0 || model.reward2.CompareTo("POSION_EN") == 0)
				rewardLabel3.text = "X "+model.rewardcount2;
			else {
				BaseItemModel itemModel = ServerData.itemId2BaseItemModelHash[model.reward2] as BaseItemModel;
				rewardLabel3.text = itemModel.itemName+"\nX "+model.rewardcount2;
			}
		} else {
			reward3.SetActive(false);
		}
		
		selectObj.SetActive(currentMission);
	}
	
	[SkipRename]
	private void accept() {
		manager.accept(model.id);
	} 
	
	/// <summary>
	/// Caches the card's widgets by path; reward slots sit under requestInfo/RewardItem as Item1 to
	/// Item3.
	/// </summary>
	void Awake () {
		Transform labelPanel = transform.FindChild("labelPanel");
		
		missionTitleLabel = labelPanel.FindChild("missionTitleLabel").GetComponent<UILabel>();
		conditionLabel = labelPanel.FindChild("conditionLabel").GetComponent<UILabel>();
		memberLabel = labelPanel.FindChild("memberLabel").GetComponent<UILabel>();
		levelLabel = labelPanel.FindChild("levelLabel").GetComponent<UILabel>();
		
		missionSprite = transform.FindChild("MissionIcon/missionSprite").GetComponent<UISprite>();
		
		Transform requestInfoTransform = transform.FindChild("requestInfo");
		
		reward1 = requestInfoTransform.FindChild("RewardItem").FindChild("Item1").gameObject;
		reward2 = requestInfoTransform.FindChild("RewardItem").FindChild("Item2").gameObject;
		reward3 = requestInfoTransform.FindChild("RewardItem").FindChild("Item3").gameObject;
		
		rewardSprite1 = reward1.transform.FindChild("itemIcon").GetComponent<UISprite>();
		rewardLabel1 = reward1.transform.FindChild("rewardLabel").GetComponent<UILabel>();
		
		rewardSprite2 = reward2.transform.FindChild("itemIcon").GetComponent<UISprite>();
		rewardLabel2 = reward2.transform.FindChild("rewardLabel").GetComponent<UILabel>();
		
		rewardSprite3 = reward3.transform.FindChild("itemIcon").GetComponent<UISprite>();
		rewardLabel3 = reward3.transform.FindChild("rewardLabel").GetComponent<UILabel>();
		
		disableObj = requestInfoTransform.FindChild("ButtonPanel").FindChild("requestButton").FindChild("disable").gameObject;
		
		selectObj = transform.FindChild("SelectPanel").gameObject;
	}
}
