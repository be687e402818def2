/*
 * Lists guild war season rewards and switches between a regular panel and a free season panel.
 * Awake caches the grid under the regular panel and sets the button to the CL01985 text. change
 * makes the other panel active and sets the matching text. init creates one reward row per JSON
 * entry in that grid.
 */
using UnityEngine;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuildWarSeasonRewardManager : MonoBehaviour 
{		
	private Transform gridPanel;
	private UIGrid grid;
	private GameObject gridObject;
	
	private GameObject regularObj;
	private GameObject freeObj;
	private UILabel changeLabel;
	
	void Awake()
	{
		gridPanel = transform.FindChild("RegularSeasonPanel/rewardPanel");
		grid = gridPanel.FindChild("grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		
		regularObj = transform.FindChild("RegularSeasonPanel").gameObject;
		freeObj = transform.FindChild("FreeSeasonPanel").gameObject;
		
		changeLabel = transform.FindChild("buttonPanel/ChangeButton/Label").GetComponent<UILabel>();
		changeLabel.text = Lang.getString("CL01985");
	}
	
	[SkipRename]
	private void close()
	{
		Destroy(this.gameObject);
	}
	
	[SkipRename]
	private void change()
	{
		// The regular panel's active state decides the direction, so after each click exactly one
		// of the two panels is active.
		if(regularObj.activeSelf)
		{
			regularObj.SetActive(false);
			freeObj.SetActive(true);
			changeLabel.text = Lang.getString("CL01986");
		}
		else
		{
			regularObj.SetActive(true);
			freeObj.SetActive(false);
			changeLabel.text = Lang.getString("CL01985");
		}
	}
	
	/// <summary>
	/// Rows are only ever added, so a second init call appends to the existing rows; an empty list
	/// adds nothing, and Reposition runs once after the loop.
	/// </summary>
	public void init(JArray list)
	{
		GameObject prefab = ResourceFactory.Load("prefabs/GuildBattleDialog/seasonRewardItemButton") as GameObject;
		for(int i=0; i<list.Count; i++)
		{		
			GuildWarSeasonRewardItem script = NGUITools.AddChild(gridObject, prefab).GetComponent<GuildWarSeasonRewardItem>();
			script.init(list[i]);
		}

		grid.Reposition();
	}
}
