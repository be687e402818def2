/*
 * One row of the sub-area selection list, which GuildWarAreaSelectManager creates once for each
 * entry in its reply list. init sets the row's name, its holding guild or attack marker, and an
 * area icon chosen by detailAreaNum. Through isClicked, join starts delayLoad only once while the
 * flag is set, and delayLoad waits 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarAreaItemButton : MonoBehaviour {

      GuildWarAreaSelectManager parent;

      UILabel areaNameLabel;
      UILabel guildNameLabel;
      UISprite guildMarkSprite;
      UISprite areaIconSprite;

      public int areaNum;
      public int detailAreaNum;

      bool isClicked = false;

      public void init(JToken result, GuildWarAreaSelectManager parent)
      {
            this.parent = parent;
            
            areaNum = result.Value<int>("areaNum");
            detailAreaNum = result.Value<int>("detailAreaNum");

            // The label is the localized name followed directly by nameNum, e.g. "Area" with
            // nameNum "2" gives "Area2".
            areaNameLabel.text = Lang.getString(result.Value<string>("name")) + result.Value<string>("nameNum"); 

            string guildName = result.Value<string>("guild");

            if(!string.IsNullOrEmpty(guildName))
            {
                  // The bracketed hex codes are NGUI color tags. A guild name shows in yellow, and
                  // the no-guild text shows in red with the attack icon.
                  guildNameLabel.text = "[ffff00]" + guildName + "[-]";
                  guildMarkSprite.spriteName = "GuildIcon" + result.Value<string>("mark");
            }
            else
            {
                  guildNameLabel.text = "[ff0000]" + Lang.getString("CL01871") + "[-]";
                  guildMarkSprite.spriteName = "AttackIcon";
            }

            // The icon sprite is "AreaIcon" plus detailAreaNum, e.g. 4 gives "AreaIcon4".
            areaIconSprite.spriteName = "AreaIcon" + detailAreaNum;
      }
      
	  [SkipRename]
	  void join()
	  {
		  if(!isClicked)
		  {
			  isClicked = true;
			  
			  StartCoroutine(delayLoad());
		  }
	  }
	  
	  IEnumerator delayLoad()
	  {
		  yield return new WaitForSeconds(0.3f);
		  
	  }

      void Awake()
      {
            areaNameLabel = transform.FindChild("LabelPanel").FindChild("AreaLabel").GetComponent<UILabel>();
            guildNameLabel = transform.FindChild("LabelPanel").FindChild("GuildName").GetComponent<UILabel>();
            guildMarkSprite = transform.FindChild("GuildMarkPanel").FindChild("GuildIcon").GetComponent<UISprite>();
            areaIconSprite = transform.FindChild("SprtieBG").FindChild("AreaIcon").GetComponent<UISprite>();
      }
}
