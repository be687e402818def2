/*
 * Runs a popup announcing completed missions. init reads the first entry of the result array to
 * choose the heading and body text, and the heading appears after 0.3 seconds. The reward action
 * opens that mission type's screen through the Interface object, closes any open world map or
 * stage info dialog, and then destroys the popup.
 */
using EVNEREN;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Beebyte.Obfuscator;

public class MissionCompleteManager : MonoBehaviour {

    private Transform labelPanel;
    private UILabel contentLabel;
    private UILabel completeLabel;
    /// <summary>
    /// Set by init from the first result entry; reward passes it to dailyMissionSelect.
    /// </summary>
    private string missiontype;
	void Awake () {
        labelPanel = this.transform.FindChild("labelPanel");
        contentLabel = labelPanel.FindChild("contentLabel").GetComponent<UILabel>();
        completeLabel = labelPanel.FindChild("completeLabel").GetComponent<UILabel>();
        // The heading stays hidden until delayPop shows it.
        completeLabel.gameObject.SetActive(false);


	}

    /// <summary>
    /// Needs at least one entry, since result[0] fails on an empty array. Only the first entry's
    /// fields are read; the count only selects the summary text.
    /// </summary>
    public void init( JArray result )
    {
        int cnt = result.Count;
        JToken missionToken = result[0];

        missiontype = missionToken.Value<string>("missiontype");
        switch (missiontype)
        {
            case "dailymission":
                this.completeLabel.text = Lang.getString("CL00303");
                break;
            case "weeklymission":
                this.completeLabel.text = Lang.getString("CL00304");
                break;
            default:
                this.completeLabel.text = Lang.getString("CL00305");
                break;
        }
    
        // The title field holds a language key, which is resolved to display text here.
        string title = Lang.getString(missionToken.Value<string>("title"));

        // With several completions, the text names the first title and how many others there are:
        // 3 results give the title and "2".
        if (cnt > 1)
            this.contentLabel.text = LangFormatString.formatString(Lang.getString("CL00309"), title, (cnt-1).ToString());
        else if (missiontype.CompareTo("dailymission") == 0)
            this.contentLabel.text = LangFormatString.formatString(Lang.getString("CL00306"), title);
        else if (missiontype.CompareTo("weeklymission") == 0)
            this.contentLabel.text = LangFormatString.formatString(Lang.getString("CL00307"), title);
        else
            this.contentLabel.text = LangFormatString.formatString(Lang.getString("CL00308"), title);
        StartCoroutine(delayPop());
    }

    IEnumerator delayPop()
    {
        yield return new WaitForSeconds(0.3f);
        this.completeLabel.gameObject.SetActive(true);
    }

    [SkipRename]
    void close()
    {
        Destroy(this.gameObject);
    }

    [SkipRename]
    void reward()
    {
        // Opens the mission screen only when both the Interface object and its manager exist; the
        // popup closes in every case.
        GameObject obj = GameObject.Find("Interface");
        if (obj != null)
        {
            InterfaceManager interFace = obj.GetComponent<InterfaceManager>();
            if (interFace != null)
            {
                interFace.dailyMissionSelect(missiontype);
            }

            GameObject objDialogpanel = GameObject.Find("DialogPanel");
			// Each dialog is closed through its own close method when present under DialogPanel,
			// so the mission screen is not left behind them.
			if (objDialogpanel != null && objDialogpanel.transform.FindChild("worldMapDialogPrefab(Clone)") != null)
				objDialogpanel.transform.FindChild("worldMapDialogPrefab(Clone)").GetComponent<WorldMapDIalog>().close();

			if (objDialogpanel != null && objDialogpanel.transform.FindChild("StageInfoDialog(Clone)") != null)
				objDialogpanel.transform.FindChild("StageInfoDialog(Clone)").GetComponent<StageInfoDialog>().close();           

        }
        close();
    }
}
