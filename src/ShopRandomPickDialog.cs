/*
 * Shows the result of a shop summon. init loads a list of JSON results, moves the highest-grade
 * entry to the end, and the dialog plays background and optional twelve-disciple Spine animations
 * before revealing one unit, one item button or a ring of item buttons. The first tap or skip
 * starts the timed summonResult coroutine. Later taps go to close, which jumps to the final layout
 * through directShowSummonResult or directShowItemList before it really closes. Closing waits on
 * deltaTime, which Update counts once a reveal finishes, and on the single unit's skipend flag.
 * delayPreload reads kind and isTwelveDisciplePick two frames after Start, so init has to have run
 * by then.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class ShopRandomPickDialog : MonoBehaviour {

    /// <summary>
    /// Seconds that must pass on the close timer before a multi-result or single-item dialog can
    /// close, as checked in close.
    /// </summary>
    const float SKIP_DELAY =  1.0f;
    /// <summary>
    /// The same gate for a single unit; Update also stops counting deltaTime once it passes this
    /// value.
    /// </summary>
    const float SKIP_1UNITDELAY = 3.0f;

    /// <summary>
    /// Seconds since a reveal finished. Update only advances it while isCloseDeltaStart is true,
    /// and every path that ends a reveal resets it to zero.
    /// </summary>
    private float deltaTime;
    private bool isCloseDeltaStart = false;
	private ShopSummonPanel shopParent;
    private JArray list;
    private Transform infoPanel;
    private GameObject cardButtonObj;
    private GameObject oneItemObj;
    private GameObject unitItemPanel;
    private SkeletonAnimation mainBGAnim;
    private BoxCollider closeBoxCol;

    private int list_count;
    private bool isDataLoaded= false;
    /// <summary>
    /// init sets this only for one-result lists. showItem then reveals with no wait, and close
    /// treats it as a reveal still in progress.
    /// </summary>
    private bool isSummonAniRunning= false;

    private UILabel titleLabel;
    private UILabel titleLabel1;
    private UILabel textLabel;
    private UILabel textLabel1;

    string kind;

    GameObject[] itemObj;
    int objCount;
    GameObject unitObject;
    string type;
	/// <summary>
	/// Set once the first tap or skip has started summonResult; after that, taps go to close.
	/// </summary>
	bool isFirstClicked;

    GameObject closeButton;
    Transform backTextBar;

    /// <summary>
    /// Set in init when the first unit's rarity is at least 1. It adds the twelve-disciple overlay,
    /// whose intro must end before a tap can start the result.
    /// </summary>
    bool isTwelveDisciplePick= false;
    bool isTwelveDiscipleAniEnd= false;
    SkeletonAnimation twelveDiscipleAni;
    GameObject twelveDiscipleObj;

    /// <summary>
    /// skip ignores input until delayPreload sets this, two frames after Start.
    /// </summary>
    bool canSkip= false;
    /// <summary>
    /// Set by the first fast-forward of a single-unit pick. The next skip closes the dialog once
    /// the unit's reveal is done.
    /// </summary>
    bool skipClick= false;
    /// <summary>
    /// Keeps skip from restarting the background "att" animation after it has been started once.
    /// </summary>
    bool startBGanim= false;

    /// <summary>
    /// Caches child objects by fixed names. The close collider starts disabled, and a tap or skip
    /// enables it when the result starts playing.
    /// </summary>
    void Awake() {
        Transform mTrans= transform;

        Transform purachasePanel= mTrans.FindChild("PurachasePanel");
        Transform buttonPanel= purachasePanel.FindChild("ButtonPanel");
        Transform mainBGPanel= mTrans.FindChild("MainBG");

        closeButton = purachasePanel.FindChild("CloseButton").gameObject;
        mainBGAnim= mainBGPanel.FindChild("MainAnim").GetComponent<SkeletonAnimation>();
        
        closeBoxCol= closeButton.GetComponent<BoxCollider>();
        closeBoxCol.enabled= false;

        cardButtonObj = buttonPanel.FindChild("CardButton").gameObject;
        oneItemObj = buttonPanel.FindChild("OneItem").gameObject;
        unitItemPanel = buttonPanel.FindChild("unitItemPanel").gameObject;
        infoPanel = purachasePanel.FindChild("InfoPanel");

        titleLabel = infoPanel.FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>();
        textLabel = infoPanel.FindChild("LabelPanel").FindChild("Text").GetComponent<UILabel>();
        titleLabel1 = infoPanel.FindChild("LabelPanel").FindChild("Title1").GetComponent<UILabel>();
        textLabel1 = infoPanel.FindChild("LabelPanel").FindChild("Text1").GetComponent<UILabel>();
       
        backTextBar = infoPanel.FindChild("MainBG");
        isDataLoaded = false;
        isSummonAniRunning = false;
    }

    void Start() {
        StartCoroutine(delayPreload());
    }
        
    /// <summary>
    /// Waits two frames before reading kind and isTwelveDisciplePick, which init sets. It then
    /// preloads the item button prefab and starts the idle animations; canSkip is set only here.
    /// </summary>
    IEnumerator delayPreload() {
        yield return null;
        yield return null;

        ResourceFactory.Load("prefabs/ShopDialog/SummonItemButton");

        if ( isTwelveDisciplePick ) {
            GameObject twelveObj= ResourceFactory.Load("prefabs/ShopDialog/twelveDisciplePickPrefab") as GameObject;
            twelveDiscipleObj= NGUITools.AddChild(transform.FindChild("AddPanel").gameObject, twelveObj);
            twelveDiscipleAni= twelveDiscipleObj.GetComponentInChildren<SkeletonAnimation>();
            twelveDiscipleAni.state.SetAnimation(0, "in", false);
            canSkip= true;

            // Until this wait ends and isTwelveDiscipleAniEnd is set, clicked sends taps to close
            // instead of starting the result.
            yield return new WaitForSeconds(2.0f);

            // The idle loops are set only if no tap has already switched the background to "att".
            if ( !isFirstClicked ) {
                twelveDiscipleAni.state.SetAnimation(0, "stand", true);
                mainBGAnim.state.SetAnimation(0, "stand_S", true);
            }
            isTwelveDiscipleAniEnd= true;
        } else {
            canSkip= true;
            // This is an exact match, unlike the Contains checks elsewhere; a kind that only
            // contains "unit" gets the plain "stand" loop.
            if ( kind.CompareTo("unit") == 0 ) {
                mainBGAnim.state.SetAnimation(0, "stand_6", true);
            } else {
                mainBGAnim.state.SetAnimation(0, "stand", true);
            }
        }
    }

    private void OnClick() {

    }

    /// <summary>
    /// Stores the results, sets the intro labels, reorders the list and, for unit kinds, builds the
    /// single-unit view from list[0]. The caller's JArray is the object that gets reordered.
    /// </summary>
    public void init(JArray list, string kind, ShopSummonPanel shopParent = null ) {

		this.shopParent = shopParent;
        this.list = list;
        this.list_count = list.Count;
        this.kind = kind;
        bool isItem = false;
        
        // For one-result lists isSummonAniRunning starts true. isItem picks where the grade is
        // read in the loop below.
        if(kind.Contains("unit")) {
            if(list_count == 1) {
                isSummonAniRunning = true;
                titleLabel1.text = Lang.getString("CL00273");
            } else {
                titleLabel1.text = Lang.getString("CL00273");
            }
            isItem = true;
        } else {
            if(list_count == 1) {
                isSummonAniRunning = true;
                titleLabel1.text = Lang.getString("CL00274");
            } else {
                titleLabel1.text = Lang.getString("CL00274");
            }
            isItem = false;
        }
        
        textLabel.text = Lang.getString("CL00634");

        // Multi-result lists show the ring panel at once; summonResult clears and refills it.
        if(list_count > 1) {
            unitItemPanel.SetActive(true);
        }

        //item 에 대한 예외사항
        if(!kind.Equals("item")) {
            // 그레이드가 높은 객체 하나를 마지막 object로 설정
            int grade= 0;
            int _grade= 0;
            int highIndex = -1;

            JToken token = null;

            // Finds the first entry with the strictly highest positive grade and moves it to the
            // end, so it is revealed last. For example, grades [2, 5, 3] give highIndex 1 and the
            // list becomes [2, 3, 5]. Ties keep the earliest entry, and if no grade is above 0
            // nothing moves. Non-unit kinds read the grade from the nested accessory object.
            for(int i = 0; i < list.Count; i++) {
                token = list[i];
                if(token != null) {
                    _grade = isItem ? token.Value<int>("grade") : token.Value<JToken>("accessory").Value<int>("grade");

                    if(grade < _grade) {
                        highIndex = i;
                        grade = _grade;
                    }
                }
            }

            // Nothing moves when the best entry is already last.
            if(highIndex > -1 && highIndex != list.Count - 1) {
                token = list[highIndex];
                list.RemoveAt(highIndex);
                list.Add(token);
            }
        }

        if(kind.Contains("unit")) {
            // Built for every unit kind, including multi-result ones, from list[0] as it stands
            // after the reorder.
            unitObject = NGUITools.AddChild(oneItemObj, ResourceFactory.Load("prefabs/ShopDialog/ShopRandomPickOneUnit") as GameObject) as GameObject;
            unitObject.GetComponent<ShopRandomPickOneUnit>().init(list[0]);
            unitObject.SetActive(false);

            // The rarity of list[0] decides whether the overlay is used. "effect2" plays once, and
            // delayPreload later replaces it.
            int rarity = list[0].Value<int>("rarity");
            if(rarity >= 1) {
                isTwelveDisciplePick= true;
                mainBGAnim.state.SetAnimation(0, "effect2", false);
            }
        }
    }

    [SkipRename]
    public void clicked() {
        if ( !isFirstClicked ) {
            if ( !isTwelveDisciplePick || (isTwelveDisciplePick && isTwelveDiscipleAniEnd) ) {
                isFirstClicked = true;
                mainBGAnim.state.SetAnimation(0, "att", false);

                if ( isTwelveDisciplePick ) {
                    twelveDiscipleAni.state.SetAnimation(0, "out", false);
                    // The handler removes itself and hides the overlay when "out" ends.
                    twelveDiscipleAni.state.End += twelveDiscipleAniEndHandler;
                    TweenAlpha.Begin(twelveDiscipleObj, 1.0f, 0.0f);
                }

                StartCoroutine(summonResult());
                closeBoxCol.enabled= true;
                ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_one_buy") as AudioClip, 1f);
            } else {
                close();
            }
        } else {
            close();
        }        
    }

    [SkipRename]
    public void skip() {
        if ( !canSkip ) {
            return;
        }

        if ( !isFirstClicked && ( !isTwelveDisciplePick || (isTwelveDisciplePick && isTwelveDiscipleAniEnd) ) ) {
            isFirstClicked = true;

            if ( !startBGanim ) {
                startBGanim= true;
                mainBGAnim.state.SetAnimation(0, "att", false);
                // Resets any speed-up so the normal start plays at normal speed.
                mainBGAnim.state.TimeScale= 1.0f;
            }

            if ( isTwelveDisciplePick ) {
                twelveDiscipleAni.state.SetAnimation(0, "out", false);
                twelveDiscipleAni.state.End += twelveDiscipleAniEndHandler;
                twelveDiscipleAni.state.TimeScale= 1.0f;

                TweenAlpha.Begin(twelveDiscipleObj, 1.0f, 0.0f);
            }

            StartCoroutine(summonResult());
            closeBoxCol.enabled= true;
            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_one_buy") as AudioClip, 1f);
        } else {
            if ( !skipClick ) {
                if(list_count == 1 && kind.Contains("unit")) {
                    skipClick= true;
                    if ( !startBGanim ) {
                        startBGanim= true;
                        mainBGAnim.state.SetAnimation(0, "att", false);
                    }

                    mainBGAnim.state.TimeScale= 5.0f;

                    if ( isTwelveDisciplePick ) {
                        twelveDiscipleAni.state.TimeScale= 5.0f;

                        // Reached when the overlay intro was still playing, so the first branch
                        // refused to start; the result starts here instead.
                        if ( !isFirstClicked ) {
                            isFirstClicked = true;
                            twelveDiscipleAni.state.SetAnimation(0, "out", false);
                            twelveDiscipleAni.state.End += twelveDiscipleAniEndHandler;
                            TweenAlpha.Begin(twelveDiscipleObj, 1.0f, 0.0f);
                            StartCoroutine(summonResult());
                            closeBoxCol.enabled= true;
                            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_one_buy") as AudioClip, 1f);
                        }
                    }

                    // Stops iTween tweens on this dialog and its children and makes the info panel
                    // fully visible.
                    iTween.Stop(gameObject, true);
                    infoPanel.GetComponent<UIPanel>().alpha= 1f;

                    unitObject.SetActive(true);
                    unitObject.GetComponent<ShopRandomPickOneUnit>().skipanim();

                    // Sets the same final state summonResult reaches for one unit, without its
                    // waits, and starts the close timer.
                    isSummonAniRunning = false;
                    isCloseDeltaStart = true;
                    deltaTime = 0f;

                    backTextBar.localPosition = new Vector3(220, -145, 0);

                    textLabel.text = Lang.getString("CL00635");

                    cardButtonObj.SetActive(false);

                    titleLabel.gameObject.SetActive(true);
                    titleLabel1.gameObject.SetActive(false);

                    textLabel1.gameObject.SetActive(false);

                    titleLabel.text = Lang.getString("CL00637");

                    isDataLoaded = true;
                    closeButton.SetActive(true);
                }
            } else {
                // Closes only after the unit's reveal has set skipend.
                if ( unitObject.GetComponent<ShopRandomPickOneUnit>().skipend ) {
                    StartCoroutine(endskip());
                }
            }
        }
    }

    IEnumerator endskip() {
        yield return new WaitForSeconds(0.2f);
        
        close();
    }

    /// <summary>
    /// Detaches itself before hiding the overlay, so each subscription runs once.
    /// </summary>
    void twelveDiscipleAniEndHandler(Spine.AnimationState state, int trackIndex) {
        twelveDiscipleAni.state.End -= twelveDiscipleAniEndHandler;
        twelveDiscipleObj.SetActive(false);
    }

    /// <summary>
    /// Timed reveal. It fades the info panel out over 1 s and builds the result views after a
    /// delay: 3.8 s for several results or one item, 0.7 s for one unit. After two more 1 s steps
    /// it swaps the labels, fades the panel back in, marks the data loaded and shows the close
    /// button.
    /// </summary>
    IEnumerator summonResult() {
        TweenAlpha.Begin(infoPanel.gameObject, 1.0f, 0.0f);

        itemObj = new GameObject[list_count];
        objCount = 0;

        GameObject item = ResourceFactory.Load("prefabs/ShopDialog/SummonItemButton") as GameObject;

        if(list_count > 1) {
            yield return new WaitForSeconds(3.8f);

            unitItemPanel.SetActive(true);
            ServerData.deleteItem(unitItemPanel);

            // Indices 0 to 9 sit on a ring and index 10 in its centre; any further entries keep
            // the prefab's position.
            for(int i = 0; i < list_count; i++) {
                itemObj[i] = NGUITools.AddChild(unitItemPanel, item) as GameObject;
                itemObj[i].GetComponent<SummonItemButton>().init(list[i], false);

                switch (i) {
                    case 0:
                        itemObj[i].transform.localPosition = new Vector3(55, 70, 0);
                        break;
                    case 1:
                        itemObj[i].transform.localPosition = new Vector3(175, -20, 0);
                        break;
                    case 2:
                        itemObj[i].transform.localPosition = new Vector3(222, -140, 0);
                        break;
                    case 3:
                        itemObj[i].transform.localPosition = new Vector3(175, -260, 0);
                        break;
                    case 4:
                        itemObj[i].transform.localPosition = new Vector3(55, -350, 0);
                        break;
                    case 5:
                        itemObj[i].transform.localPosition = new Vector3(-55, -350, 0);
                        break;
                    case 6:
                        itemObj[i].transform.localPosition = new Vector3(-175, -260, 0);
                        break;
                    case 7:
                        itemObj[i].transform.localPosition = new Vector3(-222, -140, 0);
                        break;
                    case 8:
                        itemObj[i].transform.localPosition = new Vector3(-175, -20, 0);
                        break;
                    case 9:
                        itemObj[i].transform.localPosition = new Vector3(-55, 70, 0);
                        break;
                    case 10:
                        itemObj[i].transform.localPosition = new Vector3(0, -140, 0);
                        break;
                }
            }

            // Every button starts hidden; showItem enables them one at a time.
            for(int i = 0; i < itemObj.Length; i++) {
                itemObj[i].SetActive(false);
            }

            // Lists of more than ten use a shifted panel offset.
            if ( list_count > 10 ) {
                unitItemPanel.transform.localPosition = new Vector3(-254, 155, -10);
            } else {
                unitItemPanel.transform.localPosition = new Vector3(-200, 0, -10);
            }

            StartCoroutine(showItem());

        } else {
            // One unit: the view built in init is shown and the close timer starts at once.
            if(kind.Contains("unit")) {
                yield return new WaitForSeconds(0.7f);

                unitObject.SetActive(true);
                isSummonAniRunning = false;

                isCloseDeltaStart = true;
                deltaTime = 0f;

                backTextBar.localPosition = new Vector3(220, -145, 0);
            } else {
                yield return new WaitForSeconds(3.8f);

                // list_count is 1 here, so this builds one item button at a fixed offset.
                for(int i = 0; i < list_count; i++) {
                    itemObj[i] = NGUITools.AddChild(oneItemObj, item) as GameObject;
                    itemObj[i].GetComponent<SummonItemButton>().init(list[i], true);
                    itemObj[i].transform.localPosition = new Vector3(108, 0, 0);
                }

                StartCoroutine(showItem());
            }
        }

        textLabel.text = Lang.getString("CL00635");

        yield return new WaitForSeconds(1.0f);

        cardButtonObj.SetActive(false);

        yield return new WaitForSeconds(1.0f);

        titleLabel.gameObject.SetActive(true);
        titleLabel1.gameObject.SetActive(false);

        textLabel1.gameObject.SetActive(false);
        TweenAlpha.Begin(infoPanel.gameObject, 0.5f, 1.0f);

        // The title depends on kind. A plain "item" result whose first entry has type "item" gets
        // its name and count formatted into the text.
        if(kind.Contains("unit")) {
            titleLabel.text = Lang.getString("CL00637");
        } else if(kind.Equals("item") && list[0].Value<string>("type").Equals("item")) {
            titleLabel.text = LangFormatString.formatString(Lang.getString("CL00638")
                                                          , new string[]{list[0].Value<string>("name"), list[0].Value<string>("count")});
        } else {
            titleLabel.text = Lang.getString("CL00636");
        }

        isDataLoaded = true;
        closeButton.SetActive(true);
    }

    /// <summary>
    /// Skips straight to the final layout. It stops every coroutine on this component
    /// (summonResult, showItem, delayPreload), fades the overlay, builds the same views as
    /// summonResult with no waits, and reveals every button through directShowItemList.
    /// </summary>
    void directShowSummonResult() {
        CCLog.Log("shopRandomPickDialog / directShowSummonResult()");
        StopAllCoroutines();

        // The overlay is faded only when it exists and its intro has not finished yet.
        if ( isTwelveDisciplePick && !isTwelveDiscipleAniEnd && twelveDiscipleObj != null ) {
            twelveDiscipleAni.state.SetAnimation(0, "out", false);
            twelveDiscipleAni.state.End += twelveDiscipleAniEndHandler;
            TweenAlpha.Begin(twelveDiscipleObj, 1.0f, 0.0f);
        }

        // Panel alpha starts at zero; the tween below brings it back to 1 over 0.5 s.
        infoPanel.GetComponent<UIPanel>().alpha= 0.0f;

        itemObj = new GameObject[list_count];
        objCount = 0;

        GameObject item = ResourceFactory.Load("prefabs/ShopDialog/SummonItemButton") as GameObject;

        if(list_count > 1) {
            unitItemPanel.SetActive(true);
            ServerData.deleteItem(unitItemPanel);

            for(int i = 0; i < list_count; i++) {
                itemObj[i] = NGUITools.AddChild(unitItemPanel, item) as GameObject;
                itemObj[i].GetComponent<SummonItemButton>().init(list[i], false);

                switch (i) {
                    case 0:
                        itemObj[i].transform.localPosition = new Vector3(55, 70, 0);
                        break;
                    case 1:
                        itemObj[i].transform.localPosition = new Vector3(175, -20, 0);
                        break;
                    case 2:
                        itemObj[i].transform.localPosition = new Vector3(222, -140, 0);
                        break;
                    case 3:
                        itemObj[i].transform.localPosition = new Vector3(175, -260, 0);
                        break;
                    case 4:
                        itemObj[i].transform.localPosition = new Vector3(55, -350, 0);
                        break;
                    case 5:
                        itemObj[i].transform.localPosition = new Vector3(-55, -350, 0);
                        break;
                    case 6:
                        itemObj[i].transform.localPosition = new Vector3(-175, -260, 0);
                        break;
                    case 7:
                        itemObj[i].transform.localPosition = new Vector3(-222, -140, 0);
                        break;
                    case 8:
                        itemObj[i].transform.localPosition = new Vector3(-175, -20, 0);
                        break;
                    case 9:
                        itemObj[i].transform.localPosition = new Vector3(-55, 70, 0);
                        break;
                    case 10:
                        itemObj[i].transform.localPosition = new Vector3(0, -140, 0);
                        break;
                }
            }

            for(int i = 0; i < itemObj.Length; i++) {
                itemObj[i].SetActive(false);
            }

            if ( list_count > 10 ) {
                unitItemPanel.transform.localPosition = new Vector3(-254, 155, -10);
            } else {
                unitItemPanel.transform.localPosition = new Vector3(-200, 0, -10);
            }

            directShowItemList();

        } else {
            if(kind.Contains("unit")) {
                unitObject.SetActive(true);
                isSummonAniRunning = false;

                isCloseDeltaStart = true;
                deltaTime = 0f;

                backTextBar.localPosition = new Vector3(220, -145, 0);
            } else {
                for(int i = 0; i < list_count; i++) {
                    itemObj[i] = NGUITools.AddChild(oneItemObj, item) as GameObject;
                    itemObj[i].GetComponent<SummonItemButton>().init(list[i], true);
                    itemObj[i].transform.localPosition = new Vector3(108, 0, 0);
                }

                directShowItemList();
            }
        }

        textLabel.text = Lang.getString("CL00635");

        cardButtonObj.SetActive(false);

        titleLabel.gameObject.SetActive(true);
        titleLabel1.gameObject.SetActive(false);

        textLabel1.gameObject.SetActive(false);
        TweenAlpha.Begin(infoPanel.gameObject, 0.5f, 1.0f);

        if(kind.Contains("unit")) {
            titleLabel.text = Lang.getString("CL00637");
        } else if(kind.Equals("item") && list[0].Value<string>("type").Equals("item")) {
            titleLabel.text = LangFormatString.formatString(Lang.getString("CL00638")
                                                          , new string[]{list[0].Value<string>("name"), list[0].Value<string>("count")});
        } else {
            titleLabel.text = Lang.getString("CL00636");
        }

        isDataLoaded = true;
    }

    /// <summary>
    /// Reveals one button per call and then starts itself again. Each step waits 0.5 s, or no time
    /// while isSummonAniRunning is set, so with ten buttons the last one starts 4.5 s after the
    /// first. After the last button it clears the running flag and starts the close timer.
    /// </summary>
    private IEnumerator showItem() {
        CCLog.Log("shopRandomPickDialog / showItem()");

        if(objCount < itemObj.Length) {
            float waitTime = 0.5f;
			if(isSummonAniRunning) {
				waitTime = 0f;
			}

            // objCount advances here, so directShowItemList knows which buttons are still hidden.
            StartCoroutine(itemObj[objCount++].GetComponent<SummonItemButton>().enableItem());

            yield return new WaitForSeconds(waitTime);
            StartCoroutine(showItem());

        } else {
            isSummonAniRunning = false;
            isCloseDeltaStart = true;
            deltaTime = 0f;
        }
    }

    [SkipRename]
    private void close() {
        if(list_count == 1 && kind.Contains("unit")) {
            if(deltaTime > SKIP_1UNITDELAY || unitObject.GetComponent<ShopRandomPickOneUnit>().skipend) {
				if(shopParent != null)
				{
					shopParent.requestSummonLoad();
				}
                StartCoroutine(delayClose());
            }
        } else {
            if(!isDataLoaded) {
                directShowSummonResult();
            } else if(isSummonAniRunning) {
                directShowItemList();
            } else if(deltaTime > SKIP_DELAY) {
				if(shopParent != null)
				{
					shopParent.requestSummonLoad();
				}
                StartCoroutine(delayClose());
            }
        }
    }

    /// <summary>
    /// Fades the screen, waits 0.3 s, destroys the dialog and fades back. Destroy takes effect at
    /// the end of the frame, so the last call still runs.
    /// </summary>
    IEnumerator delayClose() {
        ServerData.dialogFadeIn(true, true);

        yield return new WaitForSeconds(0.3f);
		Destroy(gameObject);

        ServerData.dialogFadeIn(false, true);
    }
        
    /// <summary>
    /// Reveals every button from objCount on without animation, sets the finished state and starts
    /// the close timer.
    /// </summary>
    private void directShowItemList() {
        CCLog.Log("shopRandomPickDialog / directShowItemList()");

        StopCoroutine("showItem");

        for(int i = objCount; i < list_count; i++) {
            itemObj[i].GetComponent<SummonItemButton>().directShowItem();
        }


        isDataLoaded = true;
        isSummonAniRunning = false;
        isCloseDeltaStart = true;
        deltaTime = 0f;
    }

    /// <summary>
    /// Counts deltaTime up after a reveal has finished. Counting stops just past 3 s, which is
    /// above both close delays, so once stopped deltaTime stays above them.
    /// </summary>
    void Update() {
        if(isCloseDeltaStart) {
            deltaTime += Time.deltaTime;
            if(deltaTime > SKIP_1UNITDELAY) {
                isCloseDeltaStart = false;
            }
        }
    }
}
