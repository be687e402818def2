/*
 * Shows an opponent's details. init fills the level, name, guild and rank labels from enemyToken,
 * registers the enemy costumes, sorts the units and lays them out with their summed battle power.
 * settingTeamUnit reorders the sorted list by normal attack range before it spawns one item per
 * unit, while allList keeps the sorted order for the full list. Awake must run first, because init
 * writes to the labels it caches.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Beebyte.Obfuscator;

public class GodJailEnemyDetailDialog : MonoBehaviour {

	/// <summary>
	/// There are five slots 240 apart, and the i-th unit in attack-range order takes slot i.
	/// </summary>
	private Vector2[] unitPositionList = {
		new Vector2(-480, 0),
		new Vector2(-240, 0),
		new Vector2(0, 0),
		new Vector2(240, 0),
		new Vector2(480, 0),
	};

	private const int MaxTeamUnit = 5;

	private JArray enemyArray;
	private JArray enemyCostumeArray;
	private JToken enemyToken;
	private Transform labelPanel;
	private UILabel battlepointLabel;
	private UILabel rankLabel;
	private JArray allList;
	private JArray selectList;

	private UILabel levelLabel;
	private UILabel nameLabel;
	private UILabel guildLabel;
	private UISprite markSprite;
	private GameObject guildIconPanel;

	private int battlePower;

	private UILabel titleLabel;

	private void Awake()
	{
		Transform info = transform.FindChild("CharacterInfoPanel");
		levelLabel = info.FindChild("LevelLabel").GetComponent<UILabel>();
		nameLabel = info.FindChild("NameLabel").GetComponent<UILabel>();
		guildLabel = info.FindChild("GuildLabel").GetComponent<UILabel>();
		markSprite = info.FindChild ("GuildIconPanel").FindChild ("GuildIcon").GetComponent<UISprite>();
		guildIconPanel = info.FindChild("GuildIconPanel").gameObject;

		labelPanel = transform.FindChild("labelPanel");
		battlepointLabel = labelPanel.FindChild("battlepointLabel").GetComponent<UILabel>();
		rankLabel = labelPanel.FindChild("rankLabel").GetComponent<UILabel>();

		titleLabel = transform.FindChild ("CloseButton/titleLabel").GetComponent<UILabel> ();
	}

	public void init(JArray enemyArray, JArray enemyCostumeArray, JToken enemyToken)
    { 
		titleLabel.text = Lang.getString ("CL02694");

		this.enemyArray = new JArray();
		for (int i = 0; i < enemyArray.Count; i++)
			this.enemyArray.Add(enemyArray[i]);
		this.enemyCostumeArray = enemyCostumeArray;
		this.enemyToken = enemyToken;

		int level = enemyToken.Value<int>("level");
		string name = enemyToken.Value<string>("name");
		string guild = enemyToken.Value<string>("guild");
		string mark = enemyToken.Value<string>("mark");
		int rank = enemyToken.Value<int>("rank");

		rankLabel.text = ServerData.getNumberFormatComma(rank);

		levelLabel.text = "Lv." + level;
		nameLabel.text = name;

		// With no guild, both the guild name and the icon are hidden. Otherwise the sprite is
		// "GuildIcon" plus the mark, so mark "3" gives "GuildIcon3".
		if(!string.IsNullOrEmpty(guild))
		{
			guildLabel.text = guild;
			markSprite.spriteName = "GuildIcon" + mark;
			guildIconPanel.SetActive(true);
		}
		else
		{
			guildLabel.gameObject.SetActive(false);
			guildIconPanel.SetActive(false);
		}

		// 적 코스츔 추가
		ServerData.addEnemyCostume(enemyCostumeArray, ServerData.costumeList);
		
		allList = new JArray();
		selectList = this.enemyArray;
		// selectList takes whatever sortUnitJArray returns. settingTeamUnit reads it, and allList
		// is then filled from it in that same order.
		selectList = sorting(selectList);
		settingTeamUnit();
		
		foreach(JToken list in selectList)
			allList.Add(list);
	}
	
	[SkipRename]
	private void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		
		JToken token = JsonConvert.DeserializeObject<JToken>(text);
		string command = token.Value<string>("command");
		switch(command)
		{
		case "friendunitload":
			CCLog.LogWarning(text);
			break;
		}
	}
	
	private JArray sorting(JArray list)
	{
		return SortUnitJArray.sortUnitJArray(list);
	}
	
	/// <summary>
	/// Sums the team's battle power and spawns one item per unit in ascending normal attack range.
	/// </summary>
	private void settingTeamUnit()
	{
		battlePower = 0;
		
		JArray tempArray = new JArray();
		
		for(int idx = 0 ; idx < selectList.Count ; ++idx) {
			int index = 0;
			
			string unitid = selectList[idx].Value<string>("unitid");
			int grade = selectList[idx].Value<int>("grade");
			AttackModelManager attackModel = new AttackModelManager(unitid + grade, null);
			float attackRange = attackModel.normalAttackModel.attackRange;
			
			int array_start = 0;
			// Counts the leading entries whose range is strictly smaller and stops at the first
			// that isn't, so a unit lands before earlier units of equal range. For example, ranges
			// [1, 3] with a new 3 give index 1.
			while(array_start < tempArray.Count)
			{
				string preUnitid = tempArray[array_start].Value<string>("unitid");
				int preGrade = tempArray[array_start].Value<int>("grade");
				float preAttackRange = new AttackModelManager(preUnitid + preGrade, null).normalAttackModel.attackRange;
				if(attackRange > preAttackRange)
					index++;
				else
					break;
				array_start++;
			}
			
			tempArray.Insert(index, selectList[idx]);
		}
		
		Debug.LogWarning("friend show0 " + tempArray.Count + "/" + selectList.Count);
		
		
		Transform unitPanel = transform.FindChild("UnitPanel");
		
		for(int i = 0; i < tempArray.Count; i++)
		{
			UnitCommonModel unitInfo = new UnitCommonModel();
			unitInfo.setUnitInfo(tempArray[i], false, 0);
			
			// Only entries with a unit id add to battle power, but every entry still gets an item
			// below.
			if(unitInfo.unitId != null && unitInfo.unitId.Length > 0)
			{
				string unitCode = unitInfo.unitId + unitInfo.grade;
				// The stat table and the attack model are both keyed by unit id followed by grade.
				UnitBaseStatModel unitBaseModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitCode];
				AttackModelManager attackModel = new AttackModelManager(unitCode, null);
				
				unitInfo.calculateUnitStat(unitBaseModel, attackModel, false);
				
				battlePower += unitInfo.battlePoint;
			}
			
			GameObject prefab = ResourceFactory.Load("prefabs/FriendDialog/friendUnitItem") as GameObject;
			GameObject unitObj = NGUITools.AddChild(unitPanel.gameObject, prefab);
			FriendUnitItem unitItem = unitObj.GetComponent<FriendUnitItem>();
			unitItem.init(tempArray[i]);
			
			unitObj.transform.localPosition = new Vector3(unitPositionList[i].x, unitPositionList[i].y, -10);
		}

		battlepointLabel.text = ServerData.getNumberFormatComma(battlePower);
	}
				
	[SkipRename]
	private void allunitClicked() {
		GameObject prefab = ResourceFactory.Load("prefabs/FriendDialog/FriendInvenHeroDialog") as GameObject;
		GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel, prefab);
		FriendInvenHeroDialog dialog = obj.GetComponent<FriendInvenHeroDialog>();
		dialog.init(allList);
	}
	
	[SkipRename]
	private void close()
	{
		StartCoroutine(delayClose());
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the call after it still runs and the fade
	/// layer is switched back off.
	/// </summary>
	IEnumerator delayClose()
	{
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.3f);
		Destroy(gameObject);
		ServerData.dialogFadeIn(false);
	}
}
