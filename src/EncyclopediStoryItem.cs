using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using HTTPREQUEST;

/// <summary>
/// One story of the encyclopedia's story list. A cleared story can be watched again; a story whose
/// reward is still waiting plays and then pays it out (CutSceneManager's ENCYCLOPEDIAREWARD).
/// </summary>
public class EncyclopediStoryItem : MonoBehaviour
{
	private EncyclopediaDialog parent;
	private int scenarioId;
	private int rewardNum;
	private bool isClear;
	private bool isReward;

	private UILabel titleLabel;
	private GameObject lockObj;
	private GameObject rewardObj;

	void Awake()
	{
		titleLabel = transform.FindChild("TitleLabel").GetComponent<UILabel>();
		lockObj = transform.FindChild("LockSprite").gameObject;
		rewardObj = transform.FindChild("RewardSprite").gameObject;
	}

	public void init(EncyclopediaDialog parent, JToken story)
	{
		this.parent = parent;
		scenarioId = story.Value<int>("id");
		rewardNum = story.Value<int>("num");
		isClear = story.Value<bool>("isclear");
		isReward = story.Value<bool>("isreward");
		titleLabel.text = Lang.getString(story.Value<string>("title"), false);
		lockObj.SetActive(!isClear);
		rewardObj.SetActive(isClear && !isReward);
		parent.storyAddCount(isClear);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clicked()
	{
		if(!isClear) {
			return;
		}
		ServerData.ServerLoading();
		Hashtable hashTable = new Hashtable();
		hashTable.Add("lang", ServerData.lang);
		hashTable.Add("svr", ServerData.svr);
		hashTable.Add("platform", ServerData.platform);
		hashTable.Add("uid", ServerData.uid);
		hashTable.Add("scenarioid", scenarioId);
		hashTable.Add("command", "getdata");
		string sendData = JsonFx.Json.JsonWriter.Serialize(hashTable);
		HttpRequest http = new HttpRequest(HttpUrlFactory.SCENARIO, gameObject, sendData, 1, 0, "ServerConnect");
		StartCoroutine(http.send());
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch(result.Value<string>("command")) {
		case "getdata":
			ServerData.cutSceneData = result.Value<JArray>("data");
			ServerData.encyclopediRewardNum = rewardNum;
			ServerData.cutSceneType = isReward ? CutSceneManager.CUTSCENETYPE.ENCYCLOPEDIAREPLAY : CutSceneManager.CUTSCENETYPE.ENCYCLOPEDIAREWARD;
			ServerData.cutSceneLoading(0);
			StartCoroutine(loadCutScene());
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	IEnumerator loadCutScene()
	{
		yield return null;
		Application.LoadLevel("cutScene");
	}
}
