/*
 * Runs the guild recommendation and search screen. Awake caches the grid and controls and requests
 * the recommendation list. getInfo and findGuild both send the recommendList command, so a search
 * result replaces the list through the same reply branch. ServerConnect rebuilds the rows from
 * each reply and keeps the parsed models in guildList; sortClicked reuses that list to redraw in
 * the other order without a server call. The GuildManager given to init receives guild coin
 * updates and the join and close callbacks.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;


public class GuildRecommendManager : MonoBehaviour
{

    GuildManager manager;

    Transform arrowSprite;
    UIInput inputButton;

    Transform guildPanel;
    UIGrid grid;
    GameObject gridObject;

    /// <summary>
    /// True while the rows show guildList in received order; each list reply sets it to true and
    /// sortClicked toggles it.
    /// </summary>
    bool sortDesc = false;

    BetterList<GuildModel> guildList = new BetterList<GuildModel>();

    /// <summary>
    /// Stores the parent screen. The recommendList branch checks it for null, while the apply and
    /// notguild branches call it directly.
    /// </summary>
    public void init(GuildManager manager)
    {
        this.manager = manager;
    }

   
    private void Awake()
    {
        arrowSprite = transform.FindChild("ButtonPanel").FindChild("LevelSortButton").FindChild("Arrow");
        inputButton = transform.FindChild("ButtonPanel").FindChild("InputButton").GetComponent<UIInput>();

        guildPanel = transform.FindChild("guildPanel");
        grid = guildPanel.FindChild("grid").GetComponent<UIGrid>();
        gridObject = grid.gameObject;

        getInfo();
    }

    /// <summary>
    /// Redraws the cached guildList without refetching, alternating between reverse and received
    /// order and rotating the arrow to match. No field is compared, so the rows are only as ordered
    /// as the server list.
    /// </summary>
    [SkipRenameAttribute]
    void sortClicked()
    {
        ServerData.deleteItem(gridObject);

        GameObject temp = ResourceFactory.Load("prefabs/Guild/guildListItemButton") as GameObject;

        if (sortDesc)
        {
            sortDesc = false;
            arrowSprite.rotation = Quaternion.Euler(0, 0, 90);

            // Reverse pass: guilds A, B, C are drawn as C, B, A, with the arrow at 90 degrees.
            for (int i = guildList.size - 1; i >= 0; i--)
            {
                NGUITools.AddChild(gridObject, temp).GetComponent<GuildRecommendItem>().init(this, guildList[i]);
            }
        }
        else
        {
            sortDesc = true;
            arrowSprite.rotation = Quaternion.Euler(0, 0, -90);
            for (int i = 0; i < guildList.size; i++)
            {
                NGUITools.AddChild(gridObject, temp).GetComponent<GuildRecommendItem>().init(this, guildList[i]);
            }
        }

        grid.Reposition();
    }

    [SkipRenameAttribute]
    void refresh()
    {
        getInfo();
    }

    /// <summary>
    /// Trims the input first; blank or whitespace-only text shows a toast instead of sending a
    /// search.
    /// </summary>
    [SkipRenameAttribute]
    private void findClicked()
    {
        string text = inputButton.value.Trim();

        if (!string.IsNullOrEmpty(text))
        {
            findGuild(text);
        }
        else
        {
            ServerData.showToast(Lang.getString("CL01634"));
        }
    }

    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        JToken res = JsonConvert.DeserializeObject<JToken>(text);
        string command = res.Value<string>("command");
        switch (command)
        {
            // Shared by the first load, refresh and search. Old rows and models are discarded and
            // rebuilt in received order, which matches sortDesc being true.
            case "recommendList":

                ServerData.deleteItem(gridObject);

                sortDesc = true;

                guildList = new BetterList<GuildModel>();

                JArray serverList = res.Value<JArray>("list");
                GameObject temp = ResourceFactory.Load("prefabs/Guild/guildListItemButton") as GameObject;
                for (int i = 0; i < serverList.Count; i++)
                {
                    GuildModel model = new GuildModel();
                    model.init(serverList[i]);

                    guildList.Add(model);

                    NGUITools.AddChild(gridObject, temp).GetComponent<GuildRecommendItem>().init(this, model);

                }

                // The reply's guild coin is stored globally and guild point is set to 0; both
                // values are passed to the parent when one is set.
                int guildcoin = res.Value<int>("guildCoin");

                ServerData.guildcoin = guildcoin;
                ServerData.guildPoint = 0;

                if (manager != null)
                {
                    manager.setGuildPoint(guildcoin, 0);
                }

                grid.Reposition();

                // The scroll position is reset on the next frame, after the new rows have been
                // laid out.
                StartCoroutine(delayInit());

                break;

            case "apply":

                ServerData.showToast(Lang.getString(res.Value<string>("msg")));
                // Stores the guild name from the reply before the autosignup check.
                ServerData.guild = res.Value<string>("guild");

                // With autosignup the player joins at once: the parent's success callback runs and
                // the guild grade is set to 2.
                if (res.Value<bool>("autosignup"))
                {
                    manager.guildCreateSuccessCallback();
                    ServerData.guild_grade = 2;
                }
                break;

            case "notice":
                ServerData.showToast(Lang.getString(res.Value<string>("msg")));
                break;

            case "notguild":
                ServerData.viewmap();

                ServerData.showToast(Lang.getString(res.Value<string>("msg")));

                manager.close();
                break;
        }
    }

    /// <summary>
    /// Waits one frame, then puts the scroll panel back at y -15 with zero clip offset, so the list
    /// is shown from its start.
    /// </summary>
    IEnumerator delayInit()
    {
        yield return null;

        guildPanel.transform.localPosition = new Vector3(0f, -15f, 0f);
        guildPanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;

    }

    /// <summary>
    /// Same request as getInfo with an extra findGuild search term. Like the other requests here,
    /// and unlike the mission requests, it sends no guild field.
    /// </summary>
    public void findGuild(string guild)
    {
        ServerData.ServerLoading();

        Hashtable guildData = new System.Collections.Hashtable();
        guildData.Add("lang", ServerData.lang);
        guildData.Add("svr", ServerData.svr);
        guildData.Add("platform", ServerData.platform);
        guildData.Add("uid", ServerData.uid);

        guildData.Add("findGuild", guild);

        guildData.Add("command", "recommendList");

        string Json = JsonWriter.Serialize(guildData);

        HTTPREQUEST.HttpRequest HR = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, gameObject, Json, 1, 0, "ServerConnect");
        StartCoroutine(HR.send());


    }

    /// <summary>
    /// Sends the apply command for the given guild name; the apply branch of ServerConnect may make
    /// the player join at once.
    /// </summary>
    public void applyGuild(string guild)
    {
        ServerData.ServerLoading();

        Hashtable guildData = new System.Collections.Hashtable();
        guildData.Add("lang", ServerData.lang);
        guildData.Add("svr", ServerData.svr);
        guildData.Add("platform", ServerData.platform);
        guildData.Add("uid", ServerData.uid);

        guildData.Add("applyGuild", guild);

        guildData.Add("command", "apply");

        string Json = JsonWriter.Serialize(guildData);

        HTTPREQUEST.HttpRequest HR = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, gameObject, Json, 1, 0, "ServerConnect");
        StartCoroutine(HR.send());
    }

    /// <summary>
    /// Requests the unfiltered recommendation list; Awake and refresh both call it.
    /// </summary>
    public void getInfo()
    {
        ServerData.ServerLoading();
        Hashtable guildData = new System.Collections.Hashtable();
        guildData.Add("lang", ServerData.lang);
        guildData.Add("svr", ServerData.svr);
        guildData.Add("platform", ServerData.platform);
        guildData.Add("uid", ServerData.uid);

        guildData.Add("command", "recommendList");

        string Json = JsonWriter.Serialize(guildData);

        HTTPREQUEST.HttpRequest HR = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, gameObject, Json, 1, 0, "ServerConnect");
        StartCoroutine(HR.send());

    }



}
