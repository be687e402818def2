/*
 * Drives the training camp screen from server replies. Awake caches the widgets and sends
 * trainingload at once. ServerConnect handles each reply: it rebuilds the list for load, start,
 * complete and upgrade, and also opens a result popup for complete and upgrade. Starting goes
 * through a select popup and a confirm popup that call back into trainingStartConfirm and
 * trainingStartExe. Upgrading goes through a confirm popup that calls upgradeStartOk. model and
 * trainingList hold the last reply, and completeClicked relies on trainingList matching the grid
 * built from it.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The training camp (trainingCampDialog): the camp's level and the units training in it. A unit is
/// picked (UnitTrainingSelectManager), confirmed (UnitTrainingStartPopUpManager) and sent to
/// train; a finished unit is collected with its experience (UnitTrainingResultManager); the camp
/// itself can be upgraded for gold (UnitTrainingUpgradeConfirm).
/// </summary>
public class UnitTrainingInfoManager : MonoBehaviour
{
	/// <summary>
	/// Replaced on each refresh and null until the first reply arrives, so upgradeClicked needs a
	/// reply first.
	/// </summary>
	private UnitTrainingModel model;
	private JArray trainingList;

	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel countLabel;
	private GameObject gridObj;

	void Awake()
	{
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		countLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
		gridObj = transform.FindChild("UnitPanel").FindChild("Grid").gameObject;
		// Sent from Awake, so the list stays empty until the load reply comes back.
		request("trainingload", null);
	}

	private void request(string command, Hashtable extra)
	{
		ServerData.request(this, HttpUrlFactory.TRAINING, command, extra);
	}

	private void refresh(JToken result)
	{
		model = new UnitTrainingModel();
		model.level = result.Value<int>("level");
		model.upgradeprice = result.Value<int>("upgradeprice");
		// A missing list becomes empty, so the count shows 0 and no items are built.
		trainingList = result.Value<JArray>("trainingList") ?? new JArray();
		nameLabel.text = Lang.getString(result.Value<string>("name"), false);
		levelLabel.text = "Lv." + model.level;
		countLabel.text = trainingList.Count + "/" + result.Value<int>("maxcount");

		// Old items are removed first, so the grid only ever shows the latest reply's list.
		ServerData.deleteItem(gridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
		for(int i = 0; i < trainingList.Count; i++) {
			GameObject obj = NGUITools.AddChild(gridObj, prefab);
			// The three-digit index prefix, e.g. "007", orders the items in the grid and is read
			// back by completeClicked to find the token.
			obj.name = i.ToString("000") + obj.name;
			obj.GetComponent<UnitSmallItem>().init(trainingList[i], false, false, true);
			UIButtonMessage message = obj.GetComponent<UIButtonMessage>();
			message.target = gameObject;
			// The button sends its own GameObject to completeClicked, which reads the index from
			// its name.
			message.functionName = "completeClicked";
		}
		gridObj.GetComponent<UIGrid>().Reposition();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void addClicked()
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/TrainingCamp/trainingSelectDialog") as GameObject);
		obj.GetComponent<UnitTrainingSelectManager>().init(this);
	}

	/// <summary>
	/// The unit picked in the selection list, to be confirmed before it starts training.
	/// </summary>
	public void trainingStartConfirm(JToken token)
	{
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/TrainingCamp/trainingStartPopup") as GameObject);
		obj.GetComponent<UnitTrainingStartPopUpManager>().init(this, token);
	}

	public void trainingStartExe(JToken token)
	{
		Hashtable extra = new Hashtable();
		extra.Add("playerunit_id", token.Value<long>("serverid"));
		request("trainingstart", extra);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void completeClicked(GameObject button)
	{
		// E.g. a name starting "002" gives index 2, the third entry of the last list received.
		int index = int.Parse(button.name.Substring(0, 3));
		Hashtable extra = new Hashtable();
		extra.Add("playerunit_id", trainingList[index].Value<long>("serverid"));
		request("trainingcomplete", extra);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void upgradeClicked()
	{
		// Gold is only checked on the client before the confirm popup; the new gold comes from the
		// upgrade reply in ServerConnect.
		if(model.upgradeprice > ServerData.gold) {
			ServerData.showToast(Lang.getString("CL00110"), false);
			return;
		}
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/TrainingCamp/trainingUpgradeConfirm") as GameObject);
		obj.GetComponent<UnitTrainingUpgradeConfirm>().init(this, model);
	}

	public void upgradeStartOk()
	{
		request("trainingupgrade", null);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		// A reply with any other command does nothing.
		switch(result.Value<string>("command")) {
		case "trainingload":
		case "trainingstart":
			refresh(result);
			break;
		case "trainingcomplete":
			// The list is rebuilt before the result popup opens, so the popup shows over the
			// updated list.
			refresh(result);
			GameObject resultObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/TrainingCamp/trainingResult") as GameObject);
			resultObj.GetComponent<UnitTrainingResultManager>().init(result.Value<JToken>("result"));
			break;
		case "trainingupgrade":
			// Gold is taken from the reply rather than subtracted on the client.
			ServerData.gold = result.Value<long>("gold");
			ServerData.refreshGoldNCash();
			refresh(result);
			GameObject upObj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/TrainingCamp/trainingUpgradeResult") as GameObject);
			// Passes the camp name that refresh has just set from this reply.
			upObj.GetComponent<UnitTrainingUpgradeResultManager>().init(nameLabel.text);
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		// Restores the dialog fade before the object is destroyed.
		ServerData.dialogFadeIn(false, true);
		Destroy(gameObject);
	}
}
