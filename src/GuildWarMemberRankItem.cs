/*
 * Fills one row of the guild war member ranking. init takes the manager, the member's JToken
 * record and a rank. It draws a medal icon for ranks 1 to 3 or a text rank otherwise, and reads
 * the manager's isSeason to show either daily or season counts. It sets the leader unit image and
 * reports the row back to the manager when it belongs to the logged-in player. view opens that
 * member's friend detail dialog after a short fade.
 */
using UnityEngine;
using System.Collections;

using EVNEREN;
using Newtonsoft.Json.Linq;

public class GuildWarMemberRankItem : MonoBehaviour
{
	GuildWarMemberRankManager parent; // 멤버 랭크 매니저

	// 등수 라벨
	UILabel rankLabel;
	UISprite rankSprite;

	// 유저 이름 라벨.
	UILabel nameLabel;

	// 기록 라벨.
	UILabel contributionLabel;
	UILabel contributionTitleLabel;
	UILabel seasonContributionLabel;
	// 이번 시즌 참여 횟수
	UILabel seasonCountLabel;
	// 이번 시즌 포인트
	UILabel seasonTitleLabel;

	//유닛 이미지
	UISprite unitSprite;

	string uid;

	/// <summary>
	/// Starts at 1 but is always overwritten from the manager in init before being read.
	/// </summary>
	int isSeason = 1;

	public void init( GuildWarMemberRankManager parent, JToken result, int rank )
	{
		this.parent = parent;

		// Ranks 1 to 3 clear the text and show a "RankN" sprite instead. For rank 7, the label
		// gets template CL00139 with "7", and the icon object is switched off.
		if( rank == 1 )
		{
			rankLabel.text = string.Empty;
			rankSprite.spriteName = "Rank1";
		}
		else if( rank == 2 )
		{
			rankLabel.text = string.Empty;
			rankSprite.spriteName = "Rank2";
		}
		else if( rank == 3 )
		{
			rankLabel.text = string.Empty;
			rankSprite.spriteName = "Rank3";
		}
		else
		{
			rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"), new string[1]{ rank.ToString() });
			rankSprite.gameObject.SetActive(false);
		}

		nameLabel.text = result.Value<string>( "name" );

		isSeason = parent.isSeason;

		// When isSeason is 0, the row uses today's keys (todayguildwarjoin, dailyContribution).
		// Any other value uses the season keys (seasonguildwarjoin, contribution), each formatted
		// with thousands commas.
		if( isSeason == 0 )
		{
			seasonTitleLabel.text       = Lang.getString("CL01960");
			contributionTitleLabel.text = Lang.getString("CL02811");
			contributionLabel.text      = ServerData.getNumberFormatComma( result.Value<int>( "todayguildwarjoin" ) );
			seasonContributionLabel.text= ServerData.getNumberFormatComma( result.Value<int>( "dailyContribution" ) );
		}
		else
		{
			seasonTitleLabel.text       = Lang.getString("CL01961");
			contributionTitleLabel.text = Lang.getString("CL02812");
			contributionLabel.text      = ServerData.getNumberFormatComma( result.Value<int>( "seasonguildwarjoin" ) );
			seasonContributionLabel.text= ServerData.getNumberFormatComma( result.Value<int>( "contribution" ) );
		}

		// The leaderid must exist in the unit table; a missing key gives a null unit, and the next
		// line throws.
		UnitBaseStatModel unit = ServerData.unitidGrade2UnitBaseStatModelHash[result.Value<string>( "leaderid" )] as UnitBaseStatModel;
        unitSprite.atlas = ServerData.changeStringToAtlas(unit.prefabs);
        // The atlas always comes from the unit's prefabs, while the sprite name uses the costume
        // when it is non-null and falls back to prefabs otherwise.
        unitSprite.spriteName = result.Value<string>("costume") ?? unit.prefabs;

		uid = result.Value<string>( "uid" );

		// The row whose uid equals the logged-in player's uid passes its record and rank to the
		// manager through setMyRank.
		if( uid.Equals( ServerData.uid ) )
		{
			parent.setMyRank( result, rank );
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void view()
	{
		base.StartCoroutine(delayShowFriendDetail());
	}

	/// <summary>
	/// Fades in, waits 0.3 seconds so the fade shows, creates the friend detail dialog under
	/// ServerData.dialogPanel for this row's uid with "GUILDWAR", then fades back out.
	/// </summary>
	private IEnumerator delayShowFriendDetail()
	{
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.3f);
		GameObject go = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject);
		FriendDetailDialog fdd = go.GetComponent<FriendDetailDialog>();
		fdd.init(uid, "GUILDWAR");
		ServerData.dialogFadeIn(false);
	}

	/// <summary>
	/// Finds all row widgets by child name before init runs; init writes to every one of them.
	/// </summary>
	void Awake()
	{
		rankLabel  = transform.FindChild ( "RankPanel" ).FindChild ( "RankLabel" ).GetComponent<UILabel> ();
		rankSprite = transform.FindChild ( "RankPanel" ).FindChild ( "RankIcon"  ).GetComponent<UISprite>();
		nameLabel  = transform.FindChild ( "LabelPanel").FindChild ( "UserNameLabel"    ).GetComponent<UILabel>();
        contributionLabel = transform.FindChild( "LabelPanel").FindChild( "ContributionLabel" ).GetComponent<UILabel>();
		seasonContributionLabel = transform.FindChild ( "LabelPanel").FindChild ( "SeasonLabel").GetComponent<UILabel> ();
		contributionTitleLabel = transform.FindChild ( "LabelPanel/ContributionTextLabel" ).GetComponent<UILabel>();
        seasonTitleLabel = transform.FindChild("LabelPanel/SeasonTitleLabel").GetComponent<UILabel>();
		unitSprite = transform.FindChild ( "UnitInfoPanel").FindChild ( "UnitSprite"    ).GetComponent<UISprite>();
	}
}
