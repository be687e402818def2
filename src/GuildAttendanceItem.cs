/*
 * Fills one attendance reward row from a JSON token: a localized attendance range, a stamina count
 * and a comma-formatted gold count. Awake finds the three labels, so it must run before init.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class GuildAttendanceItem : MonoBehaviour {

    private UILabel attendanceCountLabel;
    private UILabel countLabel1;
    private UILabel countLabel2;

    public void init(JToken result){
        // When min equals max a one-argument format is used, e.g. min 3 and max 3 shows one
        // number; otherwise both bounds go to a two-argument format.
        int min = result.Value<int>("min");
        int max = result.Value<int>("max");
        int stamina = result.Value<int>("stamina");
        int gold = result.Value<int>("gold");

        //출석
        if (min == max) {
        attendanceCountLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL01708"), new string[] { min.ToString() });
            
        }else{
            attendanceCountLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL01652"), new string[] { min.ToString(),max.ToString() });
        }

        //스태미나
        this.countLabel1.text = "X "+stamina;

        //골드
        this.countLabel2.text = "X "+EVNEREN.ServerData.getNumberFormatComma(gold);
    }
    void Awake() {
        attendanceCountLabel = transform.FindChild("attendanceCountLabel").GetComponent<UILabel>();
        countLabel1 = transform.FindChild("Item1").FindChild("countLabel").GetComponent<UILabel>();
        countLabel2 = transform.FindChild("Item2").FindChild("countLabel").GetComponent<UILabel>();
    }
}
