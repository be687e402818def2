/*
 * Shows one package group as a selectable tab. init sets the background sprite, the localized
 * title and the tag badge, and it starts a countdown when the group has a remaining time. A click
 * reports to the dialog, which then calls setSelected on every tab so that only this one is
 * highlighted.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class PackageShopGroupButton : MonoBehaviour
{
	private PackageShopGroupModel model;
	private PackageShopDialog parentDialog;
	
	private GameObject limitedObj;
	private GameObject hotObj;
	private GameObject newObj;

	private UILabel remainTimeLabel;
	
	private UILabel titleLabel;
	private UISprite bgImg;
	
	private GameObject selectedObj;
	
	/// <summary>
	/// Time of init on the unscaled realtime clock, so the countdown keeps running when the time
	/// scale changes.
	/// </summary>
	private float realTimeSinceStart;
	
	public bool isJapanUser;

	void Awake()
	{
		var trans = transform;
		
		limitedObj = trans.FindChild( "LimitPanel" ).gameObject;
		hotObj = trans.FindChild( "HotPanel" ).gameObject;
		newObj = trans.FindChild( "NewPanel" ).gameObject;

		remainTimeLabel = trans.FindChild( "TimeLabel" ).GetComponent<UILabel>();
		
		titleLabel = trans.FindChild( "TitleLabel" ).GetComponent<UILabel>();
		bgImg = trans.FindChild( "packagebutton" ).GetComponent<UISprite>();
		
		selectedObj = trans.FindChild( "SelectSprite" ).gameObject;

		isJapanUser = EVNEREN.ServerData.country.CompareTo( "JP" ) == 0;
	}
	
	public void init( PackageShopDialog parentDialog, PackageShopGroupModel model )
	{
		realTimeSinceStart = Time.realtimeSinceStartup;
		
		this.parentDialog = parentDialog;
		this.model = model;
		
		bgImg.spriteName = model.imgName;
		
		titleLabel.text = EVNEREN.Lang.getString( model.groupName );
		
		if(model.remainSeconds > -1)
		{
			StartCoroutine( delayAutoRemainTimeRefresh() );
		}
		else
		{
			remainTimeLabel.text = string.Empty;
		}
		
		// Only turns badges on, so tagType 0 or any other value leaves them as the prefab set
		// them.
		switch(model.tagType)
		{
		case 1:
			newObj.SetActive( true );
			break;
		case 2:
			hotObj.SetActive( true );
			break;
		case 3:
			limitedObj.SetActive( true );
			break;
		}
	}
	
	private IEnumerator delayAutoRemainTimeRefresh()
	{
		// Subtracts the whole seconds elapsed since init from the server's remaining seconds. From
		// one day up only the day count is shown, otherwise unpadded hours, minutes and seconds,
		// so 3725 gives 1:2:5.
		var remainSec = model.remainSeconds - (long)(Time.realtimeSinceStartup-realTimeSinceStart);
		var remainDay = remainSec / (24*3600);
		
		string remainStr = string.Empty;
		if(remainDay > 0)
		{
			remainStr = LangFormatString.formatString( EVNEREN.Lang.getString( "CL01345" ), new string[]{ remainDay.ToString() } );
			
		}
		else
		{
			var hour = remainSec / 3600;
			var min = remainSec % 3600 / 60;
			var sec = remainSec % 60;
			remainStr = new StringBuilder().Append( hour ).Append( ":" ).Append( min ).Append(":").Append( sec ).ToString();
		}
	
		// Writing the label only when the text changes avoids redrawing it every 0.1 s.
		if(!remainTimeLabel.text.Equals( remainStr ))
			remainTimeLabel.text = remainStr;
		
		yield return new WaitForSeconds( 0.1f );
		
		// Each pass starts a new copy and then ends, so the countdown refreshes every 0.1 s while
		// the coroutine keeps running.
		StartCoroutine( delayAutoRemainTimeRefresh() );
	}
	
	public PackageShopGroupModel getGroupModel()
	{
		return model;
	}
	
	private bool isSelected = false;
	public void setSelected( bool isSelected )
	{
		this.isSelected = isSelected;
		
		if(isSelected)
		{
			selectedObj.SetActive( true );
		}
		else
		{
			selectedObj.SetActive( false );
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void clicked()
	{
		parentDialog.groupSelectedCallback( this );
	}
}
