/*
 * Shows a single reward item for the guild-war free season and clears this user's four guild-war
 * tutorial flags. init picks either a guild mark or a guild-point amount to display. If the token
 * has neither, the popup destroys itself at once.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuildWarFreeSeasonRewardPopUp : MonoBehaviour
{


		UISprite rewardSprite;
		UILabel itemCountLabel;

		void Awake ()
		{
				rewardSprite = transform.FindChild ("Panel/GuildRewardPanel/Item1/itemSprite").GetComponent<UISprite> ();
				itemCountLabel = transform.FindChild ("Panel/GuildRewardPanel/Item1/itemCountLabel").GetComponent<UILabel> ();
		}

		[SkipRename]
		void close ()
		{
				Destroy (gameObject);
		}

		public void init (JToken result)
		{
				string rewardMark = result.Value <string> ("rewardmark");
				int point = result.Value <int> ("guildpoint");

				// Each key is suffixed with the user id, so the reset applies per user. The guide
				// popups set these same keys to 1 when viewed.
				PlayerPrefs.SetInt ("GUILDWAR_DEFENSE_TUTORIAL" + ServerData.uid, 0);
				PlayerPrefs.SetInt ("GUILDWAR_BAN_TUTORIAL" + ServerData.uid, 0);
				PlayerPrefs.SetInt ("GUILDWAR_REWARD_TUTORIAL" + ServerData.uid, 0);
				PlayerPrefs.SetInt ("GUILDWAR_OCCUPATION_TUTORIAL" + ServerData.uid, 0);

				// A non-empty reward mark takes priority over points. For example, no mark and
				// guildpoint 5 shows the GUILD_POINT sprite with "x5". No mark and 0 points closes
				// the popup.
				if (!string.IsNullOrEmpty (rewardMark)) {
						rewardSprite.atlas = (ResourceFactory.Load ("prefabs/atlas/GuildIcon") as GameObject).GetComponent<UIAtlas> ();
						rewardSprite.spriteName = rewardMark;
						itemCountLabel.text = string.Empty;
				} else if (point > 0) {
						rewardSprite.atlas = (ResourceFactory.Load ("prefabs/atlas/DialogIcon") as GameObject).GetComponent<UIAtlas> ();
						rewardSprite.spriteName = "GUILD_POINT";
						itemCountLabel.text = "x" + point;
				} else {
						close ();
				}

		}
}
