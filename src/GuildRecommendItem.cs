/*
 * Shows one guild row in the recommendation list. Awake caches the row's labels, buttons and
 * emblem sprite. The list manager then calls init with itself and a GuildModel, which fills the
 * labels and picks which button to show. Clicking apply hands the stored guild name back to the
 * manager.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;


public class GuildRecommendItem : MonoBehaviour
{

    GuildRecommendManager manager;

    GuildModel model;


    GameObject joinButton;
    GameObject applyButton;

    UILabel guildNameTitleLabel;
    UILabel guildLevelTitleLabel;
    UILabel guildMemberTitleLabel;
	UILabel guildMasterTitlelabel;

    UILabel guildNameLabel;
    UILabel guildLevelLabel;
    UILabel guildMasterLabel;
    UILabel guildMemberLabel;

    UISprite guildMarkSprite;

    

    private void Awake()
    {
        joinButton = transform.FindChild("ButtonPanel").FindChild("joinButton").gameObject;
        applyButton = transform.FindChild("ButtonPanel").FindChild("applyButton").gameObject;

        guildNameTitleLabel = transform.FindChild("guildNameTitleLabel").GetComponent<UILabel>();
        guildLevelTitleLabel = transform.FindChild("guildLevelTitleLabel").GetComponent<UILabel>();
        guildMemberTitleLabel = transform.FindChild("guildMemberTitleLabel").GetComponent<UILabel>();
		guildMasterTitlelabel = transform.FindChild ("guildMasterTitlelabel").GetComponent<UILabel> ();

        guildNameLabel = transform.FindChild("guildNameLabel").GetComponent<UILabel>();
        guildLevelLabel = transform.FindChild("guildLevelLabel").GetComponent<UILabel>();
        guildMasterLabel = transform.FindChild("guildMasterLabel").GetComponent<UILabel>();
        guildMemberLabel = transform.FindChild("guildMemberLabel").GetComponent<UILabel>();

        guildMarkSprite = transform.FindChild("SpriteBGPanel").FindChild("GuildIcon").GetComponent<UISprite>();
    }

    /// <summary>
    /// Needs init to have run first, since manager and model are only set there. The manager then
    /// sends the apply request for this guild name.
    /// </summary>
    [SkipRenameAttribute]
    void applyClicked()
    {
        manager.applyGuild(model.guild);
    }

    public void init(GuildRecommendManager manager, GuildModel model)
    {
        this.manager = manager;
        this.model = model;

        guildNameTitleLabel.text = Lang.getString("CL01630") + " :";
        guildLevelTitleLabel.text = Lang.getString("CL01631") + " :";
        guildMemberTitleLabel.text = Lang.getString("CL01632") + " :";
		guildMasterTitlelabel.text = Lang.getString ("CL01645") + " :";

        guildNameLabel.text = model.guild;
        // Level is shown with a fixed prefix, e.g. level 5 gives "Lv. 5".
        guildLevelLabel.text = "Lv. " + model.level;
        guildMasterLabel.text = model.masterName;
        guildMemberLabel.text = LangFormatString.formatString(Lang.getString("CL01633"), new string[] { model.membercount.ToString() });

        // The sprite name is GuildIcon followed by the mark string, e.g. mark 3 selects
        // GuildIcon3.
        guildMarkSprite.spriteName = "GuildIcon" + model.mark;

        // signUp true shows only the join button, otherwise only the apply button, so exactly one
        // of the two is active after init.
        if (model.signUp)
        {
            joinButton.SetActive(true);
            applyButton.SetActive(false);
        }
        else
        {
            joinButton.SetActive(false);
            applyButton.SetActive(true);
        }
    }

}
