/*
 * Builds the defense-list panel. init slides the panel from 750 units below its rest position to
 * zero over 0.3 seconds. It then adds one row prefab to the grid for each entry of the first
 * array, followed by each entry of the second, and lays the grid out once all rows exist. close
 * destroys the whole panel.
 */
using UnityEngine;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EVNEREN;
using Beebyte.Obfuscator;

public class GuildWarDefenseListManager : MonoBehaviour
{

		Transform gridPanel;
		UIGrid grid;
		GameObject gridObject;
	
		void Awake ()
		{
				gridPanel = transform.FindChild ("gridPanel");
				grid = gridPanel.FindChild ("grid").GetComponent<UIGrid> ();
			
				gridObject = grid.gameObject;
		}
	
		public void init (JArray defenseList1, JArray defenseList2)
		{
			
			
				transform.localPosition = new Vector3 (0, -750, 0);
				TweenPosition.Begin (gameObject, 0.3f, Vector3.zero);
		
			
				// The prefab is loaded once and reused as the template for every row in both
				// loops.
				GameObject item = ResourceFactory.Load ("prefabs/GuildBattleDialog/defenceTeamItemButton") as GameObject;
				for (int i = 0; i < defenseList1.Count; i++) {
						GameObject obj = NGUITools.AddChild (gridObject, item);
						GuildWarDefenseListItem itemScript = obj.GetComponent<GuildWarDefenseListItem> ();
						itemScript.init (defenseList1 [i]);
				}
			
				for (int i = 0; i < defenseList2.Count; i++) {
						GameObject obj = NGUITools.AddChild (gridObject, item);
						GuildWarDefenseListItem itemScript = obj.GetComponent<GuildWarDefenseListItem> ();
						itemScript.init (defenseList2 [i]);
				}
			
				// Repositioning after both loops gives one layout pass that includes every row.
				grid.Reposition ();

		}

		[SkipRename]
		void close ()
		{
				Destroy (gameObject);
		}
	
}
