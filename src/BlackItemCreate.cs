/*
 * Builds the black-market crafting panel for one item. Awake caches the child panels, labels and
 * sprites and makes them transparent. init, called with the info dialog, fills the labels, spawns
 * one BlackItemSmallButton for each listed material and fades everything in. Each material button
 * reports whether the inventory holds enough of that material, and init counts those answers to
 * set createCheck and the "have/need" label. stuffSorting then lays out the buttons by their count
 * and shows the matching frame; the craft button sends the create request through the parent
 * dialog chain only when createCheck is set.
 */
using UnityEngine;
using System;
using System.Linq;
using HTTPREQUEST;
using SimpleJson;
using EVNEREN;

// 블랙마켓-아이템만들기 클래스
[Beebyte.Obfuscator.Skip]
public class BlackItemCreate : MonoBehaviour
{
  // 블랙마켓 아이템 인포다이얼로그
  private BlackMarketItemInfoDialog itemParent;
  // 조건들
  UnityEngine.GameObject[] lineObj = new UnityEngine.GameObject[4];

  private BaseItemModel item;

  // 위치 조정용
  private Transform bgPanelTrans;
  // 위치 조정용
  private Transform stuffPanelTrans;
  // 위치 조정용
  private Transform labelPanelTrans;
  // 위치 조정용
  private Transform spritePanelTrans;

  // 버튼 패널
  UIPanel buttonPanel;
  // 라벨 패널
  UIPanel labelPanel;
  // 스프라이트 패널
  UIPanel spritePanel;
  // 스터프 패널
  UIPanel stuffPanel;

  // 제목라벨
  UILabel titleLabel;
  // 골드라벨
  UILabel goldLabel;
  // 버튼라벨
  UILabel buttonLabel;
  // 갯수라벨
  UILabel amountLabel;
  
  // 아이템 스프라이트
  UISprite itemSprite;
  // 테두리 스프라이트
  UISprite teduriSprite;
  // 제작 가능한 아이템인지 여부
  bool createCheck = false;

  // 위치 조정용
  void Awake()
  {
    bgPanelTrans = this.transform.FindChild("BGPanel");
    stuffPanelTrans = this.transform.FindChild("StuffPanel");
    labelPanelTrans = this.transform.FindChild("LabelPanel");
    spritePanelTrans = this.transform.FindChild("SpritePanel");

    stuffPanel = stuffPanelTrans.GetComponent<UIPanel>();
    buttonPanel = this.transform.FindChild("ButtonPanel").GetComponent<UIPanel>();
    labelPanel = labelPanelTrans.GetComponent<UIPanel>();
    spritePanel = spritePanelTrans.GetComponent<UIPanel>();

    // 밸런싱용 실선 사각형
    Transform lineArr = bgPanelTrans.FindChild("line");
    // The four frame children "_0" to "_3" match material counts of 1 to 4; all start hidden, and
    // stuffSorting turns exactly one on.
    for (int i = 0; i < 4; i++)
    {
      lineObj[i] = lineArr.FindChild("_"+i).gameObject;
      if (lineObj[i] != null)
      {
        lineObj[i].SetActive(false);
      }
    }

    // 색 초기화
    buttonPanel.alpha = 0;
    // The stuff panel is not zeroed here; fadeINfunc sets it together with the others once init
    // starts the tween.
    labelPanel.alpha = 0;
    spritePanel.alpha = 0;

    // 라벨 초기화
    titleLabel = labelPanelTrans.FindChild("Title").GetComponent<UILabel>();
    goldLabel = labelPanelTrans.FindChild("GoldLabel").GetComponent<UILabel>();
    buttonLabel = labelPanelTrans.FindChild("ButtonLabel").GetComponent<UILabel>();
    amountLabel = labelPanelTrans.FindChild("AmountLabel").GetComponent<UILabel>();
    titleLabel.text = Lang.getString("CL00249");

    // 스프라이트 초기화
    itemSprite = spritePanelTrans.FindChild("ItemSprite").GetComponent<UISprite>();
    teduriSprite = spritePanelTrans.FindChild("Teduri").GetComponent<UISprite>();
  }

  // 아이템 획득정보 끄기
  private void close()
  {
    GameObject.Destroy(this.gameObject);
  }

  // 닫기버튼 클릭
  private void closeclicked()
  {
    // Depths 2 to 4 return to the previous level's button handler, while depth 1 and any other
    // value close the dialog.
    if (itemParent.depthCount == 4)
    {
      itemParent.itemButtonClicked3();
    }
    else if (itemParent.depthCount == 3)
    {
      itemParent.itemButtonClicked2();
    }
    else if (itemParent.depthCount == 2)
    {
      itemParent.itemButtonClicked1();
    }
    else if (itemParent.depthCount == 1)
    {
      itemParent.depthClose();
    }
    else
    {
      itemParent.depthClose();
    }
  }

  // 제작 버튼 클릭
  private void clicked()
  {
    if (!createCheck)
    {
      // 메터리얼 부족 메시지
      ServerData.showToast(Lang.getString("CL00106"), false);
    }
    else
    {
      // 제작
      itemParent.blackParent.bm_goldParent.bm_parant.requestgetCreate(item);
      // The create request goes up through the parent dialog's chain of parents, so that chain
      // must still be intact before the dialog is closed and its GameObject destroyed.
      itemParent.close();
      Destroy(itemParent.gameObject);
    }
  }

  // 투명도 조절 알파전용
  private void fadeINfunc(float temp)
  {
    // Called by name as the iTween onupdate target from init, once per frame, with a value rising
    // from 0 to 1 over one second; renaming it stops the fade.
    buttonPanel.alpha = temp;
    labelPanel.alpha = temp;
    spritePanel.alpha = temp;
    stuffPanel.alpha = temp;
  }

  private void setName()
  {
    itemParent.itemNameLabel.text = item.itemName;
    // The z position depends on depth, so deeper dialogs sit further forward: depthCount 2 gives 2
    // * -25 - 5 = -55.
    itemParent.itemNameLabel.transform.localPosition = new Vector3(216, 200, (itemParent.depthCount * -25) - 5);
  }

  // 여기있는 변수들만 초기화하면 블랙마켓 아이템 제작은 끝
  public void init(BaseItemModel item, BlackMarketItemInfoDialog itemPar)
  {
    // The tween starts before the fields are set, which works because fadeINfunc only touches
    // panels already cached in Awake.
    iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f, "time", 1.0f, "onupdatetarget", this.gameObject, "onupdate", "fadeINfunc"));

    this.itemParent = itemPar;
    this.item = item;
    // N0 prints the price with group separators and no decimals, for example 12000 as 12,000 in an
    // English culture.
    goldLabel.text = String.Format("{0:N0}", item.makePrice);
    this.setName();
    buttonLabel.text = Lang.getString("CL00101");
    itemSprite.atlas = ServerData.changeStringToAtlas(item.itemId);
    itemSprite.spriteName = item.itemId;

    ServerData.setOutLineCol(teduriSprite, item.grade);

    // 제작 가능한 여부를 담아줄 변수
    createCheck = false;

    // 밑에 마테리얼아이템들의 갯수 만큼 만들어주는 변수
    string[] materialIds = new string[] { item.materialItemId1, item.materialItemId2, item.materialItemId3, item.materialItemId4 };
    // The ids and counts line up by index. A slot with a null or empty id is skipped, so count
    // ends as the number of listed materials and itemArr is filled from index 0.
    int[] materialCounts = new int[] { item.materialItemCount1, item.materialItemCount2, item.materialItemCount3, item.materialItemCount4 };
    GameObject[] itemArr = new GameObject[4];

    // 사운드용으로 사용할 카운터
    int count = 0;
    // 만들수 있는 방법이 몇가지인지 체크하는 카운터
    int makeOption = 0;
    
    for (int i = 0; i < materialIds.Length; i++) {
      if (string.IsNullOrEmpty(materialIds[i]))
        continue;
      
      itemArr[count] = NGUITools.AddChild(stuffPanelTrans.gameObject, ResourceFactory.Load("prefabs/BlackMarket/BlackItemSmallButton") as GameObject);
      // The button's init returns true when the inventory holds at least the required amount, so
      // makeOption counts the satisfied materials.
      if (itemArr[count].GetComponent<BlackItemSmallButton>().init(materialIds[i], materialCounts[i], itemParent)) {
        makeOption++;
      }
      count++;
    }

    // 메터리얼갯수와 만들수있는 경우의 갯수를 비교해서 만들수있는지 여부를 체크
    if (makeOption >= count)
    {
      // Reached when every listed material is satisfied; with no materials listed, 0 >= 0 also
      // lands here.
      createCheck = true;
    }
    else
    {
      createCheck = false;
    }

    // For example, 2 satisfied out of 3 listed shows "2/3" and leaves createCheck false.
    amountLabel.text = makeOption + "/" + count;

    // 0이 검은색 아이템 갯수에 따라 위치를 까라 몇개까진없다
    if (count > 0)
    {
      // stuffSorting indexes lineObj[count - 1], so it is only called when at least one button
      // exists.
      stuffSorting(itemArr, count);
    }
  }

  // 갯수에 따른 위치 재조절
  // 몇개까진 필요가없다
  private void stuffSorting(GameObject[] obj, int count)
  {
    // 갯수체크
    if (count == 1)
    {
      // 원점에 생성
      obj[0].transform.localPosition = new Vector3(0, 0, 0);
    }
    else if (count == 2)
    {
      obj[0].transform.localPosition = new Vector3(-70, 0, 0);
      obj[1].transform.localPosition = new Vector3(75, 0, 0);
    }
    else if (count == 3)
    {
      obj[0].transform.localPosition = new Vector3(-110, 0, 0);
      obj[1].transform.localPosition = new Vector3(5, 0, 0);
      obj[2].transform.localPosition = new Vector3(120, 0, 0);
    }
    else if (count == 4)
    {
      // The positions are fixed offsets for each count, and there are never more than four buttons
      // because there are only four material slots.
      obj[0].transform.localPosition = new Vector3(-130, 0, 0);
      obj[1].transform.localPosition = new Vector3(-40, 0, 0);
      obj[2].transform.localPosition = new Vector3(50, 0, 0);
      obj[3].transform.localPosition = new Vector3(140, 0, 0);
    }

    // 밸머싱 실선사각형 체크
    lineObj[count - 1].SetActive(true);
  }
}
