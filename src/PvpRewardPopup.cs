/*
 * Shows a queue of PvP reward screens, one at a time, in a single popup. init shows either a
 * weekly or daily reward read from the server token or, when given a non-zero count, the next
 * pending arena reward collected by SetLegend. closeClicked decides whether another screen
 * follows. If one does, delayCloseAni hides the panel, calls init again with the saved token, type
 * and remaining arena count, and fades back in; otherwise the popup is destroyed. The fields
 * dataToken, firstRewardType, legendRewardcount, isfirst, isDailycomplete and emptyanother carry
 * this state between calls.
 */
using System;
using System.Collections;
using Beebyte.Obfuscator;

using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class PvpRewardPopup : MonoBehaviour {

    UILabel titleLabel;
    UILabel rankLabel;

    /// <summary>
    /// The panel starts fully transparent and fades to opaque over 0.3 seconds, while the fixed
    /// subtitle and description text comes from the language table.
    /// </summary>
    void Awake(){

        var panelTr = transform.FindChild("Panel");
        // 화면 이펙트
        TweenAlpha.Begin(panelTr.gameObject,0f,0f);

        var bottomLabelContainerTr = panelTr.FindChild("labelContainer");
        var subtitleLabel = bottomLabelContainerTr.FindChild("subtitleLabel").GetComponent<UILabel>();
        var descLabel = bottomLabelContainerTr.FindChild("descLabel").GetComponent<UILabel>();
        titleLabel = bottomLabelContainerTr.FindChild("titleLabel").GetComponent<UILabel>();
        rankLabel = bottomLabelContainerTr.FindChild("rankLabel").GetComponent<UILabel>();

        subtitleLabel.text = Lang.getString("CL00843");
        descLabel.text = Lang.getString("CL00845");
        TweenAlpha.Begin(panelTr.gameObject, 0.3f, 1f);
    }

    /// <summary>
    /// One flag and one token per arena reward kind. SetLegend sets them, and init clears each flag
    /// after it shows that reward's screen.
    /// </summary>
    bool islegend = false;
    bool isrank = false;
    bool islucky = false;
    bool isattend = false;

    JToken legendReward;
    JToken rankReward;
    JToken luckyReward;
    JToken attendReward;

    public void init_arena(JArray rewardlist, int count){
    }

    public void init_repeat(JToken token){
      
    }

    /// <summary>
    /// Sorts the stored arenaReward array into the four slots by rewardtype. Unrecognised types are
    /// ignored, and a later entry of the same kind overwrites an earlier one.
    /// </summary>
    void SetLegend(){
     
        for(int i = 0 ; i< arenaReward.Count ; i++){
            var type = arenaReward[i].Value<string>("rewardtype");

            if(type.Equals("arena_legend")){
                islegend = true;
                legendReward = arenaReward[i];
            }else if(type.Equals("arena_ranker")){
                isrank = true;
                rankReward = arenaReward[i];
            }else if(type.Equals("arena_attendance")){
                isattend = true;
                attendReward = arenaReward[i];
            }else if(type.Equals("arena_lucky")){
                islucky = true;
                luckyReward = arenaReward[i];
            }
        }
          
    }

    /// <summary>
    /// setlegend makes SetLegend run once per popup. emptyanother records that init was called
    /// without a token. isDailycomplete marks that closing needs no further daily screen.
    /// </summary>
    bool setlegend = false;
    bool emptyanother = false;
    JToken dataToken;
    string firstRewardType;
    bool isDailycomplete = false;

    /// <summary>
    /// rewardType picks which sub-object of token to read: "week" reads "weekreward" and "daily"
    /// reads "dailyreward". count is the number of arena rewards still to show. A count of 0 with a
    /// token shows the weekly or daily screen; any other count, or a null token, goes to the arena
    /// branch.
    /// </summary>
    public void init(JToken token, string rewardType, int count = 0,JArray arenaReward = null){

        CCLog.Log("token : " + arenaReward + ", token is : " + token + ", count is : " + count + ", rewardtype is : " + rewardType);

        JToken reward = null;
        int rank = 0;
        string item1 = null;
        int count1 = 0;
        string item2 = null;
        int count2 = 0;

        if(token != null){
            rankLabel.gameObject.SetActive(true);
            dataToken = token;
            firstRewardType = rewardType;

            CCLog.Log("reward type is : " + firstRewardType);

            // A daily reward with no arena rewards, passed in or stored, is the last screen, so
            // closing it destroys the popup.
            if(firstRewardType.Equals("daily") && arenaReward == null && this.arenaReward == null){
                isDailycomplete = true;
            }

            reward = token.Value<JToken>(rewardType+"reward");
            rank = reward.Value<int>("rank");
            item1 = reward.Value<string>("item1");
            count1 = reward.Value<int>("count1");
            item2 = reward.Value<string>("item2");
            count2 = reward.Value<int>("count2");  
        }
        
        
        
        // Clearing isfirst here stops delayCloseAni from showing the weekly screen a second time.
        if(count == 0 && token != null){
            isfirst = false;
            titleLabel.text = Lang.getString(rewardType.CompareTo("daily")==0?"CL00842":"CL00841");

            // Ranks 1 to 50 show the exact rank; any other rank shows the reward's min–max range
            // instead.
            if(rank >= 1 && rank <= 50){
                rankLabel.text = LangFormatString.formatString(Lang.getString("CL00844"),new string[]{rank.ToString()});
            }else{
                rankLabel.text =  LangFormatString.formatString(Lang.getString("CL01497"),new string[2]{reward.Value<string>("min"),reward.Value<string>("max")});
            }

            var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardPopupItem") as GameObject;
            
            var panelTr = transform.FindChild("Panel");
            var parent = panelTr.FindChild("itemcontainer").gameObject;
            ServerData.deleteItem(parent);


            // With no second item, the single clone stays at the container's origin. With two
            // items, they sit 150 units on either side of the centre.
            if(count2 == 0){
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardPopupItem>().init(item1,count1);
            }else{
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardPopupItem>().init(item1,count1);
                clone.transform.localPosition = new Vector3(-150f,0f,0f);

                var clone1 = NGUITools.AddChild(parent,prefab);
                clone1.GetComponent<PvpRewardPopupItem>().init(item2,count2);
                clone1.transform.localPosition = new Vector3(150f,0f,0f);
            }
            ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/today_duel") as AudioClip);
        }else{
            // The first call into this branch stores the arena array and count. Later calls from
            // delayCloseAni pass no array and use the stored copy.
            if(!setlegend){
                this.arenaReward = arenaReward;
                legendRewardcount = count;
                // Gives closeClicked a non-null type when the popup carries only arena rewards.
                if(string.IsNullOrEmpty(firstRewardType)){
                    firstRewardType = "noreward";
                }
                SetLegend();
                setlegend = true;
            }
            // At most one pending reward is shown per call, in the order legend, rank, lucky,
            // attendance; its flag is then cleared and the remaining count drops by one. Example:
            // with count 2 and legend and lucky entries, this call shows legend (count becomes 1),
            // and the next close shows lucky (count becomes 0).
            if(islegend){
                CCLog.Log("step 1");
                var rewardtype = legendReward.Value<string>("rewardtype");
                var item1_2 = legendReward.Value<string>("item1");
                var count1_2 = legendReward.Value<int>("count1");
                titleLabel.text = Lang.getString("CL02841");
                rankLabel.gameObject.SetActive(false);
                var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardPopupItem") as GameObject;
                
                var panelTr = transform.FindChild("Panel");
                var parent = panelTr.FindChild("itemcontainer").gameObject;
                ServerData.deleteItem(parent);

                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardPopupItem>().init(item1_2,count1_2);
                
                ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/today_duel") as AudioClip);
                islegend = false;
                legendRewardcount--;
            }else if(isrank){
                CCLog.Log("step 2");
                var rewardtype = rankReward.Value<string>("rewardtype");
                var item1_2 = rankReward.Value<string>("item1");
                var count1_2 = rankReward.Value<int>("count1");
                titleLabel.text = Lang.getString("CL02841");
                rankLabel.gameObject.SetActive(false);
                var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardPopupItem") as GameObject;
                
                var panelTr = transform.FindChild("Panel");
                var parent = panelTr.FindChild("itemcontainer").gameObject;
                ServerData.deleteItem(parent);
                
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardPopupItem>().init(item1_2,count1_2);
                
                ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/today_duel") as AudioClip);
                isrank = false;
                legendRewardcount--;
            }else if(islucky){
                CCLog.Log("step 3");
                var rewardtype = luckyReward.Value<string>("rewardtype");
                var item1_2 = luckyReward.Value<string>("item1");
                var count1_2 = luckyReward.Value<int>("count1");
                titleLabel.text = Lang.getString("CL02841");
                rankLabel.gameObject.SetActive(false);
                var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardPopupItem") as GameObject;
                
                var panelTr = transform.FindChild("Panel");
                var parent = panelTr.FindChild("itemcontainer").gameObject;
                ServerData.deleteItem(parent);
                
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardPopupItem>().init(item1_2,count1_2);
                
                ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/today_duel") as AudioClip);
                islucky = false;
                legendRewardcount--;
            }else if(isattend){
                CCLog.Log("step 4");
                var rewardtype = attendReward.Value<string>("rewardtype");
                var item1_2 = attendReward.Value<string>("item1");
                var count1_2 = attendReward.Value<int>("count1");
                titleLabel.text = Lang.getString("CL02841");
                rankLabel.gameObject.SetActive(false);
                var prefab = ResourceFactory.Load("prefabs/PVP/pvpRewardPopupItem") as GameObject;
                
                var panelTr = transform.FindChild("Panel");
                var parent = panelTr.FindChild("itemcontainer").gameObject;
                ServerData.deleteItem(parent);
                
                var clone = NGUITools.AddChild(parent,prefab);
                clone.GetComponent<PvpRewardPopupItem>().init(item1_2,count1_2);
                
                ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/today_duel") as AudioClip);
                isattend = false;
                legendRewardcount--;
            }
        }
        // closeClicked checks this and then skips the week-to-daily path.
        if(token == null){
            emptyanother = true;
        }
    }

    /// <summary>
    /// Forwards to closeClicked, so both close entry points follow the same chaining rules.
    /// </summary>
    [SkipRename] void close(){
        closeClicked();
    }

    bool isfirst = true;
    /// <summary>
    /// Another screen follows while arena rewards remain, or while the type is week and the token
    /// also holds a dailyreward. A daily type gets one more pass only while isDailycomplete is
    /// false. Example: a week token with a dailyreward and no arena count shows the weekly screen,
    /// then on close shows the daily one. That switches firstRewardType to daily and sets
    /// isDailycomplete, so the next close destroys the popup.
    /// </summary>
    [SkipRename] void closeClicked(){       

        if((firstRewardType.CompareTo("week") == 0 && dataToken.Value<JToken>("dailyreward") != null && !emptyanother)
          || legendRewardcount > 0) {
            StartCoroutine("delayCloseAni");
        }else if( firstRewardType.CompareTo("daily") == 0 && !isDailycomplete){
            isDailycomplete = true;
            StartCoroutine("delayCloseAni");
        }else{
            Destroy(gameObject);
        }       
    }

    /// <summary>
    /// The arena reward array kept from the first arena call, and the number of arena screens still
    /// to show.
    /// </summary>
    JArray arenaReward;
    int legendRewardcount = 0;
    /// <summary>
    /// Hides the panel at once and rebuilds its content through init, then waits 0.1 seconds and
    /// fades in over 0.3 seconds. Remaining arena rewards come first. After them comes the weekly
    /// reward if it has not been shown yet (when the arena screens came first), and otherwise the
    /// daily reward.
    /// </summary>
    IEnumerator delayCloseAni(){
        var rootPanel = transform.FindChild("Panel").gameObject;
        TweenAlpha.Begin(rootPanel, 0f, 0f);
        if(legendRewardcount > 0){
            CCLog.Log("here get arena reward");
            init(dataToken,firstRewardType,legendRewardcount);
        }else{
            if(firstRewardType.Equals("week") && isfirst){
                CCLog.Log("here get weekly reward");
                init(dataToken,firstRewardType,legendRewardcount);
                isfirst = false;
            }else{
                CCLog.Log("here get daily reward");
                init(dataToken,"daily",legendRewardcount);
                isDailycomplete = true;
            }
        }
        
        yield return new WaitForSeconds(0.1f);
        TweenAlpha.Begin(rootPanel, 0.3f, 1f);
    }
}
