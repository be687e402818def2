/*
 * Runs a two-step rune trade screen: the player picks a main rune from a filtered, sorted grid,
 * then a material rune of the same grade and rare value, and trade passes both server ids to
 * ZodiacManager.runeTrade. init stores the rune array, sorts it with runeGradeSort, replays the
 * last element tab and, when given a rune, jumps straight to the material step. Every tab, sort or
 * step change rebuilds the grid through setRuneList, which reads currentDialogType,
 * currentRuneType and currentSelectRuneModel to decide which runes get a RuneTradeItemButton. Each
 * item button receives this manager in its init call, and the public select, cancel and
 * showOptionDesc methods are what outside code can call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;

public class RuneTradeManager : MonoBehaviour {

    /// 다이얼로그 타입.
    public enum DAILOG_TYPE
    {
        MAIN_SELECT,          //메인 스탯 선택.
        STUFF_SELECT          //재료 스탯 선택.
    }
    /// <summary>
    /// Starts as MAIN_SELECT, the enum's first value; only mainSelectComplete moves it to
    /// STUFF_SELECT, and only mainSelectCancel moves it back.
    /// </summary>
    public DAILOG_TYPE currentDialogType;                                   //현재 창이 띄어져 있는지.
    /// 룬 정렬 타입.
    private enum RUNE_SORT_TYPE                                             //현재 정렬 타입.
    {
        GRADE_DESC,           //등급 하에서 상으로.
        GRADE_ASC             //등급 상에서 하로.
    }
    private RUNE_SORT_TYPE currentSortType;                                 //현재 정렬 타입.

    private ZodiacManager zodiacManager;                                    //별자리 메니저.

    private Transform gridPanel;                                            //표출되는 칸.
    private UIGrid grid;                                                    //표출 클래스.
    private GameObject gridObject;                                          //표출 오브젝트.
    private UIScrollView scrollView;                                        //칸 스크롤 뷰.
    /// <summary>
    /// Kept in the current sort order; runeGradeSort replaces it with a newly built array at init
    /// and on every sort toggle, and setRuneList walks it in that order.
    /// </summary>
    private JArray runeList;                                                //전체 룬 리스트.
    private JArray equipRuneList;                                           //장착 룬 리스트.

    private UISprite allButtonSprite;                                       //전체 탭 버튼 스프라이트.
    private UISprite redButtonSprite;                                       //불 속성 필터 버튼 스프라이트.
    private UISprite blueButtonSprite;                                      //물 속성 필터 버튼 스프라이트.
    private UISprite yellowButtonSprite;                                    //땅 속성 필터 버튼 스프라이트.
    private UISprite specialButtonSprite;                                   //특수 속성 필터 버튼 스프라이트.

    private UILabel allButtonLabel;                                         //룬 필터 타입 선택 버튼 텍스트.                                    
    private UILabel redButtonLabel;                                         //룬 필터 타입 선택 버튼 텍스트.                                    
    private UILabel blueButtonLabel;                                        //룬 필터 타입 선택 버튼 텍스트.                                    
    private UILabel yellowButtonLabel;                                      //룬 필터 타입 선택 버튼 텍스트.                                    
    private UILabel specialButtonLabel;                                     //특수 버튼 텍스트.

    /// <summary>
    /// Shows ZodiacManager's current and maximum rune counts, not the number of buttons in the
    /// grid.
    /// </summary>
    private UILabel countLabel;                                             //칸에 대한 갯수 적용 라벨.

    private UILabel upgradeGoldLabel;                                       //골드 코스트.
    private UILabel descLabel;                                              //설명.

    private GameObject optionDescPopupObj;                                  //룬에 대한 스텟 설명.
    private UILabel stateNameLabel1;
    private UILabel stateNameLabel2;
    private UILabel stateNameLabel3;
    private UILabel stateNameLabel4;
    private UILabel stateNameLabel5;
    private UILabel stateValueLabel1;
    private UILabel stateValueLabel2;
    private UILabel stateValueLabel3;
    private UILabel stateValueLabel4;
    private UILabel stateValueLabel5;
    /// <summary>
    /// Selected-tab label colour, the 0–255 components 246, 207 and 100 scaled into Unity's 0–1
    /// range; enableColor, plain white, marks every other tab.
    /// </summary>
    private Color activeColor = new Color(246.0f / 255.0f, 207.0f / 255.0f, 100.0f / 255.0f);
    private Color enableColor = new Color(1, 1, 1, 1);

    private GameObject goldPanel;                                           //골드 패널.
    private UILabel sortLabel;                                              //정렬 라벨.                                
    private Transform arrowIconTrans;
    public RuneModel currentSelectRuneModel;                                //현재 선택중인 메인 스탯.
    public RuneModel currentStuffRuneModel;                                 //현재 선택중인 재료 스탯.
    /// <summary>
    /// Number of buttons added by the last setRuneList; reset to 0 at the start of each rebuild.
    /// </summary>
    private int currentStuffCount;                                          //재료 갯수.

    /// <summary>
    /// -1 means no element filter; the red, blue and yellow tabs set 1, 2 and 3, and setRuneList
    /// compares it as a string with RuneModel.runeType, so 2 matches runeType "2". Its value
    /// outlives init, so the next init reapplies the same tab.
    /// </summary>
    private int currentRuneType = -1;                                       //현재 룬 타입.

    private GameObject runeInfoPrefab;                                      //룬 인포창.
    private RuneTradeInfo runeTradeInfo;                                    //룬 인포창 정보.

    private GameObject selectButtonObj;                                     //선정 버튼 오브젝트.
    private GameObject tradeButtonObj;                                      //롱 교배 버튼 오브젝트.

    /// <summary>
    /// Opens the info panel for the rune, records it as the main rune, then calls resetSelectObj on
    /// every item button under the grid; mainSelectComplete refuses to advance until this field is
    /// set.
    /// </summary>
    public void selectMainRune(RuneModel model)                             //메인 재료 선택.
    {
        runeInfoPrefab.SetActive(true);
        runeTradeInfo.init(model, zodiacManager);
        currentSelectRuneModel = model;
        RuneTradeItemButton[] list = gridObject.GetComponentsInChildren<RuneTradeItemButton>();
        for (int i = 0; i < list.Length; i++)
        {
            list[i].resetSelectObj();
        }
    }
    /// <summary>
    /// Records the material rune without changing the dialog step; trade reads it later, and a tab,
    /// sort or step change can clear it again.
    /// </summary>
    public void selectStuffRune(RuneModel model)                            //재료 재료 선택.
    {
        currentStuffRuneModel = model;
        RuneTradeItemButton[] list = gridObject.GetComponentsInChildren<RuneTradeItemButton>();
        for (int i = 0; i < list.Length; i++)
        {
            list[i].resetSelectObj();
        }
    }

    /// <summary>
    /// Clears only the material choice; the main rune and the current step stay as they are.
    /// </summary>
    public void cancelStuffRune()                                         //재료 선택 취소.
    {
        currentStuffRuneModel = null;
    }

    /// <summary>
    /// Sends the trade only when both runes are chosen; with no main rune it toasts CL02947, and
    /// with a main rune but no material it toasts CL02629, the same text the material step shows in
    /// descLabel.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void trade()                                         //교배.
    {

        if (currentSelectRuneModel != null)
        {
            if (currentStuffRuneModel != null)
            {
                zodiacManager.runeTrade(currentSelectRuneModel.serverid, currentStuffRuneModel.serverid);
            }
            else
            {
                ServerData.showToast(Lang.getString("CL02629"));
            }
        }
        else
        {
            ServerData.showToast(Lang.getString("CL02947"));
        }
    }


    /// <summary>
    /// Caches every widget by fixed child path; if a path no longer matches the hierarchy,
    /// FindChild returns null and the GetComponent call on it throws.
    /// </summary>
    private void Awake()
    {
        gridPanel = transform.FindChild("ItemPanel/GridPanel");                     //룬 표출 패널.
        grid = gridPanel.FindChild("Grid").GetComponent<UIGrid>();                  //표출 룬 패널.
        gridObject = grid.gameObject;                                               //표출 룬 오브젝트.
        scrollView = gridPanel.GetComponent<UIScrollView>();                        //스크롤 뷰.

        allButtonSprite = transform.FindChild("ItemPanel/TapButton/AllButton/sprite").GetComponent<UISprite>();            //전체 버튼 스프라이트.
        redButtonSprite = transform.FindChild("ItemPanel/TapButton/RedButton/sprite").GetComponent<UISprite>();            //불 버튼 스프라이트.
        blueButtonSprite = transform.FindChild("ItemPanel/TapButton/BlueButton/sprite").GetComponent<UISprite>();          //물 버튼 스프라이트.
        yellowButtonSprite = transform.FindChild("ItemPanel/TapButton/YellowButton/sprite").GetComponent<UISprite>();      //땅 버튼 스프라이트.
        specialButtonSprite = transform.FindChild("ItemPanel/TapButton/SpecialButton/sprite").GetComponent<UISprite>();    //특수 버튼 스프라이트.
    
        allButtonLabel = transform.FindChild("ItemPanel/TapButton/AllButton/label").GetComponent<UILabel>();            //전체 버튼 라벨.
        redButtonLabel = transform.FindChild("ItemPanel/TapButton/RedButton/label").GetComponent<UILabel>();            //불 버튼 라벨.
        blueButtonLabel = transform.FindChild("ItemPanel/TapButton/BlueButton/label").GetComponent<UILabel>();          //물 버튼 라벨.
        yellowButtonLabel = transform.FindChild("ItemPanel/TapButton/YellowButton/label").GetComponent<UILabel>();      //땅 버튼 라벨.
        specialButtonLabel = transform.FindChild("ItemPanel/TapButton/SpecialButton/label").GetComponent<UILabel>();    //특수 버튼 라벨.

        //룬 슬롯 갯수.
        countLabel = transform.FindChild("ItemPanel/ButtonPanel/RuneAddButton/countLabel").GetComponent<UILabel>();

        sortLabel = transform.FindChild("ItemPanel/ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel>();
        sortLabel.text = Lang.getString("CL02559");

        descLabel = transform.FindChild("ItemPanel/LabelPanel/RuneLabel").GetComponent<UILabel>();
        descLabel.text = Lang.getString("CL02628");
        arrowIconTrans = transform.FindChild("ItemPanel/ButtonPanel/GradeSortButton/ArrowIcon");

        // The select button shown and the trade button hidden is the MAIN_SELECT layout;
        // mainSelectComplete and mainSelectCancel swap the two.
        selectButtonObj = transform.FindChild("ItemPanel/ButtonPanel/SelectButton").gameObject;
        selectButtonObj.SetActive(true);
        tradeButtonObj = transform.FindChild("ItemPanel/ButtonPanel/TradeButton").gameObject;
        tradeButtonObj.SetActive(false);

        runeInfoPrefab = transform.FindChild("runeInfoPrefab").gameObject;          //룬 인포창.
        runeTradeInfo = runeInfoPrefab.GetComponent<RuneTradeInfo>();
        // The info panel stays hidden until selectMainRune opens it.
        runeInfoPrefab.SetActive(false);

        optionDescPopupObj = transform.FindChild("ItemPanel/OptionPanel").gameObject;   //룬 인포창.
        Transform stateTrans = optionDescPopupObj.transform.FindChild("State");
        stateNameLabel1 = stateTrans.FindChild("State1").GetComponent<UILabel>();
        stateNameLabel2 = stateTrans.FindChild("State2").GetComponent<UILabel>();
        stateNameLabel3 = stateTrans.FindChild("State3").GetComponent<UILabel>();
        stateNameLabel4 = stateTrans.FindChild("State4").GetComponent<UILabel>();
        stateNameLabel5 = stateTrans.FindChild("State5").GetComponent<UILabel>();

        stateValueLabel1 = stateTrans.FindChild("State1Value").GetComponent<UILabel>();
        stateValueLabel2 = stateTrans.FindChild("State2Value").GetComponent<UILabel>();
        stateValueLabel3 = stateTrans.FindChild("State3Value").GetComponent<UILabel>();
        stateValueLabel4 = stateTrans.FindChild("State4Value").GetComponent<UILabel>();
        stateValueLabel5 = stateTrans.FindChild("State5Value").GetComponent<UILabel>();

        // The gold panel sits inside the info panel, so it can only be seen while that panel is
        // active; mainSelectComplete shows it and mainSelectCancel hides it.
        goldPanel = transform.FindChild("runeInfoPrefab/GoldPanel").gameObject;
        currentRuneType = -1;
        currentStuffCount = 0;
    }


    /// <summary>
    /// Advances only from MAIN_SELECT with a main rune chosen, otherwise it toasts.
    /// currentDialogType must become STUFF_SELECT before setRuneList, because the rebuild then
    /// applies the material filters, which read currentSelectRuneModel.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void mainSelectComplete()                                           //메인 스탯이 선택되었다.
    {
        if (currentDialogType == DAILOG_TYPE.MAIN_SELECT)
        {
            if (currentSelectRuneModel != null)
            {
                currentDialogType = DAILOG_TYPE.STUFF_SELECT;
                selectButtonObj.SetActive(false);
                tradeButtonObj.SetActive(true);
                goldPanel.SetActive(true);
                setRuneList();
                descLabel.text = Lang.getString("CL02629");
            }
            else
            {
                ServerData.showToast(Lang.getString("CL02947"));
            }
        }
    }

    /// <summary>
    /// Returns to the main step from any state: it restores the button layout, hides the info and
    /// gold panels, clears both chosen runes and rebuilds the grid with main-step filters.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void mainSelectCancel()                                              //메인 선택 취소.
    {
        currentDialogType = DAILOG_TYPE.MAIN_SELECT;
        selectButtonObj.SetActive(true);
        tradeButtonObj.SetActive(false);
        runeInfoPrefab.SetActive(false);
        goldPanel.SetActive(false);
        currentSelectRuneModel = null;
        currentStuffRuneModel = null;
        setRuneList();

        descLabel.text = Lang.getString("CL02628");
    }

    /// <summary>
    /// With a current count of 12 and a maximum of 50 the label reads "12/50".
    /// </summary>
    private void setCountLabel()
    {
        countLabel.text = zodiacManager.getCurrentRuneCount() + "/" + zodiacManager.getMaxRuneCount();
    }

    /// <summary>
    /// Clears only the material choice and only in STUFF_SELECT; the main rune and step are kept,
    /// so the player stays on the material step.
    /// </summary>
    private void stuffAllCancel()                                           //스텟 선정 거부.
    {
        if(currentDialogType == DAILOG_TYPE.STUFF_SELECT)
        {
            currentStuffRuneModel = null;
        }
    }
    /// <summary>
    /// Stores the shared arrays and sorts runeList with the current sort type before any rebuild.
    /// isLoad is true while the remembered tab handler runs, which keeps a material choice when the
    /// dialog is already in STUFF_SELECT; in MAIN_SELECT the handler still calls mainSelectCancel.
    /// </summary>
    public void init(ZodiacManager zodiacManager, JArray runeLsit, JArray equipRuneList , RuneModel selectRuneModel = null)                                //초기화.
    {
        this.zodiacManager = zodiacManager;
        this.runeList = runeLsit;
        this.equipRuneList = equipRuneList;
        runeList = runeGradeSort(runeList);

        isLoad = true;
        // Replays the handler for the remembered tab, so reopening the screen shows the same
        // filter and rebuilds the grid from the new data.
        if (currentRuneType == -1)
        {
            allClicked();
        }
        else if (currentRuneType == 1)
        {
            redClicked(); 
        }
        else if (currentRuneType == 2)
        {
            blueClicked();
        }
        else if (currentRuneType == 3)
        {
            yellowClicked();
        }
        else if (currentRuneType == 4)
        {
            specialClicked();
        }


        // The order matters: mainSelectCancel clears state and returns to MAIN_SELECT,
        // selectMainRune stores the rune and opens its info panel, and mainSelectComplete then
        // passes its null check and rebuilds with material filters.
        if (selectRuneModel != null)
        {
            mainSelectCancel();
            selectMainRune(selectRuneModel);
            mainSelectComplete();
        }
        isLoad = false;
    }

    /// <summary>
    /// True only while init is running; the tab and sort handlers read it to skip stuffAllCancel.
    /// </summary>
    bool isLoad;

    /// <summary>
    /// Each tab handler sets "SubTap2" and activeColor on its own tab and "SubTap1" and enableColor
    /// on the rest. In MAIN_SELECT it calls mainSelectCancel, which already rebuilds the grid, so
    /// the grid is rebuilt twice; in STUFF_SELECT outside init only the material choice is cleared.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void allClicked()   //전체 버튼을 눌렀다.
    {
        allButtonSprite.spriteName = "SubTap2";
        redButtonSprite.spriteName = "SubTap1";
        blueButtonSprite.spriteName = "SubTap1";
        yellowButtonSprite.spriteName = "SubTap1";
        specialButtonSprite.spriteName = "SubTap1";

        allButtonLabel.color = activeColor;
        redButtonLabel.color = enableColor;
        blueButtonLabel.color = enableColor;
        yellowButtonLabel.color = enableColor;
        specialButtonLabel.color = enableColor;

        currentRuneType = -1;
        
        if (currentDialogType == DAILOG_TYPE.MAIN_SELECT)
        {
            mainSelectCancel();
        }
        else if(!isLoad)
        {
            stuffAllCancel();
        }
        setRuneList();
    }

    /// <summary>
    /// Same pattern as allClicked, with filter value 1 for the red tab.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void redClicked()   //불 버튼이 눌렸다. 
    {
        allButtonSprite.spriteName = "SubTap1";
        redButtonSprite.spriteName = "SubTap2";
        blueButtonSprite.spriteName = "SubTap1";
        yellowButtonSprite.spriteName = "SubTap1";
        specialButtonSprite.spriteName = "SubTap1";

        allButtonLabel.color = enableColor;
        redButtonLabel.color = activeColor;
        blueButtonLabel.color = enableColor;
        yellowButtonLabel.color = enableColor;
        specialButtonLabel.color = enableColor;
        currentRuneType = 1;
        if (currentDialogType == DAILOG_TYPE.MAIN_SELECT)
        {
            mainSelectCancel();
        }
        else if (!isLoad)
        {
            stuffAllCancel();
        }
        setRuneList();
    }

    /// <summary>
    /// Same pattern as allClicked, with filter value 2 for the blue tab.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void blueClicked() //물 버튼이 눌렸다. 
    {
        allButtonSprite.spriteName = "SubTap1";
        redButtonSprite.spriteName = "SubTap1";
        blueButtonSprite.spriteName = "SubTap2";
        yellowButtonSprite.spriteName = "SubTap1";
        specialButtonSprite.spriteName = "SubTap1";

        allButtonLabel.color = enableColor;
        redButtonLabel.color = enableColor;
        blueButtonLabel.color = activeColor;
        yellowButtonLabel.color = enableColor;
        specialButtonLabel.color = enableColor;

        currentRuneType = 2;
        if (currentDialogType == DAILOG_TYPE.MAIN_SELECT)
        {
            mainSelectCancel();
        }
        else if (!isLoad)
        {
            stuffAllCancel();
        }
        setRuneList();
    }

    /// <summary>
    /// Same pattern as allClicked, with filter value 3 for the yellow tab.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void yellowClicked() //땅 버튼이 눌렸다.
    {
        allButtonSprite.spriteName = "SubTap1";
        redButtonSprite.spriteName = "SubTap1";
        blueButtonSprite.spriteName = "SubTap1";
        yellowButtonSprite.spriteName = "SubTap2";
        specialButtonSprite.spriteName = "SubTap1";

        allButtonLabel.color = enableColor;
        redButtonLabel.color = enableColor;
        blueButtonLabel.color = enableColor;
        yellowButtonLabel.color = activeColor;
        specialButtonLabel.color = enableColor;

        currentRuneType = 3;
        if (currentDialogType == DAILOG_TYPE.MAIN_SELECT)
        {
            mainSelectCancel();
        }
        else if (!isLoad)
        {
            stuffAllCancel();
        }
        setRuneList();
    }

    /// <summary>
    /// Only shows a toast; the highlighted tab, currentRuneType and the grid stay unchanged.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void specialClicked() //특수 버튼이 눌렸다.
    {
        ServerData.showToast(Lang.getString("CL02653"));
    }

    /// <summary>
    /// Rebuilds the grid from runeList in its sorted order. Each rebuild starts by passing the grid
    /// object to ServerData.deleteItem, then adds one button per rune that passes the filters,
    /// positions them and resets the scroll view.
    /// </summary>
    private void setRuneList()                                                                                  //룬 리스트를 셋업 한다.
    {
        currentStuffCount = 0;
        ServerData.deleteItem(gridObject);
        GameObject prefab = ResourceFactory.Load("prefabs/ZodiacDialog/runeTradeItemButton") as GameObject;
        for (int i = 0; i < runeList.Count; i++)
        {
            
            RuneModel model = new RuneModel(runeList[i]);
            // The filters are nested: element tab match (or no filter), grade below 6,
            // equipPlayerunitId below 0, and a runeType other than "4"; a rune failing any of
            // these is never listed in either step.
            if (currentRuneType == -1 || model.runeType.Equals(currentRuneType.ToString()))
            {
                if (model.grade < 6)
                {
                    if (model.equipPlayerunitId < 0)
                    {
                        if (model.runeType != "4")
                        {
                            // In the main step the only extra condition is max level, so a rune
                            // with runeLevel 9 and maxLevel 10 is left out.
                            if (currentDialogType == DAILOG_TYPE.MAIN_SELECT && model.runeLevel >= model.maxLevel)
                            {
                                currentStuffCount++;
                                GameObject itemObj = NGUITools.AddChild(gridObject, prefab);
                                itemObj.GetComponent<RuneTradeItemButton>().init(this, model);
                            }
                            else if (currentDialogType == DAILOG_TYPE.STUFF_SELECT && currentSelectRuneModel.serverid != model.serverid && 
                                currentSelectRuneModel.grade == model.grade && model.runeLevel >= model.maxLevel && currentSelectRuneModel.rare == model.rare)
                            {
                                // Reached in STUFF_SELECT only for another rune (different
                                // serverid) with the main rune's grade and rare value that is also
                                // at max level; for example, a grade 4 main rune lists only other
                                // max-level grade 4 runes with its rare value.
                                currentStuffCount++;
                                GameObject itemObj = NGUITools.AddChild(gridObject, prefab);
                                itemObj.GetComponent<RuneTradeItemButton>().init(this, model);
                            }
                        }
                    }
                }
            }
        }

        // The grid is repositioned after all children are added, so the layout covers the whole
        // new list.
        grid.Reposition();

        // Count label, scroll press and the coroutine run after every rebuild, including the empty
        // case where no rune passes the filters.
        setCountLabel();
        scrollView.Press(true);
        StartCoroutine(dealyInit());
    }

    /// <summary>
    /// Waits one frame, then moves the grid panel to local (0, -90, 0), zeroes its clip offset and
    /// refreshes the scrollbars, so each rebuild starts from the same scroll position.
    /// </summary>
    IEnumerator dealyInit()
    {
        yield return null;
        gridPanel.localPosition = new Vector3(0, -90, 0);
        gridPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        scrollView.UpdateScrollbars();
    }


    /// <summary>
    /// Toggles the sort direction and turns the arrow icon to +90 or -90 degrees about z, clears
    /// selections the same way the tab handlers do, then re-sorts runeList and rebuilds the grid.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void sortClicked()          //정렬 버튼이 눌렸다.
    {
        if (currentSortType == RUNE_SORT_TYPE.GRADE_DESC)
        {
            currentSortType = RUNE_SORT_TYPE.GRADE_ASC;
            arrowIconTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
        }
        else
        {
            currentSortType = RUNE_SORT_TYPE.GRADE_DESC;
            arrowIconTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        }

        if(currentDialogType == DAILOG_TYPE.MAIN_SELECT)
        {
            mainSelectCancel();
        }
        else if(!isLoad)
        {
            stuffAllCancel();
        }
        // runeList is already in the old order, so re-sorting it builds a new array in the new
        // direction; runes with equal grade and level keep their present relative order.
        runeList = runeGradeSort(runeList);
        setRuneList();
    }

    /// <summary>
    /// Insertion sort over parsed RuneModels: each rune is inserted before the first placed rune it
    /// should precede, or at the end, so equal keys keep input order. With GRADE_DESC, input (grade
    /// 3, +2), (5, +0), (3, +5) becomes (3, +5), (3, +2), (5, +0); with GRADE_ASC it becomes (5,
    /// +0), (3, +5), (3, +2).
    /// </summary>
    private JArray runeGradeSort(JArray array)
    {
        BetterList<SortObj> list = new BetterList<SortObj>();
        for(int i = 0; i < array.Count; i++)
        {
            JToken item = array[i];
            SortObj model = new SortObj();
            RuneModel runeModel = new RuneModel(item);
            model.model = runeModel;
            model.index = i;
            list.Add(model);
        }

        BetterList<SortObj> lastList = new BetterList<SortObj>();
        if (currentSortType == RUNE_SORT_TYPE.GRADE_DESC)
        {
            for (int i = 0; i < list.size; i++)
            {
                int targetNum = 0;
                for (int j = 0; j < lastList.size; j++)
                {
                    if (list[i].model.grade < lastList[j].model.grade)
                    {
                        break;
                    }
                    if (list[i].model.grade == lastList[j].model.grade)
                    {
                        if (list[i].model.runeLevel > lastList[j].model.runeLevel)
                        {
                            break;
                        }
                    }
                    targetNum++;
                }
                lastList.Insert(targetNum, list[i]);
            }
        }
        else if( currentSortType == RUNE_SORT_TYPE.GRADE_ASC)
        {
            for (int i = 0; i < list.size; i++)
            {
                int targetNum = 0;
                for (int j = 0; j < lastList.size; j++)
                {
                    if (list[i].model.grade > lastList[j].model.grade)
                    {
                        break;
                    }
                    if (list[i].model.grade == lastList[j].model.grade)
                    {
                        if (list[i].model.runeLevel > lastList[j].model.runeLevel)
                        {
                            break;
                        }
                    }
                    targetNum++;
                }
                lastList.Insert(targetNum, list[i]);
            }
        }

        // Builds the result from the input array's tokens by their stored index, so the output has
        // the same entries as the input in the new order.
        JArray returnArr = new JArray();
        for (int i = 0; i < lastList.size; i++)
        {
            returnArr.Add(array[lastList[i].index]);
        }
        lastList.Clear();

        return returnArr;
    }

    /// <summary>
    /// Pairs a parsed RuneModel with its position in the input array so the sort can compare parsed
    /// fields and then pick the matching token back out.
    /// </summary>
    private struct SortObj
    {
        public RuneModel model;
        public int index;
    }

    /// <summary>
    /// Fills five name/value rows: row 1 from the main option, rows 2 to 5 from randomOption1 to
    /// randomOption4, and clears any row whose option id is null or empty. Percent stats are
    /// written with one decimal and a trailing "%", others with the float's default text.
    /// </summary>
    public void showOptionDesc(RuneModel model)                                     //옵션 설명
    {
        optionDescPopupObj.SetActive(true);
        if (!string.IsNullOrEmpty(model.optionId))
        {
            stateNameLabel1.text = ServerData.changeStateName(model.optionId);
            string optionId = model.optionId;
            float optionValue = ServerData.changeStateValue(optionId, model.optionValue);
            float optionIncValue = 0;
            bool percent = ServerData.statePercent(optionId);
            StringBuilder sb = new StringBuilder();
            // With percent formatting, 12.34 becomes "12.3"; otherwise the value is appended as
            // is, for example 250 stays "250".
            if (percent)
            {
                sb.Append(string.Format("{0:F1}",optionValue));
            }
            else
            {
                sb.Append(optionValue);
            }
            
            // Only an upgraded rune shows the increment after the bracketed tag and a plus sign,
            // so base 5 with increment 1.5 on a percent stat reads "5.0", the tag, "+1.5%". Unlike
            // rows 2 to 5, this row is shown whatever the value's sign.
            if (model.runeLevel > 0)
            {
                optionIncValue = ServerData.changeStateValue(optionId, model.optionIncValue);
                sb.Append( "[cffe14]+");
                if(percent)
                {
                    sb.Append(string.Format("{0:F1}", optionIncValue));
                }
                else
                {
                    sb.Append(optionIncValue);
                }
            }
            if(percent)
            {
                sb.Append("%");
            }
            stateValueLabel1.text = sb.ToString();
        }
        else
        {
            stateNameLabel1.text = string.Empty;
            stateValueLabel1.text = string.Empty;
        }
        // For random options the name is still written when the converted value is 0 or below, but
        // the value text is cleared, so such a row shows a name with no number.
        if (!string.IsNullOrEmpty(model.randomOption1))
        {
            stateNameLabel2.text = ServerData.changeStateName(model.randomOption1);
            string optionId = model.randomOption1;
            float optionValue = ServerData.changeStateValue(optionId, model.randomOptionValue1);
            bool percent = ServerData.statePercent(optionId);
            StringBuilder sb = new StringBuilder();
            if (percent)
            {
                sb.Append(string.Format("{0:F1}", optionValue));
            }
            else
            {
                sb.Append(optionValue);
            }
            if (percent)
            {
                sb.Append("%");
            }
            if (optionValue > 0)
            {
                stateValueLabel2.text = sb.ToString();
            }
            else
            {
                stateValueLabel2.text = string.Empty;
            }
        }
        else
        {
            stateNameLabel2.text = string.Empty;
            stateValueLabel2.text = string.Empty;
        }
        if (!string.IsNullOrEmpty(model.randomOption2))
        {
            stateNameLabel3.text = ServerData.changeStateName(model.randomOption2);
            string optionId = model.randomOption2;
            float optionValue = ServerData.changeStateValue(optionId, model.randomOptionValue2);
            bool percent = ServerData.statePercent(optionId);
            StringBuilder sb = new StringBuilder();
            if (percent)
            {
                sb.Append(string.Format("{0:F1}", optionValue));
            }
            else
            {
                sb.Append(optionValue);
            }
            if (percent)
            {
                sb.Append("%");
            }
            if (optionValue > 0)
            {
                stateValueLabel3.text = sb.ToString();
            }
            else
            {
                stateValueLabel3.text = string.Empty;
            }
        }
        else
        {
            stateNameLabel3.text = string.Empty;
            stateValueLabel3.text = string.Empty;
        }
        if (!string.IsNullOrEmpty(model.randomOption3))
        {
            stateNameLabel4.text = ServerData.changeStateName(model.randomOption3);
            string optionId = model.randomOption3;
            float optionValue = ServerData.changeStateValue(optionId, model.randomOptionValue3);
            bool percent = ServerData.statePercent(optionId);
            StringBuilder sb = new StringBuilder();
            if (percent)
            {
                sb.Append(string.Format("{0:F1}", optionValue));
            }
            else
            {
                sb.Append(optionValue);
            }
            if (percent)
            {
                sb.Append("%");
            }
            if (optionValue > 0)
            {
                stateValueLabel4.text = sb.ToString();
            }
            else
            {
                stateValueLabel4.text = string.Empty;
            }
        }
        else
        {
            stateNameLabel4.text = string.Empty;
            stateValueLabel4.text = string.Empty;
        }
        if (!string.IsNullOrEmpty(model.randomOption4))
        {
            stateNameLabel5.text = ServerData.changeStateName(model.randomOption4);
            string optionId = model.randomOption4;
            float optionValue = ServerData.changeStateValue(optionId, model.randomOptionValue4);
            bool percent = ServerData.statePercent(optionId);
            StringBuilder sb = new StringBuilder();
            if (percent)
            {
                sb.Append(string.Format("{0:F1}", optionValue));
            }
            else
            {
                sb.Append(optionValue);
            }
            if (percent)
            {
                sb.Append("%");
            }
            if (optionValue > 0)
            {
                stateValueLabel5.text = sb.ToString();
            }
            else
            {
                stateValueLabel5.text = string.Empty;
            }
        }
        else
        {
            stateNameLabel5.text = string.Empty;
            stateValueLabel5.text = string.Empty;
        }

    }

    /// <summary>
    /// Hides the option popup that showOptionDesc opens; the row texts stay until the next
    /// showOptionDesc call.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void disableOptionPanel()  //옵션 패널을 폐쇄한다.
    {
        optionDescPopupObj.SetActive(false);
    }
}
