/*
 * Builds the scrolling list of sub-areas for one map area from a server reply. init sets the area
 * title and adds one areaItemButton row to the grid for each list entry. It then repositions the
 * grid so the new rows are laid out. close destroys the whole panel.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarAreaSelectManager : MonoBehaviour {

      GuildWarAreaButton parent;

      UILabel areaNameLabel;
      Transform dragPanel;
      UIGrid grid;
      GameObject gridObject;
      
      
      [SkipRename]
	  public void close()
	  {
		  Destroy(this.gameObject);
	  }

      public void init(JToken result, GuildWarAreaButton parent)
      {
            this.parent = parent;

            JArray array = result.Value<JArray>("list");

            areaNameLabel.text = Lang.getString(result.Value<string>("areaName"));

            GameObject areaPrefab = ResourceFactory.Load("prefabs/GuildBattleDialog/areaItemButton") as GameObject;

            // An empty list leaves the grid empty. A missing list is null, so reading Count
            // throws.
            for(int i=0;i<array.Count;i++)
            {
                  NGUITools.AddChild(gridObject, areaPrefab).GetComponent<GuildWarAreaItemButton>().init(array[i], this);
            }

            // Reposition runs after all rows are added, so the layout covers every row at once.
            grid.Reposition();
      }

      void Awake()
      {
            areaNameLabel = transform.FindChild("ListPanel").FindChild("LabelPanel").FindChild("areaNameLabel").GetComponent<UILabel>();
            dragPanel = transform.FindChild("ListPanel").FindChild("gridPanel");
            grid = dragPanel.FindChild("grid").GetComponent<UIGrid>();
            gridObject = grid.gameObject;
      }
}
