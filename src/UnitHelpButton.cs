/*
 * Walks up from the button's parent to the nearest ancestor whose name contains "Dialog" or
 * "guildRaidPrefab" and strips "(Clone)" from that name. Unless the result is "DialogPane", it
 * advances the tutorial and opens the unit help dialog on that ancestor.
 */
using System;
using UnityEngine;
using EVNEREN;

public class UnitHelpButton : MonoBehaviour 
{
    [Beebyte.Obfuscator.SkipRename]
    void OnClick()
    {
        //로비 유닛창을 제외한 유닛창이 아닌 경우에는 넣어주지 않는다.
        var tr = this.transform.parent;
        string str = string.Empty;
        while(true)
        {
            str = tr.name;
            if (str.Contains("Dialog"))
            {
                str = str.Replace("(Clone)", string.Empty);
                break;
            }
            else if (str.Contains("guildRaidPrefab"))
            {
                str = str.Replace("(Clone)", string.Empty);
                break;
            }
            tr = tr.parent;
        }

        if (str.CompareTo("DialogPane") == 0)
            return;

        ServerData.nextTutorial(gameObject.name);
        ServerData.unitHelpDialogCall(tr.gameObject,str);

    }
}
