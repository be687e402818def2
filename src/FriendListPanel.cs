/*
 * Shows the player's friend list, with a friend count, social points and a sort toggle. Each
 * action posts a JSON command to the friend endpoint and names ServerConnect as the handler.
 * Sending points, to one friend or to all, reuses the friendload command, so each reply rebuilds
 * the whole list. The friendload reply updates labels, the parent dialog's indicators and shared
 * ServerData, and then listSort rebuilds the grid. listSort flips isSort on each call, so the
 * actions that reload invert it first to keep the current order.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using Newtonsoft.Json;
using System;
using JsonFx.Json;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class FriendListPanel : MonoBehaviour
{
	private FriendDialog friendParent;
	
	private UIPanel gridPanel;
	private UIGrid grid;
	private GameObject gridObj;

	private UILabel countLabel;
	private UILabel socialPointLabel;

	private int count;
	private int maxcount;
	private int societypoint;
	private int pointPrice;

	/// <summary>
	/// Mode listSort shows next: true sorts by level, false keeps server order; listSort inverts it
	/// after use.
	/// </summary>
	private bool isSort = true;

	private UILabel sortLabel;

	/// <summary>
	/// Latest friendload reply, or one handed in through init to skip the first request; listSort
	/// copies its list when sorting.
	/// </summary>
	private JToken result;

	/// <summary>
	/// Friend list in server order, shown when the level sort is off.
	/// </summary>
	private JArray baseArray;


	private void Awake()
	{
		gridPanel = base.transform.FindChild( "GridPanel" ).GetComponent( typeof( UIPanel ) ) as UIPanel;
		grid = gridPanel.transform.FindChild( "Grid" ).GetComponent( typeof( UIGrid ) ) as UIGrid;
		gridObj = grid.gameObject;

		countLabel = base.transform.FindChild( "LabelPanel" ).FindChild( "CountLabel" ).GetComponent( typeof( UILabel ) ) as UILabel;
		socialPointLabel = base.transform.FindChild( "LabelPanel" ).FindChild( "SocialPoint" ).GetComponent( typeof( UILabel ) ) as UILabel;

		sortLabel = base.transform.FindChild( "ButtonPanel" ).FindChild( "ConnectDayButton" ).FindChild( "Label" ).GetComponent( typeof( UILabel ) ) as UILabel;
		isSort = true;
		sortLabel.textThrow = Lang.getString( "CL02109" );
	}

	/// <summary>
	/// A reply handed to init is replayed through ServerConnect instead of fetched, so init has to
	/// run before Start for it to take effect.
	/// </summary>
	private void Start()
	{ 
		if( this.result == null )
		{
			requestFriendLoad();
		}
		else
		{
			ServerConnect( result.ToString() );
		}
	}

	/// <summary>
	/// Stores the parent and an optional earlier reply; nothing is requested here.
	/// </summary>
	public void init( FriendDialog friendParent, JToken result = null )
	{
		this.friendParent = friendParent;
		this.result = result;
	}

	[SkipRename]
	private void ServerConnect(String text)
	{
		ServerData.ServerLoadingDelete();

		string command;

		JToken result = JsonConvert.DeserializeObject< JToken >( text );;
		command = result.Value< String >( "command" );
		
		switch( command )
		{	
			// The reply is stored as result before listSort runs, because listSort reads its list.
			case "friendload":
				this.result = result;
				ServerData.checkNewPresent( result );

				baseArray = result.Value< JArray >( "list" );
				pointPrice = result.Value< int >( "pointPrice" );
				count = result.Value< int >( "count" );
				maxcount = result.Value< int >( "maxcount" );
				societypoint = result.Value< int >( "societypoint" );
				// Copied to shared ServerData so other screens see the new social point total.
				ServerData.societypoint = societypoint;

				countLabel.text = count + "/" + maxcount;
				socialPointLabel.text = societypoint +" / "+ ServerData.SOCIETYPOINTMAX;
				friendParent.setIsSendFriend( result.Value< int >( "isSendFriend" ) == 1 );
				friendParent.setIsRequestFriend( result.Value< int >( "isRequestFriend" ) == 1 );
			
				ServerData.deleteItem( gridObj );

				listSort();

				// A toast appears only when the reply carries a msg.
				if( result.Value< String >( "msg" ) != null )
				{
					ServerData.showToast( result.Value< string >( "msg" ), false );
				}
				friendParent.setSocietypoint();

				//패밀리 미션 
				JArray familycomple = result.Value< JArray >("familycomple");
				if( familycomple != null ){
					MissionCompleteToastFactory.showFamillyMissionToast( familycomple, 0 );
				}

				// With tracking on, a tapjoysocietydata block is turned into an event value and
				// sent as a Currency event.
				if(  ServerData.isTapjoyOn )
				{
					JToken societydata = result.Value< JToken >("tapjoysocietydata");
					if( societydata != null ){
						string action = "사교보내기";
						string value = TapjoyUnityManager.getSocietyParameter( societydata );
						TapjoyUnityManager.trackEvent( "Currency", "소셜포인트", action, value, 0 );
					}
				}
				break;
		
			case "deletefriend":
				ServerData.showToast( result.Value< string >( "msg" ), false );
				// Inverting isSort before the reload makes the next listSort keep the current
				// order.
				isSort = !isSort;				
				requestFriendLoad();
				break;

			case "notice" :
				ServerData.showToast( result.Value< string >( "msg" ), false );
				break;
		}
	}

	/// <summary>
	/// Returns true for any summonCount.
	/// </summary>
	public bool isGetUnit( int summonCount )
	{
		return true;
	}

	/// <summary>
	/// Opens the social point prefab on the shared dialog panel, passing pointPrice from the latest
	/// friendload reply.
	/// </summary>
	private void purchase()
	{
		GameObject socityPointObj = NGUITools.AddChild( ServerData.dialogPanel, ResourceFactory.Load( "prefabs/FriendDialog/societyPointPrefab" ) as GameObject  );
		socityPointObj.transform.localPosition = new Vector3( 0, 0, -50 );
		socityPointObj.GetComponent< SocietyPointManager >().init( this, pointPrice );
	}

	/// <summary>
	/// Rebuilds the grid in the mode isSort selects, then inverts isSort and sets the button label
	/// to match. Sorting works on a deep copy of result's list, so baseArray keeps server order.
	/// </summary>
	private void listSort(){

		if( isSort )
		{
			isSort = false;

			sortLabel.textThrow = Lang.getString( "CL02109" );

			ServerData.deleteItem( gridObj );
	
			JArray baseArray = ( JArray )( result.Value< JArray >( "list" ).DeepClone() );
			

			// Swaps whenever an earlier entry has a lower level, giving descending level: levels
			// 3, 7, 5 become 7, 3, 5 on the first pass and 7, 5, 3 on the second.
			for( int i = 0; i < baseArray.Count; i ++ )
			{
				for( int j = i + 1; j < baseArray.Count; j ++ )
				{
					int originYmd = baseArray[ i ].Value<int>( "level" );
					int nextYmd = baseArray[ j ].Value<int>( "level" );
					if( originYmd < nextYmd )
					{
						JToken tempObnj = baseArray[ j ];
						baseArray[ j ] = baseArray[ i ];
						baseArray[ i ] = tempObnj;
					}
				}
			}

			// The prefab is loaded once and instantiated for each friend.
			GameObject unitFriendListItemButtonObnj = ResourceFactory.Load( "prefabs/FriendDialog/FriendListItemButton" ) as GameObject;

			for( int i = 0; i < baseArray.Count; i ++ ){
				GameObject friendListItemButtonObnj = NGUITools.AddChild( gridObj, unitFriendListItemButtonObnj );	
				friendListItemButtonObnj.GetComponent< GameFriendItemButton >().init( this, baseArray[ i ] );
			}
				
			grid.Reposition();
			gridPanel.Refresh();
		}
		else
		{
			isSort = true;

			sortLabel.textThrow = Lang.getString( "CL00367" );
			ServerData.deleteItem( gridObj );

			GameObject unitFriendListItemButtonObnj = ResourceFactory.Load( "prefabs/FriendDialog/FriendListItemButton" ) as GameObject;

			for( int i = 0; i < baseArray.Count; i ++ ){
				GameObject friendListItemButtonObnj = NGUITools.AddChild( gridObj, unitFriendListItemButtonObnj );
				friendListItemButtonObnj.GetComponent< GameFriendItemButton >().init( this, baseArray[ i ] );
			}
			grid.Reposition();
			gridPanel.Refresh();
		}
	}

	//친구리스트
	public void requestFriendLoad()
	{
		ServerData.ServerLoading();

		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "command", "friendload" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Sends points to one friend using the friendload command, so the reply refreshes the list;
	/// isSort is inverted first to keep the current order.
	/// </summary>
	public void send( string receiveUid )
	{
		isSort = !isSort;
		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "receiveUid", receiveUid );
		postData.Add( "command", "friendload" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Same as send, but flags the request with sendAll instead of a single receiver.
	/// </summary>
	public void sendAll()
	{
		isSort = !isSort;
		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "sendAll", "sendAll" );
		postData.Add( "command", "friendload" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// The deletefriend reply shows a message and starts a full reload.
	/// </summary>
	public void deleteFriend(string friendid)
	{
		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "friendid", friendid );
		postData.Add( "command", "deletefriend" );

		string data = JsonWriter.Serialize( postData );

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
}
