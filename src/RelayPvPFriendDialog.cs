/*
 * Shows a read-only view of another player's profile and unit lineup for relay PvP, paged five
 * units at a time. The caller runs init, which posts a load request. The reply arrives in
 * ServerConnect, which fills the profile labels and builds allList. settingTeamUnit then rebuilds
 * the unit row for currentPage, and the page buttons move currentPage and call it again. allList
 * and currentPage are shared by the paging handlers, the all-units dialog and the row builder, so
 * allList must be loaded before any of them runs.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using EVNEREN;


	public class RelayPvPFriendDialog:MonoBehaviour {
	
		/// <summary>
		/// Profile labels, paging buttons and the exp slider are looked up once in Awake. Every
		/// later method uses these cached references without checking for null.
		/// </summary>
		Transform labelPanel;
		UILabel battlepointLabel;
		UILabel rankLabel;
		/// <summary>
		/// allList is the selected list followed by the rest list, each sorted on its own; this
		/// combined order is what the pages slice.
		/// </summary>
		JArray allList;
		JArray selectList;
		JArray restList;
		int battlePower;
		/// <summary>
		/// Zero-based page index; page p covers allList entries p*5 up to but not including p*5+5.
		/// </summary>
		int currentPage=0;
		private const int MaxTeamUnit=5;
		/// <summary>
		/// Local x offsets for the five slots, 240 apart and centred on zero; settingTeamUnit
		/// indexes this by position within the page, which never exceeds MaxTeamUnit entries.
		/// </summary>
		private Vector2[] unitPositionList = new Vector2[]{
		new Vector2(-480,0),
		new Vector2(-240,0),
		new Vector2(0,0),
		new Vector2(240,0),
		new Vector2(480,0)};
	
		GameObject nextButton;
		GameObject previousButton;
	
		UILabel levelLabel;
		UILabel expLabel;
		UILabel nameLabel;
		UILabel guildLabel;
		UISprite markSprite;
		GameObject guildIconPanel;
		UISlider expSlider;
	
		void Awake(){

		Transform characterInfoPanel = transform.FindChild("CharacterInfoPanel");
		levelLabel = characterInfoPanel.FindChild("LevelLabel").GetComponent<UILabel>();
		expLabel = characterInfoPanel.FindChild("ExpLabel").GetComponent<UILabel>();
		nameLabel = characterInfoPanel.FindChild("NameLabel").GetComponent<UILabel>();
		guildLabel = characterInfoPanel.FindChild("GuildLabel").GetComponent<UILabel>();
		markSprite = characterInfoPanel.FindChild("GuildIconPanel").FindChild("GuildIcon").GetComponent<UISprite>();
		guildIconPanel = characterInfoPanel.FindChild("GuildIconPanel").gameObject;
		expSlider = transform.FindChild("CharacterInfoPanel").FindChild("ExpBar").GetComponent<UISlider>();
	
		labelPanel = transform.FindChild("labelPanel");
		battlepointLabel = labelPanel.FindChild("battlepointLabel").GetComponent<UILabel>();
		rankLabel = labelPanel.FindChild("rankLabel").GetComponent<UILabel>();
		nextButton = transform.FindChild("ButtonPanel").FindChild("nextButton").gameObject;
		previousButton = transform.FindChild("ButtonPanel").FindChild("previousButton").gameObject;
		}

	/// <summary>
	/// mode defaults to "STAGE" and is sent to the server unchanged as battlemode.
	/// </summary>
	public void init(string frienduid,string mode ="STAGE"){

		CCLog.LogWarning("friend uid " + frienduid);
		requestLoad(frienduid,mode);
	}

	/// <summary>
	/// The request carries the session fields from ServerData plus the friend uid. An id starting
	/// with "dummy" switches the command to relayDummyunitload, and ServerConnect branches on the
	/// command the reply echoes back. The last constructor argument is the name of the response
	/// handler method below.
	/// </summary>
	void requestLoad(string frienduid,string mode){
		Debug.Log("requestLoad relayPvPFriendunitload");
		EVNEREN.ServerData.ServerLoading();
		Hashtable loadDataHash = new Hashtable();
		loadDataHash.Add("lang",EVNEREN.ServerData.lang);
		loadDataHash.Add("svr",EVNEREN.ServerData.svr);
		loadDataHash.Add("platform",EVNEREN.ServerData.platform);
		loadDataHash.Add("uid",EVNEREN.ServerData.uid);
		loadDataHash.Add("frienduid",frienduid);
		loadDataHash.Add("battlemode",mode);
		if(frienduid.StartsWith("dummy")){
			loadDataHash.Add("command","relayDummyunitload");
		}
		else{
			loadDataHash.Add("command","relayPvPFriendunitload");
		}
		string loadDataJson = JsonFx.Json.JsonWriter.Serialize(loadDataHash);

		
		HTTPREQUEST.HttpRequest loadingPost  = new HTTPREQUEST.HttpRequest(HttpUrlFactory.FRIENDUNITLOAD, gameObject, loadDataJson,1,0,"ServerConnect");	
		
		StartCoroutine(loadingPost.send());
	}
	
	
	
	/// <summary>
	/// Parses the reply and dispatches on its command field; a command matching neither case only
	/// clears the loading indicator. The friend branch fills the guild and exp display and merges
	/// the friend's costumes into ServerData. The dummy branch sets only name, level and rank and
	/// reads a single list.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text){
	
		EVNEREN.ServerData.ServerLoadingDelete();
		JToken jToken = JsonConvert.DeserializeObject<JToken>(text);
		string command = jToken.Value<string>("command");
			switch(command){
			case "relayPvPFriendunitload":
				CCLog.LogWarning(text);
				string playerName = jToken.Value<string>("playername");
				int playerLevel = jToken.Value<int>("playerlevel");
				long playerExp = jToken.Value<long>("playerexp");
				string rank = jToken.Value<string>("rank");
				string guild = jToken.Value<string>("guild");
				int mark = jToken.Value<int>("mark");

			
				// With no guild, a localized fallback text is shown and the icon panel is hidden,
				// so a stale mark is not left visible.
				if(string.IsNullOrEmpty(guild )!=true){
					guildLabel.text = guild;
					markSprite.spriteName = "GuildIcon" + mark;
					guildIconPanel.SetActive(true);
				}else{
					guildLabel.text = Lang.getString("CL00163");
					guildIconPanel.SetActive(false);
				}
			
	
				rankLabel.text = rank;
				nameLabel.text = playerName;
				levelLabel.text = "Lv." + playerLevel;
				// Exp is shown as a fraction of the level's table value, with the percent
				// truncated by the int cast. For example, 300 exp against a table value of 1200
				// sets the slider to 0.25 and the label to "25%". Zero or negative exp skips the
				// table lookup.
				float exp = 0;
				if(playerExp > 0){
					exp = playerExp/ (float)ServerData.playerExpTabel[playerLevel];
				expLabel.text =  ((int)((playerExp*100) / ServerData.playerExpTabel[playerLevel])).ToString() + "%";
				}else{

					expLabel.text =  "0%";
					exp = 0;
				}
				expSlider.value = exp;

				JArray costumeList =  jToken.Value<JArray>("friend_costumelist");
				ServerData.addEnemyCostume(costumeList, ServerData.costumeList);




				
				allList = new JArray();
				selectList = jToken.Value<JArray>("list");
				restList = jToken.Value<JArray>("list2");

				
				selectList = sorting (selectList);
				restList = sorting (restList);
				foreach (JToken token in selectList) {
					allList.Add(token);
				}
				foreach (JToken token in restList) {
					allList.Add(token);
					
				}
		
				settingTeamUnit();
				break;
			case "relayDummyunitload":
				CCLog.LogWarning(text);
				 playerName = jToken.Value<string>("playername");
				 playerLevel = jToken.Value<int>("playerlevel");
				
				 rank = jToken.Value<string>("rank");
				
				rankLabel.text = rank;
				nameLabel.text = playerName;
				levelLabel.text = "Lv." + playerLevel;

				allList = new JArray();
				selectList = jToken.Value<JArray>("list");
				
				selectList = sorting (selectList);
			
				foreach (JToken token in selectList) {
					allList.Add(token);
				}
				settingTeamUnit();
				break;
			}
	}
	/// <summary>
	/// A next page exists while (currentPage+1)*5 &lt; count. With 12 units, pages 0 to 2 exist; on
	/// page 2, 15 &lt; 12 fails, so nothing happens.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void nextClicked(){
	
		int sumLength = allList.Count;
	
		//다음 페이지가 존재한다면
		if((currentPage + 1) * MaxTeamUnit < sumLength ){
			currentPage ++;
			settingTeamUnit();
		}
	
	
	}
	[Beebyte.Obfuscator.SkipRename]
	void previousClicked(){
		if(currentPage > 0){
			//이전 페이지가 존재 한다면
			currentPage --;
			settingTeamUnit();
		}
	}

	private JArray sorting(JArray list ){
		return SortUnitJArray.sortUnitJArray(list) ;
	}

		//팀 유닛 만드는 함수
		void settingTeamUnit(){

		// Clears the old unit items and takes the current page slice, clamped to allList.Count. It
		// orders the slice by attack range with an insertion sort, then spawns one item per unit
		// and sums battle points.
		Transform unitPanel = transform.FindChild("UnitPanel");
		ServerData.deleteItem(unitPanel.gameObject);
			//파워 계산하기.
			battlePower = 0;
	
			//페이지 설정해주기 
	
			JArray newList = new JArray();
			int min = currentPage * MaxTeamUnit;
			int max = min + MaxTeamUnit;
			if(max > allList.Count){
		max = allList.Count;
			}
			for(int i = min; i < max ; i ++ ) {
			int x = 0;

			string unitId = allList[i].Value<string>("unitid");
			int grade = allList[i].Value<int>("grade");
			// Each new unit is inserted before the first unit already placed whose range is not
			// smaller, giving ascending range. On equal ranges the later unit lands first: with A
			// at range 3 placed, B at range 3 goes to index 0.
			AttackModelManager attackModelManager = new AttackModelManager(unitId + grade);

						float range = attackModelManager.normalAttackModel.attackRange;
						int newListC = 0;
						while(newListC < newList.Count)
						{
		
		
		
		
							string unitId2 = newList[newListC].Value<string>("unitid");
							int grade2 = newList[newListC].Value<int>("grade");
							float range2 = new AttackModelManager(unitId2 + grade2).normalAttackModel.attackRange;
		
							if(range > range2)
							{
								x++;
							}
							else{
							break;
							}
		
							newListC++;
						}
						newList.Insert(x,allList[i]);
			}

			for(int i = 0; i < newList.Count ; i ++) {
			
				UnitCommonModel unitModel = new UnitCommonModel();
				unitModel.setUnitInfo(newList[i],false);
				// Entries without a unitid still get an item spawned but add nothing to the battle
				// power total.
				if(unitModel.unitId != null && unitModel.unitId.Length > 0){
							string searchUnitModelKey = unitModel.unitId + unitModel.grade;
							UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel) ServerData.unitidGrade2UnitBaseStatModelHash[searchUnitModelKey];

				AttackModelManager attackModelManager = new AttackModelManager(searchUnitModelKey);
				unitModel.calculateUnitStat(unitBaseStatModel,attackModelManager);
				battlePower += unitModel.battlePoint;
				}
				
				GameObject friendUnitItemPrefab =  ResourceFactory.Load("prefabs/FriendDialog/friendUnitItem") as GameObject;
				GameObject selectUnitObj =  NGUITools.AddChild(unitPanel.gameObject,friendUnitItemPrefab);
				
				FriendUnitItem selectUnitItem = selectUnitObj.GetComponent<FriendUnitItem>();
				
				selectUnitItem.init(newList[i]);
				selectUnitObj.transform.localPosition = new Vector3(unitPositionList[i].x,unitPositionList[i].y,-10);
				
				
				
			}
			
			battlepointLabel.text = ServerData.getNumberFormatComma(battlePower);
	
			// Button visibility uses the same page conditions as the click handlers, so a shown
			// button always has a page to move to.
			if(currentPage < 1){
				previousButton.SetActive(false);
			}else{
				previousButton.SetActive(true);
			}
	
			//다음 페이지
			if((currentPage + 1 )* MaxTeamUnit >= allList.Count ){
				nextButton.SetActive(false);
			}else{
				nextButton.SetActive(true);
			}
			
		}
	
	

		[Beebyte.Obfuscator.SkipRename]
		void allunitClicked(){
		// Opens the inventory-style dialog with every loaded unit, not just the current page.
		GameObject box =	ServerData.add_NewDialog(ServerData.dialogPanel,ResourceFactory.Load("prefabs/FriendDialog/FriendInvenHeroDialog") as GameObject,50);
		box.GetComponent<FriendInvenHeroDialog>().init(allList);
	}

		[Beebyte.Obfuscator.SkipRename]
		void close(){
		StartCoroutine(delayClose());
	}
	/// <summary>
	/// Runs dialogFadeIn(true), waits 0.3 seconds, then destroys the dialog. Unity defers Destroy
	/// to the end of the frame, so the final dialogFadeIn(false) call still runs.
	/// </summary>
	IEnumerator delayClose () {
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.3f);
		Destroy(gameObject);
		ServerData.dialogFadeIn(false);
	}
	
}
