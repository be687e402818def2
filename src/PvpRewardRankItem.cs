/*
 * Fills one row of the rank reward list from a JSON entry: the tier badge, two reward items with
 * their counts, and a rank text whose wording depends on the entry's type.
 */
using System;
using Beebyte.Obfuscator;

using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class PvpRewardRankItem : MonoBehaviour {

    UISprite rankSprite;
    UISprite bgSprite;
    UISprite item1Sprite;
    UISprite item2Sprite;
    UILabel reward1Label;
    UILabel reward2Label;
    UILabel rankLabel;

    void Awake(){
        var container = transform.FindChild("container");
        item1Sprite = container.FindChild("item1").GetComponent<UISprite>();
        item2Sprite = container.FindChild("item2").GetComponent<UISprite>();
        reward1Label = container.FindChild("reward1").GetComponent<UILabel>();
        reward2Label = container.FindChild("reward2").GetComponent<UILabel>();
        bgSprite = container.FindChild("bgSprite").GetComponent<UISprite>();
        // The child is named RnakSprite as written; renaming it on either side breaks this lookup.
        rankSprite = container.FindChild("RnakSprite").GetComponent<UISprite>();
        rankLabel = container.FindChild("rankLabel").GetComponent<UILabel>();
    }

    int minScore;
    public void init(JToken dataToken){

        var min = dataToken.Value<int>("min");
        var max = dataToken.Value<int>("max");        
        var type = dataToken.Value<string>("type");
        var icon1 = dataToken.Value<string>("icon1");
        var icon2 = dataToken.Value<string>("icon2");
        var count1 = dataToken.Value<int>("count1");
        var count2 = dataToken.Value<int>("count2");
        var tier = dataToken.Value<int>("tier");
        minScore = dataToken.Value<int>("minScore");
        
        // The tier picks the badge sprite by name; for example, tier 3 gives RANK3.
        rankSprite.spriteName = "RANK" + tier;

        // Both icons go through UtilFactory.getItemSpriteName, the first with count1 and the
        // second with 0 rather than count2.
        item1Sprite.spriteName = UtilFactory.getItemSpriteName(icon1,count1);
        item2Sprite.spriteName = UtilFactory.getItemSpriteName(icon2,0);

        reward1Label.text = LangFormatString.formatString(Lang.getString("CL00064"), new string[]{count1.ToString()});
        reward2Label.text = LangFormatString.formatString(Lang.getString("CL00064"), new string[]{count2.ToString()});
        

        // rank1 shows a single rank (min) and a minimum-score line. rank2 shows the min–max range
        // and the same score line. Any other type shows only min, formatted with the score string.
        if( type.CompareTo("rank1") == 0){
            rankLabel.text = LangFormatString.formatString(Lang.getString("CL00139"),new string[]{min.ToString()}) + "\n" + LangFormatString.formatString(Lang.getString("CL00172"),new string[]{minScore.ToString()});   // 1위
        }else if( type.CompareTo("rank2") == 0){
            rankLabel.text = LangFormatString.formatString(Lang.getString("CL01156"),new string[2]{min.ToString(),max.ToString()}) + "\n" + LangFormatString.formatString(Lang.getString("CL00172"),new string[]{minScore.ToString()});
        }else{
            rankLabel.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{min.ToString()});
        }
    }
}
