/*
 * Shows one area of the guild war map and opens that area's detail view when tapped. The owning
 * GuildWarBattleDialog calls init with one area entry from its server reply. init fills the name,
 * reward and guild widgets and sets isInit; taps before that are ignored. A tap starts a fade,
 * waits 0.3 seconds, then adds a domain dialog for this areaNum with the parent passed along.
 * ServerConnect parses a JSON reply and dispatches on its command field: a detail area list
 * becomes a selection panel under the parent's addPanel, while ban and notice replies show toasts.
 */
using UnityEngine;
using System.Collections;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarAreaButton : MonoBehaviour {

      GuildWarBattleDialog parent;

      UILabel areaNameLabel;
      UILabel guildNameLabel;
      UISprite guildMarkSprite;
      UISprite rewardSprite;
      GameObject frameObj;
      GameObject arrowObj;
      GameObject arrowObj2;

      public int areaNum;
      string reward;
      bool isInit = false;
      bool isClicked = false;
      bool isOccupation = false;

	  [SkipRename]
	  void clicked()
	  {
		  // Before init runs, areaNum and parent are unset, so a tap then does nothing.
		  if(isInit)
		  {
			  getDetailArea();
		  }
	  }
	  

      public void ServerConnect(string text)
      {
         // The loading indicator is removed before parsing, so it clears for every command,
         // including ones that fall to default.
         ServerData.ServerLoadingDelete();

         string command;
         JToken result = JsonConvert.DeserializeObject<JToken>(text);
         command = result.Value<string>("command");

         switch(command)
         {
         case "detailAreaLoad":
            
            // The selection panel goes under the parent's addPanel and receives this button as its
            // owner.
            GameObject g = NGUITools.AddChild(parent.addPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/areaSelectPrefab") as GameObject);

            g.GetComponent<GuildWarAreaSelectManager>().init(result, this);

            break;
         case "guildWarEntryBan":

				// Any type other than "free" gets the second message.
				string type = result.Value<string>("type");

				if(type.Equals("free"))
				{
					ServerData.showToast(Lang.getString("CL02166"),false);
				}
				else
				{
					ServerData.showToast(Lang.getString("CL02388"),false);
				}
            
            // After the toast, the contents of the shared dialog panel are removed.
            ServerData.deleteItem(ServerData.dialogPanel);

            break;

         case "notice":
            ServerData.showToast(Lang.getString(result.Value<string>("msg")),false);
            break;


         default :
               break;
         }
      }
	  
	  [SkipRename]
	  void getDetailArea()
	  {
		  // isClicked blocks repeat taps until delayLoad has added the domain dialog and cleared
		  // it.
		  if(!isClicked)
		  {
			  isClicked = true;
			  
			  StartCoroutine(delayLoad());
		  }
	  }
	  
	  IEnumerator delayLoad()
	  {
			ServerData.dialogFadeIn(true, true);

			yield return new WaitForSeconds(0.3f);

			NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildwarDomainDialog") as GameObject).GetComponent<GuildWarDomainManager>().init(areaNum, 1, parent);

			isClicked = false;
	  }

      public void init(JToken result, GuildWarBattleDialog parent)
      {
            this.parent = parent;
            areaNum = result.Value<int>("areaNum");
            areaNameLabel.text = Lang.getString(result.Value<string>("name"));
            reward = result.Value<string>("reward");
            isOccupation = result.Value<bool>("isOccupation");

            rewardSprite.spriteName = reward;
            
            

            string guildName = result.Value<string>("guild");

            // With no guild name, a localized default text and the "Native" sprite replace the
            // guild name and mark.
            if(!string.IsNullOrEmpty(guildName))
            {
               guildNameLabel.text = guildName;
               // The mark sprite name is "GuildIcon" plus the mark value, e.g. mark "3" gives
               // "GuildIcon3".
               guildMarkSprite.spriteName = "GuildIcon" + result.Value<string>("mark");
            }
            else
            {
               guildNameLabel.text = Lang.getString("CL01870");               
               guildMarkSprite.spriteName = "Native";               
            }

            isInit = true;

            frameObj.SetActive(isOccupation);

            // Only a button whose areaNum equals the parent's targetAreaNum shows an arrow, and
            // targetType picks which one: 1 lights arrowObj, 2 lights arrowObj2, any other value
            // neither. The parent must have set its target fields before calling init.
            arrowObj.SetActive(areaNum == parent.targetAreaNum && parent.targetType == 1);
            arrowObj2.SetActive(areaNum == parent.targetAreaNum && parent.targetType == 2);
      }

      void Awake()
      {
            // The child paths must match the prefab exactly, including the "AreaLaebel" name, or
            // the chained lookup fails on a null.
            areaNameLabel = transform.FindChild("LabelPanel").FindChild("AreaLaebel").GetComponent<UILabel>();
            guildNameLabel = transform.FindChild("LabelPanel").FindChild("GuildName").GetComponent<UILabel>();
            guildMarkSprite = transform.FindChild("GuildMark").FindChild("GuildIcon").GetComponent<UISprite>();
            rewardSprite = transform.FindChild("SpriteBG/RewardIcon").GetComponent<UISprite>();
            frameObj = transform.FindChild("SelectPanel/SelectPopup").gameObject;
            arrowObj = transform.FindChild("SelectPanel/ArrowIcon").gameObject;
            arrowObj2 = transform.FindChild("SelectPanel/ArrowIcon2").gameObject;
      }

}
