using UnityEngine;
using EVNEREN;
#if USE_OBFUS
using Beebyte.Obfuscator;
#endif


public class GuideRewardPopUp : MonoBehaviour
{

	UISprite itemSprite;
	UILabel nameLabel;

	public void init(string lastReward,int lastRewardCount){

				itemSprite.atlas = ServerData.changeStringToAtlas (lastReward);
				itemSprite.spriteName = lastReward;
				BaseItemModel tempItemModel = ServerData.itemId2BaseItemModelHash [lastReward] as BaseItemModel;
				nameLabel.text = tempItemModel.itemName + "\nX" + lastRewardCount;
	}

	#if USE_OBFUS
	[SkipRename]
	#endif
	void close ()
	{
		Destroy (this.gameObject);
	}
	void Awake(){
		itemSprite = transform.FindChild ("rewardItem").FindChild ("spritePanel").FindChild ("itemSprite").GetComponent<UISprite> ();
		
		nameLabel = transform.FindChild ("rewardItem").FindChild ("labelPanel").FindChild ("nameLabel").GetComponent<UILabel> ();
	}
}
