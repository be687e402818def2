/*
 * Fills one row of the tier table: a badge and tier name taken from the tier number, and a rank
 * description chosen by type.
 */
using System;
using Beebyte.Obfuscator;

using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class PvpRewardRanktableItem : MonoBehaviour {

    UILabel rankLabel;
    UILabel rankInfoLabel;
    UISprite bgSprite;
    UISprite rankSprite;

    void Awake(){
        var container = transform.FindChild("container");
        rankLabel = container.FindChild("rankLabel").GetComponent<UILabel>();
        rankInfoLabel = container.FindChild("rankinfoLabel").GetComponent<UILabel>();
        bgSprite = container.FindChild("bgSprite").GetComponent<UISprite>();
        rankSprite = container.FindChild("RnakSprite").GetComponent<UISprite>();
    }

    public void init(JToken dataToken){

        var min = dataToken.Value<int>("min");
        var max = dataToken.Value<int>("max");   
        var type = dataToken.Value<string>("type");
        var tier = dataToken.Value<int>("tier");
        
        // The tier picks the badge by name; for example, tier 2 gives RANK2.
        rankSprite.spriteName = "RANK" + tier;
        // getPvpName is given the tier minus one, so tier 1 reads index 0.
        rankLabel.text = ServerData.getPvpName(tier-1);

        // rank1 describes a single rank, rank2 a min–max range, and any other type only min, each
        // with its own language key.
        if( type.CompareTo("rank1") == 0){
            rankInfoLabel.text = LangFormatString.formatString(Lang.getString("CL00851"),new string[]{min.ToString()});   // 1위
        }else if( type.CompareTo("rank2") == 0){
            rankInfoLabel.text = LangFormatString.formatString(Lang.getString("CL00852"),new string[2]{min.ToString(),max.ToString()});
        }else{
            rankInfoLabel.text = LangFormatString.formatString(Lang.getString("CL00853"),new string[]{min.ToString()});
        }
    }
}
