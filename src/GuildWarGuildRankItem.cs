/*
 * Displays one guild's row in the guild-war ranking. Awake caches the labels and sprites, and init
 * parses the token into a GuildModel. It then shows a medal icon or a rank text, the
 * comma-formatted score, the guild name and the guild mark sprite.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EVNEREN;

public class GuildWarGuildRankItem : MonoBehaviour
{

		UILabel rankLabel;
		UILabel scroeLabel;
		UILabel guildLabel;
	
		UISprite markSprite;
		UISprite rankSprite;
	
		void Awake ()
		{
				rankLabel = transform.FindChild ("RankPanel").FindChild ("RankLabel").GetComponent<UILabel> ();
				rankSprite = transform.FindChild ("RankPanel").FindChild ("RankIcon").GetComponent<UISprite> ();
			
				scroeLabel = transform.FindChild ("LabelPanel").FindChild ("ScoreLabel").GetComponent<UILabel> ();
				guildLabel = transform.FindChild ("LabelPanel").FindChild ("GuildNameLabel").GetComponent<UILabel> ();
			
				markSprite = transform.FindChild ("GuildMarkPanel").FindChild ("GuildMarkIcon").GetComponent<UISprite> ();
		}
	
		public void init (JToken result)
		{
				GuildModel model = new GuildModel ();
				model.init (result);
		
				// Ranks 1 to 3 show a medal sprite and blank the text. Any other rank hides the
				// sprite and formats the CL00139 string with the number. For example, rank 7
				// passes "7".
				if (model.rank == 1) {
						rankSprite.gameObject.SetActive (true);
						rankLabel.text = string.Empty;
						rankSprite.spriteName = "Rank1";
				} else if (model.rank == 2) {
						rankSprite.gameObject.SetActive (true);
						rankLabel.text = string.Empty;
						rankSprite.spriteName = "Rank2";
				} else if (model.rank == 3) {
						rankSprite.gameObject.SetActive (true);
						rankLabel.text = string.Empty;
						rankSprite.spriteName = "Rank3";
				} else {
						rankSprite.gameObject.SetActive (false);
						rankLabel.text = LangFormatString.formatString (Lang.getString ("CL00139"), model.rank.ToString ());
				}

				scroeLabel.text = ServerData.getNumberFormatComma (model.guildwarscore);
				guildLabel.text = model.guild;
	
				// The sprite name is built from the mark value. For example, mark 4 gives
				// "GuildIcon4".
				markSprite.spriteName = "GuildIcon" + model.mark;
		}
	
}
