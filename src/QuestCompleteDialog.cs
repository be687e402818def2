/*
 * Fills a quest-completion dialog from a JSONObject with gold, exp and name labels. It then adds
 * one QuestCompleteItem per usable entry of the "list" field and lays them out in a grid. Awake
 * must cache the widgets before init runs.
 */
using UnityEngine;
using AssetBundles;

public class QuestCompleteDialog : MonoBehaviour {
	Transform contentPanelTrans;
	UIGrid grid;
	UIPanel gridPanel;
	GameObject gridObject;
	
	UILabel expLabel;
	UILabel goldLabel;
	UILabel nameLabel;

	int gold;
	int exp;
	string myName;

	public void init(JSONObject result) {
		if (result.GetField ("gold") != null) {
			// The field's text has its quotes stripped before int.Parse, so both "120" and 120
			// parse. A missing field keeps the previous value, which is 0 on first use.
			gold = int.Parse(result.GetField ("gold").ToString ().Replace ("\"", string.Empty));
		}

		if (result.GetField ("exp") != null) {
			exp = int.Parse(result.GetField ("exp").ToString ().Replace ("\"", string.Empty));
		}

		if (result.GetField ("name") != null) {
			myName = result.GetField ("name").ToString ().Replace ("\"", string.Empty);
			nameLabel.text = myName;
		}

		// "#,###" groups thousands, so 1234567 becomes "1,234,567"; a value of 0 yields an empty
		// string.
		goldLabel.text = string.Format("{0:#,###}",gold);
		expLabel.text = string.Format("{0:#,###}",exp);

		
		JSONObject list = result.GetField ("list");
		
		if (list != null) {
			GameObject productionItemObj = ResourceFactory.Load ("prefabs/QuestCompleteDialog/QuestCompleteItemButton") as GameObject;
			for (int i = 0; i < list.list.Count; i++) {
				// Entries that are null or lack a name are skipped.
				if (list [i] != null && list [i].GetField ("name") != null) {
					GameObject go = NGUITools.AddChild (gridObject, productionItemObj);
					QuestCompleteItem item = go.GetComponent<QuestCompleteItem > ();
					item.init (list [i]);
					
				}
				
			}
		}

		// Reposition and Refresh run even when no list is given.
		grid.Reposition();
		gridPanel.Refresh();
	}

	// Use this for initialization
	void Awake () {
		contentPanelTrans = transform.FindChild ("ContentPanel");
		
		gridPanel = transform.FindChild ("GridPanel").GetComponent<UIPanel> ();
		grid = gridPanel.transform.FindChild ("Grid").GetComponent<UIGrid> ();
		gridObject = gridPanel.transform.FindChild ("Grid").gameObject;
		
		expLabel = contentPanelTrans.FindChild("ExpLabel").GetComponent<UILabel>();
		goldLabel = contentPanelTrans.FindChild("GoldLabel").GetComponent<UILabel>();
		nameLabel = contentPanelTrans.FindChild("NameLabel").GetComponent<UILabel>();
	}


	void close() {
		Destroy (gameObject);
	}


}
