/*
 * Fills one row of the defense-team list from a JSON token. Awake caches child widgets by fixed
 * hierarchy paths, so init must run after it. init reads level, name, leader id, costume, grade
 * and status and pushes them onto those widgets. The leader id is looked up in a shared ServerData
 * table, whose model decides the sprite atlas, the default sprite and the card frame.
 */
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EVNEREN;

public class GuildWarDefenseListItem : MonoBehaviour
{
		GameObject guildMasterPanel;
		UILabel guildMasterLabel;

		GameObject deathPanel;

		UISprite unitSprite;
		UISprite bgSprite;
		UISprite frameSprite;

		UILabel levelLabel;
		UILabel nameLabel;

	
		int level;
		string name;
		string unitid;
		string costumeId;
		int grade;
		int status;
	
		void Awake ()
		{
				guildMasterPanel = transform.FindChild ("GuildMasterPanel").gameObject;
				guildMasterLabel = transform.FindChild ("GuildMasterPanel/guildMasterLabel").GetComponent<UILabel> ();

				deathPanel = transform.FindChild ("DeathPanel").gameObject;
			
				unitSprite = transform.FindChild ("UnitItem/unitSprite").GetComponent<UISprite> ();
				frameSprite = transform.FindChild ("UnitItem/ItemLine").GetComponent<UISprite> ();
				bgSprite = transform.FindChild ("UnitItem/ItemBG").GetComponent<UISprite> ();
			
			
				levelLabel = transform.FindChild ("LabelPanel/levelLabel").GetComponent<UILabel> ();
				nameLabel = transform.FindChild ("LabelPanel/nameLabel").GetComponent<UILabel> ();
		}
	
		public void init (JToken result)
		{
				level = result.Value <int> ("level");
				name = result.Value <string> ("name");
				unitid = result.Value <string> ("leaderid");
				costumeId = result.Value <string> ("costume");
				grade = result.Value <int> ("grade");
				status = result.Value <int> ("status");
				
			
				// Grades 0 and 1 show the badge panel with one of two localized labels. For
				// example, grade 1 shows the text for key CL01885. Any other grade hides the
				// panel.
				if (grade == 0 || grade == 1) {
						guildMasterPanel.SetActive (true);
						guildMasterLabel.text = (grade == 0) ? Lang.getString ("CL01645") : Lang.getString ("CL01885");
				} else {
						guildMasterPanel.SetActive (false);
				}
			
			
			
				// Status 0 shows the death overlay, and any other value hides it.
				deathPanel.SetActive (status == 0);

				UnitBaseStatModel model = ServerData.unitidGrade2UnitBaseStatModelHash [unitid] as UnitBaseStatModel;
		
				// The atlas always comes from model.prefabs, even when a costume id is used below,
				// so a costume sprite name is looked up in that same atlas.
				unitSprite.atlas = ServerData.changeStringToAtlas (model.prefabs);

				string spriteName = null;

				if (!string.IsNullOrEmpty (costumeId)) {
						spriteName = costumeId;
				} else {
						spriteName = model.prefabs;
				}

				unitSprite.spriteName = spriteName;

				//프레임
				if (!string.IsNullOrEmpty (model.apo_buf1)) {
						// The frame depends only on whether the model's apo_buf1 field is
						// non-empty, not on level or grade.
						frameSprite.spriteName = "unitcard7";
				} else {
						frameSprite.spriteName = "unitcard1";
				}

		
				levelLabel.text = "Lv." + level;
				// The name field is treated as a localization key rather than shown as received.
				nameLabel.text = Lang.getString (name);
		}


		
		
		
		
		
}
