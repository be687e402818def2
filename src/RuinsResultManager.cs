/*
 * Shows up to three reward icons with counts from a server result, and on close has the parent
 * dialog refresh and may open a unit level-up popup. Awake caches the sprites and labels under
 * labelPanel, so init must run after Awake. init reads the rewardType/rewardValue pairs and keeps
 * the whole token for close. The first reward is always drawn, while the second and third are
 * hidden when their type is null or empty. close calls back into the RuinsButtonManager given to
 * init, spawns the level-up prefab under the PopUp object when the result carries unitLevelObj,
 * then destroys this dialog.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class RuinsResultManager : MonoBehaviour {
	Transform labelPanel;
	
	JToken result;
	RuinsButtonManager parentDlg;
	
	UISprite rewardSprite;
	UISprite rewardSprite2;
	UISprite rewardSprite3;
	
	UILabel rewardLabel;
	UILabel rewardLabel2;
	UILabel rewardLabel3;
	
	string rewardType;
	string rewardType2;
	string rewardType3;
	int rewardValue;
	int rewardValue2;
	int rewardValue3;
	
	
	
	public void init(JToken result, RuinsButtonManager parent)
	{
		parentDlg = parent;
		this.result = result;
		rewardType = result.Value<string>("rewardType");
		rewardValue = result.Value<int>("rewardValue");
		rewardType2 = result.Value<string>("rewardType2");
		rewardValue2 = result.Value<int>("rewardValue2");
		rewardType3 = result.Value<string>("rewardType3");
		rewardValue3 = result.Value<int>("rewardValue3");
		
		// The reward type string picks the atlas and is also the sprite name inside it.
		rewardSprite.atlas = ServerData.changeStringToAtlas(rewardType);
		rewardSprite.spriteName = rewardType;
		rewardLabel.text = "X " + rewardValue;
		// A missing key makes Value<string> return null, and an empty string is handled the same
		// way: the icon is hidden and the label cleared.
		if(rewardType2 != null && rewardType2.Length > 0)
		{
			rewardSprite2.atlas = ServerData.changeStringToAtlas(rewardType2);
			rewardSprite2.spriteName = rewardType2;
			rewardLabel2.text = "X " + rewardValue2;
		}
		else
		{
			rewardSprite2.gameObject.SetActive(false);
			rewardLabel2.text = string.Empty;
		}
		
		if(rewardType3 != null && rewardType3.Length > 0)
		{
			rewardSprite3.atlas = ServerData.changeStringToAtlas(rewardType3);
			rewardSprite3.spriteName = rewardType3;
			rewardLabel3.text = "X " + rewardValue3;
		}
		else
		{
			rewardSprite3.gameObject.SetActive(false);
			rewardLabel3.text = string.Empty;
		}
		
	}
	
	#region button_event
	
	[Beebyte.Obfuscator.SkipRename()]
	void close()
	{
		parentDlg.callbackUpdateHammer();
		
		// unitLevelObj is optional. Only when it is present is the level-up popup created and
		// handed that sub-object.
		if(result.Value<JToken>("unitLevelObj") != null)
		{
			GameObject unitlevelup = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Ruins/ruinsUnitLevelupPrefab") as GameObject);
			unitlevelup.GetComponent<RuinsUnitLevelUpManager>().init(result.Value<JToken>("unitLevelObj"));
		}
		
		Destroy(gameObject);
	}
	
	#endregion
	
	// Use this for initialization
	void Awake () 
	{
		labelPanel = transform.FindChild("labelPanel");
		rewardSprite = labelPanel.FindChild("rewardSprite").GetComponent<UISprite>();
		rewardSprite2 = labelPanel.FindChild("rewardSprite2").GetComponent<UISprite>();
		rewardSprite3 = labelPanel.FindChild("rewardSprite3").GetComponent<UISprite>();
		rewardLabel = labelPanel.FindChild("rewardLabel").GetComponent<UILabel>();
		rewardLabel2 = labelPanel.FindChild("rewardLabel2").GetComponent<UILabel>();
		rewardLabel3 = labelPanel.FindChild("rewardLabel3").GetComponent<UILabel>();
	}
}
