/*
 * Plays the reveal of a ten-pick summon. The caller passes the result array and the parent panel
 * to init. Start hides both buttons, lays out the target positions and starts delayAppearItems.
 * That coroutine animates the backdrop and flies in one item per result. If any result has rarity
 * 1, it plays a one-off Spine animation. Then it lets items be clicked and shows the open-all
 * button. Items report back through itemOpenCallback, which shows the close button once every item
 * is open. close fades out, asks the parent to reload its summon data and destroys the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Spine;

public class shopRandom10PickDialog : MonoBehaviour
{
	private GameObject itemPrefab;
	private ShopSummonPanel shopParent;

	private GameObject closeButtonObj;
	private GameObject allOpenButtonObj;
	private bool canClose = false;

	private GameObject itemContainer;
	private Vector3[] endPosArray;
	/// <summary>
	/// Set only by init. It must be assigned before delayAppearItems reaches its item loop, about
	/// two seconds after Start.
	/// </summary>
	private JArray itemArray;

	private BetterList<ShopRandom10PickItem> itemList = new BetterList<ShopRandom10PickItem>();
	private GameObject twelveDiscipleObj;

	/// <summary>
	/// When true, the special animation plays even if no item has rarity 1.
	/// </summary>
	private bool raritytest = false;

	/// <summary>
	/// Guards the open-all button so a second click does nothing.
	/// </summary>
	private bool isOpen=false;

	private void Awake()
	{
		GameObject root = gameObject;
		Transform trans = root.transform;
		closeButtonObj = trans.FindChild("ButtonPanel").FindChild("CloseButton").gameObject;
		allOpenButtonObj = trans.FindChild("ButtonPanel").FindChild("AllButton").gameObject;
	}

	private void Start()
	{
		ServerData.dialogFadeIn(false, true);

		// Both buttons stay hidden until the items have arrived, so the player cannot open or
		// close the dialog mid-animation.
		closeButtonObj.SetActive(false);
		allOpenButtonObj.SetActive(false);
		itemPrefab = ResourceFactory.Load("prefabs/ShopDialog/shopRandom10PickItem") as GameObject;
		ResourceFactory.Load("prefabs/ShopDialog/SummonEffectBluePrefab");
		itemContainer = transform.FindChild("itemcontainer").gameObject;
		StartCoroutine(delayAppearItems());

		GameObject skyObj = transform.FindChild("container").FindChild("sky").gameObject;
		// Slow 40-second linear drift of the sky, running under all later animations.
		iTween.MoveTo(skyObj, iTween.Hash("x", -380, "islocal", true, "time", 40f, "easetype", iTween.EaseType.linear));


		float item1XPos = -360f;
		float item2XPos = -120f;
		float item3XPos = -240f;
		float item1YPos = 228;
		float item2YPos = 0;
		float item3YPos = -228;

		// Eleven targets, matching the cap in the spawn loop. Four go along the top row at x -360,
		// -120, 120 and 360 with y 228. Then come right-middle (240, 0), the bottom row from 360
		// back to -360 at y -228, left-middle (-240, 0), and last the centre (0, 0). Items
		// therefore fill a clockwise ring and then the middle.
		endPosArray = new Vector3[]{
			new Vector3(item1XPos, item1YPos, 0),
			new Vector3(item2XPos, item1YPos, 0),
			new Vector3(-item2XPos, item1YPos, 0),
			new Vector3(-item1XPos, item1YPos, 0),
			new Vector3(-item3XPos, item2YPos, 0),
			new Vector3(-item1XPos, item3YPos, 0),
			new Vector3(-item2XPos, item3YPos, 0),
			new Vector3(item2XPos, item3YPos, 0),
			new Vector3(item1XPos, item3YPos, 0),
			new Vector3(item3XPos, item2YPos, 0),
			new Vector3(0, item2YPos, 0)
		};
	}

	private IEnumerator delayAppearItems()
	{
		yield return new WaitForSeconds(1f);

		Transform tran = transform;
		Transform tweenContainer = tran.FindChild("container");
		GameObject floorObj = tweenContainer.FindChild("floor").gameObject;
		iTween.MoveTo(floorObj, iTween.Hash("y", -368, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));

		GameObject skyObj = transform.FindChild("container").FindChild("sky").gameObject;
		iTween.ScaleTo(skyObj, iTween.Hash("x", 1.1f, "y", 1.1f, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));


		GameObject Objects = tweenContainer.FindChild("Objects").gameObject;
		iTween.ScaleTo(Objects, iTween.Hash("x", 1f, "y", 1f, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.MoveTo(Objects, iTween.Hash("y", -80, "islocal", true, "time", 2.6f, "easetype", iTween.EaseType.easeInOutSine));

		yield return new WaitForSeconds(1f);

		GameObject skyFogObj = tweenContainer.FindChild("skyfog").gameObject;
		TweenAlpha.Begin(skyFogObj, 1f, 1f);

		// Both limits apply: fewer than 11 results spawn fewer items, and results past the
		// eleventh are never shown. Each spawn waits 0.1 s, so 10 items take about one second.
		for (int i=0; i < itemArray.Count && i < 11; i++)
		{
			tweenItem(endPosArray[i], i);
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(1.4f);

		// This scan covers the whole result array, not only the spawned items. The break plays the
		// special animation at most once, however many rarity-1 results there are.
		for (int i=0; i < itemArray.Count; i++)
		{
			int rarity = itemArray[i].Value<int>("rarity");
			if (rarity == 1 || raritytest)
			{
				GameObject twelveObj = ResourceFactory.Load("prefabs/ShopDialog/twelveDisciple10PickPrefab") as GameObject;

				yield return new WaitForSeconds(1f);
				twelveDiscipleObj = NGUITools.AddChild(transform.FindChild("AddPanel").gameObject, twelveObj);
				SkeletonAnimation twelveDiscipleAni = twelveDiscipleObj.GetComponentInChildren<SkeletonAnimation>();
				twelveDiscipleAni.state.SetAnimation(0, "in", false);

				yield return new WaitForSeconds(2f);
				// Both calls use track 0, so "out" replaces "stand" right away.
				twelveDiscipleAni.state.SetAnimation(0, "stand", true);
				twelveDiscipleAni.state.SetAnimation(0, "out", false);
				// The end handler is subscribed only after the animations are set. The coroutine
				// does not wait for it and goes on to enable clicks at once.
				twelveDiscipleAni.state.End += twelveDiscipleAniEndHandler;
				TweenAlpha.Begin(twelveDiscipleObj, 1f, 0f);
				break;
			}
		}

		for (int i=0; i < itemList.size; i++)
		{
			itemList[i].setCanClick();
		}

		allOpenButtonObj.SetActive(true);
	}

	private void twelveDiscipleAniEndHandler(Spine.AnimationState state, int trackIndex)
	{
		// The handler removes itself first so it runs only once. It then hides the animation
		// object and calls setDiciple on every item.
		state.End -= twelveDiscipleAniEndHandler;
		twelveDiscipleObj.SetActive(false);

		for (int i=0; i < itemList.size; i++)
		{
			itemList[i].setDiciple();
		}
	}

	private void tweenItem(Vector3 endPos, int index)
	{
		GameObject obj = NGUITools.AddChild(itemContainer, itemPrefab);
		// Each item starts at local (800, 800). The real target goes to the item's own init.
		obj.transform.localPosition = new Vector3(800, 800, 0);
		ShopRandom10PickItem item = obj.GetComponent<ShopRandom10PickItem>();
		CCLog.Log("itemArray is : " + itemArray[index].ToString());
		CCLog.Log("end pos is : " + endPos.ToString());
		// Passing this lets the item reach itemOpenCallback on this dialog.
		item.init(this, itemArray[index], endPos);

		itemList.Add(item);
	}

	public void init(JArray list, ShopSummonPanel shopParent)
	{
		itemArray = list;
		this.shopParent = shopParent;
	}


	[Beebyte.Obfuscator.SkipRename]
	private void allOpenClicked()
	{
		if(!isOpen){
		isOpen=true;
		allOpenButtonObj.SetActive(false);
		StartCoroutine(delayAllOpen());
		}
	}

	private IEnumerator delayAllOpen()
	{
		// Unopened items are collected before any is opened, so the set is fixed at click time.
		// They then open one every 0.2 s.
		BetterList<ShopRandom10PickItem> notOpenList = new BetterList<ShopRandom10PickItem>();
		for (int i=0; i < itemList.size; i++)
		{
			if (itemList[i].isOpened() == false)
			{
				notOpenList.Add(itemList[i]);
			}
		}
		for (int i=0; i < notOpenList.size; i++)
		{
			notOpenList[i].itemOpen();
			yield return new WaitForSeconds(0.2f);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	public void itemOpenCallback()
	{
		bool opencheck = false;
		// Stops at the first unopened item. With an empty itemList the check passes at once and
		// the close button appears.
		for (int i=0; i < itemList.size; i++)
		{
			if (itemList[i].isOpened() == false)
			{
				opencheck = true;
				break;
			}
		}

		if (opencheck == false)
		{
			closeButtonObj.SetActive(true);
			allOpenButtonObj.SetActive(false);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		StartCoroutine(delayClose());
	}

	private IEnumerator delayClose()
	{
		// Called with true here. The final call uses false, the same arguments Start uses.
		ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		if (shopParent != null)
		{
			// The parent reload is skipped when init was never given a parent.
			shopParent.requestSummonLoad();
		}
		// Destroy takes effect at the end of the frame, so the fade call below still runs.
		Destroy(gameObject);

		ServerData.dialogFadeIn(false, true);
	}
}
