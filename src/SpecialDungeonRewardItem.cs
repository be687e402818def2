/*
 * Shows one reward entry. Awake caches the item sprite and count label. init then sets the
 * sprite's atlas and name from the token's id, and the label text from its cnt.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class SpecialDungeonRewardItem : MonoBehaviour
{
    UISprite itemSprite;

    UILabel countLabel;

    private void Awake()
    {
        Transform trans = transform;
        itemSprite = trans.FindChild("ItemSprite").GetComponent<UISprite>();

        countLabel = trans.FindChild("CountLabel").GetComponent<UILabel>();
    }

    public void init(JToken rewardToken)
    {
        if (rewardToken != null)
        {
            var id = rewardToken.Value<string>("id");
            var cnt = rewardToken.Value<string>("cnt");

            // If id or cnt is missing, the sprite and label are left unchanged.
            if (id != null && cnt != null)
            {
                itemSprite.atlas = ServerData.changeStringToAtlas(id);
                itemSprite.spriteName = id;

                countLabel.text = cnt;
            }
        }
    }

}
