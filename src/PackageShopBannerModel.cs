/*
 * Holds one banner parsed from server JSON. prefabName picks the prefab under prefabs/PackageShop,
 * and japanNotuse 1 hides the banner for JP users.
 */
using Newtonsoft.Json.Linq;

public class PackageShopBannerModel
{
	public int 		id;
	public int		groupId;
	public string 	prefabName;
	
	public int		japanNotuse;
	
	public PackageShopBannerModel()
	{
		
	}
	
	public void init( JToken token )
	{
		id = token.Value<int>( "id" );
		groupId = token.Value<int>( "groupid" );
		prefabName = token.Value<string>( "prefabname" );
		
		japanNotuse = token.Value<int>( "japan_notuse" );
	}
}
