/*
 * Plays the ten-pick summon result sequence. init must supply the result array and summon panel
 * before delayAppearItems reaches its item loop, about two seconds after Start. Start hides both
 * buttons, loads prefabs and fixes eleven landing positions; delayAppearItems animates the scene,
 * spawns one item per entry, plays a character animation if any entry has rarity 1 or more, then
 * unlocks the items and the open-all button. Items report through itemOpenCallback, and once all
 * are opened the close button appears; close fades out, asks the panel to reload and destroys this
 * dialog.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class ShopUnit10PickDialog : MonoBehaviour
{
    private ShopSummonPanel shopParent;
    /// <summary>
    /// Spawned items in spawn order; used to unlock them, open them all and check whether all are
    /// open.
    /// </summary>
    private BetterList<ShopUnit10PickItem> itemList = new BetterList<ShopUnit10PickItem>();
    private GameObject itemPrefab;
    private GameObject closeButtonObj;
    private GameObject allOpenButtonObj;
    private bool canClose;
    private GameObject itemContainer;
    private Vector3[] endPosArray;
    private JArray itemArray;
    private GameObject twelveDiscipleObj;

    /// <summary>
    /// Set on the first open-all click and never cleared, so later clicks do nothing.
    /// </summary>
    private bool isOpen;

    private void Awake()
    {
        Transform t = base.transform;

        closeButtonObj = t.FindChild("ButtonPanel").FindChild("CloseButton").gameObject;
        allOpenButtonObj = t.FindChild("ButtonPanel").FindChild("AllButton").gameObject;


    }

    // Use this for initialization
    private void Start()
    {
        ServerData.dialogFadeIn(false, true);
        
        closeButtonObj.SetActive(false);
        allOpenButtonObj.SetActive(false);

        this.itemPrefab = (GameObject) ResourceFactory.Load("prefabs/ShopDialog/shopRandomItemButton");
        ResourceFactory.Load("prefabs/ShopDialog/SummonEffectBluePrefab");
        this.itemContainer = base.transform.FindChild("itemcontainer").gameObject;
        base.StartCoroutine(this.delayAppearItems());

        GameObject skyObj = base.transform.FindChild("container").FindChild("sky").gameObject;
        // The sky drifts slowly over 40 seconds while the rest of the intro plays.
        iTween.MoveTo(skyObj, iTween.Hash(new object[] { "x", -380, "islocal", true, "time", 40f, "easetype", iTween.EaseType.linear }));

        float outX1 = 360f;
        float outX2 = 240f;
        float outX3 = 120f;
        float outY1 = 228f;
        float outCenterY = 0f;
        float outY2 = -228f;

        // Eleven landing spots: four across the top from left to right, the right middle, four
        // across the bottom from right to left, the left middle, then the center; entry i lands at
        // endPosArray[i].
        this.endPosArray = new Vector3[11] { new Vector3(-outX1, outY1, 0), new Vector3(-outX3, outY1, 0), new Vector3(outX3, outY1, 0), new Vector3(outX1, outY1, 0),
            new Vector3(outX2, outCenterY, 0),
            new Vector3(outX1, outY2, 0), new Vector3(outX3, outY2, 0), new Vector3(-outX3, outY2, 0), new Vector3(-outX1, outY2, 0),
            new Vector3(-outX2, outCenterY, 0), new Vector3(0, outCenterY, 0)};

    }

    private IEnumerator delayAppearItems()
    {
        yield return new WaitForSeconds(1f);

        Transform tran = base.transform;
        Transform tweenContainer = tran.FindChild("container");

        GameObject floorObj = tweenContainer.FindChild("floor").gameObject;
        iTween.MoveTo(floorObj, iTween.Hash("y", -368, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));

        GameObject skyObj = base.transform.FindChild("container").FindChild("sky").gameObject;
        iTween.ScaleTo(skyObj, iTween.Hash("x", 1.1f, "y", 1.1f, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));

        GameObject Objects = tweenContainer.FindChild("Objects").gameObject;

        iTween.ScaleTo(Objects, iTween.Hash("x", 1.0f, "y", 1.0f, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.MoveTo(Objects, iTween.Hash("y", -80, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));

        yield return new WaitForSeconds(1f);

        GameObject skyFogObj = tweenContainer.FindChild("skyfog").gameObject;
        TweenAlpha.Begin(skyFogObj, 1f, 1f);

        // At most 11 items are spawned, 0.1 s apart; entries past the eleventh get no item, and
        // with fewer entries the later positions go unused.
        for (int i = 0; i < itemArray.Count && i < 11; i++)
        {
            this.tweenItem(this.endPosArray[i], i);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1.4f); //초딩 나와야 되니까 더 기다림

        // Only the first entry with rarity 1 or more plays the animation because of the break; if
        // there is none, the items unlock right away.
        for (int i = 0; i < itemArray.Count; i++)
        {
            int rarity = itemArray[i].Value<int>("rarity");
            //12명의 조교들 등장할 레어리티 예외처리
            if (rarity >= 1)
            {
                GameObject twelveObj = (GameObject)ResourceFactory.Load("prefabs/ShopDialog/twelveDisciple10PickPrefab");

                yield return new WaitForSeconds(1f); //초등 나올 타이밍 끝날때까지 기다림

                twelveDiscipleObj = NGUITools.AddChild(base.transform.FindChild("AddPanel").gameObject, twelveObj);

                SkeletonAnimation twelveDiscipleAni = twelveDiscipleObj.GetComponentInChildren<SkeletonAnimation>();
                twelveDiscipleAni.state.SetAnimation(0, "in", false);
                yield return new WaitForSeconds(2f); //초등 pose 유지
                twelveDiscipleAni.state.SetAnimation(0, "stand", true);
                twelveDiscipleAni.state.SetAnimation(0, "out", false);
                // The End handler removes itself and hides the object, so it runs once per
                // animation.
                twelveDiscipleAni.state.End += this.twelveDiscipleAniEndHandler;
                TweenAlpha.Begin(twelveDiscipleObj, 1f, 0f);

                break;
            }
        }

        // Items become clickable only after the intro and any character animation have finished.
        for (int i = 0; i < itemList.size; i++)
        {
            itemList[i].setCanClick();
        }
        allOpenButtonObj.SetActive(true);

    }

    private void twelveDiscipleAniEndHandler(Spine.AnimationState state, int trackIndex)
    {
        state.End -= this.twelveDiscipleAniEndHandler;
        this.twelveDiscipleObj.SetActive(false);
    }

    private void tweenItem(Vector3 endPos, int index)
    {
        GameObject child = NGUITools.AddChild(itemContainer, itemPrefab);
        // Each item starts off-screen at (800, 800); init receives its entry and its landing
        // position.
        child.transform.localPosition = new Vector3(800f, 800f, 0f);
        ShopUnit10PickItem comp = child.GetComponent<ShopUnit10PickItem>();
        comp.init(this, itemArray[index],endPos);
        itemList.Add(comp);
    }
    public void init(JArray list, ShopSummonPanel shopParent)
    {
        itemArray = list;
        this.shopParent = shopParent;
    }

    [Beebyte.Obfuscator.SkipRename]
    private void allOpenClicked()
    {
        if (!isOpen)
        {
            isOpen = true;
            allOpenButtonObj.SetActive(false);
            base.StartCoroutine(this.delayAllOpen());
        }
    }

    private IEnumerator delayAllOpen()
    {
        // The unopened items are collected at click time, then opened one at a time 0.2 s apart.
        BetterList<ShopUnit10PickItem> notOpenList = new BetterList<ShopUnit10PickItem>();
        for (int i = 0; i < itemList.size; i++)
        {
            if (!itemList[i].isOpened())
            {
                notOpenList.Add(itemList[i]);
            }
        }

        for (int i = 0; i < notOpenList.size; i++)
        {
            notOpenList[i].itemOpen();
            yield return new WaitForSeconds(0.2f);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    public void itemOpenCallback()
    {
        // Despite its name, the flag is set when any spawned item is still unopened; the close
        // button appears only when every item reports opened.
        bool isAllOpenCallbacked = false;
        for (int i = 0; i < itemList.size; i++)
        {
            if (!itemList[i].isOpened())
            {
                isAllOpenCallbacked = true;
                break;
            }
        }
        if (!isAllOpenCallbacked)
        {
            closeButtonObj.SetActive(true);
            allOpenButtonObj.SetActive(false);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    public void close()
    {
        base.StartCoroutine(this.delayClose());
    }

    private IEnumerator delayClose()
    {
        // Fades out, waits 0.3 s, asks the panel to reload its summon data when one was given,
        // destroys this dialog and fades back in.
        ServerData.dialogFadeIn(true, true);
        
        yield return new WaitForSeconds(0.3f);

        if (shopParent != null)
        {
            shopParent.requestSummonLoad();
        }

        Destroy(base.gameObject);
        ServerData.dialogFadeIn(false, true);

    }
}
