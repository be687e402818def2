/*
 * Shows a player's season reward result and resets that player's guild war tutorial flags. init
 * fills the guild point and personal reward and shows the mark item only when a mark is given. It
 * also writes 0 to four PlayerPrefs keys ending in the player's uid. close then shows the defense
 * arrangement tutorial when that key reads 0, and destroys the pop-up.
 */
using UnityEngine;
using HTTPREQUEST;
using EVNEREN;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JsonFx.Json;

using Tapjoy;
using AssemblyCSharp;
using Beebyte.Obfuscator;

public class GuildWarSeasonRewardPopUp : MonoBehaviour 
{	
	private GameObject item1;
	private GameObject item2;
	
	private UILabel guildPointLabel;
	
	private UISprite markSprite;

	private UISprite rewardSprite;
	private UILabel rewardCountLabel;
	
	private string rewardmark;
	private int guildpoint;
	private string pReward;
	private int pRewardCount;
	
	public void init(JToken result)
	{
		rewardmark = result.Value<string>("rewardmark");
		guildpoint = result.Value<int>("guildpoint");
		// Reads the keys pReward and pRewardCount from the entry.
		pReward = result.Value<string>("pReward");
		pRewardCount = result.Value<int>("pRewardCount");
		
		// Without a mark only item1 stays visible, and it is moved to (0, 20, 0) in its parent.
		if(!string.IsNullOrEmpty(rewardmark))
		{
			item1.SetActive(true);
			item2.SetActive(true);
			
			markSprite.spriteName = rewardmark;			
		}
		else
		{
			item1.SetActive(true);
			item2.SetActive(false);
			item1.transform.localPosition = new Vector3(0f, 20f, 0f);
		}
		
		guildPointLabel.text = ServerData.getNumberFormatComma(guildpoint);
		
		rewardSprite.spriteName = pReward;

		rewardCountLabel.text = ServerData.getNumberFormatComma(pRewardCount);

		
		// Each key is a prefix followed by the uid, so each account on the device keeps its own
		// flags.
		PlayerPrefs.SetInt("GUILDWAR_DEFENSE_TUTORIAL" + ServerData.uid, 0);
		PlayerPrefs.SetInt("GUILDWAR_BAN_TUTORIAL" + ServerData.uid, 0);
		PlayerPrefs.SetInt("GUILDWAR_REWARD_TUTORIAL" + ServerData.uid, 0);
		PlayerPrefs.SetInt("GUILDWAR_OCCUPATION_TUTORIAL" + ServerData.uid, 0);
	}

	[SkipRename]
	private void close()
	{
		// GetInt also returns 0 for a missing key, so the tutorial shows as well when init never
		// ran for this uid.
		int isFirstDefensePlay = PlayerPrefs.GetInt("GUILDWAR_DEFENSE_TUTORIAL" + ServerData.uid);
		if(isFirstDefensePlay == 0)
		{//수비 튜토리얼 1회만 보여주기
			// The tutorial is added under the object named PopUp before this pop-up destroys
			// itself.
			NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Tutorial/DefenseArrangePopup") as GameObject);
		}
		
		Destroy(this.gameObject);
	}
	
	private void Awake()
	{
		item1 = transform.FindChild("Panel").FindChild("GuildRewardPanel").FindChild("Item1").gameObject;
		item2 = transform.FindChild("Panel").FindChild("GuildRewardPanel").FindChild("Item2").gameObject;
		guildPointLabel = item1.transform.FindChild("itemCountLabel").GetComponent<UILabel>();
		
		markSprite = item2.transform.FindChild("itemSprite").GetComponent<UISprite>();
		
		rewardSprite = transform.FindChild("Panel").FindChild("PersonRewardPanel").FindChild("Item1").FindChild("itemSprite").GetComponent<UISprite>();
		rewardCountLabel = transform.FindChild("Panel").FindChild("PersonRewardPanel").FindChild("Item1").FindChild("itemCountLabel").GetComponent<UILabel>();
	}
}
