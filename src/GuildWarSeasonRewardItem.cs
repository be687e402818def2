/*
 * Fills one season reward row from a JSON entry. Awake caches the rank and season labels and the
 * two reward items. init reads the entry and writes them: rank rows and other rows use different
 * rank texts, and the season label shows only on a rank row that has a reward mark.
 */
using UnityEngine;
using System;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class GuildWarSeasonRewardItem : MonoBehaviour 
{	
	private UILabel rankLabel;
	private UILabel seasonLabel;
	private UILabel guildPointLabel;
	private UISprite pRewardSprite;
	private UILabel pRewardCountLabel;
	
	private string rewardtype;
	private int rankvalue;
	private string rewardmark;
	private int guildpoint;
	private string pReward;
	private int pRewardCount;
	
	public void init(JToken result)
	{
		rewardtype = result.Value<string>("rewardtype");
		rankvalue = result.Value<int>("rankvalue");
		rewardmark = result.Value<string>("rewardmark");
		guildpoint = result.Value<int>("guildpoint");
		pReward = result.Value<string>("p_reward");
		pRewardCount = result.Value<int>("p_rewardcount");
		
		// A rewardtype of exactly "rank" formats rankvalue into CL02130; any other type uses
		// CL02131 and always blanks the season label.
		if(rewardtype.CompareTo("rank") == 0)
		{
			rankLabel.text = LangFormatString.formatString(Lang.getString("CL02130"), new string[]{rankvalue.ToString()});
			if(!string.IsNullOrEmpty(rewardmark))
			{
				seasonLabel.text = Lang.getString("CL02132");
			}
			else
			{
				seasonLabel.text = string.Empty;
			}
		}
		else
		{
			rankLabel.text = LangFormatString.formatString(Lang.getString("CL02131"), new string[]{rankvalue.ToString()});
			seasonLabel.text = string.Empty;
		}
		
		guildPointLabel.text = "x" + ServerData.getNumberFormatComma(guildpoint);
		
		// The p_reward value is used unchanged as the sprite name, so it must match a sprite in
		// that widget's atlas.
		pRewardSprite.spriteName = pReward;
		
		// Both counts are prefixed with "x" after formatting through getNumberFormatComma.
		pRewardCountLabel.text = "x" + ServerData.getNumberFormatComma(pRewardCount);
	}
	
	private void Awake()
	{
		rankLabel = transform.FindChild("RankLabel").GetComponent<UILabel>();
		seasonLabel = transform.FindChild("SeasonLabel").GetComponent<UILabel>();
		guildPointLabel = transform.FindChild("Item1").FindChild("countLabel").GetComponent<UILabel>();
		
		pRewardSprite = transform.FindChild("Item2").FindChild("itemSprite").GetComponent<UISprite>();
		pRewardCountLabel = transform.FindChild("Item2").FindChild("countLabel").GetComponent<UILabel>();
	}
}
