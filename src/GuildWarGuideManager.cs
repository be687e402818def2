/*
 * Runs a guild-war guide popup whose kind comes from its GameObject name. viewCheck records the
 * guide as seen in a per-user PlayerPrefs key for that kind and then destroys the popup. close
 * destroys it without recording anything.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuildWarGuideManager : MonoBehaviour
{
		public enum TYPE
		{
				DEFENSE,
				BAN,
				REWARD,
				OCCUPATION
		}

		TYPE currentType;

		void Awake ()
		{

				// Substrings are checked in this order, so a name containing both "defense" and
				// "reward" maps to DEFENSE. A name matching none leaves currentType at its
				// default, the first enum value, DEFENSE.
				if (name.ToLower ().Contains ("defense")) {
						currentType = TYPE.DEFENSE;
				} else if (name.ToLower ().Contains ("ban")) {
						currentType = TYPE.BAN;
				} else if (name.ToLower ().Contains ("reward")) {
						currentType = TYPE.REWARD;
				} else if (name.ToLower ().Contains ("occupation")) {
						currentType = TYPE.OCCUPATION;
				}
		}

		[SkipRename]
		void viewCheck ()
		{
			
				if (currentType == TYPE.DEFENSE) {
						PlayerPrefs.SetInt ("GUILDWAR_DEFENSE_TUTORIAL" + ServerData.uid, 1);
				} else if (currentType == TYPE.BAN) {
						PlayerPrefs.SetInt ("GUILDWAR_BAN_TUTORIAL" + ServerData.uid, 1);
				} else if (currentType == TYPE.REWARD) {
						PlayerPrefs.SetInt ("GUILDWAR_REWARD_TUTORIAL" + ServerData.uid, 1);
				} else if (currentType == TYPE.OCCUPATION) {
						PlayerPrefs.SetInt ("GUILDWAR_OCCUPATION_TUTORIAL" + ServerData.uid, 1);
				}
		
				close ();
		}

		[SkipRename]
		void close ()
		{
				Destroy (gameObject);
		}

}
