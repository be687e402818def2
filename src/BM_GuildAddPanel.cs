/*
 * Fills the guild tab of the black-market dialog from a server result. It reads listguilditem plus
 * the guild coin and point totals, copies both totals to EVNEREN.ServerData, sorts entries by num
 * and adds one BlackMarketItemButton per entry. It reuses the base panel's fields and handlers,
 * but Awake looks up this tab's own coin and point buttons. This init never sets isRefresh, so the
 * base Update countdown stays idle here.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class BM_GuildAddPanel : BM_GoldAddPanel 
{
	private int guildCoin;
	private int guildPoint;

	GameObject pointPanelObj;
	UILabel guildCoinLabel;
	UILabel guildPointLabel;
	
	void Awake() {

		this.gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		this.grid = this.gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		this.gridObj = this.grid.gameObject;
		this.scrollView = this.gridPanel.GetComponent<UIScrollView>();
		
		Transform buttonPanel = transform.FindChild("ButtonPanel");
		this.coinPanelObj = buttonPanel.FindChild("GuildcoinButton").gameObject;
		this.guildCoinLabel = this.coinPanelObj.transform.FindChild("GuildcoinLabel").GetComponent<UILabel>();
		this.pointPanelObj = buttonPanel.FindChild("GuildpointButton").gameObject;
		this.guildPointLabel = this.pointPanelObj.transform.FindChild("GuildpointLabel").GetComponent<UILabel>();
		
		this.buttonflag = false;
	}
	
	
	/// <summary>
	/// This method is private to this class, so the base refresh handler starts its own
	/// resetButton.
	/// </summary>
	IEnumerator resetButton()
	{
		yield return new WaitForSeconds(1f);
		this.buttonflag = false;
	}
	
	
	public override void init(BlackMarketDialog bm_parant, JToken result) {
		this.bm_parant = bm_parant;
		
		JArray jsonarray = null;
		jsonarray = result.Value<JArray>("listguilditem");
		guildCoin = result.Value<int>("guildcoin");
		guildPoint = result.Value<int>("guildpoint");
		EVNEREN.ServerData.guildcoin = this.guildCoin;
		EVNEREN.ServerData.guildPoint = this.guildPoint;

		// Entries are ordered by ascending num. Each entry goes before the first strictly larger
		// num, so ties keep their order: 2,2,1 becomes 1,2,2.
		JArray sortArray = new JArray();
		for(int i=0;i<jsonarray.Count;i++)
		{
			int num1 = jsonarray[i].Value<int>("num");
			bool inserted = false;
			
			for(int j=0;j<sortArray.Count;j++ )
			{
				int num2 = sortArray[j].Value<int>("num");
				if(num1 < num2)
				{
					sortArray.Insert(j,jsonarray[i]);
					inserted = true;
					break;
				}
			}
			if(!inserted)
			{
				sortArray.Add(jsonarray[i]);
			}
		}
		
		// Buttons are rebuilt on every init: deleteItem runs on the grid, then each entry gets a
		// new button. This includes entries without an itemid, and the new buttons are not added
		// to objList.
		EVNEREN.ServerData.deleteItem(gridObj);
		
		GameObject prefab = ResourceFactory.Load("prefabs/BlackMarket/BlackMarketItemButton") as GameObject;
		
		if(objList == null)
		{
			objList = new BetterList<GameObject>();
		}
		
		for (int i = 0; i < sortArray.Count; i++) 
		{
			GameObject btnObj = NGUITools.AddChild(gridObj , prefab);
			btnObj.GetComponent<BlackMarketItemButton>().init(this, sortArray[i]);
		}
		
		// Both totals are formatted with group separators and no decimals.
		this.guildPointLabel.text = string.Format("{0:N0}",this.guildPoint);
		this.guildCoinLabel.text = string.Format("{0:N0}",this.guildCoin);
		
		this.grid.repositionNow = true;

		if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
		{
			this.gridPanel.GetComponent<UIScrollView>().enabled = false;
		}
	}


	/// <summary>
	/// Declared with new rather than override, so a call through a BM_GoldAddPanel reference runs
	/// the base resetDrag. Both versions run the same steps on the same inherited fields.
	/// </summary>
	public new void resetDrag()
	{
		StartCoroutine(dealyInit());
	}
	
	IEnumerator dealyInit()
	{
		this.scrollView.Press(true);
		yield return null;

		gridPanel.transform.localPosition = Vector3.zero;
		gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		this.scrollView.UpdateScrollbars ();

	}

}
