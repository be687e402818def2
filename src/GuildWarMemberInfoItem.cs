/*
 * Fills one guild war member row from a server JSON entry and opens that member's detail dialog on
 * request. Awake caches the row's labels and sprites by child path, so it must run before init
 * writes to them. init copies the attack or defense mode from the parent manager. It then fills
 * the rank, the leader portrait, the level and name, and a participation count with a win or hold
 * rate chosen by mode and period. The uid and mode stored by init are what the coroutine started
 * by view later passes to the detail dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuildWarMemberInfoItem : MonoBehaviour
{
	/// <summary>
	/// Manager that owns this row; init reads its isAttack field.
	/// </summary>
	private GuildWarMemberInfoManager parent;
	
	private UISprite unitSprite;
	private UILabel nameLabel;
	
	private UILabel joinTextLabel;
	private UILabel joinCountLabel;
	
	private UILabel RateTextLabel;
	private UILabel RateCountLabel;
	
	
	private UILabel RankLabel;
	private UISprite RankIcon;
	
	private UILabel ButtonLabel;
	
	/// <summary>
	/// Member id read from the entry by init and handed to the detail dialog by delayShowUserinfo.
	/// </summary>
	private string uid;
	
	/// <summary>
	/// Copied from the parent in init; delayShowUserinfo reads it afterwards to pick the detail
	/// dialog type, so the start value of 1 applies only until init runs.
	/// </summary>
	private int isAttack = 1;
	/// <summary>
	/// Selects which period's counts init shows: 0 reads the today fields, 1 the season fields, and
	/// any other value the total fields.
	/// </summary>
	private int isSeason = 1;
	
	/// <summary>
	/// Unit model rebuilt from the same entry on every init call.
	/// </summary>
	public UnitCommonModel common
	{
		get;
		set;
	}
	
	/// <summary>
	/// Each widget is found by its path under this object; if a child is renamed or moved,
	/// FindChild returns null and the GetComponent call throws.
	/// </summary>
	private void Awake()
	{
		unitSprite = transform.FindChild("UnitInfoPanel/UnitSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("LabelPanel/UserNameLabel").GetComponent<UILabel>();
		
		joinTextLabel = transform.FindChild("LabelPanel/ContributionTextLabel").GetComponent<UILabel>();
		joinCountLabel = transform.FindChild("LabelPanel/ContributionLabel").GetComponent<UILabel>();
		
		RateTextLabel = transform.FindChild("LabelPanel/RateTitleLabel").GetComponent<UILabel>();
		RateCountLabel = transform.FindChild("LabelPanel/RateLabel").GetComponent<UILabel>();
		
		RankLabel = transform.FindChild("RankPanel/RankLabel").GetComponent<UILabel>();
		RankIcon = transform.FindChild("RankPanel/RankIcon").GetComponent<UISprite>();
		
		ButtonLabel = transform.FindChild("ButtonPanel/viewButton/Label").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// result is one member entry; gwparent must be non-null because its isAttack is read below,
	/// and Awake must already have cached the widgets.
	/// </summary>
	public void init(JToken result, GuildWarMemberInfoManager gwparent, int myrank)
	{
		JToken user = result;
		
		common = new UnitCommonModel();
		common.setUnitInfo(user, false, 0);
				
		parent = gwparent;
		
		// myrank 1, 2 and 3 clear the text and set an icon sprite; any other value, zero or
		// negative included, is shown as text and the icon is hidden.
		if(myrank == 1)
		{
			RankLabel.text = string.Empty;
			RankIcon.spriteName = "Rank1";	
		}
		else if(myrank == 2)
		{
			RankLabel.text = string.Empty;
			RankIcon.spriteName = "Rank2";	
		}
		else if(myrank == 3)
		{
			RankLabel.text = string.Empty;
			RankIcon.spriteName = "Rank3";	
		}
		else
		{
			// For example myrank 7 is passed as "7" into the CL00139 format string, and the icon
			// object is switched off.
			RankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), new string[]{myrank.ToString()});
			RankIcon.gameObject.SetActive(false);
		}
		
		// leaderid selects both the stat model and the atlas; costume, when the entry has a value
		// for it, replaces the prefab name as the sprite name.
		string leaderid = result.Value<string>("leaderid");
		string costume = result.Value<string>("costume");
		
		int todayguildwarjoin = result.Value<int>("todayguildwarjoin");
		int seasonguildwarjoin = result.Value<int>("seasonguildwarjoin");
		int totaluildwarjoin = result.Value<int>("totaluildwarjoin");
		
		int todayguildwarwin = result.Value<int>("todayguildwarwin");
		int seasonguildwarwin = result.Value<int>("seasonguildwarwin");
		int totalguildwarwin = result.Value<int>("totalguildwarwin");
		
		int todayguildwardefense = result.Value<int>("todayguildwardefense");
		int seasonguildwardefense = result.Value<int>("seasonguildwardefense");
		int totalguildwardefense = result.Value<int>("totalguildwardefense");
		
		int guildwarseasondefeat = result.Value<int>("guildwarseasondefeat");
		
		uid = result.Value<string>("uid");
		
		// When the lookup gives no UnitBaseStatModel, the portrait keeps whatever atlas and sprite
		// it already had.
		UnitBaseStatModel unitInfo = ServerData.unitidGrade2UnitBaseStatModelHash[leaderid] as UnitBaseStatModel;
		if(unitInfo != null)
		{
			string sprite = null;
			
			if(costume != null)
			{
				sprite = costume;
			}
			else
			{
				sprite = unitInfo.prefabs;
			}
			
			unitSprite.atlas = ServerData.changeStringToAtlas(leaderid);
			unitSprite.spriteName = sprite;
		}
		
		// Produces text such as "Lv.35 " followed by the name, with both parts read as strings
		// from the entry.
		nameLabel.text = "Lv." + result.Value<string>("level") + " " + result.Value<string>("name");
		
		// Kept in a field rather than a local because the detail dialog coroutine reads it after
		// init has returned.
		isAttack = parent.isAttack;//공격이면 1, 수비면 0
		
		if(isAttack == 1)
		{
			if(isSeason == 0)
			{//일정기간별 누적
				joinTextLabel.text = Lang.getString("CL03166");
				ButtonLabel.text = Lang.getString("CL03164");
				joinCountLabel.text = todayguildwarjoin.ToString();
				
				if(todayguildwarjoin > 0)
				{
					RateCountLabel.text = (todayguildwarwin / todayguildwarjoin * 100).ToString("N0") + " %";
				}
				else
				{
					RateCountLabel.text = "0 %";
				}
			}
			else if(isSeason == 1)
			{//시즌 보상
				joinTextLabel.text = Lang.getString("CL03166");
				ButtonLabel.text = Lang.getString("CL03164");
				joinCountLabel.text = seasonguildwarjoin.ToString();
				
				// A zero join count shows "0 %" rather than dividing by zero.
				if(seasonguildwarjoin > 0)
				{
					// Casting the divisor to double keeps the fraction: 3 wins in 4 joins gives
					// 0.75, which is shown as "75 %" because N0 rounds to a whole number.
					double rate = seasonguildwarwin / (double)seasonguildwarjoin;
					RateCountLabel.text = (rate * 100).ToString("N0") + " %";
				}
				else
				{
					RateCountLabel.text = "0 %";
				}
			}
			else
			{//전체 누적
				joinTextLabel.text = Lang.getString("CL02822");
				ButtonLabel.text = Lang.getString("CL03164");
				joinCountLabel.text = totaluildwarjoin.ToString();
				
				if(totaluildwarjoin > 0)
				{
					RateCountLabel.text = (totalguildwarwin / totaluildwarjoin * 100).ToString("N0") + " %";
				}
				else
				{
					RateCountLabel.text = "0 %";
				}
			}
			
			
			RateTextLabel.gameObject.SetActive(true);
			RateCountLabel.gameObject.SetActive(true);
			RateTextLabel.text = Lang.getString("CL02823");
		}
		else
		{
			if(isSeason == 0)
			{//일정기간별 누적
				joinTextLabel.text = Lang.getString("CL03167");
				ButtonLabel.text = Lang.getString("CL03165");
				joinCountLabel.text = todayguildwardefense.ToString();
			}
			else if(isSeason == 1)
			{//시즌 보상
				joinTextLabel.text = Lang.getString("CL03167");
				ButtonLabel.text = Lang.getString("CL03165");
				joinCountLabel.text = seasonguildwardefense.ToString();
				
				// A zero defense count shows "0 %" rather than dividing by zero.
				if(seasonguildwardefense > 0)
				{
					// The hold rate counts defenses that were not lost: 10 defenses with 3 season
					// defeats gives 7 / 10.0 = 0.7, which is shown as "70 %".
					double rate = (seasonguildwardefense - guildwarseasondefeat) / (double)seasonguildwardefense;
					RateCountLabel.text = (rate * 100).ToString("N0") + " %";
				}
				else
				{
					RateCountLabel.text = "0 %";
				}
			}
			else
			{//전체 누적
				joinTextLabel.text = Lang.getString("CL02822");
				ButtonLabel.text = Lang.getString("CL03164");
				joinCountLabel.text = totalguildwardefense.ToString();
			}
			
			RateTextLabel.gameObject.SetActive(true);
			RateCountLabel.gameObject.SetActive(true);
			RateTextLabel.text = Lang.getString("CL02824");
		}
	}
	
	[SkipRename]
	private void view()
	{
		// Runs as a coroutine so the 0.3 second wait can pass between starting the fade and
		// creating the dialog.
		StartCoroutine(delayShowUserinfo());
	}
	
	/// <summary>
	/// Starts the fade, waits 0.3 seconds, creates the detail dialog under the object named
	/// DialogPanel, then calls dialogFadeIn again with false. An isAttack of 0 opens it in
	/// GUILDWARDEFENSE mode, and any other value opens it in GUILDWAR mode, using the uid from the
	/// last init.
	/// </summary>
	private IEnumerator delayShowUserinfo()
	{
		ServerData.dialogFadeIn(true, true);
		yield return new WaitForSeconds(0.3f);
		GameObject obj = ServerData.add_NewDialog(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject, 50, Vector3.zero);
		if(isAttack == 0)
		{
			obj.GetComponent<FriendDetailDialog>().init(uid, "GUILDWARDEFENSE");			
		}
		else
		{
			obj.GetComponent<FriendDetailDialog>().init(uid, "GUILDWAR");					
		}
		ServerData.dialogFadeIn(false, true);
	}
}
