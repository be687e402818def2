/*
 * Runs the stage-clear dialog. init starts a coroutine that reads the server result, fills the
 * account panel, creates one unit card per team entry and then adds one ClearItem row per reward,
 * pausing half a second between rows and scrolling as the list grows. After the rows are in place,
 * it starts the unit cards' experience animation and sets isExpTweeing, so Update fills the
 * account bar over one second with level-ups. It may then show a level-up dialog, and only at the
 * end sets isAbleClose, before which close does nothing. Awake caches the child references that
 * every later step reads.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Newtonsoft.Json.Linq;

public class StageClearManager : MonoBehaviour
{
	private BetterList<StageClearUnitItem> unitList;
	
	private Transform addPanel; //보상아이템 추가
	private Transform dragPanel;
	private UIGrid grid;
	private GameObject gridObject;
	
	private GameObject unitPanelObj;
	
	private UILabel totalExpLabel;
	private UISprite totalExpForeImg;
	
	private UILabel gainExpLabel;
	private UILabel gainGoldLabel;
	
	private UILabel accountLabel;
	private UILabel playerLevelLabel;
	private UILabel resultTitleLabel;
	
	private bool isExpTweeing;	
	private SpringPanel springPanel;
	
	/// <summary>
	/// Starts at 1 in Awake and counts rows scrolled past, spacer cells included; the spring-panel
	/// target is set in multiples of 180 of it.
	/// </summary>
	private int scrollCount;
	private int playerGainGold;
	private long playerCurrentExp;
	private long playerPreviousExp;
	private int playerGainExp;
	
	private int serverLevel;
	private int serverPreviousLevel;
	
	private int unitExp;
	
	//현렙에 대한 정보
	private long playerMaxExp;
	private long playerMinExp;
	
	private bool isAbleClose;

    /// <summary>
    /// Kept so that ClearItem rows can look up equipment details for drops starting with "A"
    /// through getDropEquipmentInfoList.
    /// </summary>
    private Newtonsoft.Json.Linq.JArray dropEquipmentInfoList;

    public Newtonsoft.Json.Linq.JArray getDropEquipmentInfoList(){
        return dropEquipmentInfoList;
    }
    
	public void init(Newtonsoft.Json.Linq.JToken result)
	{
		StartCoroutine(addChild(result));
	}
	
	IEnumerator addChild(Newtonsoft.Json.Linq.JToken result)
	{
        dropEquipmentInfoList = result.Value<Newtonsoft.Json.Linq.JArray>("dropEquipmentInfoList");
		Newtonsoft.Json.Linq.JToken levelupToken = result.Value<Newtonsoft.Json.Linq.JToken>("levelupContent");
		
		int tmpI = 0;
		long tmpL = 0;
		
		// A missing or non-numeric field leaves 0 in the out variable, so it shows as zero. tmpI
		// is reused, and each parse overwrites it.
		long.TryParse(result.Value<string>("currentplayerexp"), out tmpL);
		playerCurrentExp = tmpL;
		
		int.TryParse(result.Value<string>("gainplayerexp"), out tmpI);
		playerGainExp = tmpI;
		
		int.TryParse(result.Value<string>("gaingold"), out tmpI);
		playerGainGold = tmpI;
		
		int.TryParse(result.Value<string>("playerlevel"), out tmpI);
		serverLevel = tmpI;
		
		int.TryParse(result.Value<string>("playerpreviouslevel"), out tmpI);
		serverPreviousLevel = tmpI;
		
		// Must follow the parses above, since it reads the experience and level fields they set.
		startCompleteSet();
		
		Newtonsoft.Json.Linq.JArray myTeamList = result.Value<Newtonsoft.Json.Linq.JArray>("myteamlist");
		Newtonsoft.Json.Linq.JArray rewardList = result.Value<Newtonsoft.Json.Linq.JArray>("rewardList");
		Newtonsoft.Json.Linq.JArray dropList = result.Value<Newtonsoft.Json.Linq.JArray>("droplist");
		
		resultTitleLabel.text = LangFormatString.formatString(Lang.getString("CL01269"), new string[]{ rewardList.Count.ToString() });
		
		long gainUnitExp = result.Value<long>("gainexp");
		
		makeUnitItem(myTeamList, gainUnitExp, dropList);

		GameObject item = ResourceFactory.Load("prefabs/StageInfoDialog/clearItem") as GameObject;		
		GameObject spaceObj = new GameObject();
		
		for(int i = 0; i < rewardList.Count; i++)
		{
			GameObject itemobj = NGUITools.AddChild(gridObject, item);
			ClearItem dropItem = itemobj.GetComponent<ClearItem>();
			dropItem.init(rewardList[i], i+1, addPanel.gameObject, this);
			
			// A row taller than one grid cell gets spacer children so the grid keeps room for it:
			// 9 icons give 3 lines and 2 spacers. A row with no icons gives -1, so no spacers are
			// added.
			int addSpaceCount = Mathf.CeilToInt(dropItem.getItemTypeCount() / 4f) - 1;
			for(int j=0; j<addSpaceCount; j++){
				NGUITools.AddChild(gridObject, spaceObj);
			}
			
			grid.Reposition();
 
			// The first two rows hold the view at -50. From the third row on, each row moves the
			// target down by 180 × scrollCount and then advances the count.
			if(i > 1)
			{
				springPanel.enabled = false;
				springPanel.target = new Vector3(0, 180 * scrollCount, -5);
				springPanel.enabled = true;
				scrollCount++;
			}
			else{
				springPanel.enabled = false;
				springPanel.target = new Vector3(0, -50, -5);
				springPanel.enabled = true;	
			}
			// Clamped so that a row with no icons does not pull scrollCount back.
			if(addSpaceCount < 0){
				addSpaceCount = 0;	
			}
			scrollCount += addSpaceCount;
			
			yield return new WaitForSeconds(.5f);
		}
		
		NGUITools.AddChild(gridObject, ResourceFactory.Load("prefabs/StageInfoDialog/StageCelarResult") as GameObject);
		
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/ticket_report") as AudioClip,1);
		
		grid.Reposition();
 
		springPanel.enabled = false;
		// The final target is 100 short of scrollCount × 180, so the result block added above is
		// in view.
		springPanel.target = new Vector3(0, (180 * scrollCount) -100, -5);
		springPanel.enabled = true;	

		yield return null;
		
		ServerData.viewmap();
		
		yield return new WaitForSeconds(.3f);
		
		startRightMenuAction();
		
		ServerData.playBGM(ResourceFactory.Load("sound/BGM/stage_clear_BGM") as AudioClip,1);
		
		// Starts the account bar animation in Update, right after the unit cards began theirs.
		isExpTweeing = true;
		
		yield return new WaitForSeconds(1f);
		
		// The level-up dialog opens only when the token exists and its text is not empty.
		if(levelupToken != null && levelupToken.ToString().Length > 0)
		{
			ServerData.accountLevelUpDialog(levelupToken, false, null);
		}

		yield return new WaitForSeconds(.5f);
		
		// Closing becomes possible only here, after all waits in this coroutine have passed.
		isAbleClose = true;
	}
	
	/// <summary>
	/// Each non-null team entry gets a card at x = -250 + 125 × i. Because i also counts null
	/// entries, a null entry leaves a gap.
	/// </summary>
	void makeUnitItem(Newtonsoft.Json.Linq.JArray myTeamList, long gainExp, Newtonsoft.Json.Linq.JArray dropItemList)
	{
		if(unitList == null)
		{
			unitList = new BetterList<StageClearUnitItem>();
		}
		
		GameObject prefabs = ResourceFactory.Load("prefabs/StageInfoDialog/stageClearUnitItem") as GameObject;
		
		for(int i=0; i<myTeamList.Count; i++){
			Newtonsoft.Json.Linq.JToken token = myTeamList[i];
			
			if(token != null)
			{
				GameObject obj = NGUITools.AddChild(unitPanelObj, prefabs);
				StageClearUnitItem cu = obj.GetComponent<StageClearUnitItem>();
				cu.setModel(token, gainExp, dropItemList);	
				
				obj.transform.localPosition = new Vector3(-250 + (125 * i),-19,0);
				obj.transform.localScale = new Vector3(.8f, .8f, 1);
				
				unitList.Add(cu);
			}
		}
	}
	
	void startRightMenuAction()
	{
		for(int i=0; i<unitList.size; i++){
			unitList[i].tweenExpUp();
		}
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void close()
	{
		// Calls made before the coroutine finishes are ignored.
		if(isAbleClose)
		{
			ServerData.playBGM(ResourceFactory.Load("sound/BGM/BGM_town") as AudioClip,1);
			Destroy(gameObject);
		}
	}
	
	void startCompleteSet()
	{
		//총 경험치 바 설정
		//총 획득 경험치 세팅
		gainExpLabel.text = playerGainExp.ToString();
		gainGoldLabel.text = playerGainGold.ToString();
		accountLabel.text = ServerData.playerName;
		playerLevelLabel.text = "Lv. " + serverPreviousLevel;	
		
		
		CCLog.Log("start level : " + serverPreviousLevel);
		
		// The table is indexed by level minus one, so entry 0 holds the maximum for level 1.
		playerMaxExp = ServerData.playerExpTabel[serverPreviousLevel-1];
		playerMinExp = 0;
		
		// Experience before the stage. A negative value means the gain crossed a level boundary,
		// so it wraps onto the previous level: current 30 and gain 50 give -20, which becomes 80
		// with a maximum of 100.
		playerPreviousExp = playerCurrentExp - playerGainExp;
		
		if(playerPreviousExp < 0)
		{
			playerPreviousExp = playerMaxExp + playerPreviousExp;
		}
	
		if(serverPreviousLevel < ServerData.PLAYERMAXLEVEL){
			totalExpLabel.text = playerPreviousExp + " / " + playerMaxExp;
			totalExpForeImg.fillAmount = playerPreviousExp / (float)playerMaxExp;
		}else{
			totalExpLabel.text = "MAX";
			totalExpForeImg.fillAmount = 1f;
		}
	}
	
	void showLevelUp()
	{
		iTween.PunchScale(playerLevelLabel.gameObject, new Vector3(.4f,.4f,.4f), 1f);
	}
	
	float deltaTime;
	/// <summary>
	/// Animates the account bar: normalTime is the seconds since the start, capped at 1, so the
	/// full gain is shown after one second.
	/// </summary>
	void Update()
	{		
		if(isExpTweeing)
		{		
			if(serverPreviousLevel >= ServerData.PLAYERMAXLEVEL){
				totalExpForeImg.fillAmount = 1f;
				isExpTweeing = false;
				totalExpLabel.text = "MAX";
				return;
			}
			
			deltaTime += Time.deltaTime;
			
			float normalTime = deltaTime;
			
			if(normalTime >= 1){
				normalTime = 1;
				isExpTweeing = false;
			}
			
			// currentIncExp is rounded for the label, while fillTime stays a float so the bar
			// moves smoothly.
			int currentIncExp = Mathf.RoundToInt((playerGainExp * normalTime));
			float fillTime = playerPreviousExp + (playerGainExp * normalTime);
			long currentExp = playerPreviousExp + currentIncExp;
			
			// Only one level-up per frame is handled; the old level's max is taken off so only
			// the experience beyond it carries into the new level.
			if(currentExp >= playerMaxExp)
			{
				serverPreviousLevel ++;
				playerPreviousExp -= playerMaxExp;
				currentExp -= playerMaxExp;
				fillTime -= playerMaxExp;
				CCLog.Log("levelup : " + serverPreviousLevel);
				playerLevelLabel.text = "Lv. " + serverPreviousLevel;
				showLevelUp();
				playerMinExp = playerMaxExp;

				// The next maximum is read only while the level is within the table's range.
				if(serverPreviousLevel <= ServerData.PLAYERMAXLEVEL)
					playerMaxExp = ServerData.playerExpTabel[serverPreviousLevel-1];
			}
			// fillTime is shifted by the old level's max on level-up, so the fill starts from the
			// leftover experience.
			totalExpForeImg.fillAmount = (fillTime) / playerMaxExp;
			
			// Keeps the label from showing a negative amount.
			if(currentExp < 0){
				currentExp = 0;
			}
			
			if(serverPreviousLevel >= ServerData.PLAYERMAXLEVEL){
				totalExpLabel.text = "MAX";
			}else{
				totalExpLabel.text = currentExp + " / " + playerMaxExp;
			}
		}
	}
	
	void Start()
	{
		// Starts at a tenth of full size so that the scale-up animation grows the dialog into
		// view.
		transform.localScale = new Vector3(.1f, .1f, 1);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true);
	}
	
	void Awake()
	{
		scrollCount = 1;
		addPanel = transform.FindChild("AddPanel");
		dragPanel = transform.FindChild("DragPanel");
		unitPanelObj = transform.FindChild("UnitPanel").FindChild("AddPanel").gameObject;
		Transform resultPanelTrans = transform.FindChild("ResultPanel");
		
		Transform expTrans = resultPanelTrans.FindChild("Exp");
		totalExpLabel = expTrans.FindChild("expnumlabel").GetComponent<UILabel>();
		totalExpForeImg = expTrans.FindChild("expfore").GetComponent<UISprite>();
		
		Transform labelpanel = resultPanelTrans.FindChild("LabelPanel");
		playerLevelLabel = labelpanel.FindChild("LevelLabel").GetComponent<UILabel>();
		accountLabel = labelpanel.FindChild("accountLabel").GetComponent<UILabel>();
		resultTitleLabel = labelpanel.FindChild("resultTitle").GetComponent<UILabel>();
		gainExpLabel = labelpanel.FindChild("expCostLabel").GetComponent<UILabel>();
		gainGoldLabel = labelpanel.FindChild("goldCostLabel").GetComponent<UILabel>();
		
		springPanel = dragPanel.GetComponent<SpringPanel>();
		grid = dragPanel.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
	}
}
