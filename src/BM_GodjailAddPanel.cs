/*
 * Fills the godjail badge tab of the black-market dialog from a server result. It reads the item
 * list and the badge count, copies the count to EVNEREN.ServerData, sorts the entries by their num
 * field and adds one BlackMarketItemButton per entry. It inherits the base panel's refresh and
 * purchase handlers but replaces init. That init never sets isRefresh, so the base Update
 * countdown stays idle for this panel. resetDrag scrolls the grid back to its origin.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class BM_GodjailAddPanel : BM_GoldAddPanel {
	
	private int godjailBadge;

	UILabel godjailBadgeLabel;
	
	void Awake() {
		this.gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		this.grid = this.gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		this.gridObj = this.grid.gameObject;
		this.scrollView = this.gridPanel.GetComponent<UIScrollView>();

		Transform buttonPanel = transform.FindChild("ButtonPanel");
		this.coinPanelObj = buttonPanel.FindChild("GodjailButton").gameObject;
		this.godjailBadgeLabel = this.coinPanelObj.transform.FindChild("godjailLabel").GetComponent<UILabel>();

		this.buttonflag = false;
	}

	/// <summary>
	/// This method is private to this class, so the base refresh handler still starts the base
	/// resetButton.
	/// </summary>
	IEnumerator resetButton() {
		yield return new WaitForSeconds(1f);
		this.buttonflag = false;
	}

	public override void init(BlackMarketDialog bm_parant, JToken result) {
		this.bm_parant = bm_parant;

		JArray jsonarray = null;
		jsonarray = result.Value<JArray>("godjaillist");
		godjailBadge = result.Value<int>("godjailbadge");
		EVNEREN.ServerData.godjailBadge = this.godjailBadge;

		// Stable insertion sort by ascending num. Each entry goes before the first entry with a
		// strictly larger num, so equal nums keep their input order. For example, nums 3,1,3,2
		// become 1,2,3,3.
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
		// new button. Unlike the base init, entries with an empty itemid are not skipped, and the
		// new buttons are not added to objList.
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

		// N0 adds group separators and no decimals, so 12345 shows as 12,345 under an en-US
		// culture.
		this.godjailBadgeLabel.text = string.Format("{0:N0}",this.godjailBadge);
		
		this.grid.repositionNow = true;

		if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET)
		{
			this.gridPanel.GetComponent<UIScrollView>().enabled = false;
		}
	}

	public override void resetDrag()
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

	/// <summary>
	/// Opens the black-market popup under the ServerData dialog panel without calling its init,
	/// unlike the base handler's GODJAIL branch.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void shortcutClicked() {
		NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/blackMarketPopUpPrefab") as GameObject);
	}
}
