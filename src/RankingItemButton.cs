/*
 * Displays one ranking row from a server JSON entry and opens that player's detail dialog when
 * viewed. init stores the entry's fields and builds the common model from the same entry. It then
 * picks a medal or numbered rank, fills the name, level, score and guild text, and sets the leader
 * portrait and special marker. view fades in, waits 0.3 s, opens the relay or normal friend detail
 * dialog depending on whether this object's name contains relay, then fades out.
 */
using System.Collections;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class RankingItemButton : MonoBehaviour
{
	private UnitBaseStatModel stat;

	private Transform labelPanel;

	private Transform grade;

	private UILabel guildLabel;

	private UILabel levelLabel;

	private UILabel nameLabel;

	private UILabel scoreLabel;

	private UILabel rankLabel;

	private UISprite unitSprite;

	private GameObject oneGrade;

	private GameObject twoGrade;

	private GameObject threeGrade;

	private GameObject specialAddSpriteObj;

	private string myName;

	private int score;

	private int ranking;

	private string guild;

	private string leaderid;

	private string costumeId;

	private int level;

	private string uid;

	public UnitCommonModel common
	{
		get;
		set;
	}

	private void Awake()
	{
		labelPanel = base.transform.FindChild("LabelPanel");
		grade = base.transform.FindChild("Grade");
		guildLabel = labelPanel.FindChild("GuildLabel").GetComponent<UILabel>();
		levelLabel = labelPanel.FindChild("LevelLabel").GetComponent<UILabel>();
		nameLabel = labelPanel.FindChild("NameLabel").GetComponent<UILabel>();
		scoreLabel = labelPanel.FindChild("ScoreLabel").GetComponent<UILabel>();
		specialAddSpriteObj = base.transform.FindChild("DisciplesBG").gameObject;
		rankLabel = grade.FindChild("RankLabel").GetComponent<UILabel>();
		oneGrade = grade.FindChild("One_Grade").gameObject;
		twoGrade = grade.FindChild("Two_Grade").gameObject;
		threeGrade = grade.FindChild("Three_Grade").gameObject;
		unitSprite = base.transform.FindChild("UnitSprite").GetComponent<UISprite>();
	}

	[SkipRename]
	private void view()
	{
		StartCoroutine(delayShowFriendDetail());
	}

	/// <summary>
	/// The uid comes from init, so the row must be initialised before it is viewed.
	/// </summary>
	private IEnumerator delayShowFriendDetail()
	{
		ServerData.dialogFadeIn();
		yield return new WaitForSeconds(0.3f);
		GameObject obj = null;
		if (base.gameObject.name.Contains("relay"))
		{
			obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/RelayPvP/relayFriendDetailDialog") as GameObject, 50f, default(Vector3));
			obj.GetComponent<RelayPvPFriendDialog>().init(uid, "RELAYPVP");
		}
		else
		{
			obj = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject, 50f, default(Vector3));
			obj.GetComponent<FriendDetailDialog>().init(uid, "PVP");
		}
		ServerData.dialogFadeIn(false);
	}

	public void init(JToken result, int choose = 0)
	{
		uid = result.Value<string>("uid");
		myName = result.Value<string>("name");
		guild = result.Value<string>("guild");
		leaderid = result.Value<string>("leaderid");
		costumeId = result.Value<string>("costume");
		level = result.Value<int>("level");
		ranking = result.Value<int>("ranking");
		score = result.Value<int>("score");
		JToken data = result;
		common = new UnitCommonModel();
		common.setUnitInfo(data, false);
		// Ranks 1 to 3 show only their medal object; any other rank hides all three medals and
		// shows the text label instead.
		if (ranking == 1)
		{
			oneGrade.SetActive(true);
			twoGrade.SetActive(false);
			threeGrade.SetActive(false);
			rankLabel.gameObject.SetActive(false);
		}
		else if (ranking == 2)
		{
			oneGrade.SetActive(false);
			twoGrade.SetActive(true);
			threeGrade.SetActive(false);
			rankLabel.gameObject.SetActive(false);
		}
		else if (ranking == 3)
		{
			oneGrade.SetActive(false);
			twoGrade.SetActive(false);
			threeGrade.SetActive(true);
			rankLabel.gameObject.SetActive(false);
		}
		else
		{
			oneGrade.SetActive(false);
			twoGrade.SetActive(false);
			threeGrade.SetActive(false);
			rankLabel.gameObject.SetActive(true);
			// Ranks below 10 are zero padded: 7 becomes 07, while 12 stays 12.
			if (ranking < 10)
			{
				rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), "0" + ranking);
			}
			else
			{
				rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), ranking.ToString());
			}
		}
		nameLabel.text = myName;
		levelLabel.text = "Lv." + level;
		scoreLabel.text = LangFormatString.formatString(Lang.getString("CL00171"), ServerData.getNumberFormatComma(score));
		// A guild that is null, empty or the text null in any letter case falls back to a
		// localized string.
		if (!string.IsNullOrEmpty(guild) && guild.ToLower().CompareTo("null") != 0)
		{
			guildLabel.text = guild;
		}
		else
		{
			guildLabel.text = Lang.getString("CL00163");
		}
		// The stat lookup uses leaderid as the whole key, with no grade added. If the lookup
		// misses, the sprite name is left as it was and the marker is hidden. Without a leaderid,
		// the portrait and marker keep their prefab state.
		if (leaderid != null)
		{
			unitSprite.atlas = ServerData.changeStringToAtlas(leaderid);
			UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[leaderid];
			if (unitBaseStatModel != null)
			{
				string text = null;
				// A non-empty costume id replaces the stat prefab name as the portrait sprite.
				text = ((!string.IsNullOrEmpty(costumeId)) ? costumeId : unitBaseStatModel.prefabs);
				unitSprite.spriteName = text;
			}
			if (unitBaseStatModel != null && !string.IsNullOrEmpty(unitBaseStatModel.apo_buf1))
			{
				specialAddSpriteObj.gameObject.SetActive(true);
			}
			else
			{
				specialAddSpriteObj.gameObject.SetActive(false);
			}
		}
	}
}
