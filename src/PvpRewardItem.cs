/*
 * Shows one reward row. init reads type, min, max and cash from a JSON token, chooses between a
 * single-rank display and a min–max range display, and then writes the ruby payout text.
 */
using System;
using Beebyte.Obfuscator;

using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PvpRewardItem : MonoBehaviour {

    GameObject oneGrade;
    GameObject otherGrade;
    UILabel minLabel;
    UILabel maxLabel;
    UILabel lastLabel; // % % rank 
    UILabel contentLabel;    
    string type;
    int min;
    int max;
    int cash;
    void Awake(){
        oneGrade = transform.FindChild("One_Grade").gameObject;
        otherGrade = transform.FindChild("Other_grade").gameObject;
        minLabel = otherGrade.transform.FindChild("MinLabel").GetComponent<UILabel>();
        maxLabel = otherGrade.transform.FindChild("MaxLabel").GetComponent<UILabel>();
        lastLabel = otherGrade.transform.FindChild("LastLabel").GetComponent<UILabel>();
        contentLabel = transform.FindChild("ContentLabel").GetComponent<UILabel>();
    }

    public void init(JToken result){       

        // min max type cash
        type = result.Value<string>("type");
        min = result.Value<int>("min");
        max = result.Value<int>("max");
        cash = result.Value<int>("cash");
        
        // A rank entry that covers only rank 1 (min 1, max 1) shows oneGrade alone. Any other
        // range, such as min 2 and max 10, shows otherGrade with 2 and 10 in its labels.
        if(type.Equals("rank")){
            if(min == 1 && max == 1){
                oneGrade.SetActive(true);
                otherGrade.SetActive(false);
            }else{
                oneGrade.SetActive(false);
                otherGrade.SetActive(true);
                minLabel.text = min.ToString();
                maxLabel.text = max.ToString();
            }
        }else if(type.Equals("percent")){
            oneGrade.SetActive(false);
            minLabel.text = min.ToString();
            maxLabel.text = max.ToString();
            lastLabel.text = "%";
        }


        // [eb5306]…[-] is an NGUI colour tag that colours only the cash number.
        contentLabel.text = "루비 [eb5306]"+ cash +"개[-] 지급";
    }
}
