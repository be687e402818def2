/*
 * Holds one package group parsed from server JSON. The dialog sorts groups by orderIndex and skips
 * those with japanNotuse 1 for JP users. It loads the popup named by popupPrefab minus its first
 * character. A remainSeconds above -1 makes the group button show a countdown.
 */
using Newtonsoft.Json.Linq;

public class PackageShopGroupModel
{
	public int 		groupId;
	public string 	groupName;
	public int		orderIndex;
	public string	imgName;
	
	public int		japanNotuse;
	public long 	remainSeconds;
	
	public string 	itemDesc;
	public string	buyCountLimitDesc;
	
	public string 	popupPrefab;
	
	public int		tagType;			//	0 : NONE,		1 : NEW,		2 : HOT,		3 : LIMITED
	
	public PackageShopGroupModel()
	{
		
	}
	
	public void init( JToken token )
	{
		groupId = token.Value<int>( "groupid" );
		groupName = token.Value<string>( "group_name" );
		orderIndex = token.Value<int>( "orderindex" );
		imgName = token.Value<string>( "imgname" );
		
		japanNotuse = token.Value<int>( "japan_notuse" );
		remainSeconds = token.Value<long>( "remain" );
		
		itemDesc = token.Value<string>( "itemdesc" );
		buyCountLimitDesc = token.Value<string>( "buycountlimitdesc" );
		
		popupPrefab = token.Value<string>( "popupprefab" );
		
		tagType = token.Value<int>( "tagtype" );
	}
}
