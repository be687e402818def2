/*
 * Holds one stage's data parsed from a server JSON token: enemy identity, score and tier, clear
 * and reward flags, and enemy stat multipliers. GodJailMapItemManager.init reads it to choose the
 * sprite, the reward box and the current stage marker.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class GodJailMapItemModel{
    #region ServerProperties
    public int stageNum;
    public int difficulty;
    public string uid;
    public string name;
    public int tier;
    public int rank;
    public int score;
    public int mark;
    public int isClear;
    public int hasReward;

    public float skillCooltimeMulti;
    public float hpMulti;
    public float manaMulti;
    public float atkspeedMulti;
    public float damageMulti;
    public float dotRegistMulti;
    public float ccRegistMulti;

    public string boxName;
    #endregion ServerProperties

    public void init(JToken token) { 
        stageNum = token.Value<int>("stagenum");
        difficulty = token.Value<int>("difficulty");
        
        // Difficulty 1 shifts the stage number by 100, e.g. stage 5 becomes 105, so the two
        // difficulties get distinct numbers.
        if (difficulty == 1){
            this.stageNum+=100;
        }
        uid = token.Value<string>("enemyuid");
        name = token.Value<string>("enemyname");
        score = token.Value<int>("enemyscore");
        tier = token.Value<int>("enemytier");
        rank = token.Value<int>("enemyrank");
        mark = token.Value<int>("mark");
        isClear = token.Value<int>("isclear");
        hasReward = token.Value<int>("isreward");
        skillCooltimeMulti = token.Value<float>("enemyskillcooltime");
        hpMulti = token.Value<float>("enemyhpmulti");
        manaMulti = token.Value<float>("enemymanamulti");
        atkspeedMulti = token.Value<float>("enemyatkspeedmulti");
        damageMulti = token.Value<float>("enemydamagemulti");
        dotRegistMulti = token.Value<float>("enemydotregistmulti");
        ccRegistMulti = token.Value<float>("enemyccregistmulti");
        // The box key is read only when isclear and isreward are both exactly 1; otherwise boxName
        // stays null and no box is shown.
        if(isClear == 1) {
            if(hasReward == 1) {
                boxName = token.Value<string>("box");
            }
        }
    }
}
