/*
 * Shows a read-only detail popup for one accessory. init stores the InvenAccessoryModel, fills the
 * icon, name, level, grade, price and up to six stat rows from it, then grows the popup from a
 * tenth of its size to full size over half a second. Awake caches every label and sprite by fixed
 * child paths under PanelButton, so those children must exist in the prefab and Awake must have
 * run before init. Stat rows fill in order: up to three fixed options first, then up to three
 * random options, and any rows left over are blanked.
 */
using Beebyte.Obfuscator;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

[Skip]
public class BlackMarketEquipItemPopup : MonoBehaviour
{
    /// <summary>
    /// Set by init and read only by initInfoFromModel, so it stays null until init runs.
    /// </summary>
    private InvenAccessoryModel model;

    //Label
    private UILabel nameLabel;
    private UILabel levelLabel;
    private UILabel gradeLabel;
    private UILabel titleLabel;
    private UILabel buyGoldLabel;
    private UISprite buyTypeSprite;

    // Sprite
    private UISprite itemSprite;
    private UISprite teduriSprite;
    private UISprite starSprite;

    // State
    private BetterList<UILabel> stateLabelList;
    /// <summary>
    /// Six name labels and six value labels for the stat rows, filled in Awake in State1 to State6
    /// order, so row i of one list pairs with row i of the other and index i is the State number
    /// minus one.
    /// </summary>
    private BetterList<UILabel> stateValueLabelList;

    /// <summary>
    /// Resolves each widget once by path. FindChild returns null for a missing child, so a renamed
    /// node shows up here as a null reference instead of later during init.
    /// </summary>
    void Awake()
    {
        Transform TopPanel = transform.FindChild("PanelButton");
        Transform mainPanel = TopPanel.FindChild("LabelPanel");
        Transform spritePanel = TopPanel.FindChild("SpritePanel");
        Transform buyPanel = TopPanel.FindChild("BuyPanel");

        this.titleLabel = mainPanel.FindChild("Title").GetComponent<UILabel>();
        this.nameLabel = mainPanel.FindChild("Name").GetComponent<UILabel>();
        this.levelLabel = mainPanel.FindChild("Level").GetComponent<UILabel>();
        this.gradeLabel = mainPanel.FindChild("Grade").GetComponent<UILabel>();
        this.buyGoldLabel = buyPanel.FindChild("BuycostLabel").GetComponent<UILabel>();
        this.buyTypeSprite = buyPanel.FindChild("Sprite_Goods").GetComponent<UISprite>();

        // Sprite
        this.itemSprite = spritePanel.FindChild("Item/Sprite").GetComponent<UISprite>();
        this.starSprite = spritePanel.FindChild("Item/StarSprite/star").GetComponent<UISprite>();
        this.teduriSprite= spritePanel.FindChild("Item/Teduri").GetComponent<UISprite>();

        // The lists are filled in a fixed order, and initInfoFromModel assumes exactly six entries
        // in each.
        this.stateLabelList = new BetterList<UILabel>();
        this.stateValueLabelList = new BetterList<UILabel>();

        Transform state = mainPanel.FindChild("State");
        this.stateLabelList.Add(state.FindChild("State1").GetComponent<UILabel>());
        this.stateLabelList.Add(state.FindChild("State2").GetComponent<UILabel>());
        this.stateLabelList.Add(state.FindChild("State3").GetComponent<UILabel>());
        this.stateLabelList.Add(state.FindChild("State4").GetComponent<UILabel>());
        this.stateLabelList.Add(state.FindChild("State5").GetComponent<UILabel>());
        this.stateLabelList.Add(state.FindChild("State6").GetComponent<UILabel>());
        this.stateValueLabelList.Add(state.FindChild("State1Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(state.FindChild("State2Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(state.FindChild("State3Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(state.FindChild("State4Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(state.FindChild("State5Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(state.FindChild("State6Value").GetComponent<UILabel>());
    }

    /// <summary>
    /// Order matters here. The model must be stored before initInfoFromModel reads it, and the
    /// scale is reset to 0.1 before the tween so every open starts from the small size.
    /// </summary>
    public void init(InvenAccessoryModel model)
    {
        this.model = model;

        this.initInfoFromModel();

        // z stays 1, so only x and y animate. iTween then scales local x and y back to 1 over 0.5
        // seconds.
        this.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "islocal", true, "time", 0.5f));
    }

    /// <summary>
    /// stateCount is the next free row. Each present option writes to row stateCount and then
    /// advances it. With three fixed and three random slots the count tops out at six, which
    /// matches the six rows Awake collected, so the indexes stay in range.
    /// </summary>
    private void initInfoFromModel()
    {
        int stateCount = 0;

        // The atlas comes from the item id, and the sprite name joins the id and the grade. For
        // example, id X with grade 3 gives sprite X3 and star sprite Star3.
        this.itemSprite.atlas = ServerData.changeStringToAtlas(this.model.itemid);
        this.itemSprite.spriteName = this.model.itemid + this.model.grade;
        this.starSprite.spriteName = "Star" + this.model.grade;
        this.teduriSprite.spriteName = ServerData.getItemGradeFrame(this.model.itemid);
        this.gradeLabel.text = ServerData.getItemGradeName(this.model.itemid);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();


        this.nameLabel.text = model.acceName;
        this.levelLabel.text = "+" + model.level;
        buyGoldLabel.text = string.Format("{0:n0}", model.price.ToString());
        UnitDialog.upLabelStr upString = new UnitDialog.upLabelStr();
        /////////////////////////////--- 추가,변경,승급 상태창 정보 ---///////////////////////////////////////
        if (model.option_id1 != null && !model.option_id1.Equals(string.Empty))
        {
            upString = new UnitDialog.upLabelStr();
            // An option counts as present only when its id is neither null nor empty. Otherwise
            // its row is skipped and the next present option takes the slot.
            string input_id = model.option_id1;
            string stat = ServerData.changeStateName(input_id);
            float value = ServerData.changeStateValue(input_id, model.option1_value);
            float green = 0;
            bool perCheck = ServerData.statePercent(input_id);
            this.stateLabelList[stateCount].text = stat;
            sb = new System.Text.StringBuilder();
            sb.Append(value);
            // On an upgraded accessory (level above 0), the increment from option1_inc_value is
            // appended after the markup plus sign. For example, value 10, increment 2 and a
            // percent stat give 10[cffe14]+2%. At level 0, green stays 0 and only 10% shows.
            if (0 < model.level)
            {
                green = ServerData.changeStateValue(input_id, model.option1_inc_value);
                sb.Append("[cffe14]+");
                sb.Append(green);
            }
            // The percent sign goes after the increment, so it ends the whole value text.
            if (perCheck)
            {
                sb.Append("%");
            }
            
            this.stateValueLabelList[stateCount].text = sb.ToString();

            upString.statName = ServerData.changeStateName(input_id);
            upString.value = value + green;
            upString.perCheck = perCheck;

            // Advancing only after a write keeps the rows contiguous. If option 1 is missing,
            // option 2 lands in row 0.
            ++stateCount;

        }
        //input option_id2
        if (model.option_id2 != null && !model.option_id2.Equals(string.Empty))
        {
            // Same steps as the first option, reading option2_value and option2_inc_value.
            upString = new UnitDialog.upLabelStr();
            string input_id = model.option_id2;
            string stat = ServerData.changeStateName(input_id);
            float value = ServerData.changeStateValue(input_id, model.option2_value);
            float green = 0;
            bool perCheck = ServerData.statePercent(input_id);
            this.stateLabelList[stateCount].text = stat;
            sb = new System.Text.StringBuilder();
            sb.Append(value);
            if (0 <model.level)
            {
                green = ServerData.changeStateValue(input_id, model.option2_inc_value);
                sb.Append("[cffe14]+");
                sb.Append(green);
            }
            if (perCheck)
            {
                sb.Append("%");
            }
            
            this.stateValueLabelList[stateCount].text = sb.ToString();

            upString.statName = ServerData.changeStateName(input_id);
            upString.value = value + green;
            upString.perCheck = perCheck;

            ++stateCount;
        }
        //input option_id3
        if (model.option_id3 != null && !model.option_id3.Equals(string.Empty))
        {
            // Same steps again, reading option3_value and option3_inc_value.
            upString = new UnitDialog.upLabelStr();
            string input_id = model.option_id3;
            string stat = ServerData.changeStateName(input_id);
            float value = ServerData.changeStateValue(input_id, model.option3_value);
            float green = 0;
            bool perCheck = ServerData.statePercent(input_id);
            this.stateLabelList[stateCount].text = stat;
            sb = new System.Text.StringBuilder();
            sb.Append(value);
            if (0 < model.level)
            {
                green = ServerData.changeStateValue(input_id, model.option3_inc_value);
                sb.Append("[cffe14]+");
                sb.Append(green);
            }
            if (perCheck)
            {
                sb.Append("%");
            }
            
            this.stateValueLabelList[stateCount].text = sb.ToString();

            upString.statName = ServerData.changeStateName(input_id);
            upString.value = value + green;
            upString.perCheck = perCheck;

            ++stateCount;
        }


        ///////////////////////////////////--- 랜덤 옵션 ---//////////////////////////////////////

        string p = "[A1DB00]";

        // Random options have no upgrade increment, so the value is shown as it is even on an
        // upgraded accessory. Their stat name carries the p markup prefix, which fixed-option
        // names do not.
        if (model.random_option1 != null && !model.random_option1.Equals(string.Empty))
        {
            upString = new UnitDialog.upLabelStr();

            string input_id = model.random_option1;
            string stat = ServerData.changeStateName(input_id);
            float value = ServerData.changeStateValue(input_id, model.random_option1_value);
            bool perCheck = ServerData.statePercent(input_id);
            this.stateLabelList[stateCount].text = p + stat;

            sb = new System.Text.StringBuilder();
            sb.Append(value);
            if (perCheck)
            {
                sb.Append("%");
            }
            this.stateValueLabelList[stateCount].text = sb.ToString();

            upString.statName = stat;
            upString.value = value;
            upString.perCheck = perCheck;

            ++stateCount;
        }

        // Same steps as the first random option, reading random_option2_value.
        if (model.random_option2 != null && !model.random_option2.Equals(string.Empty))
        {
            upString = new UnitDialog.upLabelStr();

            string input_id = model.random_option2;
            string stat = ServerData.changeStateName(input_id);
            float value = ServerData.changeStateValue(input_id, model.random_option2_value);
            bool perCheck = ServerData.statePercent(input_id);
            this.stateLabelList[stateCount].text = p + stat;

            sb = new System.Text.StringBuilder();
            sb.Append(value);
            if (perCheck)
            {
                sb.Append("%");
            }
            this.stateValueLabelList[stateCount].text = sb.ToString();

            upString.statName = stat;
            upString.value = value;
            upString.perCheck = perCheck;

            ++stateCount;
        }

        // Same steps again, reading random_option3_value.
        if (model.random_option3 != null && !model.random_option3.Equals(string.Empty))
        {
            upString = new UnitDialog.upLabelStr();

            string input_id = model.random_option3;
            string stat = ServerData.changeStateName(input_id);
            float value = ServerData.changeStateValue(input_id, model.random_option3_value);
            bool perCheck = ServerData.statePercent(input_id);
            this.stateLabelList[stateCount].text = p + stat;

            sb = new System.Text.StringBuilder();
            sb.Append(value);
            if (perCheck)
            {
                sb.Append("%");
            }
            this.stateValueLabelList[stateCount].text = sb.ToString();

            upString.statName = stat;
            upString.value = value;
            upString.perCheck = perCheck;

            ++stateCount;
        }

        //남는 칸 초기화.
        if (stateCount < 6)
        {
            // Clears the rows from stateCount up to 5 so no earlier or placeholder text stays
            // visible. For example, with four options, rows 4 and 5 are emptied. With six, the
            // loop does nothing.
            for (int i = stateCount; i < 6; ++i)
            {
                this.stateLabelList[i].text = string.Empty;
                this.stateValueLabelList[i].text = string.Empty;
            }
        }
    }

    private void buyClicked()
    {
    }

    /// <summary>
    /// Destroys the whole popup GameObject, not just this component.
    /// </summary>
    private void close()
    {
        Destroy(this.gameObject);
    }
}
