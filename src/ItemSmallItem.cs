/*
 * Runs one item slot in an NGUI list. Awake caches its child widgets by name, init fills the icon,
 * count label and star from the item id, and OnPress opens a description popup on release unless a
 * drag was flagged. init and countAdd both add to the count stored for the item in
 * ServerData.myInvenHash. countAdd and setPathItem show that count against
 * ServerData.selectPathNeedCount on the shortcut label. Awake must run before init, and
 * initAddPanel and setDropAccinfo must be called before a press for the popup to use their values.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// 아이템 클릭 시 출력되는 팝업의 스크립트.
/// </summary>
[Beebyte.Obfuscator.Skip]
public class ItemSmallItem : MonoBehaviour
{
	private UISprite itemSprite;
    private UILabel countLabel;
    private UILabel selectCountLabel;
    private GameObject descObj;
    private bool isDrag = false;
    private Vector3 currentPosition;
    private GameObject addpanel;
    private GameObject shortcutsObj;
    private UISprite checkSprite;
    private UISprite starSprite;
    private int mCount;
    private JToken dropAccinfo; // 대화창(채팅창) 아이템의 경우 같은 아이템이라도 개별 데이터가 있어서 불러오도록 추가

    public string itemid { get; set; }

    /// <summary>
    /// cnt becomes the slot's own count. notShowCount blanks the label, except for ids starting
    /// with "A", whose branch below rewrites the label anyway.
    /// </summary>
    public void init(string itemid, int cnt = 0, bool notShowCount = false)
    {
        this.itemid = itemid;
        mCount = cnt;
        
        // 인벤 아이템에 출력될 개수라면 기존의 개수 합산
        InvenItemModel model = ServerData.myInvenHash[itemid] as InvenItemModel;
        if(model != null)
        {
            // The stored count grows by cnt, so a model holding 5 given cnt 3 ends at 8. Calling
            // init again for the same id adds again.
            model.count += cnt;
            ServerData.myInvenHash[itemid] = model;
        }

        itemSprite.atlas = ServerData.changeStringToAtlas(itemid);

        if(notShowCount)
        {
            countLabel.text = string.Empty;
        }
        else
        {
            // A zero or negative cnt shows "x0" rather than an empty label.
            if(mCount > 0)
            {
                countLabel.text = "x" + mCount;
            }
            else
            {
                countLabel.text = "x0";
            }
        }

        // 유닛 아이템일 경우 유닛 이미지와 등급을 출력
        if((itemid.StartsWith("C") || itemid.StartsWith("L")) && itemid.CompareTo("CLEAR_TICKET") != 0)
        {
            UnitBaseStatModel baseStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[itemid];
            itemSprite.spriteName = baseStat.prefabs;
            // The grade is the id's last character, so an id ending in "3" shows the sprite
            // maxGrade + "Star3".
            string unitGrade = itemid.Substring(itemid.Length - 1, 1);
            starSprite.spriteName = baseStat.maxGrade + "Star" + unitGrade;
            starSprite.gameObject.SetActive(true);
        }
        // 항목이 구슬일 경우 구슬 등급을 출력
        else if(itemid.StartsWith("A"))
        {
            string grade = itemid.Substring(itemid.Length - 1, 1);
            
            itemSprite.atlas = ServerData.changeStringToAtlas(itemid);
            itemSprite.spriteName = itemid;
            starSprite.spriteName = "Star" + grade;
            starSprite.gameObject.SetActive(true);
            // Marbles show a count only above 1, so "x1" becomes empty.
            if(mCount > 1)
                countLabel.text = "x" + mCount;
            else
                countLabel.text = string.Empty;
        }
        else
        {
            // Any other id is used directly as the sprite name, and the star is hidden.
            itemSprite.spriteName = itemid;
            starSprite.gameObject.SetActive(false);
        }
    }

    public void setDropAccinfo(JToken dropAccinfo)
    {
        this.dropAccinfo = dropAccinfo;
    }    

    // 장착할 유닛 정보 중 해당 아이템이 있는지 확인하여 있다면 체크 이미지 출력
    public bool showCanEquip(JArray allUnitListArray)
    {
        // With no id set, the method returns false and the check mark is not touched.
        if(string.IsNullOrEmpty(this.itemid))
            return false;
        for(int i = 0; i < allUnitListArray.Count; i++)
        {
            // A fresh model is filled from each unit entry with item data only.
            UnitCommonModel model = new UnitCommonModel();
            model.setItemInfoOnly(allUnitListArray[i]);
            // Because && binds tighter than ||, a unit matches when any of its six slots names
            // this item and that slot's item is not equipped.
            if(model.markModel.itemid1.CompareTo(this.itemid) == 0 && !model.markModel.item1.isEquip
                || model.markModel.itemid2.CompareTo(this.itemid) == 0 && !model.markModel.item2.isEquip
                || model.markModel.itemid3.CompareTo(this.itemid) == 0 && !model.markModel.item3.isEquip
                || model.markModel.itemid4.CompareTo(this.itemid) == 0 && !model.markModel.item4.isEquip
                || model.markModel.itemid5.CompareTo(this.itemid) == 0 && !model.markModel.item5.isEquip
                || model.markModel.itemid6.CompareTo(this.itemid) == 0 && !model.markModel.item6.isEquip)
            {
                // The check mark is only switched on here and returns at the first matching unit.
                // Awake starts it disabled.
                this.checkSprite.enabled = true;
                return true;
            }
        }
        return false;
    }

    // + 버튼 출력 시 함께 출력되는 개수 추가
    public void countAdd()
    {
        // Both the slot count and the stored inventory count rise by one, so a slot at 2 shows
        // "x3".
        mCount += 1;
        countLabel.text = "x" + mCount;

        InvenItemModel model = ServerData.myInvenHash[itemid] as InvenItemModel;
        if(model != null)
        {
            model.count += 1;
            ServerData.myInvenHash[itemid] = model;
        }

        // The shortcut label is refreshed only while it is visible. It prefers the inventory count
        // over the slot count.
        if(shortcutsObj.activeInHierarchy)
        {
            if(model != null)
            {
                // With a stored count of 4 and a needed count of 10, the label reads the localized
                // text followed by "(4/10)".
                selectCountLabel.text = Lang.getString("CL01157") + "(" + model.count + "/" + ServerData.selectPathNeedCount + ")";
            }
            else
            {
                selectCountLabel.text = Lang.getString("CL01157") + "(" + mCount + "/" + ServerData.selectPathNeedCount + ")";
            }
        }
    }

    public void initAddPanel(GameObject addpanel)
    {
        this.addpanel = addpanel;
    }

	void Awake()
	{
        // Every named child must exist, or the GetComponent call on the missing child throws.
        Transform mTransform = transform;
		itemSprite = mTransform.FindChild("ItemSprite").GetComponent<UISprite>();
        countLabel = mTransform.FindChild("CountLabel").GetComponent<UILabel>();
        shortcutsObj = mTransform.FindChild("Shortcuts").gameObject;
        selectCountLabel = shortcutsObj.transform.FindChild("Label").GetComponent<UILabel>();
        checkSprite = mTransform.FindChild("CheckSprite").GetComponent<UISprite>();
        checkSprite.enabled = false;
        starSprite = mTransform.FindChild("StarSprite").GetComponent<UISprite>();
	}

    public void setPathItem()
    {
        shortcutsObj.SetActive(true);
        // The label is cleared first so that the += below yields a single entry.
        selectCountLabel.text = string.Empty;
        InvenItemModel model = ServerData.myInvenHash[itemid] as InvenItemModel;
        if(model != null)
        {
            selectCountLabel.text += Lang.getString("CL01157") + "(" + model.count + "/" + ServerData.selectPathNeedCount + ")";
        }
        else
        {
            selectCountLabel.text += Lang.getString("CL01157") + "(" + mCount + "/" + ServerData.selectPathNeedCount + ")";
        }
    }

    //클릭시 팝업창
    void OnPress(bool isDown)
    {
        if(isDown)
        {
            // Each press starts as a click. The press position is stored for OnDrag to compare
            // against.
            currentPosition = this.transform.localPosition;
            isDrag = false;
        }
        else
        {
            if(isDrag == false)
            {
                // Without an add panel, popups go under the object named DialogPanel.
                if(addpanel == null)
                {
                    // Marble ids open the chat item popup with the per-item dropAccinfo instead of
                    // the generic description.
                    if(itemid.StartsWith("A"))
                    {
                        descObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/chatItemInfoPopup") as GameObject);
                        descObj.GetComponent<ChatItemInfoPopUpManager>().init(dropAccinfo);
                    }
                    else
                    {
                        descObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
                        // Only this placement sets z to -30.
                        descObj.transform.localPosition = new Vector3(0, 0, -30);
                        descObj.GetComponent<ItemDescItem>().init(this.itemid);
                    }
                }
                else
                {
                    if(itemid.StartsWith("A"))
                    {
                        descObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/chatItemInfoPopup") as GameObject);
                        descObj.GetComponent<ChatItemInfoPopUpManager>().init(dropAccinfo);
                    }
                    else
                    {
                        // With an add panel, the generic description is parented to it, while
                        // marble popups still go under DialogPanel.
                        descObj = NGUITools.AddChild(addpanel, ResourceFactory.Load("prefabs/Guild/ItemDescItem") as GameObject);
                        descObj.GetComponent<ItemDescItem>().init(this.itemid);
                    }
                }

                // 아이템 설명창을 상속되는 객체에 따라 맞추기
                if(descObj.layer != this.gameObject.layer)
                {
                    NGUITools.SetLayer(descObj, this.gameObject.layer);
                }
            }
        }
    }

    // 드래그할 시 팝업 출력 방지용
    void OnDrag(Vector2 delta)
    {
        // Each pair of comparisons covers both sides of the same value, so for non-NaN input any
        // drag event sets isDrag and suppresses the popup on release.
        if(delta.x+10 >= currentPosition.x || delta.x+10 <= currentPosition.x || delta.y+10 >= currentPosition.y || delta.y+10 <= currentPosition.y)
        {
            isDrag = true;
        }
    }
}
