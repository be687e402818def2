/*
 * Sets up one button in an NPC dialog from a JSON token and sends clicks back to its NpcDialog
 * according to the token's buttonfunc. init chooses the sprite, the label and the portal
 * destination. The guild button leads to the guild camp when the player has a guild and to the
 * waiting room otherwise. A script value of "town" means the last visited town.
 */
using EVNEREN;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Beebyte.Obfuscator;

public class NpcButtonScript : MonoBehaviour
{

    private NpcDialog npcParent = null;
    private JToken mytoken = null;
    private string type;
    private string potalTown;
    private QuestModel model = null;

    /// <summary>
    /// Must run before clicked, which reads type, npcParent and potalTown.
    /// </summary>
    public void init(NpcDialog npcParent, JToken token)
    {
        this.npcParent = npcParent;
        this.mytoken = token;
        type = token.Value<string>("buttonfunc");
        string name = Lang.getString(token.Value<string>("buttonname"));
        this.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "OrangeButton_135x60";
        if ("guild".CompareTo(token.Value<string>("buttonname")) == 0)
        {
            this.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "GrayButton_135x60";
            // A guild counts as present only when the value is non-null and non-empty.
            if (ServerData.guild != null && ServerData.guild.CompareTo(string.Empty) != 0)
                potalTown = "GUILDCAMP";
            else
                potalTown = "GUILDWAITROOM";
            this.transform.FindChild("Label").GetComponent<UILabel>().text = Lang.getString("WELMEZO_" + potalTown);
        }
        else
        {
            // For buttons other than guild, the destination comes from the token's script field.
            potalTown = token.Value<string>("script");
            if (potalTown.CompareTo("town") == 0)
            {
                potalTown = ServerData.lastTown;
            }
            this.transform.FindChild("Label").GetComponent<UILabel>().text = name;
        }

    }
    void Awake()
    {

    }
    [SkipRename]
    void clicked()
    {
        // Any buttonfunc other than these five does nothing when clicked.
        if (type.CompareTo("greeting") == 0)
        {
            npcParent.helloClicked(mytoken);
        }
        else if (type.CompareTo("exit") == 0)
        {
            npcParent.close();
        }
        else if (type.CompareTo("dialog") == 0)
        {
            npcParent.funcClicked(mytoken);
        }
        else if (type.CompareTo("potal") == 0)
        {
            npcParent.potalClicked(potalTown);
        }
        else if (type.CompareTo("mercenary") == 0)
        {
            // Mercenary goes to the town info panel rather than the NPC dialog.
            ServerData.townmanager.info.guildwarMercenary();
            
        }
    }
}
