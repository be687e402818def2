/*
 * Drives the popup shown between infinity tower steps. init fills the win view with kill counts,
 * the cleared step number, elapsed time, the current buff and a grid of reward rows. defeatInit
 * fills the same labels without the title or buff and hides the next and team buttons. Both store
 * the InfinityBattleManager that the button handlers later call to advance, close or open the team
 * dialog, so one of them must run before any button is pressed.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

using Beebyte.Obfuscator;

[Skip]
public class InfinitySelectManager : MonoBehaviour 
{
	
	private UIPanel gridPanel;
	private UIGrid grid;
    
	private GameObject gridObject;
	private GameObject progressButton;
	private GameObject teamButton;
	
	private UILabel addKillCountLabel;
	private UILabel buffLabel;	
	private UILabel killCountLabel;
	private UILabel timeLabel;	
	private UILabel titleLabel;		
	
	private InfinityBattleManager parent;
	
	public void init(InfinityBattleManager parent, JToken result)
	{	
		this.parent = parent;
		
		killCountLabel.text = result.Value<int>("killcount").ToString();		
		// The title shows the step before the reported one, so a result with step 4 prints 3.
		titleLabel.text = LangFormatString.formatString(Lang.getString("CL00597"), new string[]{(result.Value<int>("step") - 1).ToString()});        		
		addKillCountLabel.text = result.Value<int>("addkill").ToString();
		
		timeLabel.text = ServerData.TimeText2(this.parent.getinfinityBattleInterface().getElapseTimeLimit());
        BufCompnentData bufInfo = parent.getMyBuffData();
        string bufName = Lang.getString(bufInfo.bufId);
        // The buff value is a fraction turned into a truncated percent: 0.157 gives 15.
        int value = (int)(bufInfo.value1 * 100);
		buffLabel.text = Lang.getString("CL00598") + " " + bufName + " " + value + "%";
			
		// reward list
		JArray tempRewardList = result.Value<JArray>("rewardList");
		// Rows are added only when the list exists and is non-empty; Reposition lays them out
		// after all of them are added.
		if(tempRewardList != null && tempRewardList.Count > 0)
		{
			GameObject rewardObject = ResourceFactory.Load("prefabs/InfinityTower/infinityRewardItem") as GameObject;
			for(int index = 0; index < tempRewardList.Count; index++)
			{
				NGUITools.AddChild(gridObject, rewardObject).GetComponent<InfinityRewardItem>().init(tempRewardList[index]);
			}
			grid.Reposition();
		}				
	}

	public void defeatInit(InfinityBattleManager parent, JToken result)
	{	
		this.parent = parent;
		
		killCountLabel.text = result.Value<int>("killcount").ToString();		
        		
		addKillCountLabel.text = result.Value<int>("addkill").ToString();
		timeLabel.text = ServerData.TimeText2(this.parent.getinfinityBattleInterface().getElapseTimeLimit());
		
		// reward list
		JArray tempRewardList = result.Value<JArray>("rewardList");
		if(tempRewardList != null && tempRewardList.Count > 0)
		{
			GameObject rewardObject = ResourceFactory.Load("prefabs/InfinityTower/infinityRewardItem") as GameObject;
			for(int index = 0; index < tempRewardList.Count; index++)
			{
				NGUITools.AddChild(gridObject, rewardObject).GetComponent<InfinityRewardItem>().init(tempRewardList[index]);
			}
			grid.Reposition();
		}
		
		// After a defeat only the close path remains, so advancing and team editing are hidden.
		progressButton.SetActive(false);
		teamButton.SetActive(false);
	}
	
	private void close()
	{
		this.parent.immediateClose();
	}

	/// <summary>
	/// Advances to the next step and destroys this popup; with no parent set, it does nothing.
	/// </summary>
	private void progress()
	{
        if(this.parent != null)
        {
            parent.startNextStep();
            Destroy(this.gameObject);
        }
	}
	
	private void team()
	{
		// Opens the team dialog for the INFINITY mode under the TeamDialogPanel object, passing
		// this popup as its owner.
		GameObject dialog = ServerData.add_NewDialog(GameObject.Find("TeamDialogPanel"), ResourceFactory.Load("prefabs/TeamDialog/TeamDialog") as GameObject, 50, new Vector3());
		dialog.GetComponent<TeamDialog>().init(this.gameObject , "INFINITY" , 0 , true); 
	}
	
	/// <summary>
	/// Advances and destroys the popup like progress, but without the null check, so init or
	/// defeatInit must have run first.
	/// </summary>
	public void joinButtonClicked()
	{
		parent.startNextStep();		
		Destroy(this.gameObject);
	}
	
	void Awake () 
	{
		Transform buttonPanelTransform = transform.FindChild("ButtonPanel");
		Transform labelPanelTransform = transform.FindChild("LabelPanel");	
		
		this.progressButton = buttonPanelTransform.FindChild("nextButton").gameObject;
		this.teamButton = buttonPanelTransform.FindChild("teamButton").gameObject;
		
		this.addKillCountLabel = labelPanelTransform.FindChild("addKillCountLabel").GetComponent<UILabel>();	
		this.buffLabel = labelPanelTransform.FindChild("buffLabel").GetComponent<UILabel>();	
		this.killCountLabel = labelPanelTransform.FindChild("killCountLabel").GetComponent<UILabel>();		
		this.timeLabel = labelPanelTransform.FindChild("timeLabel").GetComponent<UILabel>();		
		this.titleLabel = labelPanelTransform.FindChild("titleLabel").GetComponent<UILabel>();		
		
		this.gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();		
        grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();       
        gridObject = grid.gameObject;
	}
}
