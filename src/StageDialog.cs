/*
 * Builds the stage list. init adds a StageItemButton to the grid for each result entry with a
 * nonzero id, reads that stage's value from token by the id string and passes both to the
 * StageItem. It then repositions the grid and refreshes the panel.
 */
using UnityEngine;
using JsonFx.Json;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

public class StageDialog : MonoBehaviour {
	
	UIGrid grid;
	UIPanel gridPaenl;
	GameObject gridObject;
	GameObject[] list;

	[SkipRename]
	void close(){
		Destroy( base.gameObject );
	}

	void Awake () {
		gridPaenl = transform.FindChild("DragPanel").GetComponent<UIPanel>();
		gridObject = gridPaenl.transform.FindChild("Grid").gameObject;
		grid = gridObject.GetComponent<UIGrid>();
	}
	
	public void init (JArray result, JToken token) {

		GameObject childGridPrefab = ResourceFactory.Load("prefabs/StageDialog/StageItemButton") as GameObject;
		list = new GameObject[result.Count];
		for(int i = 0; i < result.Count; i ++) {
			if (result[i].Value<int>("id") == 0) {
				continue;
			}
			
			GameObject childGridObj = NGUITools.AddChild(gridObject, childGridPrefab);
			// Entries skipped for id 0 leave null slots in list, so its indices match those of
			// result.
			list[i] = childGridObj;
			
			int stageValue = token.Value<int>(result[i].Value<string>("id"));
			StageItem stageItem = childGridObj.GetComponent<StageItem>();
			stageItem.init(result[i], stageValue, this);
		}
		
		grid.Reposition();
		gridPaenl.Refresh();
	}
}
