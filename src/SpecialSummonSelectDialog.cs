/*
 * Lets the player browse a hero list sent by the server and pick one for the special summon. Awake
 * hides the town and requests the list. Both requests send the same identity fields to the shop
 * URL, and their replies come back through ServerConnect, which switches on the reply's command.
 * If a hero is already chosen, or a selection succeeds, the special summon dialog opens and this
 * one closes. Arrow clicks move nowidx through the list, and SetSellHero redraws the name, stars
 * and illustration.
 */
using UnityEngine;
using System.Collections;
using Mathfx;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class SpecialSummonSelectDialog : MonoBehaviour {
	
	GameObject leftArrow;
	GameObject rightArrow;
	
	UISprite herostar;
	UILabel heroname;
	
	GameObject animPanel;
	
	UILabel title;
	
	/// <summary>
	/// Id of the hero being shown, sent as selhero by requestSelectHero. It stays empty when the
	/// list is empty.
	/// </summary>
	string nowforcusHero = string.Empty;
	
	JArray HeroList;
	
	GameObject unitObj;
	
	UnitBaseStatModel nowStat;
	
	/// <summary>
	/// fullidx is the last valid index (Count - 1), so nowidx stays within 0..fullidx. With three
	/// heroes it is 2.
	/// </summary>
	int fullidx = 0;
	int nowidx = 0;
	
	void Awake ()
	{
		leftArrow = transform.FindChild("ButtonPanel/LeftArrowButton").gameObject;		
		rightArrow = transform.FindChild("ButtonPanel/RightArrowButton").gameObject;
		
		herostar = transform.FindChild("HeroPanel/heroInfo/starSprite").GetComponent<UISprite>();
		heroname = transform.FindChild("HeroPanel/heroInfo/nameLabel").GetComponent<UILabel>();
		
		animPanel = transform.FindChild("HeroPanel/animPanel").gameObject;
		
		title = transform.FindChild("LabelPanel/TitleLabel").GetComponent<UILabel>();
		
		getInfo();
		
		ServerData.setVisibleTown(false);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void leftclicked()
	{
		// Moves only while an earlier hero exists, so a click at index 0 is ignored.
		if(nowidx > 0)
		{
			nowidx--;
			
			nowforcusHero = (string)HeroList[nowidx];
			
			SetSellHero();
		}
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void rightclicked()
	{
		if(nowidx < fullidx)
		{
			nowidx++;
			
			nowforcusHero = (string)HeroList[nowidx];
			
			SetSellHero();
		}
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		// Shows the town again, since Awake hid it, before the dialog is destroyed.
		ServerData.setVisibleTown(true);
		Destroy(this.gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void selectHero()
	{
		// The popup gets the focused hero's stats. nowStat stays null until SetSellHero has run.
		GameObject part1 = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonPopup") as GameObject);
		part1.GetComponent<specialSummonPopupManager>().init(this,nowStat);
		
	}
	
	// 카드 선택요청을 한다!
	public void requestSelectHero()
	{
		ServerData.ServerLoading();
		
		Hashtable param = new Hashtable();
		param.Add("lang",ServerData.lang);
		param.Add("svr",ServerData.svr);
		param.Add("platform",ServerData.platform);
		param.Add("uid",ServerData.uid);
		param.Add("selhero",nowforcusHero);
		
		param.Add("command","specialselect");
		string json = JsonFx.Json.JsonWriter.Serialize(param);
		
		// The request is given this gameObject and the name of the ServerConnect handler for its
		// reply.
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SHOP, this.gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	private void getInfo()
	{
		ServerData.ServerLoading();
		
		Hashtable param = new Hashtable();
		param.Add("lang",ServerData.lang);
		param.Add("svr",ServerData.svr);
		param.Add("platform",ServerData.platform);
		param.Add("uid",ServerData.uid);
		param.Add("command","specialsummonload");
		string json = JsonFx.Json.JsonWriter.Serialize(param);
		
		HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SHOP, this.gameObject, json, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}
	
	void SetSellHero()
	{
		UnitBaseStatModel Stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[nowforcusHero];
		
		nowStat = Stat;		
		
		heroname.text = "[9900dd]" + Stat.unitName;
		
		// Grade is the last digit of the hero id, e.g. an id ending in 5 gives 5, and is joined
		// with maxGrade into the star sprite name.
		int grade = int.Parse(nowforcusHero.Substring(nowforcusHero.Length-1,1));
		
		herostar.spriteName = Stat.maxGrade + "Star" + grade;
		
		// Only one illustration exists at a time, so the previous one is destroyed before the new
		// one is added.
		if(unitObj != null)
			Destroy(unitObj);		
		
		unitObj = NGUITools.AddChild(animPanel, ResourceFactory.Load("prefabs/Heroillust/" + Stat.prefabs) as GameObject);
		unitObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 1;
		
		// Each arrow is shown only when a move in that direction is possible.
		if(nowidx > 0)
			leftArrow.SetActive(true);
		else
			leftArrow.SetActive(false);
		
		if(nowidx < fullidx)
			rightArrow.SetActive(true);
		else
			rightArrow.SetActive(false);		
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		
		string command = null;
		
		JToken result = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");
		
		switch(command)
		{
		case "specialsummonload":
			
			JArray arr = new JArray();
			
			if(result.Value<bool>("isselhero"))
			{
				GameObject part1 = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonDialog") as GameObject);
				close();
			}else
			{
				ServerData.dialogFadeIn(false,true);
				
				
				arr = result.Value<JArray>("selherolist");
				
				HeroList = arr;
				
				if(HeroList.Count > 0)
				{
					nowforcusHero = (string)HeroList[0];
					
				}
				
				// With an empty list fullidx becomes -1 and nothing is drawn.
				fullidx = HeroList.Count - 1;
				
				if(HeroList.Count > 0)
					SetSellHero();	
			}
			
			CCLog.Log("result is : " + result.ToString());
			
			break;
		case "specialselect":	
			
			int sel = result.Value<int>("selsuccess");
			
			// Any selsuccess above 0 counts as success. Otherwise the reply is only logged and the
			// dialog stays open.
			if(sel > 0)
			{
				GameObject part1 = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/SpecialSummonDialog/specialSummonDialog") as GameObject);
				close();
			}
			
			CCLog.Log("sel result is : " + result.ToString());
			
			break;
		case "notice":
			
			ServerData.showToast(result.Value<string>("msg"),false);
			
			break;
		}	
	}
	
}
