/*
 * Drives a four-tab reward dialog with rank, daily, rank-table and legend (arena) lists, each with
 * its own tab button, view and scrolling grid. Awake finds every piece by child name under Panel
 * and then opens the rank tab. init fills each tab from a JArray by cloning one row prefab per
 * entry and passing that entry to the row's init, skipping any tab whose array is null. The tab
 * click handlers show one view and highlight its button, and every list fill or tab switch
 * schedules dealyRankInit to reset that tab's scroll panel a frame later.
 */
using System.Collections;
using Beebyte.Obfuscator;

using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class PvpRewardDialogManager : MonoBehaviour {

    /// <summary>
    /// References for the rank, daily and rank-table tabs, set once in Awake. Each tab has a view,
    /// a button background sprite and label, and a drag panel that holds a grid and a scroll view.
    /// </summary>
    GameObject rankView, dailyView, ranktableView;
    UISprite rankButtonSprite, dailyButtonSprite, ranktableButtonSprite;
    UILabel rankButtonLabel, dailyButtonLabel, ranktableButtonLabel;
    Transform rankPanel, dailyPanel, ranktablePanel;
    UIGrid rankTable, dailyTable, ranktableTable;
    UIScrollView rankScrollView, dailyScrollView, ranktableScrollView;

    /// <summary>
    /// The same set of references for the fourth tab, which Awake wires to the arenaView object and
    /// the ArenaButton.
    /// </summary>
    GameObject legendView;
    UISprite legendButtonSprite;
    UILabel legendButtonLabel;
    Transform legendPanel;
    UIGrid legendTable;
    UIScrollView legendScrollView;

    /// <summary>
    /// Label colour of the selected tab (RGB 246, 207, 100 scaled to 0..1); labels of unselected
    /// tabs use the white in enableColor.
    /// </summary>
    Color activeColor = new Color(246 / 255f, 207/ 255f, 100 / 255f);
    Color enableColor = new Color(1f, 1f, 1f);

    /// <summary>
    /// Every FindChild path here must match the prefab hierarchy. If a child is missing, the
    /// following GetComponent or .gameObject access throws and the dialog fails in Awake.
    /// </summary>
    void Awake(){

        var panelTr = transform.FindChild("Panel");
        var baseUITr = panelTr.FindChild("baseUI");

        rankView = panelTr.FindChild("rankView").gameObject;
        dailyView = panelTr.FindChild("dailyView").gameObject;
        ranktableView = panelTr.FindChild("ranktableView").gameObject;

        var rankButtonTr = baseUITr.FindChild("rankButton");
        var dailyButtonTr = baseUITr.FindChild("dailyButton");
        var ranktableButtonTr = baseUITr.FindChild("RanktableButton");

        rankButtonSprite = rankButtonTr.FindChild("Background").GetComponent<UISprite>();
        dailyButtonSprite = dailyButtonTr.FindChild("Background").GetComponent<UISprite>();
        ranktableButtonSprite = ranktableButtonTr.FindChild("Background").GetComponent<UISprite>();

        rankButtonLabel = rankButtonTr.FindChild("Label").GetComponent<UILabel>();
        dailyButtonLabel = dailyButtonTr.FindChild("Label").GetComponent<UILabel>();
        ranktableButtonLabel = ranktableButtonTr.FindChild("Label").GetComponent<UILabel>();

        rankPanel = rankView.transform.FindChild("dragPanel");
        rankTable = rankPanel.FindChild("table").GetComponent<UIGrid>();
        rankScrollView = rankPanel.GetComponent<UIScrollView>();

        dailyPanel = dailyView.transform.FindChild("dragPanel");
        dailyTable = dailyPanel.FindChild("table").GetComponent<UIGrid>();
        dailyScrollView = dailyPanel.GetComponent<UIScrollView>();
        
        ranktablePanel = ranktableView.transform.FindChild("dragPanel");
        ranktableTable = ranktablePanel.FindChild("table").GetComponent<UIGrid>();
        ranktableScrollView = ranktablePanel.GetComponent<UIScrollView>();

        legendView = panelTr.FindChild("arenaView").gameObject;
        var legendButtonTr = baseUITr.FindChild("ArenaButton");
        legendButtonSprite = legendButtonTr.FindChild("Background").GetComponent<UISprite>();
        legendButtonLabel = legendButtonTr.FindChild("Label").GetComponent<UILabel>();
        legendPanel = legendView.transform.FindChild("dragPanel");
        legendTable = legendPanel.FindChild("table").GetComponent<UIGrid>();
        legendScrollView = legendPanel.GetComponent<UIScrollView>();
        // Runs last, after all references exist, so the dialog always opens on the rank tab with
        // the other three hidden.
        rankClicked();
    }


    /// <summary>
    /// The four arrays are handled independently. A null array leaves that tab's current rows as
    /// they are, and an empty array adds no rows. Each row is a clone of a per-tab prefab, parented
    /// to the tab's grid and initialised with its own array element.
    /// </summary>
    public void init(JArray rankList, JArray dailyList,JArray ranktableList,JArray legendtableList){

        // 랭킹 생성
        if( rankList != null){
            var parent = rankTable.gameObject;
            var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardRankItem") as GameObject;                        
            ServerData.deleteItem(parent);
            for(int i=0;i<rankList.Count;i++){
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardRankItem>().init(rankList[i]);
            }            

            // Reposition lays the new rows out at once, and repositionNow asks the grid to lay
            // them out again on its next update.
            rankTable.Reposition();
            rankTable.repositionNow = true;
            rankScrollView.Press(true);
            
            // Resets the scroll one frame later, after this frame's layout. This runs even when
            // this tab is not the one on screen.
            StartCoroutine(dealyRankInit(rankPanel));
        }

        // 일일 생성
        if( dailyList != null){
            var parent = dailyTable.gameObject;
            var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardDailyItem") as GameObject;            
            ServerData.deleteItem(parent);
            for(int i=0;i<dailyList.Count;i++){
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardDailyItem>().init(dailyList[i]);
            }
            
            dailyTable.Reposition();
            dailyTable.repositionNow = true;
            dailyScrollView.Press(true);
            
            StartCoroutine(dealyRankInit(dailyPanel));
        }

        
        // 보상 테이블 생성
        if( ranktableList != null){
            var parent = ranktableTable.gameObject;
            var prefab = ResourceFactory.Load("prefabs/PVP/pvpRankTableItem") as GameObject;            
            ServerData.deleteItem(parent);
            for(int i=0;i<ranktableList.Count;i++){
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardRanktableItem>().init(ranktableList[i]);
            }
            
            ranktableTable.Reposition();
            ranktableTable.repositionNow = true;
            ranktableScrollView.Press(true);
            
            StartCoroutine(dealyRankInit(ranktablePanel));
        }


        // arenaReward
        if(legendtableList != null){
            var parent = legendTable.gameObject;
            var prefab = ResourceFactory.Load("prefabs/PVP/arenaRewardRankItem") as GameObject;
            ServerData.deleteItem(parent);
            for(int i=0;i<legendtableList.Count;i++){
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<ArenaRewardRankItem>().init(legendtableList[i]);
            }
        }

    }
    /// <summary>
    /// Waits one frame, then moves the drag panel back to local (0, -28, 0) and zeroes the UIPanel
    /// clip offset, which undoes any scrolling. It runs as a coroutine on this component, so the
    /// dialog must be active.
    /// </summary>
    IEnumerator dealyRankInit(Transform gridPanel){
        yield return null;

        gridPanel.transform.localPosition = new Vector3(0f,-28f,0f);
        gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
    }
        

    /// <summary>
    /// Every tab handler follows the same pattern. Only the chosen button's background is active
    /// and its label gets activeColor, while the other three labels go back to enableColor. Only
    /// the matching view is enabled, and its scroll panel is reset a frame later. Adding a tab
    /// means changing all four handlers.
    /// </summary>
    [SkipRename] void rankClicked(){
        rankButtonSprite.gameObject.SetActive(true);
        dailyButtonSprite.gameObject.SetActive(false);
        ranktableButtonSprite.gameObject.SetActive(false);
        legendButtonSprite.gameObject.SetActive(false);
        rankButtonLabel.color = activeColor;
        dailyButtonLabel.color = enableColor;
        ranktableButtonLabel.color = enableColor;
        legendButtonLabel.color = enableColor;
        rankView.SetActive(true);
        dailyView.SetActive(false);
        ranktableView.SetActive(false);
        legendView.SetActive(false);

        StartCoroutine(dealyRankInit(rankPanel));
    }

    /// <summary>
    /// Daily tab, using dailyView and dailyPanel.
    /// </summary>
    [SkipRename] void dailyClicked(){
        rankButtonSprite.gameObject.SetActive(false);
        dailyButtonSprite.gameObject.SetActive(true);
        ranktableButtonSprite.gameObject.SetActive(false);
        legendButtonSprite.gameObject.SetActive(false);
        rankButtonLabel.color = enableColor;
        dailyButtonLabel.color = activeColor;
        ranktableButtonLabel.color = enableColor;
        legendButtonLabel.color = enableColor;
        rankView.SetActive(false);
        dailyView.SetActive(true);
        ranktableView.SetActive(false);
        legendView.SetActive(false);

        StartCoroutine(dealyRankInit(dailyPanel));
    }

    
    /// <summary>
    /// Rank-table tab, using ranktableView and ranktablePanel.
    /// </summary>
    [SkipRename] void ranktableClicked(){
        rankButtonSprite.gameObject.SetActive(false);
        dailyButtonSprite.gameObject.SetActive(false);
        ranktableButtonSprite.gameObject.SetActive(true);
        legendButtonSprite.gameObject.SetActive(false);
        rankButtonLabel.color = enableColor;
        dailyButtonLabel.color = enableColor;
        ranktableButtonLabel.color = activeColor;
        legendButtonLabel.color = enableColor;
        rankView.SetActive(false);
        dailyView.SetActive(false);
        ranktableView.SetActive(true);
        legendView.SetActive(false);
        StartCoroutine(dealyRankInit(ranktablePanel));
    }
    
    /// <summary>
    /// Legend tab; its view and button are the arenaView and ArenaButton objects found in Awake.
    /// </summary>
    [SkipRename] void legendClicked(){
        rankButtonSprite.gameObject.SetActive(false);
        dailyButtonSprite.gameObject.SetActive(false);
        ranktableButtonSprite.gameObject.SetActive(false);
        legendButtonSprite.gameObject.SetActive(true);
        rankButtonLabel.color = enableColor;
        dailyButtonLabel.color = enableColor;
        ranktableButtonLabel.color = enableColor;
        legendButtonLabel.color = activeColor;
        rankView.SetActive(false);
        dailyView.SetActive(false);
        ranktableView.SetActive(false);
        legendView.SetActive(true);
        StartCoroutine(dealyRankInit(legendPanel));
    }

    /// <summary>
    /// Destroys the whole dialog object, including all its rows.
    /// </summary>
    [SkipRename] void closeClicked(){

        Destroy(gameObject);
    }
}
