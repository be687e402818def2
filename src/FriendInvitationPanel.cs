/*
 * Drives the friend-invitation tab, which has two grids: one for recommended players and
 * name-search results, and one for incoming friend requests. Every request posts a JSON command to
 * the friend endpoint and names ServerConnect as the handler. ServerConnect switches on the
 * command the reply carries, then rebuilds a grid or reports the result. Recommendations are
 * cached in recommendList and shown up to ten at a time, and each shown entry is removed, so later
 * loads page through the cache before asking the server again. Each recommendation display is
 * followed by a reload of the request list, and an optional own-country filter is kept in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EVNEREN;
using Beebyte.Obfuscator;

[Skip]
public class FriendInvitationPanel : MonoBehaviour
{
	/// <summary>
	/// Owning dialog, set by init; the request-list reply updates its pending-request indicator
	/// through it.
	/// </summary>
	public FriendDialog friendParent{ get; set;}

	private GameObject recommendGridobj;
	private UIPanel recommendGridPanel;
	private UIGrid recommendGrid;

	private GameObject requestGridobj;
	private UIPanel requestGridPanel;
	private UIGrid requestGrid;

	private Transform buttonPanelTrans;
	private UIInput findInput;

	private UILabel requestCountLabel;

	/// <summary>
	/// Cached server recommendations; setRecommendFriend consumes entries from the front as it
	/// shows them, and a null or empty list makes recommendFriendLoad fetch a new one.
	/// </summary>
	private JArray recommendList;

	private GameObject localButonObj;
	private GameObject localCheckObj;
	/// <summary>
	/// When true, recommendation and search results are limited to entries whose countrycode equals
	/// ServerData.country; restored in Awake and toggled by OnClickLocal.
	/// </summary>
	private bool isLocalFriend;

	/// <summary>
	/// Button that sent the latest friendwaitingadd request; the reply is reported to it, so it is
	/// set before that request goes out.
	/// </summary>
	private RecommendFriendItemButton currentRequestFriend;

	/// <summary>
	/// Looks up child widgets by fixed hierarchy paths, so renaming any of these children breaks
	/// the lookups. A stored "1" turns the country filter and its tick icon on, while an empty
	/// value or "0" turns them off. Any other stored value leaves the field false and the icon as
	/// it is.
	/// </summary>
	private void Awake()
	{
		recommendGridPanel = base.transform.FindChild( "RecommendGridPanel" ).GetComponent( typeof(UIPanel) ) as UIPanel;
		recommendGridobj = recommendGridPanel.transform.FindChild( "Grid" ).gameObject;
		recommendGrid = recommendGridobj.GetComponent( typeof( UIGrid ) ) as UIGrid;

		requestGridPanel = base.transform.FindChild( "RequestGridPanel" ).GetComponent( typeof(UIPanel) ) as UIPanel;
		requestGridobj = requestGridPanel.transform.FindChild( "Grid" ).gameObject;
		requestGrid = requestGridobj.GetComponent( typeof( UIGrid ) ) as UIGrid;

		buttonPanelTrans = base.transform.FindChild( "ButtonPanel" );
		findInput = buttonPanelTrans.FindChild( "FindInputButton" ).GetComponent( typeof(UIInput) ) as UIInput;

		requestCountLabel = base.transform.FindChild( "LabelPanel" ).FindChild( "CountLabel" ).GetComponent( typeof(UILabel) ) as UILabel;

		localButonObj = buttonPanelTrans.FindChild("LocalButton").gameObject;
		localCheckObj = buttonPanelTrans.FindChild( "LocalButton/SelectIcon" ).gameObject;
		string localCheck = PlayerPrefs.GetString( "LocalSortCheck" );
		if( string.IsNullOrEmpty( localCheck ) ){
			isLocalFriend = false;
			localCheckObj.SetActive( false );
		}
		else{
			if( localCheck.Equals( "0" ) ){
				isLocalFriend = false;
				localCheckObj.SetActive( false );
			}
			else if( localCheck.Equals( "1" ) ){
				isLocalFriend = true;
				localCheckObj.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Entry point after creation: stores the parent dialog and starts the first recommendation
	/// load, which in turn loads the request list.
	/// </summary>
	public void init( FriendDialog friendParent ){
		this.friendParent = friendParent;
		recommendFriendLoad();
	}

	private void refreshClicked()
	{
		recommendFriendLoad();
	}

	/// <summary>
	/// Flips the country filter, then reruns whatever the recommendation grid reflects. With an
	/// empty search box it reruns the recommendations, and otherwise a search for the box's text.
	/// The new state is saved as "0" or "1" for the next Awake.
	/// </summary>
	[SkipRename]
	private void OnClickLocal()
	{
		if( isLocalFriend ){
			isLocalFriend = false;
			localCheckObj.SetActive( false );
			if( findInput.value.Length < 1 )
			{
				refreshClicked();
			}
			else
			{
				requestFindFriend( findInput.value  );
			}
			PlayerPrefs.SetString( "LocalSortCheck", "0" );
		}
		else{
			isLocalFriend = true;
			localCheckObj.SetActive( true );
			if( findInput.value.Length < 1 )
			{
				refreshClicked();
			}
			else
			{
				requestFindFriend( findInput.value );
			}
			PlayerPrefs.SetString( "LocalSortCheck", "1" );
		}
	}

	/// <summary>
	/// An empty search box only shows a toast; no request is sent.
	/// </summary>
	private void findClicked()
	{
		if( findInput.value.Length < 1 )
		{
			ServerData.showToast( Lang.getString( "CL00219", false ), false );
			return;
		}		

		requestFindFriend( findInput.value );
	}


	/// <summary>
	/// Uses cached entries while any remain. Only when recommendList is null or used up does it
	/// show the loading indicator and ask the server, whose reply reaches ServerConnect and then
	/// setRecommendFriend.
	/// </summary>
	private void recommendFriendLoad()
	{
		if( recommendList != null && recommendList.Count > 0 ){
			setRecommendFriend();
		}
		else{
			ServerData.ServerLoading();

			Hashtable postData = new Hashtable();

			postData.Add( "lang", ServerData.lang );
			postData.Add( "svr", ServerData.svr );
			postData.Add( "platform", ServerData.platform );
			postData.Add( "uid", ServerData.uid );
			postData.Add( "server", ServerData.serverNum );
			postData.Add( "command", "recommendfriend" );

			string data = JsonWriter.Serialize(postData);

			HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
			                                                              this.gameObject, data , 1, 0, "ServerConnect");
			StartCoroutine(request.send());
		}
	}

	/// <summary>
	/// Clears the grid and shows up to ten entries from the head of recommendList, removing each
	/// one it handles. Example: with 15 cached entries and the filter off, ten buttons appear and
	/// five entries are left for the next load.
	/// </summary>
	private void setRecommendFriend(){
		
		ServerData.deleteItem(recommendGridobj);
		
		int recommendCount = 10;
		if( recommendList != null && recommendList.Count > 0 )
		{
			if( recommendList.Count < recommendCount ){
				recommendCount = recommendList.Count;
			}
			
			// Every pass handles index 0: after the removal, i is stepped back and recommendCount
			// reduced, so the loop stops once the starting count has been consumed.
			for( int i = 0; i < recommendCount; i ++ )
			{
				if( isLocalFriend ){
					string countrycode = recommendList[i].Value<string>( "countrycode" );
					if( ServerData.country.CompareTo( countrycode ) == 0 ){
						GameObject recommendFriendItemButtonObnj = NGUITools.AddChild( recommendGridobj, ResourceFactory.Load( "prefabs/FriendDialog/RecommendFriendItemButton" ) as GameObject );
						recommendFriendItemButtonObnj.GetComponent<RecommendFriendItemButton>().init( this, recommendList[i] );
					}
					// Entries from another country are removed too, so with the filter on fewer
					// than ten buttons may appear while ten entries are still used up.
					recommendList.Remove( recommendList[i] );
					i -= 1;
					recommendCount -= 1;
				}
				else{
					GameObject recommendFriendItemButtonObnj = NGUITools.AddChild( recommendGridobj, ResourceFactory.Load( "prefabs/FriendDialog/RecommendFriendItemButton" ) as GameObject );
					recommendFriendItemButtonObnj.GetComponent<RecommendFriendItemButton>().init( this, recommendList[i] );
					recommendList.Remove( recommendList[i] );	
					i -= 1;
					recommendCount -= 1;
				}
			}
		}

		// Layout and scroll reset finish a frame later; the request list is reloaded every time,
		// even when no button was added.
		StartCoroutine( dleayGridReposition() );
		
		requestFriendLoad();
	}
	
	/// <summary>
	/// Fetches incoming friend requests; ServerConnect rebuilds the request grid from the reply.
	/// </summary>
	private void requestFriendLoad()
	{
		ServerData.ServerLoading();

		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "command", "requestfriend" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Sends a friend request to friendid and remembers friendButton so the reply can call its
	/// friendAddCallback.
	/// </summary>
	public void requestFriendWaitAdd( string friendid, RecommendFriendItemButton friendButton )
	{
		ServerData.ServerLoading();

		currentRequestFriend = friendButton;

		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "friendid", friendid );
		postData.Add( "command", "friendwaitingadd" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Sends friendadd for friendid; the reply shows the server message and reloads
	/// recommendations, which also reloads the request list.
	/// </summary>
	public void requestFriendAdd( string friendid )
	{
		ServerData.ServerLoading();

		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "friendid", friendid );
		postData.Add( "command", "friendadd" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Sends refusalfriend for friendid; the reply shows the server message and reloads only the
	/// request list.
	/// </summary>
	public void requestRefusalFriend( string friendid )
	{
		ServerData.ServerLoading();

		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "friendid", friendid );
		postData.Add( "command", "refusalfriend" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Searches by the given text, sent as friendid together with the server number; results
	/// replace the recommendation grid without changing recommendList.
	/// </summary>
	public void requestFindFriend( string friendid )
	{
		ServerData.ServerLoading();

		Hashtable postData = new Hashtable();

		postData.Add( "lang", ServerData.lang );
		postData.Add( "svr", ServerData.svr );
		postData.Add( "platform", ServerData.platform );
		postData.Add( "uid", ServerData.uid );
		postData.Add( "server", ServerData.serverNum );
		postData.Add( "friendid", friendid );
		postData.Add( "command", "findfriend" );

		string data = JsonWriter.Serialize(postData);

		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIEND, 
		                                                              this.gameObject, data , 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Handles every reply of this panel, choosing a branch by the command field in the reply; a
	/// reply with any other command only triggers ServerLoadingDelete.
	/// </summary>
	[SkipRename]
	public void ServerConnect(String text)
	{
		ServerData.ServerLoadingDelete();

		string command;

		JToken result = JsonConvert.DeserializeObject< JToken >( text );;
		command = result.Value< String >( "command" );

		switch( command )
		{	
		case "recommendfriend" :
			// A new list replaces the cache, so paging restarts from its first entry.
			this.recommendList = result.Value< JArray >( "list" );
			ServerData.deleteItem( recommendGridobj );
			setRecommendFriend();
			break;
			
		case "requestfriend":
			JArray requestList = result.Value< JArray >( "list" );
			ServerData.deleteItem( requestGridobj );
			// Shows the number of pending requests against a fixed 50.
			requestCountLabel.text = requestList.Count + "/50";
			for( int i = 0; i < requestList.Count; i ++ ){
				GameObject requstFriendItemButtonObnj = NGUITools.AddChild( requestGridobj, ResourceFactory.Load( "prefabs/FriendDialog/RequestFriendItemButton" ) as GameObject );
				requstFriendItemButtonObnj.GetComponent< RequestFriendItemButton >().init( this, requestList[i] );
			}
			requestGrid.Reposition();
			requestGridPanel.Refresh();

			// Tells the parent whether at least one request is pending.
			if( requestList.Count > 0 ){
				friendParent.setIsRequestFriend( true );
			}
			else{
				friendParent.setIsRequestFriend( false );
			}
			
			break;
		
		case "friendwaitingadd" :

			string resultString = result.Value<string>( "result" );
			string msg = result.Value<string>( "msg" );
			// Only the exact result "success" counts as accepted; any other result shows the
			// server message and reports failure to the button.
			if( resultString.CompareTo( "success" ) == 0 )
			{ 
				currentRequestFriend.friendAddCallback( true );
			}
			else
			{				
				ServerData.showToast( msg, false );
				currentRequestFriend.friendAddCallback( false );
			}
			
			break;
		
		case "friendadd" :
			
			resultString = result.Value<string>( "result" );
			msg = result.Value<string>( "msg" );
			// The message is shown whatever the result is.
			ServerData.showToast( msg, false );
			recommendFriendLoad();
			break;
			
		case "refusalfriend" :
			
			msg = result.Value<string>( "msg" );
			ServerData.showToast( msg, false );
			requestFriendLoad();
			break;
			
		case "findfriend" :
			
			// Search results replace the grid; on failure the grid stays empty and the server
			// message is shown.
			ServerData.deleteItem( recommendGridobj );
			
			resultString = result.Value<string>( "result" );
			if( resultString.Equals( "success" ) ){
				JArray findFriendList = result.Value< JArray >( "list" );
				for( int i = 0; i < findFriendList.Count; i ++ )
				{
					// Same own-country filter as setRecommendFriend, but entries are read in place
					// and not removed.
					if( isLocalFriend ){
						string countrycode = findFriendList[i].Value<string>( "countrycode" );
						if( countrycode.Equals( ServerData.country ) ){
							GameObject recommendFriendItemButtonObnj = NGUITools.AddChild( recommendGridobj, ResourceFactory.Load( "prefabs/FriendDialog/RecommendFriendItemButton" ) as GameObject );
							recommendFriendItemButtonObnj.GetComponent< RecommendFriendItemButton >().init( this, findFriendList[i] );
						}
					}
					else{
						GameObject recommendFriendItemButtonObnj = NGUITools.AddChild( recommendGridobj, ResourceFactory.Load( "prefabs/FriendDialog/RecommendFriendItemButton" ) as GameObject );
						recommendFriendItemButtonObnj.GetComponent< RecommendFriendItemButton >().init( this, findFriendList[i] );
					}
				}
			}
			else{
				ServerData.showToast( result.Value<string>( "msg" ), false );
			}
			StartCoroutine( dleayGridReposition() );
			break;
		}
	}

	/// <summary>
	/// Repositions the recommendation grid and disables any SpringPanel so it cannot pull the view
	/// during layout. After one frame it sets the spring target to the same fixed position the
	/// panel is moved to. It then resets the clip offset and range, scrolling the list back to its
	/// start.
	/// </summary>
	private IEnumerator dleayGridReposition(){
		
		SpringPanel recommendSpringPanel = recommendGridPanel.GetComponent< SpringPanel >();

		recommendGrid.Reposition();
		
		if( recommendSpringPanel != null ){
			recommendSpringPanel.enabled = false;
		}

		yield return null;
		if( recommendSpringPanel != null ){
			recommendSpringPanel.target = new Vector3( 305, -110, 0 );
		}

		
		recommendGridPanel.transform.localPosition = new Vector3( 305, -110, 0 );
		recommendGridPanel.GetComponent< UIPanel >().clipOffset = new Vector2( 0, 0 );
		recommendGridPanel.clipRange = new Vector4( 0, 0, 600,410 );
	}
}
