/*
 * Handles the buttons of a result popup. Each handler removes the PopUp root and loads the town
 * scene with a 3-second argument. The handlers differ only in which ServerData flags they set
 * first, so those flags are already in place when the load starts.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuildWarDrawManager : MonoBehaviour
{
	
	void Start ()
	{
				// The popup starts at one tenth of its size so the scale-up animation grows it
				// into view.
				transform.localScale = new Vector3 (0.1f, 0.1f, 1);
				DialogPopUpAnimation.scaleUpDialog (gameObject, true, true);
	}


		[SkipRename]
		void home ()
		{
				ServerData.deleteItem (GameObject.Find ("PopUp"));
				ServerData.SceneLoading (3f, "town", true);
		}


		[SkipRename]
		void guildwar ()
		{
				ServerData.GUILDWARLOAD = true;
				ServerData.deleteItem (GameObject.Find ("PopUp"));
				ServerData.SceneLoading (3f, "town", true);
		}


		[SkipRename]
		void summon ()
		{
				ServerData.SUMMONLOAD = true;
				ServerData.TOWERCHECK = false;
				ServerData.deleteItem (GameObject.Find ("PopUp"));
				ServerData.SceneLoading (3f, "town", true);

		}


		[SkipRename]
		void unit ()
		{
				ServerData.UNITLOAD = true;
				ServerData.TOWERCHECK = false;
				ServerData.deleteItem (GameObject.Find ("PopUp"));
				ServerData.SceneLoading (3f, "town", true);
		}




	
}
