/*
 * Shows the challenge reward popup. Awake fades its panel in and fills the fixed description. init
 * writes the floor rank, the reward item icon and the count from a token and plays a sound.
 * closeClicked destroys the popup.
 */
using UnityEngine;

using Beebyte.Obfuscator;

using Newtonsoft.Json.Linq;
using P31RestKit;
using JsonFx.Json;

using EVNEREN;

[Skip]
public class ChallengeRewardManager : MonoBehaviour {

	private UILabel rankLabel;
	private UILabel itemCountLabel;
	private UISprite itemSprite;
	
	private JToken dataToken;
	
	void Awake(){
		Transform backTransform = this.transform.FindChild( "Panel" );
		
		// A zero-length tween sets the panel's alpha to 0 at once, so the 0.3-second tween at the
		// end of Awake fades it in from fully transparent.
		TweenAlpha.Begin( backTransform.gameObject, 0f, 0f );
		
		Transform labelTransform = backTransform.FindChild( "labelContainer" );
		
		UILabel desc = labelTransform.FindChild( "descLabel" ).GetComponent<UILabel>();
		rankLabel = labelTransform.FindChild( "rankLabel" ).GetComponent<UILabel>();
		
		desc.text = Lang.getString("CL00845", false);
		
		itemCountLabel = labelTransform.FindChild( "itemCountLabel" ).GetComponent<UILabel>();
		itemSprite = labelTransform.FindChild( "itemSprite" ).GetComponent<UISprite>();
		
		TweenAlpha.Begin( backTransform.gameObject, 0.3f, 1f );
	}
	
	public void init(JToken token){
		dataToken = token;
		
		int level = dataToken.Value<int>("myfloor");
		string itemId = dataToken.Value<string>("item");
		int itemCount = dataToken.Value<int>("itemcount");
		
		rankLabel.text = LangFormatString.formatString( Lang.getString("CL00244", false), new string[]{ level.ToString() } );
		// The atlas is chosen from the item id first, and the same id then names the sprite within
		// that atlas.
		itemSprite.atlas = ServerData.changeStringToAtlas( itemId );
		itemSprite.spriteName = itemId;
		
		itemCountLabel.text = "x" + itemCount;
		
		AudioClip coin = ResourceFactory.Load( "sound/Effect/today_tower" ) as AudioClip;
		ServerData.playEffectSound( coin, 1.0f );
	}
	
	private void closeClicked(){
		GameObject.Destroy( this.gameObject );
	}
}
