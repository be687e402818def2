/*
 * Represents one material slot in the crafting panel. init draws the material's icon and frame,
 * writes an "(owned/needed)" label coloured green or red, and returns whether the inventory covers
 * the need, which BlackItemCreate tallies. It also classifies the material's own recipe through
 * materialCheck. A click uses that result to open either a crafting dialog or a where-to-get
 * dialog for the material. createMove flies the button to a fixed point and then hides it.
 */
using UnityEngine;
using System.Text;
using System.Linq;
using HTTPREQUEST;
using SimpleJson;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class BlackItemSmallButton : MonoBehaviour
{
  // 인포다이얼로그
  private BlackMarketItemInfoDialog itemInfoParent;
  // baseItemModel
  private BaseItemModel item;
  // itemSprite
  private UISprite itemSprite;
  // teduri
  private UISprite teduri;
  // 갯수라벨
  private UILabel countLabel;
  // 갯수
  private int itemcheck;
  // 아이템체크
  private int check = 0;

  // 그려주는 초기화
  void Awake()
  {
    itemSprite = this.transform.FindChild("ItemSprite").GetComponent<UISprite>();
    countLabel = this.transform.FindChild("CountLabel").GetComponent<UILabel>();
    teduri = this.transform.FindChild("Teduri").GetComponent<UISprite>();
  }

  // 전체적으로 정보 들어갈때 한번만 실행해주세요
  public bool init(string itemid, int count, BlackMarketItemInfoDialog itemInfoParent)
  {
    this.itemInfoParent = itemInfoParent;
    itemSprite.atlas = ServerData.changeStringToAtlas(itemid);
    itemSprite.spriteName = itemid;
    // The returned model decides both the frame colour and, through materialCheck, what a click
    // does.
    item = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemid];
    check = materialCheck(item);
    ServerData.setOutLineCol(teduri, item.grade);
    int itemcount = 0;

    // A material that is absent from the inventory counts as zero owned.
    if (ServerData.myInvenHash[itemid] != null)
    {
      itemcount = (ServerData.myInvenHash[itemid] as InvenItemModel).count;
    }
    bool stuffCheck = false;

    StringBuilder countStringTemp = new StringBuilder();
    countStringTemp.Append("(");
    // 수량이 하나라도 부족하지 않으면
    if (itemcount >= count)
    {
      countStringTemp.Append("[00ff00]");
      stuffCheck = true;
    }
    else
    {
      countStringTemp.Append("[ff0000]");
      stuffCheck = false;
    }
    // NGUI colour tags wrap the owned amount: owning 3 of 5 gives "([ff0000]3[-]/5)" in red, while
    // owning 5 of 5 shows in green.
    countStringTemp.Append(itemcount);
    countStringTemp.Append("[-]/");
    countStringTemp.Append(count);
    countStringTemp.Append(")");
    countLabel.text = countStringTemp.ToString();

    return stuffCheck;
  }

  // 0은 재료를 모두 가짐, 1은 재료가 없음, 2는 재료가 부족함
  // 검은색짜리가 몇개 있는지 체크한다
  private int materialCheck(BaseItemModel item)
  {
    // 검은아이템 갯수
    int count = 5;

    // count starts at the highest-numbered recipe slot whose id is not null, empty or "0", or at 5
    // when no slot qualifies.
    if (item.materialItemId4 != null && item.materialItemId4 != "0" && item.materialItemId4 != string.Empty)
    {
      count = 4;
    }
    else if (item.materialItemId3 != null && item.materialItemId3 != "0" && item.materialItemId3 != string.Empty)
    {
      count = 3;
    }
    else if (item.materialItemId2 != null && item.materialItemId2 != "0" && item.materialItemId2 != string.Empty)
    {
      count = 2;
    }
    else if (item.materialItemId1 != null && item.materialItemId1 != "0" && item.materialItemId1 != string.Empty)
    {
      count = 1;
    }
    else
    {
      // 재료도 없음
      count = 5;
    }

    // Each slot whose owned amount reaches its requirement subtracts one. For example, if slots 1
    // and 2 are used and only slot 1 is covered, 2 - 1 = 1, so the result is 2.
    if (item.materialItemId1 != null && item.materialItemId1 != string.Empty && ServerData.myInvenHash[item.materialItemId1] != null && (ServerData.myInvenHash[item.materialItemId1] as InvenItemModel).count >= item.materialItemCount1)
    {
      count--;
    }

    if (item.materialItemId2 != null && item.materialItemId2 != string.Empty && ServerData.myInvenHash[item.materialItemId2] != null && (ServerData.myInvenHash[item.materialItemId2] as InvenItemModel).count >= item.materialItemCount2)
    {
      count--;
    }

    if (item.materialItemId3 != null && item.materialItemId3 != string.Empty && ServerData.myInvenHash[item.materialItemId3] != null && (ServerData.myInvenHash[item.materialItemId3] as InvenItemModel).count >= item.materialItemCount3)
    {
      count--;
    }

    if (item.materialItemId4 != null && item.materialItemId4 != string.Empty && ServerData.myInvenHash[item.materialItemId4] != null && (ServerData.myInvenHash[item.materialItemId4] as InvenItemModel).count >= item.materialItemCount4)
    {
      count--;
    }

    // 제작 가능
    if (count <= 0)
    {
      return 0;
    }
    else
    {
      // Only a count left at exactly 5 reports 1; any other positive value reports 2.
      if (count == 5) // 제작불가능
      {
        return 1;
      }
      else // 다른아이템   제작필요
      {
        return 2;
      }
    }
  }

  // NGUI버튼 적용 끝
  private void clicked()
  {
    // 만들수 있는 상태이면
    if (check == 0 || check == 2)
    {
      // Results 0 and 2 open a crafting dialog for this material, and 1 opens the where-to-get
      // dialog; nothing happens without a parent dialog.
      if (itemInfoParent != null)
      {
        itemInfoParent.addCreateInfoDialog(item);
      }
    }else if (check == 1) // 1은 재료가 없는 아이템이다
    {
      if (itemInfoParent != null)
      {
        itemInfoParent.addGetInfoDialog(item);
      }
    }
  }

  // 날라갈때 해주는 처리
  public void createMove()
  {
    countLabel.enabled = false;
    // Moves the button in local space to (0, 130) over one second with an overshooting ease, then
    // calls destroyObj by name, which only deactivates the object.
    iTween.MoveTo(this.gameObject, iTween.Hash("x", 0, "y", 130, "time", 1.0f, "islocal", true, "easetype", iTween.EaseType.easeInOutBack, "oncomplete", "destroyObj"));
  }

  // 옮긴 후 숨김
  private void destroyObj()
  {
    this.gameObject.SetActive(false);
  }
}
