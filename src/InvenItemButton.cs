/*
 * Drives one inventory grid tile. `Awake` finds the child widgets and clears the texts. `init`
 * reads `itemid`, `count` and `newcheck` from a JSON token, looks up the base item, and fills the
 * sprite, name, grade, count and grade-coloured outline. Clicking opens an item info dialog with
 * the current count. `decreaseItemCount` either lowers the count or destroys the tile and asks the
 * owning `InvenItemDialog` to reposition its grid. In path-loading mode, the tile whose id matches
 * the requested one opens its info dialog right away.
 */
using UnityEngine;
using EVNEREN;
using UITools;

using Newtonsoft.Json.Linq;

public class InvenItemButton : MonoBehaviour
{
    BaseItemModel baseItem;
    InvenAccessoryModel baseAcce;

    UISprite itemSprite;
    UISprite teduriSprite;
    UILabel countLabel;
    UILabel nameLabel;
    UILabel gradeLabel;
    UILabel levelLabel;

    GameObject newMark;


    string itemid;
    int count;
    /// <summary>
    /// A value of 0 shows the new-item mark, and any other value hides it.
    /// </summary>
    int newcheck;

    public InvenItemDialog itemParent
    {
        get;
        set;
    }

    void Awake()
    {
        itemSprite = transform.FindChild("Sprite").GetComponent<UISprite>();            // 아이템 이미지
        countLabel = transform.FindChild("Count").GetComponent<UILabel>();              // 갯수가 들어갑니다
        teduriSprite = transform.FindChild("Teduri").GetComponent<UISprite>();          // 테두리 스프라이트
        nameLabel = transform.FindChild("Name").GetComponent<UILabel>();                // 이름이 나옴
        gradeLabel = transform.FindChild("Grade").GetComponent<UILabel>();              // 등급이 나옴
        levelLabel = transform.FindChild("Level").GetComponent<UILabel>();              // 만약 전리품이라면 그 아래 레벨 리밋이 나옴

        newMark = transform.FindChild("newMark").gameObject;                            // 객체를 먼저 연결시켜둡시다. 

        nameLabel.text = string.Empty;
                                                                                       
        countLabel.text = string.Empty;                                                // 초기화
        levelLabel.text = string.Empty;                        
    }

    /// <summary>
    /// `itemParent` must be set here for the tile to reposition the grid when it destroys itself.
    /// </summary>
    public void init(JToken token, InvenItemDialog itemParent)
    {
        this.itemParent = itemParent;
        itemid = token.Value<string>("itemid");
        count = token.Value<int>("count");
        newcheck = token.Value<int>("newcheck");

        if (newcheck == 0)
        {
            newMark.SetActive(true);
        }
        else
        {
            newMark.SetActive(false);
        }

        int grade = 0;

        baseItem = ServerData.itemId2BaseItemModelHash[itemid] as BaseItemModel;
        // For an unknown id, the tile shows a toast and returns. Its texts stay cleared, but the
        // new mark has already been set above.
        if (baseItem == null)
        {
            ServerData.showToast("Item not found : " + itemid);
            return;
        }

        itemSprite.atlas = ServerData.changeStringToAtlas(baseItem.itemId);
        itemSprite.spriteName = itemid;                                             // 이미지
        nameLabel.text = baseItem.itemName;                                         // 이름 
        grade = baseItem.grade;
        gradeLabel.text = ServerData.getItemGradeName(grade);                       // 등급 
        countLabel.text = "x" + count.ToString();                                   // 갯수 

        teduriSprite.atlas = itemSprite.atlas;
        ServerData.setOutLineCol(teduriSprite, grade);                              // 등급에 따른 Outline 색 바꿔주기  반드시 Atlas가 정해진 다음에 시행할 것


        if (ServerData.PATHLOAD)
        {
            Debug.Log("ServerData.selectPathFirstItemid : " + ServerData.selectPathFirstItemid);
            Debug.Log("itemid : " + itemid);
        }


        // `CompareTo` returning 0 means the ids match, and the tile opens its own info dialog as
        // if clicked.
        if (ServerData.PATHLOAD && ServerData.selectPathFirstItemid != null && ServerData.selectPathFirstItemid.CompareTo(itemid) == 0)
        {
            clicked();
        }
    }

    public InvenAccessoryModel getAccModel()
    {
        return baseAcce;
    }

    /// <summary>
    /// A count of 1 or less, or a tile with no base item, removes the tile instead of decrementing.
    /// The count label is refreshed after a decrement.
    /// </summary>
    public void decreaseItemCount()
    {
        if (baseItem != null && count > 1)
        {
            count--;
            countLabel.text = "x" + count.ToString();
        }
        else
        {
            destroyAndGridReposition();
        }
    }

    /// <summary>
    /// Unity destroys the object at the end of the frame, so the tile is still present when
    /// `repositionGrid` runs.
    /// </summary>
    void destroyAndGridReposition()
    {
        Destroy(gameObject);
        itemParent.repositionGrid();
    }

    /// <summary>
    /// Prefers the base item's id, falls back to the accessory model's id, and returns null when
    /// neither is set.
    /// </summary>
    public string getItemId()
    {
        if (baseItem != null)
        {
            return baseItem.itemId;
        }
        else if (baseAcce != null)
        {
            return baseAcce.itemid;
        }
        return null;
    }

    /// <summary>
    /// Passes the tile's current count, so decrements made before the click are reflected in the
    /// info dialog.
    /// </summary>
    void clicked()
    {
        GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel,
            ResourceFactory.Load("prefabs/InvenItem/InvenItemInfoDialog") as GameObject, 50f, Vector3.zero);

        obj.GetComponent<InvenItemInfo>().init(baseItem, count, itemParent);
    }
}
