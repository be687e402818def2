using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The challenge tower: the floor to challenge next ("myfloor" of the tower page's "load"), that
/// floor's enemy team ("unitlist", shown as small unit cards whose info popup reads selectfloor) and
/// the reward of the player's best floor ("reward": "myfloor", "item", "itemcount"). Start sets the
/// floor for the tower battle and goes to its scene.
/// </summary>
public class ChallengeDialog : MonoBehaviour {
	public int selectfloor;

	private JToken rewardToken;
	private UIPanel leftPanel;
	private GameObject leftGridObj;
	private UIGrid enemyGrid;
	private UILabel floorLabel;

	void Awake() {
		leftPanel = transform.FindChild("LeftPanel").GetComponent<UIPanel>();
		leftGridObj = leftPanel.transform.FindChild("Grid").gameObject;
		enemyGrid = transform.FindChild("EnemyPanel/Grid").GetComponent<UIGrid>();
		floorLabel = transform.FindChild("LabelPanel/FloorLabel").GetComponent<UILabel>();
	}

	void Start() {
		ServerData.request(this, HttpUrlFactory.CHALLENGETOWER, "load");
	}

	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		switch (result.Value<string>("command")) {
		case "load":
			selectfloor = result.Value<int>("myfloor");
			rewardToken = result.Value<JToken>("reward");
			floorLabel.text = LangFormatString.formatString(Lang.getString("CL00244", false), new string[]{ selectfloor.ToString() });

			ServerData.deleteItem(leftGridObj);
			NGUITools.AddChild(leftGridObj, ResourceFactory.Load("prefabs/ChallengeTower/ChallengeItemFirst") as GameObject).GetComponent<ChallengeItemFirst>().init(this);

			ServerData.deleteItem(enemyGrid.gameObject);
			JArray units = result.Value<JArray>("unitlist");
			GameObject unitPrefab = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
			for (int i = 0; units != null && i < units.Count; i++) {
				UnitSmallItem unit = NGUITools.AddChild(enemyGrid.gameObject, unitPrefab).GetComponent<UnitSmallItem>();
				unit.init(units[i], false, true);
				unit.initAddPanel(gameObject);
			}
			enemyGrid.Reposition();
			DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
			break;
		case "notice":
			ServerData.showToast(result.Value<string>("msg"), false);
			break;
		}
	}

	/// <summary>
	/// The floor list springs back to its top when its first item is let go.
	/// </summary>
	public void leftPanelSpringPosition() {
		SpringPanel.Begin(leftPanel.gameObject, Vector3.zero, 13f);
	}

	[Beebyte.Obfuscator.SkipRename]
	void rewardClicked() {
		if (rewardToken == null) {
			return;
		}
		GameObject popup = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/ChallengeTower/challengeRewardPopup") as GameObject);
		popup.GetComponent<ChallengeRewardManager>().init(rewardToken);
	}

	[Beebyte.Obfuscator.SkipRename]
	void start() {
		ServerData.challengeNowFloor = selectfloor;
		ServerData.SceneLoading(3f, "towerbattle", true);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy(gameObject);
	}
}
