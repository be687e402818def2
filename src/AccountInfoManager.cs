/*
 * Shows the account info popup: Start shrinks the popup and parks it off-screen, then sends a
 * "load" request to the account-info endpoint. The HTTP helper delivers the reply by calling
 * ServerConnect by name on this game object. ServerConnect hands "load" replies to init, which
 * fills in the level, experience bar, player name and leader portrait, then centres the popup and
 * scales it up. Awake caches the labels and sprites, so it must run before any reply is handled.
 * leader opens the leader-selection dialog, which calls changeLeaderImage back after a successful
 * save.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class AccountInfoManager : MonoBehaviour {
	Transform accountPanel;
	public UnitCommonModel common  { get; set; }

	UILabel levelExpLabel, accountLevelLabel, userLabel;
	UISlider accountLevelProgressBar;
	UISprite unitSprite, unitTeduriSprite;
	
	bool isAccount = false,isOption = false;
	bool isGuildPush = false;
	
	/// <summary>
	/// Spawns the leader-selection prefab under the scene object named "DialogPanel" and passes
	/// this manager, so that dialog can refresh the portrait shown here.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void leader() {
		GameObject go = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/accountLeaderPrefab") as GameObject);
		AccountLeaderManager parent = go.GetComponent<AccountLeaderManager>();
		parent.init(this);
	}

	/// <summary>
	/// Calls ServerData.returnUiObject before destroying the popup.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		ServerData.returnUiObject();
		Destroy(gameObject);
	}
	
	public void getInfo(){		
		ServerData.ServerLoading(); 	
	
        Hashtable cmd = new Hashtable(); 
        cmd.Add("lang", ServerData.lang); 
        cmd.Add("svr", ServerData.svr); 
		cmd.Add("platform", ServerData.platform); 
		cmd.Add("uid", ServerData.uid); 
		cmd.Add("command", "load");
		 
		string json = JsonFx.Json.JsonWriter.Serialize(cmd);

        // "ServerConnect" is the name of the method the request calls with the reply text, so that
        // method must keep that exact name.
        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ACCOUNTINFO, gameObject, json, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
	}
	
	/// <summary>
	/// Builds the leader's UnitCommonModel from the reply, then fills the labels that Awake cached.
	/// </summary>
	void init(JToken result) {
        JToken tt = result;
        common = new UnitCommonModel();
        common.setUnitInfo(tt, false, 0);

        accountLevelLabel.text = "Lv."+result.Value<int>("accountLevel");
		// Below PLAYERMAXLEVEL this shows "exp/max" and the fill ratio, so 30 of 120 shows
		// "30/120" and a bar at 0.25. At or above the cap it shows "MAX" and a full bar.
		if(result.Value<int>("accountLevel") < ServerData.PLAYERMAXLEVEL){
		    levelExpLabel.text = result.Value<int>("accountExp")+"/"+result.Value<int>("accountExpMax");
		    accountLevelProgressBar.value = result.Value<float>("accountExp")/result.Value<float>("accountExpMax");
		}else{
			levelExpLabel.text = "MAX";
			accountLevelProgressBar.value = 1.0f;
		}
		string refcol = result.Value<string>("leaderid");
	    string costumeId = result.Value<string>("costume");
        changeLeaderImage(refcol, costumeId);
		userLabel.text = ServerData.playerName;

		// Start left the popup at y 2000 and scale 0.1, so it only appears here, once the data has
		// arrived.
		transform.localPosition = Vector3.zero;
        DialogPopUpAnimation.scaleUpDialog(gameObject,true,false);
	}

	/// <summary>
	/// Looks up base stats by refcol. A non-null costumeId replaces ubsm.prefabs as the sprite
	/// name. If the lookup fails, the sprite name becomes null and the DisciplesBG object keeps its
	/// previous state. The atlas also comes from refcol.
	/// </summary>
	public void changeLeaderImage(string refcol, string costumeId = null){
		string prefabs = null;
	    UnitBaseStatModel ubsm = ((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[refcol]);
        if (ubsm != null) {
            if (costumeId != null)
            {
                prefabs = costumeId;
            }
            else
            {
                prefabs = ubsm.prefabs;
            }
            
            // The DisciplesBG overlay is shown only when the unit has a non-empty apo_buf1.
            if(!string.IsNullOrEmpty(ubsm.apo_buf1)){
            	specialAddSpriteObj.gameObject.SetActive(true);
            }else{
            	specialAddSpriteObj.gameObject.SetActive(false);	
            }
        }
        unitSprite.atlas = ServerData.changeStringToAtlas(refcol);
        unitSprite.spriteName = prefabs;
        // The frame sprite uses the last character of refcol, so an id ending in "4" gives
        // "unitcard4". This means refcol must not be empty.
        unitTeduriSprite.spriteName = "unitcard"+refcol.Substring(refcol.Length-1, 1);
	}
	
    /// <summary>
    /// DisciplesBG child, cached in Awake and toggled by changeLeaderImage.
    /// </summary>
    GameObject specialAddSpriteObj;

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text){
		ServerData.ServerLoadingDelete(); 
		string command;	

		JToken result = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
		command = result.Value<string>("command");
		
		switch (command) {
			case "load":
				init(result);
				break;
			case "notice":
				ServerData.showToast(result.Value<string>("msg"),false);
				break;
		}

	}
 
	// Use this for initialization
	void Start () {
		// Starts small and off-screen so nothing is visible until init runs.
		transform.localScale = new Vector3(0.1f,0.1f,1);
		transform.localPosition = new Vector3(0, 2000, 0);
		
		getInfo();
	}
	
	/// <summary>
	/// Each lookup assumes the child path exists in the prefab. A missing child throws here.
	/// </summary>
	void Awake () {
		accountPanel = transform.FindChild("accountPanel");
		Transform lPanel = accountPanel.FindChild("labelPanel");
		levelExpLabel= lPanel.FindChild("levelExpLabel").GetComponent<UILabel>();
		accountLevelLabel= lPanel.FindChild("accountLevelLabel").GetComponent<UILabel>();
		userLabel= lPanel.FindChild("userLabel").GetComponent<UILabel>();
		accountLevelProgressBar= lPanel.FindChild("accountLevelProgressBar").GetComponent<UISlider>();
		unitSprite = lPanel.FindChild("unitSprite").GetComponent<UISprite>();
		unitTeduriSprite = lPanel.FindChild("unitTeduriSprite").GetComponent<UISprite>();

		specialAddSpriteObj = transform.FindChild("accountPanel/labelPanel/DisciplesBG").gameObject;		
	}
}
