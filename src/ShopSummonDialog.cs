/*
 * Plays the reveal of summon results and then closes itself. init stores the result list, picks
 * the card sprite, moves the highest-grade entry to the end, and for unit summons builds hidden
 * unit views. The first click starts summonResult, which waits for the card effect, lays out
 * result buttons and reveals them one at a time through showItem. Later clicks go to close, which
 * moves the dialog forward by one stage: jump to the final layout, finish the reveal, or, once
 * Update has counted SKIP_DELAY seconds, reload the parent and destroy the dialog. The flags
 * isDataLoaded, isSummonAniRunning and isCloseDeltaStart, together with deltaTime, decide which
 * stage applies.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Newtonsoft.Json.Linq;


/* ShopSummonDialog */
public class ShopSummonDialog : MonoBehaviour
{
	/** 데이터 로딩 후 스킵관련 */
	private const float SKIP_DELAY = 1.5f;
	/// <summary>
	/// Seconds since the results finished showing. Update adds to it only while isCloseDeltaStart
	/// is set.
	/// </summary>
	private float deltaTime = 0;
	private bool isCloseDeltaStart = false;

	/// <summary>
	/// May be null; in that case closing does not reload any panel.
	/// </summary>
	private ShopSummonPanel shopParent;

	/// <summary>
	/// init reorders this array in place.
	/// </summary>
	private JArray list;

	private Transform infoPanel;					// 하단 텍스트 창 Transform
	private GameObject cardButtonObj;			// 카드 뒤집기 버튼
	private GameObject oneItemObj;				// 한개 아이템에 대한 GameObject
	private GameObject unitItemPanel;			// 유닛 결과에 대한 표시 영역
	private GameObject summonEffect;			// '카드' 이펙트
	private GameObject randomBoxEffect;			// '이펙트' 랜덤박스에 주는 이펙트

	private GameObject textBgObj;				// 하단 이미지

	private BoxCollider closeBoxCol;

	private int list_count = 0;					// 소환 결과 유닛의 수

	private bool isDataLoaded = false;			// 소환 결과 데이터를 불러왔는지
	private bool isSummonAniRunning = false;	// 소환 결과 유닛 애니메이션 재생 여부

	private UILabel titleLabel;					// 상단 텍스트
	private UILabel titleLabel1;				// 중복 유닛일 경우 상단 텍스트
	private UILabel textLabel;					// 하단 유닛 이름 텍스트
	private UILabel textLabel1;					// 중복 유닛일 경우 하단 텍스트

	private UISprite cardButtonSprite;			// '카드 뒤집기' 문구
	private UISprite cardButtonBgSprite;		// '카드 뒤집기' 배경

	private string kind;						// 소환 결과 종류

	private GameObject[] itemObj;				// 소환 결과 유닛에 대한 GameObject 배열
	private int objCount = 0;					// 현재 보여준 유닛 수
	private GameObject unitObject;				// 유닛 1개일 경우에 대한 Unity

	private string type;						// 유닛일 경우, officer or general
	/// <summary>
	/// Separates the first click, which starts the reveal, from later clicks, which go to close.
	/// </summary>
	private bool isFirstClicked = false;


	private void Awake()
	{
		// Every child is looked up by a fixed name, so a renamed child in the prefab fails here
		// with a null reference.
		Transform purachasePanel = transform.FindChild("PurachasePanel");
		Transform buttonPanel = purachasePanel.FindChild("ButtonPanel");
		closeBoxCol = purachasePanel.FindChild("MainBGButton").GetComponent<BoxCollider>();
		// Disabled until the first click.
		closeBoxCol.enabled = false;
		cardButtonObj = buttonPanel.FindChild("CardButton").gameObject;
		cardButtonSprite = cardButtonObj.transform.FindChild("cardButtonSprite").GetComponent<UISprite>();
		cardButtonBgSprite = cardButtonObj.transform.FindChild("cardButtonBgSprite").GetComponent<UISprite>();
		summonEffect = cardButtonObj.transform.FindChild("Randombox2").gameObject;
		randomBoxEffect = cardButtonObj.transform.FindChild("RandomBoxPrefab").gameObject;
		oneItemObj = buttonPanel.FindChild("OneItem").gameObject;
		unitItemPanel = buttonPanel.FindChild("unitItemPanel").gameObject;

		infoPanel = purachasePanel.FindChild("InfoPanel");
		titleLabel = infoPanel.FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>();
		textLabel = infoPanel.FindChild("LabelPanel").FindChild("Text").GetComponent<UILabel>();
		titleLabel1 = infoPanel.FindChild("LabelPanel").FindChild("Title1").GetComponent<UILabel>();
		textLabel1 = infoPanel.FindChild("LabelPanel").FindChild("Text1").GetComponent<UILabel>();
		textBgObj = infoPanel.FindChild("MainBG").gameObject;

		isDataLoaded = false;
		isSummonAniRunning = false;

		// Both prefabs are loaded ahead of use, and the loaded objects are not kept here.
		ResourceFactory.Load("prefabs/ShopDialog/SummonItemButton");
		ResourceFactory.Load("prefabs/ShopDialog/summonOneUnit"); 
	}

	public void init(JArray list, string kind, ShopSummonPanel shopParent = null)
	{
		this.shopParent = shopParent;
		this.list = list;
		list_count = list.Count;
		this.kind = kind;
		bool isUnitKind = false;
		if(kind.Equals("unit")) {
			if(list_count == 1)
			{
				cardButtonSprite.spriteName = "Unit1";
				// For a single result this flag is set from the start, so showItem waits 0 seconds
				// between steps.
				isSummonAniRunning = true;
			}
			else
				cardButtonSprite.spriteName = "Unit2";
			isUnitKind = true;
		}
		else {
			if(list_count == 1)
			{
				cardButtonSprite.spriteName = "Acc1";
				isSummonAniRunning = true;
			}
			else
				cardButtonSprite.spriteName = "Acc2";
			isUnitKind = false;
		}

		textLabel.text = Lang.getString("CL00634");
		if(list_count > 1)
			unitItemPanel.SetActive(true);

		// 물품이 아니라면 가장 등급이 높은 아이템을 마지막으로 보내줌
		if(!kind.Equals("item"))
		{
			// Finds the first entry with the strictly highest grade. For grades [3,5,2,5], index 1
			// is chosen and moved to the end, giving [3,2,5,5]. If every grade is 0, indexNumber
			// stays -1 and nothing moves.
			int grade = 0;
			int tempGrade = 0;
			int indexNumber = -1;
			JToken tempObj = null;

			for(int i=0; i<list.Count; i++)
			{
				tempObj = list[i];
				if(tempObj != null)
				{
					if(isUnitKind) {
						tempGrade = tempObj.Value<int>("grade");
					}
					else {
						// Non-unit entries carry their grade inside a nested "accessory" object.
						JToken tempAcc = tempObj.Value<JToken>("accessory");
						tempGrade = tempAcc.Value<int>("grade");
					}
					if(grade < tempGrade)
					{
						indexNumber = i;
						grade = tempGrade;
					}
				}
			}

			// Nothing is moved when the best entry is already last.
			if(indexNumber > -1 && indexNumber != list.Count - 1)
			{
				tempObj = list[indexNumber];
				list.RemoveAt(indexNumber);
				list.Add(tempObj);
			}
		}

		// 유닛 소환일 경우만
		if(kind.Equals("unit"))
		{
			// One hidden SummonOneUnit is built per entry, but unitObject keeps only the last one
			// built. That is the one summonResult shows for a single unit.
			for(int i=0; i<list_count; i++)
			{
				unitObject = NGUITools.AddChild(oneItemObj, ResourceFactory.Load("prefabs/ShopDialog/summonOneUnit") as GameObject);
				SummonOneUnit sou = unitObject.GetComponent<SummonOneUnit>();
				sou.init(list[i]);
				unitObject.SetActive(false);
			}
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void clicked()
	{
		// 다시 뽑기인지 구분하여 그에 따른 행동.
		if(!isFirstClicked) {
			isFirstClicked = true;
			summonEffect.SetActive(true);
			randomBoxEffect.SetActive(true);
			// summonResult runs on this component, so the StopAllCoroutines call in
			// directShowSummonResult can cut it short.
			StartCoroutine(summonResult());
			closeBoxCol.enabled = true;
		} else {
			// Every click after the first goes to close, which decides the next stage.
			close();
		}
	}

	private IEnumerator summonResult()
	{
		// The info panel and card sprites fade to alpha 0 over one second while the summon effect
		// plays.
		TweenAlpha.Begin(infoPanel.gameObject, 1.0f, 0.0f);
		TweenAlpha.Begin(cardButtonSprite.gameObject, 1.0f, 0.0f);
		TweenAlpha.Begin(cardButtonBgSprite.gameObject, 1.0f, 0.0f);
		textBgObj.SetActive(false);
		yield return new WaitForSeconds(3.8f);
		itemObj = new GameObject[list_count];
		objCount = 0;
		GameObject item_button = ResourceFactory.Load("prefabs/ShopDialog/SummonItemButton") as GameObject;
		// Several results are laid out on the ring panel. A single unit shows the view built in
		// init, and a single non-unit result is placed on oneItemObj.
		if(list_count > 1)
		{
			unitItemPanel.SetActive(true);
			ServerData.deleteItem(unitItemPanel);
			for(int i=0; i<list_count; i++)
			{
				itemObj[i] = NGUITools.AddChild(unitItemPanel, item_button);
				SummonItemButton sib = itemObj[i].GetComponent<SummonItemButton>();
				sib.init(list[i], false);

				// Indices 0 to 9 sit on a ring around (0,-140), mirrored left to right: index 0 at
				// (55,70) pairs with index 9 at (-55,70). Index 10 sits in the centre, and higher
				// indices get no case and keep the position AddChild gave them.
				switch(i)
				{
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
			// All buttons start hidden so that showItem can reveal them in order.
			for(int i=0; i<itemObj.Length; i++)
			{
				itemObj[i].SetActive(false);
			}
			// Eleven or more results move the panel up and left to make room for the centre slot.
			if(list_count > 10)
			{
				unitItemPanel.transform.localPosition = new Vector3(-254, 205, -10);
			}
			else
			{
				unitItemPanel.transform.localPosition = new Vector3(-200, 0, -10);
			}
			StartCoroutine(showItem());
		}
		else if(kind.Equals("unit"))
		{
			unitObject.SetActive(true);
			isSummonAniRunning = false;
			isCloseDeltaStart = true;
			deltaTime = 0;
		}
		else
		{
			for(int i=0; i<list_count; i++)
			{
				itemObj[i] = NGUITools.AddChild(oneItemObj, item_button);
				SummonItemButton sib = itemObj[i].GetComponent<SummonItemButton>();
				sib.init(list[i], true);
				itemObj[i].transform.localPosition = new Vector3(108, 0, 0);
			}
			StartCoroutine(showItem());
		}

		textLabel.text = Lang.getString("CL00635");

		// Timeline from the click: 3.8 s for the effect, then 1 s until the card button hides,
		// then 1 s more until the info panel fades back in.
		yield return new WaitForSeconds(1.0f);

		cardButtonObj.SetActive(false);

		yield return new WaitForSeconds(1.0f);

		textBgObj.SetActive(true);
		titleLabel.gameObject.SetActive(true);
		textLabel1.gameObject.SetActive(false);
		TweenAlpha.Begin(infoPanel.gameObject, 0.5f, 1.0f);
		if(kind.Equals("unit"))
		{
			titleLabel.text = Lang.getString("CL00637");
		}
		else if(kind.Equals("item"))
		{
			// The title depends only on the first entry's type. A single item shows its translated
			// name and count, and several items show the count of results.
			if(list[0].Value<string>("type").Equals("item"))
			{
				if(list_count == 1)
					titleLabel.text = LangFormatString.formatString(Lang.getString("CL00638"), new string[] {Lang.getString(list[0].Value<string>("name")), list[0].Value<string>("count")});
				else
					titleLabel.text = LangFormatString.formatString(Lang.getString("CL00592"), new string[]{list_count+""});
			}
			else
			{
				titleLabel.text = Lang.getString("CL00636");
			}
		}
		else
		{
			titleLabel.text = Lang.getString("CL00636");
		}
		// Set only at the very end, so a click at any earlier point takes close's
		// directShowSummonResult branch.
		isDataLoaded = true;
	}

	private void directShowSummonResult()
	{
		// Stops summonResult and showItem, and also the enableItem coroutines, since those were
		// started on this component as well.
		StopAllCoroutines();

		// Builds the same layout as summonResult without any waits, but with a panel offset of 155
		// instead of 205 for eleven or more results.
		itemObj = new GameObject[list_count];
		objCount = 0;
		GameObject item_button = ResourceFactory.Load("prefabs/ShopDialog/SummonItemButton") as GameObject;
		if(list_count > 1)
		{
			unitItemPanel.SetActive(true);
			ServerData.deleteItem(unitItemPanel);
			for(int i=0; i<list_count; i++)
			{
				itemObj[i] = NGUITools.AddChild(unitItemPanel, item_button);
				SummonItemButton sib = itemObj[i].GetComponent<SummonItemButton>();
				sib.init(list[i], false);

				switch(i)
				{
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
			for(int i=0; i<itemObj.Length; i++)
			{
				itemObj[i].SetActive(false);
			}
			if(list_count > 10)
			{
				unitItemPanel.transform.localPosition = new Vector3(-254, 155, -10);
			}
			else
			{
				unitItemPanel.transform.localPosition = new Vector3(-200, 0, -10);
			}
			directShowItemList();
		}
		else if(kind.Equals("unit"))
		{
			unitObject.SetActive(true);
			isSummonAniRunning = false;
			isCloseDeltaStart = true;
			deltaTime = 0;
		}
		else
		{
			for(int i=0; i<list_count; i++)
			{
				itemObj[i] = NGUITools.AddChild(oneItemObj, item_button);
				SummonItemButton sib = itemObj[i].GetComponent<SummonItemButton>();
				sib.init(list[i], true);
				itemObj[i].transform.localPosition = new Vector3(108, 0, 0);
			}
			directShowItemList();
		}
		// Sets the same texts as the end of summonResult, all at once instead of after its delays.
		textLabel.text = Lang.getString("CL00635");

		cardButtonObj.SetActive(false);
		titleLabel.gameObject.SetActive(true);
		textLabel1.gameObject.SetActive(false);
		TweenAlpha.Begin(infoPanel.gameObject, 0.5f, 1.0f);
		if(kind.Equals("unit"))
		{
			titleLabel.text = Lang.getString("CL00637");
		}
		else if(kind.Equals("item"))
		{
			if(list[0].Value<string>("type").Equals("item"))
			{
				if(list_count == 1)
					titleLabel.text = LangFormatString.formatString(Lang.getString("CL00638"), new string[] {Lang.getString(list[0].Value<string>("name")), list[0].Value<string>("count")});
				else
					titleLabel.text = LangFormatString.formatString(Lang.getString("CL00592"), new string[]{list_count+""});
			}
			else
			{
				titleLabel.text = Lang.getString("CL00636");
			}
		}
		else
		{
			titleLabel.text = Lang.getString("CL00636");
		}
		isDataLoaded = true;
	}

	private IEnumerator showItem()
	{
		if(objCount < itemObj.Length)
		{
			// objCount passes 9 once ten items are shown, so the random box effect turns off just
			// before the eleventh, centre item appears.
			if(objCount > 9f)
			{
				randomBoxEffect.SetActive(false);
			}
			float waitTime = 0.5f;
			if(isSummonAniRunning)
				waitTime = 0f;
			// The post-increment moves objCount to the next index. The method starts a fresh copy
			// of itself after each wait instead of looping, and objCount carries the position
			// between those copies.
			StartCoroutine(itemObj[objCount++].GetComponent<SummonItemButton>().enableItem());
			yield return new WaitForSeconds(waitTime);
			StartCoroutine(showItem());
		}
		else
		{
			// With every item shown, the reveal is marked finished and the close timer starts from
			// 0.
			isSummonAniRunning = false;
			isCloseDeltaStart = true;
			deltaTime = 0;
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void close()
	{
		closeBoxCol.enabled = true;
		// Before the data is loaded, a click jumps to the final layout. During the reveal it
		// finishes the reveal. After that, only a click made more than 1.5 s after the results
		// settled reloads the parent and closes; earlier clicks do nothing.
		if(!isDataLoaded)
			directShowSummonResult();
		else if(isSummonAniRunning)
			directShowItemList();
		else
		{
			if(deltaTime > SKIP_DELAY)
			{
				if(shopParent != null)
					shopParent.requestSummonLoad();
				StartCoroutine(delayClose());
			}
		}
	}
	
	private IEnumerator delayClose()
	{
		ServerData.dialogFadeIn(true, true);
		
		// Destroy takes effect at the end of the frame, so the fade-out call on the following line
		// still runs.
		yield return new WaitForSeconds(0.3f);
		Destroy(this.gameObject);
		ServerData.dialogFadeIn(false, true);
	}

	private void directShowItemList()
	{
		// Starts at objCount, so items that were already revealed are not shown a second time.
		for(int i=objCount; i<list_count; i++)
		{
			itemObj[i].GetComponent<SummonItemButton>().directShowItem();
		}
		isDataLoaded = true;
		isSummonAniRunning = false;
		isCloseDeltaStart = true;
		deltaTime = 0;
	}

	private void Update()
	{
		// Once deltaTime passes SKIP_DELAY the timer stops, and deltaTime stays above the
		// threshold that close checks.
		if(isCloseDeltaStart)
		{
			deltaTime += Time.deltaTime;
			if(deltaTime > SKIP_DELAY)
				isCloseDeltaStart = false;
		}
	}
}
