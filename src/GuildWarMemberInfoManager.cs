/*
 * Loads the member list of the player's guild from the guild-war server when the object wakes,
 * fills the guild header labels and builds a ranked member grid. Awake caches the child widgets
 * and calls getInfo, which posts a memberinfoload request. HttpRequest sends the reply by message
 * to ServerConnect. ServerConnect fills the header through setGuildDate, stores memberList in
 * oriList and calls sortingList, which ranks the members by a rate chosen from isAttack and
 * isSeason and re-creates one item per member. attack flips isAttack and re-sorts the stored list,
 * so a reply must have arrived before it is used.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EVNEREN;
using JsonFx.Json;
using HTTPREQUEST;

public class GuildWarMemberInfoManager : MonoBehaviour {

	private GameObject gridObj;
	private UIGrid grid;
	
	private UILabel guildTitleLabel;		//guild명
	private UILabel guildMasterLabel;		//guild마스터명
	private UILabel guildLevelLabel;		//guild레벨
	private UILabel guildPeopelLabel;		//guild인원
	private UILabel guildRankLabel;		//랭크
	private UISprite guildIcon;			//랭크 스프라이트
	
	private UILabel attackLabel;
	private UILabel defenseLabel;

	private UISprite guildMark;			//길드마크

	private GameObject attackButton;
	private GameObject defenseButton;

	/// <summary>
	/// Toggled between 1 and 0 by attack(). At 0, sortingList reads the defense keys and ranks by
	/// the loss-based rate. Any other value reads the join and win keys and ranks by win rate.
	/// </summary>
	public int isAttack = 1;
	/// <summary>
	/// ServerConnect resets this to 1. Only the season setting computes a rate. In today and total
	/// every rate stays 0, so the order comes from the tie-breaks alone.
	/// </summary>
	public int isSeason = 1;		//0 = today, 1 = season , 2 = total

	private UIScrollView scrollView;

	/// <summary>
	/// Member array from the last memberinfoload reply. sortingList replaces it with its sorted
	/// copy, so each re-sort starts from the previous order.
	/// </summary>
	private JArray oriList;

	/// <summary>
	/// Resolves every widget by a fixed child path before the request goes out, because the reply
	/// handlers write into these fields.
	/// </summary>
	void Awake(){
		gridObj = transform.FindChild ("GridPanel/Grid").gameObject;
		grid = transform.FindChild ("GridPanel/Grid").GetComponent<UIGrid>();
		
		guildTitleLabel = transform.FindChild ("LabelPanel/GuildTitleLabel").GetComponent<UILabel>();
		guildMasterLabel = transform.FindChild("LabelPanel/ScoreTitleLabel").GetComponent<UILabel>();
		guildLevelLabel = transform.FindChild("LabelPanel/GuildLevelLabel").GetComponent<UILabel>();
		guildPeopelLabel = transform.FindChild("LabelPanel/GuildPeopleLabel").GetComponent<UILabel>();
		guildRankLabel = transform.FindChild("LabelPanel/RankLabel").GetComponent<UILabel>();
		guildIcon = transform.FindChild("LabelPanel/RankIcon").GetComponent<UISprite>();
		
		guildMark = transform.FindChild("GuildMarkPanel/GuildMarkIcon").GetComponent<UISprite>();

		attackLabel = transform.FindChild("ButtonPanel/attackButton/Label").GetComponent<UILabel>();
		defenseLabel = transform.FindChild("ButtonPanel/defenceButton/Label").GetComponent<UILabel>();
		attackButton = transform.FindChild("ButtonPanel/attackButton/BackButton").gameObject;
		defenseButton = transform.FindChild("ButtonPanel/defenceButton/BackButton").gameObject;
		scrollView = transform.FindChild("GridPanel").GetComponent<UIScrollView>();
		getInfo();
	}

	private void getInfo(){
		// Shows the loading indicator, which ServerConnect removes when the reply arrives.
		ServerData.ServerLoading();

		Hashtable ht = new Hashtable();
		ht.Add("lang", ServerData.lang);
		ht.Add("svr", ServerData.svr);
		ht.Add("platform", ServerData.platform);
		ht.Add("uid", ServerData.uid);
		ht.Add("guild", ServerData.guild);

		ht.Add("command", "memberinfoload");
		string json = JsonWriter.Serialize(ht);
		
		// With a retry count of 1, HttpRequest resends once on failure. The reply comes back to
		// this object's ServerConnect, the request's default receiver name.
		HttpRequest httpReq = new HttpRequest(HttpUrlFactory.GUILDWAR, gameObject, json, 1);
		StartCoroutine(httpReq.send());
	}

	/// <summary>
	/// Ranks 1 to 3 show a medal sprite and blank the rank text. Any other rank, including 0, hides
	/// the icon and prints the number through the CL00139 format string. The guild mark sprite name
	/// is built by appending model.mark, e.g. mark 5 gives GuildIcon5.
	/// </summary>
	public void setGuildDate(JToken result){
		GuildModel model = new GuildModel();
		model.init(result);

		if(model.rank == 1){
			guildIcon.gameObject.SetActive(true);
			guildIcon.spriteName = "Rank1";
			guildRankLabel.text = string.Empty;
		}
		else if(model.rank == 2){
			guildIcon.gameObject.SetActive(true);
			guildIcon.spriteName = "Rank2";
			guildRankLabel.text = string.Empty;
		}
		else if(model.rank == 3){
			guildIcon.gameObject.SetActive(true);
			guildIcon.spriteName = "Rank3";
			guildRankLabel.text = string.Empty;
		}
		else{
			guildIcon.gameObject.SetActive(false);
			guildRankLabel.text = LangFormatString.formatString( Lang.getString("CL00139"), model.rank.ToString());
		}

		guildMasterLabel.text = model.masterName;
		guildLevelLabel.text = model.level.ToString();
		guildTitleLabel.text = model.guild;
		guildPeopelLabel.text = model.membercount.ToString();
		guildMark.spriteName = "GuildIcon" + model.mark;
	}

	#region SortObj
	/// <summary>
	/// Sort key for one member. idx is the member's position in oriList, so the sorted keys can be
	/// mapped back to the JSON tokens.
	/// </summary>
	struct SortObj
	{
		public int idx;
		public int wincount;
		public int joincount;
		/// <summary>
		/// Set only in season mode. In the isAttack 0 branch it holds (joincount - wincount) /
		/// joincount instead, e.g. 10 defenses with 3 defeats gives 0.7.
		/// </summary>
		public double rate; //wincount / joincount
	}
	#endregion


	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void attack(){
		if(isAttack == 1){
			isAttack = 0;
			attackButton.SetActive(false);
			defenseButton.SetActive(true);
			sortingList();
		}else{
			isAttack = 1;
			attackButton.SetActive(true);
			defenseButton.SetActive(false);
			sortingList();
		}
	}

	/// <summary>
	/// Builds one key per member, orders the keys descending by insertion, reorders oriList to
	/// match and then rebuilds the grid items.
	/// </summary>
	private void sortingList(){
		JArray ori = oriList; //원본 json
		BetterList<SortObj> sortObjList = new BetterList<SortObj>(); //idx|joincount|wincount|rate

		int loop;
		for(loop=0; loop<oriList.Count; ++loop){
			JToken obj = oriList[loop];

			CCLog.Log("token data is : " + obj.ToString());

			SortObj sortInfo = new SortObj();
			sortInfo.idx = loop;

			if(isAttack == 0){ //attack data
				if(isSeason == 0){ //today
					sortInfo.joincount = obj.Value<int>("todayguildwardefense");
					sortInfo.wincount = 0;
				}else if(isSeason == 1){ //season
					sortInfo.joincount = obj.Value<int>("seasonguildwardefense");
					sortInfo.wincount = obj.Value<int>("guildwarseasondefeat");

					// A member with no defenses gets rate 0 instead of a division by zero.
					if(sortInfo.joincount > 0)
						sortInfo.rate = ((sortInfo.joincount * 1.0) - (sortInfo.wincount * 1.0)) / (sortInfo.joincount * 1.0);
					else
						sortInfo.rate = 0;
				}else{ //total
					sortInfo.joincount = obj.Value<int>("totalguildwardefense");
					sortInfo.wincount = 0;
				}
			}else{ //defense data
				if(isSeason == 0){ //today
					sortInfo.joincount = obj.Value<int>("todayguildwarjoin");
					sortInfo.wincount = obj.Value<int>("todayguildwarwin");
				}else if(isSeason == 1){ //season
					sortInfo.joincount = obj.Value<int>("seasonguildwarjoin");
					sortInfo.wincount = obj.Value<int>("seasonguildwarwin");

					// E.g. 4 wins in 5 joins gives 0.8, and zero joins gives 0.
					if(sortInfo.joincount > 0)
						sortInfo.rate = sortInfo.wincount / (double)sortInfo.joincount;
					else
						sortInfo.rate = 0;
				}else{ //total
					sortInfo.joincount = obj.Value<int>("totaluildwarjoin");
					sortInfo.wincount = obj.Value<int>("totalguildwarwin");
				}
			}

			sortObjList.Add(sortInfo);
		}

		BetterList<SortObj> newSortInfo = new BetterList<SortObj>();
		if(isAttack == 0){ //공격데이터 방어 승패로 정렬
			int i;
			// Each key is inserted before the first placed entry it outranks: a higher rate first,
			// then on equal rate a larger joincount - wincount, then a larger joincount. Fully
			// equal keys go after existing ones, so they keep their incoming order.
			for(i=0; i<sortObjList.size; ++i){
				int idx = 0;
				
				int j;
				for(j=0; j<newSortInfo.size; j++){
					if(sortObjList[i].rate > newSortInfo[j].rate)
						break;
					else if(sortObjList[i].rate == newSortInfo[j].rate){
						if((sortObjList[i].joincount - sortObjList[i].wincount) > (newSortInfo[j].joincount - newSortInfo[j].wincount)) 
							break;
						else if((sortObjList[i].joincount - sortObjList[i].wincount) == (newSortInfo[j].joincount - newSortInfo[j].wincount)){
							if(sortObjList[i].joincount > newSortInfo[j].joincount)
								break;
						}
					}
					
					// idx counts the placed entries the key does not outrank, so it ends as the
					// insertion position. If the loop runs to the end, the key is appended.
					idx++;
				}

				CCLog.Log("input defense data is : " + sortObjList[i].wincount + ", rate is : " + sortObjList[i].rate);
				newSortInfo.Insert(idx, sortObjList[i]);
			}
		}else //방어데이터 승률로 정렬
		{
			int i;
			// Same insertion scheme, with win rate first and a larger joincount as the only
			// tie-break. E.g. 2 of 4 and 3 of 6 both rate 0.5, and the 6-join member goes first.
			for(i=0; i<sortObjList.size; ++i){
				int idx = 0;
				
				int j;
				for(j=0; j<newSortInfo.size; j++){
					if(sortObjList[i].rate > newSortInfo[j].rate)
						break;
					else if(sortObjList[i].rate == newSortInfo[j].rate){
						if(sortObjList[i].joincount > newSortInfo[j].joincount) 
							break;
					}
					
					idx++;
				}

				CCLog.Log("input attack data is : " + sortObjList[i].wincount + ", rate is : " + sortObjList[i].rate);
				newSortInfo.Insert(idx, sortObjList[i]);
			}
		}

		// Maps the sorted keys back to tokens through idx, reading from ori, which still holds the
		// array as it was before this sort.
		JArray newOri = new JArray();
		int k;
		for(k=0; k<newSortInfo.size; ++k){
			newOri.Add(ori[newSortInfo[k].idx]);
		}
		
		newSortInfo.Clear();
		oriList = newOri;

		// Old items are cleared before new ones are instantiated, so repeated sorts don't stack
		// rows. Each item gets its 1-based rank i+1 and this manager.
		ServerData.deleteItem(gridObj);
		Object objModel = ResourceFactory.Load("prefabs/GuildBattleDialog/guildpeopleItemButton");
		for(int i= 0; i<oriList.Count; i++){
			GameObject item = NGUITools.AddChild(gridObj, objModel as GameObject);
			item.GetComponent<GuildWarMemberInfoItem>().init(oriList[i],this, i+1);
			
		}
		// Lays out the new children, then returns the scroll view to its start.
		grid.Reposition();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Receives the decoded reply text by message from HttpRequest. The command field picks the
	/// handler, and any other command is ignored.
	/// </summary>
	public void ServerConnect(string text){
		ServerData.ServerLoadingDelete();
		string command;
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");	
		switch(command){
		case "memberinfoload":
			// Each load returns to the season view. isAttack is not reset, so the last toggle
			// carries over.
			isSeason = 1;
			setGuildDate(result.Value<JToken>("myGuildInfo"));
			oriList = result.Value<JArray>("memberList");
			sortingList();

			attackLabel.text = Lang.getString("CL01948");
			defenseLabel.text = Lang.getString("CL02821");
			break;
		case "notice":
			// msg holds a string key, which is looked up before the toast is shown.
			ServerData.showToast(Lang.getString(result.Value<string>("msg")), false);
			break;
		}
	}
}
