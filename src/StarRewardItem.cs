/*
 * Fills the labels and sprites of one reward row. Awake caches the row's child sprites, labels and
 * arrow by name, and a caller then fills them through either init or raidInit. init handles unit
 * rewards and other rewards such as gold or ruby. raidInit handles raid item rewards. Both choose
 * a localized condition text from the reward type, and raidInit also moves the arrow to a fixed
 * position for that type.
 */
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class StarRewardItem : MonoBehaviour
{
    UISprite rewardSprite;
    UISprite starSprite;
    UILabel starconditionLabel;
    UILabel rewardLabel;

    private Transform arrow;



    /// <summary>
    /// Children are found by exact name, and init and raidInit use these fields, so either one must
    /// run after Awake.
    /// </summary>
    void Awake()
    {
        rewardSprite = transform.FindChild("rewardSprite").GetComponent<UISprite>();
        starSprite = transform.FindChild("starSprite").GetComponent<UISprite>();
        starconditionLabel = transform.FindChild("starconditionLabel").GetComponent<UILabel>();
        rewardLabel = transform.FindChild("rewardLabel").GetComponent<UILabel>();
        arrow = transform.FindChild("outlineArrow");
    }



    public void init(string reward, int rewardCount, int rewardType/*1:처치몬스터 2:기사단 3:보스레이드*/)
    {
        // A reward whose first character is 'C' and that does not contain "TICKET" is treated as a
        // unit id ending in a grade digit. The reward string must not be empty for this
        // first-character check.
        if (reward.ToCharArray()[0] == 'C' && !reward.Contains("TICKET"))
        {
            starSprite.gameObject.SetActive(true);
            UnitBaseStatModel totalUnitdata = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[reward];
            // Splits off the last character as the grade, so "C0013" gives "C001" and grade 3.
            string unitid = reward.Substring(0, reward.Length - 1);
            int unitid2star = int.Parse(reward.Substring(reward.Length - 1));
            rewardSprite.atlas = ServerData.changeStringToAtlas(reward);
            rewardSprite.spriteName = reward;  
            // The star sprite name joins the unit's max grade and this grade, so max grade 6 with
            // grade 3 gives "6Star3".
            starSprite.spriteName = totalUnitdata.maxGrade + "Star" + unitid2star;
            
            string rewardmessage = string.Empty;
            // Only the three listed reward types set a condition key; any other value leaves it
            // empty.
            if (rewardType == (int)e_STAR_REWARD.KILL_MONSTER) rewardmessage = "CL01180"; //처치몬스터
            else if (rewardType == (int)e_STAR_REWARD.GUILD) rewardmessage = "CL01181"; //기사단
            else if (rewardType == (int)e_STAR_REWARD.BOSSRAID) rewardmessage = "CL01182"; //보스레이드

            starconditionLabel.text = Lang.getString(rewardmessage);
            // The format string receives the grade and the unit name as its two arguments.
            rewardLabel.text = LangFormatString.formatString(Lang.getString("CL01183"), new string[] { unitid2star.ToString() , totalUnitdata.unitName });
            
        }
        else
        {
            starSprite.gameObject.SetActive(false);
            // Only the sprite name changes in this branch, and the atlas stays whatever the sprite
            // already had.
            rewardSprite.spriteName = reward;

            string rewardmessage = string.Empty;
            if (rewardType == (int)e_STAR_REWARD.KILL_MONSTER) rewardmessage = "CL01180";
            else if (rewardType == (int)e_STAR_REWARD.GUILD) rewardmessage = "CL01181";
            else if (rewardType == (int)e_STAR_REWARD.BOSSRAID) rewardmessage = "CL01182";
            starconditionLabel.text = Lang.getString(rewardmessage);
            string rewardCountStr = string.Empty;
            if (reward.ToLower().CompareTo("gold") == 0) rewardCountStr = LangFormatString.formatString(Lang.getString("CL00239"), new string[] { rewardCount.ToString() });
            else if (reward.ToLower().CompareTo("ruby") == 0) rewardCountStr = LangFormatString.formatString(Lang.getString("CL01048"), new string[] { rewardCount.ToString() });
            // The count label is "X" followed by the raw count, so 500 shows "X500".
            rewardLabel.text = "X" + rewardCount;
        }
    }

    /// <summary>
    /// The reward is looked up as an item id, and the row shows the item's name in place of a
    /// count. The arrow marks the column for the reward type, with a different x layout when
    /// isChaosBoss is set.
    /// </summary>
    public void raidInit(string reward, int rewardCount, int rewardType, bool isChaosBoss)
    {
        starSprite.gameObject.SetActive(true);
        BaseItemModel totalItemdata = ServerData.itemId2BaseItemModelHash[reward] as BaseItemModel;

        rewardSprite.atlas = ServerData.changeStringToAtlas(reward);
        rewardSprite.spriteName = reward;

        starSprite.gameObject.SetActive(false);

        rewardLabel.text = totalItemdata.itemName;
        
        string rewardmessage = string.Empty;
        if (rewardType == (int)e_STAR_REWARD.DEFAULT_REWARD)
        {
            rewardmessage = "CL01347"; //기본 보상
            // Arrow x offsets by branch are 0, 70, 140 and 210 when isChaosBoss is set, otherwise
            // 11.5, 97, 181 and 180; y is -60 in every branch.
            arrow.localPosition = isChaosBoss ? new Vector3(0f, -60f, 0f) : new Vector3(11.5f, -60f, 0f);
        }
        else if (rewardType == (int)e_STAR_REWARD.WHEEL_REWARD)
        {
            rewardmessage = "CL02145"; //추가 보상
            if (!isChaosBoss) rewardmessage = "CL01348";
            arrow.localPosition = isChaosBoss ? new Vector3(70f, -60f, 0f) : new Vector3(97f, -60f, 0f);
        }
        else if (rewardType == (int)e_STAR_REWARD.BONUS_REWARD)
        {
            rewardmessage = "CL01349"; //보너스 보상
            arrow.localPosition = isChaosBoss ? new Vector3(140f, -60f, 0f) : new Vector3(181f, -60f, 0f);
        }
        else if (rewardType == 4)
        {
            // Type 4 is matched by its literal value and shares its text key with the non-chaos
            // wheel branch.
            rewardmessage = "CL01348"; //기사단 보상
            arrow.localPosition = isChaosBoss ? new Vector3(210f, -60f, 0f) : new Vector3(180f, -60f, 0f);
        }
        // If no branch matches, the arrow keeps whatever position it already had.
        starconditionLabel.text = Lang.getString(rewardmessage);
    }
}
