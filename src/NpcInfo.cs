/*
 * Sets up a town NPC from a JSON token and opens its dialog when the player interacts with it.
 * init loads the NPC's model prefab if asked, sizes its box collider by NPC kind, sets its name
 * label, and must run before Update, which reads the town reference. Update waits for a click
 * flag, a matching clicked object name, a nearby player and empty dialog and popup panels, then
 * opens the dialog for that NPC kind. The raid and default dialogs are kept in one field, so a
 * second copy is not created while one is held.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class NpcInfo : MonoBehaviour
{
    /// <summary>
    /// Holds the raid or default dialog. Update and questButtonClicked create it only when it is
    /// null.
    /// </summary>
    private GameObject npcDialogObj;
    private TownManager town;
    private bool isTrigger = false;
    /// <summary>
    /// Set by clicked and cleared by Update once the dialog conditions pass, so each click opens at
    /// most one dialog.
    /// </summary>
    private bool isClicked;
    private BoxCollider boxCol;
    private GameObject npcObj;

    public string npcName { get; set; }
    public JToken myToken { get; set; }

    public void init(JToken token, bool addchild, TownManager town)
    {
        this.town = town;
        npcDialogObj = null;
        myToken = token;
        boxCol = GetComponent<BoxCollider>();
        // The baseid picks both the prefab path and the collider size below.
        npcName = myToken.Value<string>("baseid");
        if (addchild)
        {
            // If no prefab is found, no child model is added, but the collider and label are still
            // set.
            GameObject resourceInstantiate = ResourceFactory.Load("prefabs/TOWN/town_npc/" + npcName) as GameObject;
            if (resourceInstantiate != null)
            {
                npcObj = NGUITools.AddChild(gameObject, resourceInstantiate);
            }
        }

        // 레이드 NPC일때
        if (npcName.CompareTo("Raid") == 0)
        {
            // Only these four baseids get custom boxes; any other NPC gets the 100 by 370 default.
            boxCol.center = new Vector3(0.0f, 115.0f, 0.0f);
            boxCol.size = new Vector3(190.0f, 370.0f, 70.0f);
        }
        // 길드전 공지판
        else if (npcName.CompareTo("GuildWar") == 0)
        {
            boxCol.center = new Vector3(0.0f, 75.0f, 0.0f);
            boxCol.size = new Vector3(345.0f, 270.0f, 70.0f);
            
        }
        // 용병단
        else if (npcName.CompareTo("Mercenary") == 0)
        {
            boxCol.center = new Vector3(0.0f, 100.0f, 0.0f);
            boxCol.size = new Vector3(175.0f, 130.0f, 70.0f);
        }
        // 마장대회 이벤트 npc
        else if (npcName.CompareTo("BattleNpc") == 0)
        {
            boxCol.center = new Vector3(0.0f, 20.0f, 0.0f);
            boxCol.size = new Vector3(150.0f, 260.0f, 70.0f);
        }
        else
        {
            boxCol.center = new Vector3(0.0f, 70.0f, 0.0f);
            boxCol.size = new Vector3(100.0f, 370.0f, 70.0f);
        }

        // Needs a child named "Name" that has a UILabel.
        UILabel nameLabel = transform.FindChild("Name").GetComponent<UILabel>();
        nameLabel.text = Lang.getString(myToken.Value<string>("npcname"), false);
        nameLabel.transform.localPosition = new Vector3(0.0f, myToken.Value<float>("nameposy"), -10.0f);


        // The check is a substring match, so the last NPC initialised with such an npcid is the
        // one recorded.
        if (myToken.Value<string>("npcid").Contains("Mono"))
        {
            // 블랙 마켓 NPC의 완전한 이름 ("BlackMarketNpc_리유지")
            ServerData.blackmarketNpc = npcName;
        }
    }



    void clicked()
    {
        isClicked = true;
    }

    void Update()
    {
        if (town.playerTrans == null)
        {
            return;
        }

        // Horizontal gap in the town's space, e.g. NPC at 50 under a parent at -200 with the
        // player at -120 gives -30, inside the 100-unit range.
        float x = transform.localPosition.x + transform.parent.localPosition.x - town.playerTrans.localPosition.x;
        if (ServerData.ClickObjectName == gameObject.name && x > -100 && x < 100 && isClicked && ServerData.dialogPanel.transform.childCount == 0)
        {
            // If the popup panel is missing or busy, isClicked stays set and the check repeats on
            // each frame.
            if (null != ServerData.popUpPanel && ServerData.popUpPanel.transform.childCount == 0)
            {
                isClicked = false;

                if (npcName.CompareTo("Raid") == 0)
                {
                    if (npcDialogObj == null)
                    {
                        npcDialogObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Guild/guildRaidPrefab") as GameObject);
                    }
                }
                // 길드전 npc
                else if (npcName.CompareTo("GuildWar") == 0)
                {
                    // Not cached. Repeat clicks are held back only while this dialog keeps
                    // ServerData.dialogPanel non-empty.
                    GameObject dialog = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/Guild/GuildNoticeBoardDialog") as GameObject);
                    // 캐슬 점령으로 인한 게임서버과  경합상황일 때
                    if (ServerData.activation == 3)
                    {
                        dialog.transform.localPosition = new Vector3(0.0f, 10000.0f, 0.0f);
                    }
                }
                // 용병단 npc
                else if (npcName.CompareTo("Mercenary") == 0)
                {
                    ServerData.townmanager.info.guildwarMercenary();
                }
                else
                {
                    if (npcDialogObj == null)
                    {
                        npcDialogObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/NpcDialog/NpcDialog") as GameObject);
                        // Passes false, while questButtonClicked passes true for the quest view.
                        npcDialogObj.GetComponent<NpcDialog>().init(this, false);
                    }
                }
            }
        }
    }

    // 마을의 NPC 이미지를 클릭했을 시 나타나는 다이얼로그창에서
    // 퀘스트 버튼을 누르게 되면 해당 미니다이얼로그로 넘어가는 함수.
    public void questButtonClicked()
    {
        // Does nothing if a dialog from Update is already held.
        if (npcDialogObj == null)
        {
            npcDialogObj = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/NpcDialog/NpcDialog") as GameObject);
            NpcDialog dialog = npcDialogObj.GetComponent<NpcDialog>();
            dialog.init(this, true);
        }
    }
}
