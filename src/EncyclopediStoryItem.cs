/*
 * A story entry of the encyclopedia list. init reads the id, reward number and clear/reward flags
 * from the server entry, shows the lock on uncleared stories and the reward mark on cleared ones
 * still unrewarded, and counts itself in the parent. A click on a cleared story asks the scenario
 * server for the cut scene data. The reply fills ServerData's cut scene fields, and the cutScene
 * scene loads a frame later.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One story of the encyclopedia's story list. A cleared story can be watched again; a story whose
/// reward is still waiting plays and then pays it out (CutSceneManager's ENCYCLOPEDIAREWARD).
/// </summary>
public class EncyclopediStoryItem : MonoBehaviour
{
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
		// Clicks on a locked story send no request.
		if(!isClear) {
			return;
		}
		Hashtable extra = new Hashtable();
		extra.Add("scenarioid", scenarioId);
		ServerData.request(this, HttpUrlFactory.SCENARIO, "getdata", extra);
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
			// isreward true means the reward was already taken, so the story only replays. False
			// picks the reward cut scene, which matches the reward mark init shows.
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
		// The scene switch waits one frame after cutSceneLoading(0) is called.
		yield return null;
		Application.LoadLevel("cutScene");
	}
}
