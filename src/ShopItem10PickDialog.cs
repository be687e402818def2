/*
 * Runs a reveal screen for up to eleven summoned rewards. init passes in the server's JSON result
 * array and the owning shop panel. Start hides both buttons, sets the slot positions and starts
 * delayAppearItems, which animates the backdrop and then spawns one ShopItem10PickItem per entry
 * with a timed stagger. Each item reports back through itemOpenCallback once its contents are
 * shown, and the close button appears only when no item is still unrevealed. Closing fades the
 * screen, asks the shop panel to reload its summon data when one was given, and destroys the
 * dialog.
 */
using UnityEngine;
using System.Collections;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ShopItem10PickDialog : MonoBehaviour 
{
	private ShopSummonPanel shopParent = null;

	private GameObject itemPrefab;
	private GameObject closeButtonObj;
	private GameObject allOpenButtonObj;
	private bool canClose = false;

	private GameObject itemContainer;

	private BetterList<ShopItem10PickItem> itemList = new BetterList<ShopItem10PickItem>();
	private Vector3[] endPosArray;
	private JArray itemArray;

	/// <summary>
	/// Must be called before delayAppearItems reaches its spawn loop, which reads itemArray.
	/// shopParent may stay null, in which case closing skips the reload.
	/// </summary>
	public void init(JArray list, ShopSummonPanel shopParent)
	{
		itemArray = list;
		this.shopParent = shopParent;
	}

	void Awake()
	{
		Transform myTran = transform;

		// Looked up in Awake so that Start can hide both buttons before the first frame is drawn.
		closeButtonObj = myTran.FindChild("ButtonPanel").FindChild("CloseButton").gameObject;
		allOpenButtonObj = myTran.FindChild("ButtonPanel").FindChild("AllButton").gameObject;
	}

	void Start () 
	{
		ServerData.dialogFadeIn();
		closeButtonObj.SetActive(false);
		allOpenButtonObj.SetActive(false);

		itemPrefab = ResourceFactory.Load("prefabs/ShopDialog/ShopItem10PickItem") as GameObject;
		ResourceFactory.Load("prefabs/ShopDialog/SummonEffectBluePrefab");
		itemContainer = transform.FindChild("itemcontainer").gameObject; 

		StartCoroutine(delayAppearItems());

		GameObject skyObj = transform.FindChild("container").FindChild("sky").gameObject;
		iTween.MoveTo(skyObj, iTween.Hash("x", -380,
		                                  "islocal", true,
		                                  "time", 40f,
		                                  "easetype", iTween.EaseType.linear));

		float lineXValue0 = -360;
		float lineXValue1 = -120;
		float lineXValue2 = -240;
		float lineYValue0 = 228;
		float lineYValue1 = 0;
		float lineYValue2 = -228;

		// Eleven slots, one per spawnable item. Indices 0 to 3 run left to right along the top row
		// (x -360, -120, 120, 360 at y 228), 4 sits at x 240 on the middle row, 5 to 8 run right
		// to left along the bottom row at y -228, 9 is at x -240 and 10 is the centre. Items
		// therefore fill a loop around the edge before the middle.
		endPosArray = new Vector3[] 
		{
			new Vector3(lineXValue0 , lineYValue0, 0), // line 0
			new Vector3(lineXValue1 , lineYValue0, 0),// line 0
			new Vector3(-lineXValue1 , lineYValue0, 0),// line 0
			new Vector3(-lineXValue0 , lineYValue0, 0),// line 0
			
			new Vector3(-lineXValue2 , lineYValue1, 0), // line 1
			
			new Vector3(-lineXValue0 , lineYValue2, 0), // line 2
			new Vector3(-lineXValue1 , lineYValue2, 0), // line 2
			new Vector3(lineXValue1 , lineYValue2, 0), // line 2
			new Vector3(lineXValue0 , lineYValue2, 0), // line 2
			
			new Vector3(lineXValue2 , lineYValue1, 0),// line 1
			
			new Vector3(0 , lineYValue1, 0)// line 1
		};

	}

	private IEnumerator delayAppearItems()
	{
		yield return new WaitForSeconds(1f);

		Transform tran = transform;
		Transform tweenContainer = tran.FindChild("container");
		
		GameObject floorObj = tweenContainer.FindChild("floor").gameObject;
		iTween.MoveTo(floorObj, iTween.Hash("y", -368,
		                                    "islocal", true,
		                                    "time", 2.6f,
		                                    "easetype", iTween.EaseType.easeOutElastic));
		
		GameObject skyObj = transform.FindChild("container").FindChild("sky").gameObject;
		iTween.ScaleTo(skyObj, iTween.Hash("x", 1.1f,
		                                   "y", 1.1f,
		                                   "islocal", true,
		                                   "time", 2.6f,
		                                   "easetype", iTween.EaseType.easeOutElastic));

		GameObject Objects = tweenContainer.FindChild("Objects").gameObject;
		iTween.ScaleTo(Objects, iTween.Hash("x", 1f,
		                                    "y", 1f,
		                                    "islocal", true,
		                                    "time", 2.6f,
		                                    "easetype", iTween.EaseType.easeOutElastic));
		
		iTween.MoveTo(Objects, iTween.Hash("y", -80,
		                                   "islocal", true,
		                                   "time", 2.6f,
		                                   "easetype", iTween.EaseType.easeOutElastic));

		yield return new WaitForSeconds(1f);

		GameObject skyFogObj = tweenContainer.FindChild("skyfog").gameObject;
		TweenAlpha.Begin(skyFogObj, 1f, 1f);

		// Both bounds are needed because the slot table holds eleven positions, so entries past
		// the eleventh are never shown. With eleven entries, the spawns span 1.1 s at 0.1 s each.
		for (int i = 0 ; i < itemArray.Count && i < 11; i++)
		{
			tweenItem(endPosArray[i], i);
			yield return new WaitForSeconds(0.1f);
		}

		// Each item needs 1.3 s to fly to its slot, so waiting 1.4 s after the last spawn keeps
		// clicks off until every box has landed.
		yield return new WaitForSeconds(1.4f);

		for (int i = 0 ; i < itemList.size ; i++)
		{
			itemList[i].setCanClick();
		}

		allOpenButtonObj.SetActive(true);
	}
	
	void tweenItem(Vector3 endPos, int index)
	{
		GameObject itemObj = NGUITools.AddChild(itemContainer, itemPrefab);
		itemObj.transform.localPosition = new Vector3(-800f,-800f,0f);

		ShopItem10PickItem item = itemObj.GetComponent<ShopItem10PickItem>();
		item.init(this, itemArray[index], endPos);
		itemList.Add(item);

	}

	/// <summary>
	/// Stops a second press from starting another staggered open.
	/// </summary>
	private bool isOpen = false;
	[SkipRename]
	void allOpenClicked()
	{
		if (isOpen == false)
		{
			isOpen = true;
			allOpenButtonObj.SetActive(false);
			StartCoroutine(delayAllOpen());
		}
	}

	/// <summary>
	/// Takes a snapshot of the items that are still unrevealed and opens them 0.2 s apart. Each
	/// item calls itemOpenCallback when it finishes, and that callback is what finally shows the
	/// close button.
	/// </summary>
	private IEnumerator delayAllOpen()
	{
		BetterList<ShopItem10PickItem> notOpenList = new BetterList<ShopItem10PickItem>();

		for (int i = 0 ; i < itemList.size ; i++)
		{
			if (itemList[i].isOpened() == false)
			{
				notOpenList.Add(itemList[i]);
			}
		}

		for (int i = 0 ; i < notOpenList.size ; i++)
		{
			notOpenList[i].itemOpen();
			yield return new WaitForSeconds(0.2f);
		}
	}

	[SkipRename]
	public void itemOpenCallback()
	{
		// Despite its name, this flag becomes true when any item is still unrevealed. The buttons
		// swap only when it stays false, meaning every item has been revealed.
		bool allOpen = false;

		for (int i = 0 ; i < itemList.size ; i++)
		{
			if (itemList[i].isOpened() == false)
			{
				allOpen = true;
				break;
			}
		}

		if (!allOpen)
		{
			closeButtonObj.SetActive(true);
			allOpenButtonObj.SetActive(false);
		}
	}

	[SkipRename]
	public void close()
	{
		StartCoroutine(delayClose());
	}

	/// <summary>
	/// Fades in, waits 0.3 s, asks the shop panel to reload when one is set, then destroys the
	/// dialog. Destroy takes effect at the end of the frame, so the fade-out call after it still
	/// runs.
	/// </summary>
	private IEnumerator delayClose()
	{
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.3f);

		if(shopParent != null)
		{
			shopParent.requestSummonLoad();
		}
		
		Destroy(gameObject);

		ServerData.dialogFadeIn(false);
	}
}
