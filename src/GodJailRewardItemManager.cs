/*
 * Fills one reward slot: the sprite is named after the item id and the label shows the count after
 * an x, so "3" reads "x3".
 */
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class GodJailRewardItemManager : MonoBehaviour
{
    private UISprite itemSprite;
    private UILabel label;

    private void Awake()
    {
        itemSprite = transform.FindChild("itemsprite").GetComponent<UISprite>();
        label = transform.FindChild("Value").GetComponent<UILabel>();
    }

    public void init(string itemid, string itemcount)
    {
        itemSprite.spriteName = itemid;
        label.text = "x" + itemcount;
    }
}
