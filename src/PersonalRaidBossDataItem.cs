/*
 * Fills one boss summary row from a JSON entry: name, clear count, level, unit sprite and a lock
 * text. Awake must run first so that init finds the cached labels.
 */
using UnityEngine;
using EVNEREN;
using Shared.Sound;
using Shared.eUnit;
using Shared.Battle;
using Newtonsoft.Json.Linq;

public class PersonalRaidBossDataItem : MonoBehaviour {
	
	UILabel BossNameLabel;
	UILabel ClearLabel;
	UILabel LevelLabel;
	UILabel LockLabel;
	UISprite UnitSprite;

    string myName;
    int clear;
    int level;
    string unitid;
    int _lock;

    /// <summary>
    /// The clear count is placed into a localized format string. A lock value of exactly 1 selects
    /// one localized text, and any other value selects the other.
    /// </summary>
    public void init(JToken result) {
        myName = result.Value<string>("name");
        clear = result.Value<int>("clear");
        level = result.Value<int>("level");
        unitid = result.Value<string>("unitid");
        _lock = result.Value<int>("lock");

        BossNameLabel.text = myName;
        ClearLabel.text = LangFormatString.formatString(Lang.getString("CL00255"), new string[] { clear.ToString() });
        LevelLabel.text = "Lv." + level;
        UnitSprite.spriteName = unitid;
        if(_lock == 1) {
            LockLabel.text = Lang.getString("CL00257");
        } else {
            LockLabel.text = Lang.getString("CL00256");
        }
    }

    private void Awake () {
        BossNameLabel = transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        ClearLabel = transform.FindChild("ClearLabel").GetComponent<UILabel>();
        LevelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
        LockLabel = transform.FindChild("LockLabel").GetComponent<UILabel>();
        UnitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
        
    }
}
