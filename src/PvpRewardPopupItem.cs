/*
 * Fills one reward icon and its name label from an item id and a count, and handles ids that look
 * like costumes differently.
 */
using System;
using Beebyte.Obfuscator;

using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class PvpRewardPopupItem : MonoBehaviour {

    public void init(string itemId, int count){

        UISprite singleIcon = transform.FindChild("item").GetComponent<UISprite>();
        UILabel nameLabel = transform.FindChild("Label").GetComponent<UILabel>();

        string itemsprite = null;

        bool costumeFlag = false;
        
        // A costume id starts with C or L and contains S. Its atlas comes from the part before the
        // first S, so C12S3 looks up atlas C12, while the sprite name stays the full id.
        if(itemId.StartsWith("C") || itemId.StartsWith("L")) {
            if(itemId.Contains("S")){
                char[] delimiter = { 'S' };
                string[] results = itemId.Split( delimiter );
                itemsprite = results[0];
                costumeFlag = true;
            }
        }
        
        if(!costumeFlag) {
            singleIcon.atlas = ServerData.changeStringToAtlas(itemId);
            singleIcon.spriteName = itemId;
        }else {
            singleIcon.atlas = ServerData.changeStringToAtlas(itemsprite);
            singleIcon.spriteName = itemId;
        }

        // If the lookup gives no BaseItemModel, the raw id is shown as the name. For costumes, a
        // matching costumeList entry replaces the name with its localised shop name, and the last
        // match wins.
        var item = ServerData.itemId2BaseItemModelHash[itemId] as BaseItemModel;
        
        string name = item != null ? item.itemName : itemId;
        
        if(costumeFlag) {
            for(int i=0; i<ServerData.costumeList.size; i++) {
                if(ServerData.costumeList[i].costume_id.Equals(itemId)) {
                    name = Lang.getString(ServerData.costumeList[i].shopName);  
                }
                
            }
        }

        nameLabel.text = LangFormatString.formatString(Lang.getString("CL00066"), new string[]{name,count.ToString()});
    }
}
