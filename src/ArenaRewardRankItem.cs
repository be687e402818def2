/*
 * Fills one row of the arena reward list from a JSON entry. init reads a min/max rank range, a
 * type string, an icon name and a count, then picks the heading, range text and item icon by type.
 * For a type other than legend, ranker, attendance or lucky, the heading, range and icon stay as
 * they were; only the reward count label is set. Awake must run first, since init writes to the
 * labels and sprites it finds.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ArenaRewardRankItem : MonoBehaviour
{
    UILabel legendLabel;
    UILabel legendInfoLabel;
    UISprite bgSprite;
    UISprite itemSprite;
    UILabel rewardLabel;

    void Awake()
    {
        Transform container = transform.FindChild("container");

        legendLabel = container.FindChild("rankLabel").GetComponent<UILabel>();
        legendInfoLabel = container.FindChild("rankinfoLabel").GetComponent<UILabel>();
        bgSprite = container.FindChild("bgSprite").GetComponent<UISprite>();
        itemSprite = container.FindChild("item1").GetComponent<UISprite>();
        rewardLabel = container.FindChild("reward1").GetComponent<UILabel>();
    }

    public void init(JToken dataToken)
    {
        // min and max bound the rank range in the text; a ranker row whose min equals max shows a
        // single rank instead.
        int min = dataToken.Value<int>("min");
        int max = dataToken.Value<int>("max");

        string type = dataToken.Value<string>("type");

        string icon1 = dataToken.Value<string>("icon1");
        int cnt1  = dataToken.Value<int>("count1");
        bool useLocalAtlas = false;

        // Value<string> yields null for an entry without a type, and calling Equals on it then
        // throws.
        if(type.Equals("legend"))
        {
            // A legend icon that starts with C or L and contains S has its atlas and sprite
            // cleared here and assigned at the end of init. For example "CS1" is cleared now and
            // set below, while "C1" matches neither branch and leaves the sprite as it was.
            if (icon1.StartsWith("C") || icon1.StartsWith("L"))
            {
                if (icon1.Contains("S"))
                {
                    useLocalAtlas = true;

                    // Logs the current atlas and sprite before they are cleared.
                    CCLog.Log("item sprite atlas is : " + itemSprite.atlas.ToString() + ", spritename is : " + itemSprite.spriteName.ToString());
                    itemSprite.atlas = null;
                    itemSprite.spriteName = null;
                }
            }
            else
            {
                // Every other legend icon takes its atlas from the icon name and uses that name as
                // the sprite.
                useLocalAtlas = false;

                itemSprite.atlas = ServerData.changeStringToAtlas(icon1);
                itemSprite.spriteName = icon1;
            }

            legendLabel.text = Lang.getString("CL02843");
            legendInfoLabel.text = LangFormatString.formatString(Lang.getString("CL02846") , new string[]{ min.ToString(), max.ToString()} );
        }
        else if(type.Equals("ranker"))
        {
            legendLabel.text = Lang.getString("CL02900");

            if (min == max)
            {
                legendInfoLabel.text = LangFormatString.formatString(Lang.getString("CL02890"), new string[] { min.ToString() });
            }
            else
            {
                legendInfoLabel.text = LangFormatString.formatString(Lang.getString("CL02846"), new string[] { min.ToString(), max.ToString() });
            }

            // Ranker, attendance and lucky rows get a sprite name built from icon and count by
            // UtilFactory, while keeping the sprite's current atlas.
            itemSprite.spriteName = UtilFactory.getItemSpriteName(icon1, cnt1);
        }
        else if(type.Equals("attendance"))
        {
            legendLabel.text = Lang.getString("CL02901");
            legendInfoLabel.text = LangFormatString.formatString(Lang.getString("CL02854"), new string[] { min.ToString() });

            itemSprite.spriteName = UtilFactory.getItemSpriteName(icon1, cnt1);
        }
        else if(type.Equals("lucky"))
        {
            legendLabel.text = Lang.getString("CL02902");
            legendInfoLabel.text = LangFormatString.formatString(Lang.getString("CL02890"), new string[] { min.ToString() });

            itemSprite.spriteName = UtilFactory.getItemSpriteName(icon1, cnt1);
        }

        // Set for every type, including unknown ones.
        rewardLabel.text = LangFormatString.formatString(Lang.getString("CL00064"), new string[] { cnt1.ToString() });

        // True only for legend icons cleared above, so their sprite is assigned last, after all
        // the texts.
        if (useLocalAtlas)
        {
            itemSprite.atlas = ServerData.changeStringToAtlas(icon1);
            itemSprite.spriteName = icon1;
        }
    }
}
