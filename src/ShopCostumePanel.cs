/*
 * Shows a horizontally scrolling list of shop costumes and moves it in fixed steps with arrow
 * buttons. Awake caches the grid panel, the grid and both arrow buttons. init stores the owning
 * ShopDialog and sends a costumeload request carrying the language, server, platform and uid.
 * ServerConnect reads the JSON reply by its command field. For costumeload it fills the grid with
 * one item button per open entry, lays the grid out and starts a loop that keeps the arrows in
 * step with the scroll offset.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ShopCostumePanel : MonoBehaviour
{
    protected UIPanel gridPanel;
    protected UIGrid grid;
    protected GameObject gridObj;

    protected GameObject leftButtonObj;
    protected GameObject rightButtonObj;

    /// <summary>
    /// Set by init and passed to every item button built from the costumeload reply.
    /// </summary>
    public ShopDialog shopParent {
        get ;
        set ;
    }

    void Awake()
    {
        gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
        grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
        gridObj = grid.gameObject;
        
        leftButtonObj = transform.FindChild("ButtonPanel/LeftArrowButton").gameObject;
        rightButtonObj = transform.FindChild("ButtonPanel/RightArrowButton").gameObject;
    }
    
    public void init(ShopDialog shopParent)
    {
        this.shopParent = shopParent;

        // 코스튬 리스트 받아오기
        requestLoad();
    }

    [Beebyte.Obfuscator.SkipRename]
    protected void left()
    {
        // Moves the clip offset back by at most 930 and stops at 0. The SpringPanel target is the
        // negative of the wanted offset. For example, offsetX 1200 gives cPos.x -270, and offsetX
        // 500 gives 0. Nothing moves when the offset is already 0 or below.
        UIScrollView sv = gridPanel.GetComponent<UIScrollView>();

        Bounds bounds = sv.bounds;
        float offsetX = gridPanel.clipOffset.x;
        float boundX = sv.bounds.max.x + sv.bounds.min.x;

        // 왼쪽으로 가란 다꼬야!!
        if(offsetX > 0) {
            Vector3 cPos = (Vector3.zero);
            if(offsetX > 930) {
                cPos.x = -(offsetX - 930);
            } else {
                cPos.x = 0;
            }

            cPos.x = Mathf.Round(cPos.x);
            SpringPanel springPanel = SpringPanel.Begin(gridPanel.gameObject, cPos, 13f);
            springPanel.strength = 8f;
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    protected void right()
    {
        // Moves forward by 930 until the offset comes within 930 of boundX, then snaps to boundX.
        // With boundX 2000, offsetX 500 gives cPos.x -1430, and offsetX 1500 gives -2000. Nothing
        // moves once the offset has reached boundX.
        UIScrollView sv = gridPanel.GetComponent<UIScrollView>();

        Bounds bounds = sv.bounds;
        float offsetX = gridPanel.clipOffset.x;
        float boundX = sv.bounds.max.x + sv.bounds.min.x;

        // 오른쪽으로 가란말이야!!!
        if(offsetX < boundX) {
            Vector3 cPos = (Vector3.zero);
            if(offsetX < (boundX - 930)) {
                cPos.x = -(offsetX + 930);
            } else {
                cPos.x = -boundX;
            }

            cPos.x = Mathf.Round(cPos.x);
            SpringPanel springPanel = SpringPanel.Begin(gridPanel.gameObject, cPos, 13f);
            springPanel.strength = 8f;
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void refreshMoveButtonActive()
    {
        UIScrollView sv = gridPanel.GetComponent<UIScrollView>();

        Bounds bounds = sv.bounds;
        float boundX = sv.bounds.max.x + sv.bounds.min.x; // 전체크키 : -boundX
        float offsetX = gridPanel.clipOffset.x;

        // The 1-unit margin keeps an arrow hidden when the offset sits just short of an end. For
        // example, offsetX 0.4 hides the left arrow.
        if(offsetX > 1) {
            leftButtonObj.SetActive(true);
        } else {
            leftButtonObj.SetActive(false);
        }

        if(offsetX < boundX - 1) {
            rightButtonObj.SetActive(true);
        } else {
            rightButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// Rechecks the arrows about every 0.15 seconds plus one frame, so they follow both button
    /// moves and drag scrolling. The first yield holds back the first check for a frame after the
    /// grid was laid out.
    /// </summary>
    IEnumerator delayInitMoveButtonActive() {
        while(true) {
            yield return null;
            refreshMoveButtonActive();
            yield return new WaitForSeconds(0.15f);
        }
    }



    //--------------------------------------------------------------------------------
    // 서버 통신 관련
    //--------------------------------------------------------------------------------
    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        // A missing command gives null, which matches no case, so the reply is ignored; so is any
        // command other than the two handled here.
        JToken rootNode = JsonConvert.DeserializeObject<JToken>(text);
        string command = rootNode.Value<string>("command");
        
        switch(command) {
                
            case "costumeload":
                // loadding 삭제
                CCLog.Log("result : "+ rootNode);
                EVNEREN.ServerData.ServerLoadingDelete();
                
                EVNEREN.ServerData.deleteItem(gridObj);
                
                JArray arrItem = rootNode.Value<JArray>("costumelist");
                if (arrItem != null) {
                    for(int i=0; i<arrItem.Count; i++) {
                        JToken node = arrItem.GetItem(i);
                        if(node != null) {
                            // Entries whose isopen is not 1 get no button. Null entries and a
                            // missing costumelist add nothing.
                            if(node.Value<int>("isopen") == 1) { // 정상
                                GameObject prefabItem = ResourceFactory.Load("prefabs/ShopDialog/ShopCostumeItemButton") as GameObject;
                                GameObject gameObject = ((GameObject)NGUITools.AddChild(gridObj, prefabItem));
                                ShopCostumeItemButton item = gameObject.GetComponent<ShopCostumeItemButton>();
                                item.init(shopParent, node);
                                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                            }
                        }
                    }
                }
                // Lays out the new children at once instead of waiting for the grid's own update.
                grid.repositionNow = true;
                grid.Reposition();

                StartCoroutine(delayInitMoveButtonActive());
                
                break;
            case "notice":
                EVNEREN.ServerData.ServerLoadingDelete();
                // Removes the loading indicator that requestLoad showed, then shows the reply's
                // msg as a toast after looking it up through EVNEREN.Lang.getString.
                EVNEREN.ServerData.showToast(EVNEREN.Lang.getString(rootNode.Value<string>("msg"), false), false);
                break;
        }
    }

    public void requestLoad()
    {
        // 로딩표시
        EVNEREN.ServerData.ServerLoading();
        
        Hashtable jsonTable = new Hashtable();
        jsonTable.Add("lang", EVNEREN.ServerData.lang);
        jsonTable.Add("svr", EVNEREN.ServerData.svr);
        
        jsonTable.Add("platform", EVNEREN.ServerData.platform);
        jsonTable.Add("uid", EVNEREN.ServerData.uid);
        
        jsonTable.Add("command", "costumeload");
        string body = JsonWriter.Serialize(jsonTable);
        
        // The request is given this GameObject and the name "ServerConnect", the method above that
        // handles the costumeload and notice replies.
        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SHOP, gameObject, body, 1, 0, "ServerConnect");
        StartCoroutine(req.send());
    }
    
}
