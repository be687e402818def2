/*
 * Runs the package shop screen. Start requests the shop data, and ServerConnect turns the reply
 * into group, item and banner models. It builds one tab per visible group, selects the first tab
 * and hands the banners to the banner controller. Selecting a tab rebuilds the item grid with that
 * group's items in orderIndex order. Clicking an item opens the group's purchase popup, which is
 * fetched as an asset bundle on mobile. isPurchasePopupOpened blocks tab changes and new popups
 * until the popup closes, and Update keeps the stamina timer label current.
 */
using System.Collections;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PackageShopDialog : MonoBehaviour
{
	/// <summary>
	/// True when the server country equals "JP". Groups and banners with japanNotuse 1 are then
	/// left out.
	/// </summary>
	public bool isJapanUser;

	private GameObject 		groupButtonGridObj;
	private UIGrid			groupButtonGrid;
	
	private GameObject		itemGridObj;
	private UIGrid			itemGrid;
	
	private GameObject		bannerGridObj;
	private UIGrid			bannerGrid;
	
	private GameObject		bannerButtonParentObj;
	
	private GameObject		itemPrefab;
	private GameObject		bannerButtonPrefab;
	
	private GameObject		groupPrefab;

	/// <summary>
	/// groupModelList holds every group sorted by orderIndex, including those skipped for JP users.
	/// Its indices can therefore differ from groupButtonList, which holds only the buttons actually
	/// created.
	/// </summary>
	private BetterList<PackageShopGroupModel> 			groupModelList = new BetterList<PackageShopGroupModel>();
	private BetterList<PackageShopItemModel> 			itemModelList = new BetterList<PackageShopItemModel>();
	private BetterList<PackageShopBannerModel>			bannerModelList = new BetterList<PackageShopBannerModel>();
	
	private BetterList<PackageShopGroupButton> 			groupButtonList = new BetterList<PackageShopGroupButton>();
	
	private PackageShopBannerController					bannerController;
	
	private UIScrollView									scrollView;
	
	private UILabel										staminaLabel;
	private UILabel										cashLabel;
	private UILabel										goldLabel;
	private UILabel										staminaTimerLabel;
	
	private UILabel ellanSealLabel;
	private UILabel ellanPointLabel;
	
	void Awake()
	{
		var trans = transform;
		
		groupButtonGridObj = trans.FindChild( "PackageButtonPanel/GridPanel/Grid" ).gameObject;
		groupButtonGrid = groupButtonGridObj.GetComponent<UIGrid>();
		itemGridObj = trans.FindChild( "PackagShopItemPanel/GridPanel/Grid" ).gameObject;
		itemGrid = itemGridObj.GetComponent<UIGrid>();
		bannerController = trans.FindChild( "BannerPanel" ).GetComponent<PackageShopBannerController>();
		isJapanUser = EVNEREN.ServerData.country.CompareTo( "JP" ) == 0;
		
		scrollView = trans.FindChild( "PackagShopItemPanel/GridPanel" ).GetComponent<UIScrollView>();
		
		staminaLabel = trans.FindChild( "ButtonPanel/StaminaButton/StaminaLabel" ).GetComponent<UILabel>();
		staminaTimerLabel = trans.FindChild ( "ButtonPanel/StaminaButton/StaminaTimerLabel" ).GetComponent<UILabel>();
		goldLabel = trans.FindChild( "ButtonPanel/GoldButton/GoldLabel" ).GetComponent<UILabel>();
		cashLabel = trans.FindChild( "ButtonPanel/CashButton/CashLabel" ).GetComponent<UILabel>();
		ellanSealLabel = trans.FindChild("ButtonPanel/EllanButton/EllanLabel").GetComponent<UILabel>();
		ellanPointLabel = trans.FindChild("ButtonPanel/PointBUtton/PointLabel").GetComponent<UILabel>();
	}
	
	void Start()
	{
		IAPManager.iapManager.consumeIosFailedPurchase();
		// ServerConnect instantiates groupPrefab and showItems uses itemPrefab, so both must be
		// loaded before the reply to this request is handled.
		requestLoad();
		
		itemPrefab = ResourceFactory.Load( "prefabs/PackageShop/packageShopItem" ) as GameObject;
		groupPrefab = ResourceFactory.Load( "prefabs/PackageShop/packageShopGroupButton" ) as GameObject;
		bannerButtonPrefab = ResourceFactory.Load( "prefabs/PackageShop/bannerButton" ) as GameObject;

		refreshGoldNCash();		// 소장골드와 소장캐쉬를 갱신해준다.
		
		TapjoyUnityManager.showPlacement ("EnterPackageShop");
	}
	
	public void groupSelectedCallback( PackageShopGroupButton groupButton )
	{
		// Tab changes are ignored while a purchase popup is open, because switching groups would
		// clear the sorted list the open popup was given.
		if(isPurchasePopupOpened)
			return;
		
		int idx = groupButtonList.IndexOf( groupButton );
		setGroupSelected( idx );
	}
	
	// 소장골드와 소장캐쉬를 갱신해준다.
	public void refreshGoldNCash()
	{
		staminaLabel.text = EVNEREN.ServerData.stamina+"/"+EVNEREN.ServerData.staminamax;
		// N0 formatting adds group separators and no decimals, so 1234567 shows as 1,234,567 in an
		// English culture.
		cashLabel.text = string.Format ("{0:N0}", EVNEREN.ServerData.cash);
		goldLabel.text =  string.Format ("{0:N0}", EVNEREN.ServerData.gold);
		ellanSealLabel.text = string.Format ("{0:N0}", EVNEREN.ServerData.ellan);
		ellanPointLabel.text = string.Format ("{0:N0}", EVNEREN.ServerData.ellanpoint);
	}
	
	public void updatePurchaseCount( string pid )
	{
		// Only the first model with this pid is incremented, and then every item under the grid
		// re-reads its count.
		for(int i=0; i<itemModelList.size; ++i)
		{
			if(itemModelList[i].pid.Equals( pid ))
			{
				itemModelList[i].purchaseCount += 1;
				break;
			}
		}
			
		PackageShopItem[] itemList = itemGridObj.GetComponentsInChildren<PackageShopItem>();
		for(int i=0; i<itemList.Length; ++i)
		{
			itemList[i].refreshPurchaseCount();
		}
	}
	
	void Update( )
	{
		// The timer text is rebuilt only when the whole-second value of gentime changes. With no
		// regeneration time left, or with stamina at max, the label shows MAX and is written only
		// if it differs.
		if(EVNEREN.ServerData.gentime > 0)
		{
			if(EVNEREN.ServerData.stamina < EVNEREN.ServerData.staminamax)
			{
				if(previousGenTime != (int)EVNEREN.ServerData.gentime)
				{
					var sb = new System.Text.StringBuilder();
					sb.AppendFormat( "[efe7d5]{0}[-]", EVNEREN.ServerData.TimeText4(EVNEREN.ServerData.gentime) );
					var result = sb.ToString();
					
						staminaTimerLabel.text =  sb.ToString();
					previousGenTime = (int)EVNEREN.ServerData.gentime;
				}
			}
			else
			{
				if(!staminaTimerLabel.text.Equals("[efe7d5]MAX[-]"))
					staminaTimerLabel.text = "[efe7d5]MAX[-]";
			}
		}
		else
		{
			if(!staminaTimerLabel.text.Equals("[efe7d5]MAX[-]"))
					staminaTimerLabel.text = "[efe7d5]MAX[-]";
		}
		
	}
	
	private void setGroupSelected( int index )
	{
		PackageShopGroupButton target = null;
		// Every tab other than index is deselected, and an index outside the list deselects all
		// tabs and shows nothing.
		for(int i=0; i<groupButtonList.size; ++i)
		{
			PackageShopGroupButton manager = groupButtonList[i];
			if(manager != null)
			{
				if(index == i)
				{
					manager.setSelected( true );
					target = manager;
				}
				else
				{
					manager.setSelected( false );	
				}
			}
		}
		
		if(target != null)
		{
			// showItems runs before currentSelectedGroupModel is set, so the sorted item list is
			// already assigned whenever a group model is.
			showItems( target.getGroupModel().groupId );
			
			currentSelectedGroupModel = target.getGroupModel();
		}
	}
	
	private PackageShopGroupModel currentSelectedGroupModel;
	private BetterList<PackageShopItemModel> currentSelectedGroupItemSortedList;
	
	private void showItems( int groupId )
	{
		// A running SpringPanel would keep moving the scroll view, so it is turned off before
		// ResetPosition.
		SpringPanel panel = scrollView.gameObject.GetComponent<SpringPanel>();
		if(panel != null)
		{
			if(panel.enabled)
				panel.enabled = false;
		}
		
		scrollView.ResetPosition();
		
		BetterList<PackageShopItemModel> list = new BetterList<PackageShopItemModel>();
		
		for(int i=0; i<itemModelList.size; ++i)
		{
			PackageShopItemModel model = itemModelList[i];
			if(model.groupId == groupId)
			{
				list.Add( model );
			}
		}
		
		BetterList<PackageShopItemModel> sortedList = new BetterList<PackageShopItemModel>();
		
		int min = 0;
		PackageShopItemModel targetItemModel = null;
		// Selection sort by orderIndex: each pass takes the smallest remaining value and keeps the
		// earliest on ties, so orders 3, 1, 2 come out as 1, 2, 3.
		while(list.size > 0)
		{
			targetItemModel = null;
			min = 0;
			
			for(int j=0; j<list.size; ++j)
			{
				PackageShopItemModel model = list[j];
				if(targetItemModel == null)
				{
					targetItemModel = model;
				}
				else
				{
					if(model.orderIndex < targetItemModel.orderIndex)
					{
						targetItemModel = model;
					}
				}
			}
			
			sortedList.Add( targetItemModel );
			list.Remove( targetItemModel );
		}
		
		// The old list is cleared in place, so anything still holding it, such as a popup given it
		// earlier, sees it empty.
		if(currentSelectedGroupItemSortedList != null)
			currentSelectedGroupItemSortedList.Clear();
		
		currentSelectedGroupItemSortedList = null;
		
		currentSelectedGroupItemSortedList = sortedList;
		
		EVNEREN.ServerData.deleteItem( itemGridObj );
		for(int i=0; i<sortedList.size; ++i)
		{
			PackageShopItem manager = NGUITools.AddChild( itemGridObj, itemPrefab ).GetComponent<PackageShopItem>();
			manager.init( this, sortedList[i] );
		}
		
		// Tells the UIGrid to lay out the new children on its next update.
		itemGrid.repositionNow = true;
	}
	
	private bool isPurchasePopupOpened = false;
	
	public void itemClickedCallback()
	{
		// Requires a selected group that has at least one item and no popup already open.
		if(currentSelectedGroupModel != null
			&& currentSelectedGroupItemSortedList.size > 0
			&& isPurchasePopupOpened == false)
		{
			StartCoroutine( loadPopupAssetBundle() );
		}
	}
	
	private IEnumerator loadPopupAssetBundle()
	{
		// Drops the first character of popupPrefab. A one-character value gives an empty name, and
		// an empty value throws.
		var prefabName = currentSelectedGroupModel.popupPrefab.Substring( 1 );

		// On iPhone and Android the popup comes from an asset bundle that is cached or downloaded
		// by version. Other platforms load the prefab directly.
		if(Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android)
		{
			EVNEREN.ServerData.ServerLoading();

			// Waits one frame after showing the loading indicator before starting the fetch.
			yield return null;
			
			var bundleName = "prefabs/packageshop/" + prefabName + ".unity3d";
			Debug.LogWarning( bundleName );
			var newBundle  = ResourceFactory.getCCAssetBundle( bundleName );
			
			// Only a bundle that is not already held gets downloaded, and a failed download leaves
			// isDone false.
			if(newBundle.assetBundle == null)
			{
				var url = HttpUrlFactory.getAssetBundleUrl();
				string path = System.IO.Path.Combine( url, bundleName );
				
				using(var www = WWW.LoadFromCacheOrDownload( path, newBundle.version ))
				{
					while( !www.isDone ){ yield return null; }
					
					if(www.error != null)
					{
						CCLog.LogError( path + "  " + www.error );
						newBundle.isDone = false;
					}
					else
					{
						newBundle.assetBundle = www.assetBundle;
						newBundle.isDone = true;
					}
				}
			}
			
			EVNEREN.ServerData.ServerLoadingDelete();
			
			if(newBundle.isDone)
			{
				// The prefab path repeats the name, so the name abc loads
				// prefabs/PackageShop/abc/packagepopoupabc.
				GameObject prefab = ResourceFactory.Load( "prefabs/PackageShop/" + prefabName + "/packagepopoup" + prefabName ) as GameObject;
				if(prefab != null)
				{		
					// The popup is parented beside this dialog, and isPurchasePopupOpened stays
					// true until purchasePopupCloseCallback runs.
					PackageShopPurchaseDialog dialog = NGUITools.AddChild( transform.parent.gameObject, prefab ).GetComponent<PackageShopPurchaseDialog>();
					
					isPurchasePopupOpened = true;
					dialog.init( this, currentSelectedGroupModel, currentSelectedGroupItemSortedList );
				}
				else
				{
					EVNEREN.ServerData.showToast( EVNEREN.Lang.getString( "CL01731" ) );
					Destroy( gameObject );
				}
			}
			else
			{
				// A failed bundle fetch shows a toast and destroys the whole shop dialog.
				EVNEREN.ServerData.showToast( EVNEREN.Lang.getString( "CL01731" ) );
				Destroy( gameObject );
			}
		}
		else
		{
			GameObject prefab = ResourceFactory.Load( "prefabs/PackageShop/" + prefabName + "/packagepopoup" + prefabName ) as GameObject;
			if(prefab != null)
			{		
				PackageShopPurchaseDialog dialog = NGUITools.AddChild( transform.parent.gameObject, prefab ).GetComponent<PackageShopPurchaseDialog>();
				
				isPurchasePopupOpened = true;
				dialog.init( this, currentSelectedGroupModel, currentSelectedGroupItemSortedList );
			}
			else
			{
				// A missing popup prefab shows a toast and destroys the whole shop dialog.
				EVNEREN.ServerData.showToast( EVNEREN.Lang.getString( "CL01731" ) );
				Destroy( gameObject );
			}
		}
	}
	
	
	private int previousGenTime = 0;
	
	private void requestLoad()
	{
		EVNEREN.ServerData.ServerLoading();
		
		System.Collections.Hashtable ht = new System.Collections.Hashtable();	
		
		// The request body is this table serialized to JSON. The request is given this object and
		// the name ServerConnect for its reply.
		ht.Add("lang", EVNEREN.ServerData.lang);//언어번호
		ht.Add("svr", EVNEREN.ServerData.svr);//서버번호
		ht.Add("platform",EVNEREN.ServerData.platform);
		ht.Add("uid", EVNEREN.ServerData.uid);//유져키
		ht.Add("command", "load");//커멘드
		
		string json = JsonFx.Json.JsonWriter.Serialize(ht);
		
		HTTPREQUEST.HttpRequest hr = new HTTPREQUEST.HttpRequest(HttpUrlFactory.PACKAGESHOP, this.gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(hr.send());
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect( string text )
	{
		// Handles the server reply. The load command fills the shop, notice shows a localized
		// message and closes the dialog, and any other command is ignored.
		Debug.LogWarning( text );
		
		EVNEREN.ServerData.ServerLoadingDelete();
		
		string command;
		var token = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>( text );
		command = token.Value<string>( "command" );
		
		switch(command)
		{
		case "load":
			// Currencies are stored before refreshGoldNCash so that the labels show the server
			// values.
			EVNEREN.ServerData.gold = token.Value<long>( "gold" );
			EVNEREN.ServerData.cash = token.Value<int>( "cash" );
			EVNEREN.ServerData.ellan = token.Value<int>( "ellan" );
			EVNEREN.ServerData.ellanpoint = token.Value<long>( "ellanpoint" );
			
			JArray groupJArr = token.Value<JArray>( "group" );
			
			refreshGoldNCash();
			
			JArray itemJArr = token.Value<JArray>( "item" );
			JArray bannerJArr = token.Value<JArray>( "banner" );
			
			BetterList<PackageShopGroupModel> sortedGroupModelList = new BetterList<PackageShopGroupModel>();
			for(int i=0; i<groupJArr.Count; ++i)
			{
				PackageShopGroupModel model = new PackageShopGroupModel();
				model.init( groupJArr[i] );
				sortedGroupModelList.Add( model );
			}
			
			// Selection sort that starts from int.MaxValue: each pass moves the lowest orderIndex
			// and keeps the earliest on ties, so 5, 2, 9 become 2, 5, 9.
			while(sortedGroupModelList.size > 0)
			{
				int min = 0;
				int orderIdx = int.MaxValue;
				for(int i=0; i<sortedGroupModelList.size; ++i)
				{
					if(sortedGroupModelList[i].orderIndex < orderIdx)
					{
						min = i;
						orderIdx = sortedGroupModelList[i].orderIndex;
					}
				}
				
				groupModelList.Add( sortedGroupModelList[min] );
				sortedGroupModelList.RemoveAt( min );
			}
			
			for(int i=0; i<groupModelList.size; ++i)
			{
				var model = groupModelList[i];
				Debug.LogWarning( model.groupName );
				
				if(model.japanNotuse == 1 && isJapanUser)	// 안드로이드 환불 사유 방지
					continue;
				
				PackageShopGroupButton manager = NGUITools.AddChild( groupButtonGridObj, groupPrefab ).GetComponent<PackageShopGroupButton>();
				manager.init( this, groupModelList[i] );
				
				groupButtonList.Add( manager );
			}
			
			// Items must be loaded before setGroupSelected(0), because showItems filters
			// itemModelList by group id.
			for(int i=0; i<itemJArr.Count; ++i)
			{
				PackageShopItemModel model = new PackageShopItemModel();
				model.init( itemJArr[i] );
				
				itemModelList.Add( model );
			}
			
			if(groupButtonList.size > 0)
			{
				setGroupSelected( 0 );
			}
			
			for(int i=0; i<bannerJArr.Count; ++i)
			{
				PackageShopBannerModel model = new PackageShopBannerModel();
				model.init( bannerJArr[i] );
				
				if(model.japanNotuse == 1 && isJapanUser)
					continue;
				
				bannerModelList.Add( model );
			}
			
			groupButtonGrid.repositionNow = true;
			
			// The controller receives this list object itself and removes any banner whose prefab
			// fails to load.
			bannerController.init( this, bannerModelList );
			
			break;
		case "notice":	//서버공지
			var msg = token.Value<string>( "msg" );
			EVNEREN.ServerData.showToast( EVNEREN.Lang.getString( msg ) );
			close();
			break;
		}
	}
	
	
	[Beebyte.Obfuscator.SkipRename]
	private void ellanClicked()
	{		
		// Opens the point exchange popup under the shared popup panel and passes this object as
		// its return object.
		GameObject popUp = NGUITools.AddChild(EVNEREN.ServerData.popUpPanel,ResourceFactory.Load("prefabs/PackageShop/pointPopupPrefab") as GameObject);
		EllanPointChangeDialog t = popUp.GetComponent<EllanPointChangeDialog>();
		t.setReturnObj(gameObject);				
	}	
	
	[Beebyte.Obfuscator.SkipRename]
	private void close()
	{	
		Destroy( gameObject );
	}
	
	public void purchasePopupCloseCallback()
	{
		// Re-enables item clicks and group tab changes.
		isPurchasePopupOpened = false;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void goldReset()
	{
		// Only refreshes the currency labels from ServerData.
		refreshGoldNCash();
	}
}
