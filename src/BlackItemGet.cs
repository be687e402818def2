/*
 * Shows where an item can be obtained. init sets the shared name label and sends a "stageview"
 * request for the item id, and the server reply comes back by name into ServerConnect.
 * ServerConnect fills the grid with one ItemGetInfoButton per list entry, passing along the
 * player's stage and hard stage numbers. When the list is empty it shows the no-info label
 * instead. Panels start transparent in Awake and fade in through fadeINfunc, and the close button
 * steps the parent dialog back one depth.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using HTTPREQUEST;
using SimpleJson;
using EVNEREN;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[Beebyte.Obfuscator.Skip]
public class BlackItemGet : MonoBehaviour
{
  // 블랙마켓 아이템 인포다이얼로그
  private BlackMarketItemInfoDialog itemParent;
  // 조건들
  private BaseItemModel item;
  // 그리드
  UIGrid grid;
  // 그리드 패널
  UIPanel gridPanel;
  // 스크롤뷰 패널
  UnityEngine.GameObject gridObject;
  // 위치 조정용
  private Transform labelPanelTrans;
  // 버튼 패널
  UIPanel buttonPanel;
  // 라벨 패널
  UIPanel labelPanel;
  // 정보 없음
  UILabel noInfoCheckLabel;

  // 위치 조정
  void Awake()
  {
    gridPanel = this.transform.FindChild("GridPanel").GetComponent<UIPanel>();
    grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
    gridObject = gridPanel.transform.FindChild("Grid").gameObject;
    buttonPanel = this.transform.FindChild("ButtonPanel").GetComponent<UIPanel>();
    labelPanelTrans = this.transform.FindChild("LabelPanel");
    labelPanel = labelPanelTrans.GetComponent<UIPanel>();

    // 색 초기화
    buttonPanel.alpha = 0;
    labelPanel.alpha = 0;
    gridPanel.alpha = 0;
    labelPanelTrans.FindChild("Title").GetComponent<UILabel>().text = Lang.getString("CL00120");
    noInfoCheckLabel = labelPanelTrans.FindChild("NoInfoCheck").GetComponent<UILabel>();
    noInfoCheckLabel.text = Lang.getString("CL00121");
    noInfoCheckLabel.gameObject.SetActive(false);
  }

  // 아이템 획득정보 끄기
  private void close()
  {
    GameObject.Destroy(this.gameObject);
  }

  // 닫기버튼 클릭
  private void closeclicked()
  {
    // Depths 2 to 4 return to the previous level's handler, while depth 1 and any other value
    // close the dialog.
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
  // 투명도 조절 알파전용
  private void fadeINfunc(float temp)
  {
    // Called by name as the iTween onupdate target from init, with values from 0 to 1 over one
    // second.
    buttonPanel.alpha = temp;
    labelPanel.alpha = temp;
    gridPanel.alpha = temp;
  }

  // init은 여따 붙여넣고 써라 끝
  public void init(BaseItemModel item, BlackMarketItemInfoDialog itemPar)
  {
    iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f, "time", 1.0f, "onupdatetarget", this.gameObject, "onupdate", "fadeINfunc"));

    this.itemParent = itemPar;
    this.item = item;
    itemPar.itemNameLabel.text = item.itemName;
    // The z position follows depth as depthCount * -25 - 5, for example -80 at depth 3.
    itemPar.itemNameLabel.transform.localPosition = new Vector3(216, 200, (itemParent.depthCount * -25) - 5);
    requeststageview();
  }

  // 스테이지에 나오는 정보 보여주기
  private void requeststageview()
  {
    // json형식 스트링 형성
    Hashtable ht = new Hashtable();
    ht.Add("lang", ServerData.lang);
    ht.Add("svr", ServerData.svr);
    ht.Add("uid", ServerData.uid);
    // item must be set before this runs, which is why init assigns it before calling
    // requeststageview.
    ht.Add("itemid", item.itemId);
    ht.Add("command", "stageview");
    string msg = JsonFx.Json.JsonWriter.Serialize(ht);

    // HttpRequest 인스턴스 생성 실행
    // 보내는 url, 콜백할게임 오브젝트, 보낼 json형태 스트링, http타임아웃 설정(기본 0), 콜백할 함수 이름, 커맨드
    HttpRequest request = new HttpRequest(HttpUrlFactory.ITEM, this.gameObject, msg, 0, 0, "ServerConnect");
    // The request calls ServerConnect on this GameObject with the response text; because the send
    // runs as a coroutine, init returns before the reply arrives.
    StartCoroutine( request.send() );
  }

  //여기에 리턴값을 json으로 캐스팅해서 처리하는 함수입니다 
  [Beebyte.Obfuscator.SkipRename]
  private void ServerConnect(string text)
  {
    // Invoked by name from the request, so its name must match the one passed to HttpRequest.
    string command = null;

    JToken parse = JsonConvert.DeserializeObject<JToken>(text);
    command = parse.Value<string>("command");
    
    // Only "stageview" is handled, and any other command passes through with no effect.
    switch (command)
    {
      case "stageview":
        int mySt = parse.Value<int>("mystagenum");
        int hdSt = parse.Value<int>("hardstagenum");
        JArray array = parse.Value<JArray>("list");
        int arrayCount = array.Count;
        if (arrayCount > 0)
        {
          GameObject child = ResourceFactory.Load("prefabs/InvenHero/ItemGetInfoButton") as GameObject;
          for (int i = 0; i < arrayCount; i++)
          {
            GameObject button = NGUITools.AddChild(gridObject, child);
            button.GetComponent<ItemGetInfoButton>().init(array[i], mySt, hdSt, this.item);
          }
        }
        else
        {
          noInfoCheckLabel.gameObject.SetActive(true);
        }

        // Reposition lays out the newly added buttons and Refresh redraws the panel; both run even
        // when the list is empty.
        grid.Reposition();
        gridPanel.Refresh();

        break;
    }
  }
}
