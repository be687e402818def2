/*
 * Keeps up to ten OtherPlayer objects in a fixed array and feeds them server player lists and
 * chat. setOtherPlayerList starts a coroutine that handles one list entry per frame: known uids
 * get init_move, new uids take the first empty slot, and when every slot is full the slot holding
 * the list's oldest entry so far is replaced. Only one list is processed at a time, and lists that
 * arrive meanwhile are dropped. setChatData routes chat messages to players by display name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class OtherPlayerManager : MonoBehaviour
{
    // 동시에 접속하는 최대수가 10명임으로, 해당 마을의 동접괸리는 Hastable이 아니라,
    // List를 간소화하여 최대 10으로 처리해도 괜찮을것으로 본다.

    const int MAXCOUNT = 10;
    static Dictionary<string, int> apd;

    OtherPlayer[] otherPlayerArray = new OtherPlayer[MAXCOUNT];
    Transform loadTrans;
    GameObject otherPlayerParentObj;

    bool isFirstLoaded = false;
    bool isCreate = false;

    long count = 0;
    int lastUserNum;
    int upddate;

    void Awake()
    {
        // Hands this manager to the Chat component on ChatPanel; that object must exist when this
        // one wakes.
        GameObject.Find("ChatPanel").GetComponent<Chat>().initOtherplayer(this);

        otherPlayerParentObj = transform.FindChild("OtherPlayerPanel").gameObject;
    }

    public void setOtherPlayerList(JArray obj)
    {
        #region firstLoaded
        // The town loader is told only once, on the first list, even if that list is then skipped
        // because this object is inactive.
        if (isFirstLoaded == false)
        {
            if (GameObject.Find("TownLoader") != null)
            {
                GameObject.Find("TownLoader").GetComponent<TownLoader>().setFirstOtherPlayerLoadComplete();
            }
            isFirstLoaded = true;
        }
        #endregion

        // isCreate stays true until the coroutine ends, so a list received during processing is
        // discarded, not queued; an inactive object also skips the list, since a coroutine cannot
        // start on it.
        if (isCreate == false)
            if(gameObject.activeInHierarchy)
            {
                isCreate = true;
                StartCoroutine(setOtherPlayerList_C(obj));
            }
    }

    // 구형 디바이스의 경우, linear로 가는 방식에서는 0.5초 멈칫하는 오류가 있다.
    // 적용할경우, linear가 아니라. linear까지 가는 과정을 조금은 deltaTime/2 ms씩 쪼개서 viewlogic부를 불러야만 한다.
    // 이렇게 쪼개서 처리하는 것이 코루틴이다

    IEnumerator setOtherPlayerList_C(JArray obj)
    {
        // The yield at the end of each pass handles one entry per frame, so a 10-entry list takes
        // 10 frames.
        for (int i = 0; i < obj.Count; i++)
        {
            if (obj[i].Value<string>("uid") != null)
            {
                string uid = obj[i].Value<string>("uid");

                int isDupplicate = 0;

                // Tracks the entry with the oldest upddate. When the array is full, that entry's
                // slot in the array is the one that gets replaced.
                if (i == 0)
                {
                    lastUserNum = i;
                    // int.Parse throws on a missing or non-numeric upddate.
                    upddate = int.Parse(obj[i].Value<string>("upddate"));
                }
                else
                {
                    int tempUpddate = int.Parse(obj[i].Value<string>("upddate"));

                    if (tempUpddate < upddate)
                    {
                        lastUserNum = i;
                        upddate = tempUpddate;
                    }
                }

                // An existing uid is updated in place, so one player never takes two slots.
                for (int j = 0; j < otherPlayerArray.Length; j++)
                {
                    if (otherPlayerArray[j] != null)
                    {
                        if (otherPlayerArray[j].uid == uid)
                        {
                            otherPlayerArray[j].init_move(obj[i]);
                            isDupplicate = 1;
                            break;
                        }
                    }
                }

                bool fullotherplayercheck = true;
                if (isDupplicate == 0)
                {
                    for (int j = 0; j < otherPlayerArray.Length; j++)
                    {
                        if (otherPlayerArray[j] == null)
                        {
                            otherPlayerArray[j] = NGUITools.AddChild(otherPlayerParentObj, ResourceFactory.Load("prefabs/TOWN/town_characters/OtherPlayer") as GameObject).GetComponent<OtherPlayer>();
                            otherPlayerArray[j].init(obj[i]);
                            // Appends the slot index to the new object's name.
                            otherPlayerArray[j].name += j;
                            fullotherplayercheck = false;
                            break;
                        }
                    }

                    // The replaced slot is the array slot holding the oldest entry's uid.
                    if (fullotherplayercheck == true)
                    {
                        // The oldest entry is chosen only among entries 0 to i of this list and
                        // can be the current entry itself; when its uid is in no slot, lastSlot
                        // stays -1 and the new player is not shown.
                        string lastUid = obj[lastUserNum].Value<string>("uid");
                        int lastSlot = -1;
                        for (int j = 0; j < otherPlayerArray.Length; j++)
                        {
                            if (otherPlayerArray[j] != null && otherPlayerArray[j].uid == lastUid)
                            {
                                lastSlot = j;
                                break;
                            }
                        }

                        if (lastSlot >= 0)
                        {
                            Destroy(otherPlayerArray[lastSlot].gameObject);

                            otherPlayerArray[lastSlot] = NGUITools.AddChild(otherPlayerParentObj, ResourceFactory.Load("prefabs/TOWN/town_characters/OtherPlayer") as GameObject).GetComponent<OtherPlayer>();
                            otherPlayerArray[lastSlot].init(obj[i]);
                            otherPlayerArray[lastSlot].name += lastSlot;
                        }
                    }
                }
            }
            yield return null;
        }

        // Cleared only after the whole list is handled, so setOtherPlayerList accepts a new list
        // again.
        isCreate = false;
        yield break;
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        string command;
        // A message without "command" maps to "serverError"; that value, like every command except
        // "notice", matches no case and is ignored.
        JToken result = JsonConvert.DeserializeObject<JToken>(text);

        if (result.Value<string>("command") != null)
        {
            command = result.Value<string>("command");
        }
        else
        {
            command = "serverError";
        }

        switch (command)
        {
            case "notice":
                ServerData.UserNotifyDialog(result.Value<string>("msg"), null, null);
                break;
        }
    }

    /// <summary>
    /// Each message goes to every slot whose player name equals the sender, so players who share a
    /// name all show it; a sender with no slot is skipped.
    /// </summary>
    public void setChatData(BetterList<ChatModel> list)
    {
        for (int i = 0; i < list.size; i++)
        {
            ChatModel item = list[i];
            for (int j = 0; j < otherPlayerArray.Length; j++)
            {
                if (otherPlayerArray[j] != null)
                {
                    if (otherPlayerArray[j].getName().Equals(item.sender))
                    {
                        otherPlayerArray[j].setChatData(item.content);
                    }
                }
            }
        }
    }
}
