/*
 * Holds one loading-screen entry read from a JSON token. setModel copies its fields, passing
 * title, name and story through EVNEREN.Lang.getString, and then picks a random speech line for
 * the same num from EVNEREN.ServerData.speechData.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;

public class LoadingModel {

    public int num;
    public string bgName;
    public string titleName;
    public string unitName;
    public string script;
    public string unitPath;
    public float unitX;
    public float unitY;
    public float unitScale;
    public string illustPath;
    public float illustX;
    public float illustY;
    public float illustScale;
    public float sBubbleX;
    public float sBubbleY;
    public string unitType;
    public string story;
    public int grade;

    private int min;
    private int max;
    private Hashtable speechList = new Hashtable();

    public LoadingModel () {
    }

    public void setModel (JToken result) {
        num = result.Value<int>("num");
        bgName = result.Value<string>("bg_name");
        titleName = EVNEREN.Lang.getString(result.Value<string>("unit_title"));
        unitName = EVNEREN.Lang.getString(result.Value<string>("unit_name"));
        unitPath = result.Value<string>("unit_path");
        unitX = result.Value<float>("unit_x");
        unitY = result.Value<float>("unit_y");
        unitScale = result.Value<float>("unit_scale");
        illustPath = result.Value<string>("illust_path");
        illustX = result.Value<float>("illust_x");
        illustY = result.Value<float>("illust_y");
        illustScale = result.Value<float>("illust_scale");
        sBubbleX = result.Value<float>("s_bubble_x");
        sBubbleY = result.Value<float>("s_bubble_y");
        unitType = result.Value<string>("unit_type");
        story = EVNEREN.Lang.getString(result.Value<string>("unit_story"));
        grade = result.Value<int>("unit_grade");

        // Runs after num is set, because matching speech entries are found by num.
        setSpeechList();
    }

    /// <summary>
    /// Matching scripts are stored under keys 0 to max in the order they are found. For example,
    /// three matches give max 2, and Random.Range(0, 3) picks key 0, 1 or 2. With no match, max
    /// stays -1 and script keeps its previous value. With no speech data at all, nothing changes.
    /// </summary>
    private void setSpeechList () {
        if (EVNEREN.ServerData.speechData != null && EVNEREN.ServerData.speechData.Count > 0) {
			min = 0;
			max = -1;
            for (int i = 0; i < EVNEREN.ServerData.speechData.Count; i++) {
                if (EVNEREN.ServerData.speechData[i].Value<int>("num") == num) {
                    max += 1;
                    speechList.Add(max, EVNEREN.ServerData.speechData[i].Value<string>("script"));
                }
            }

            if (max >= min) {
                int rIndex = UnityEngine.Random.Range(min, max + 1);
                script = EVNEREN.Lang.getString(speechList[rIndex].ToString());
            }
        }
    }
}
