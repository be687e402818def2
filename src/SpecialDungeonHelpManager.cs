/*
 * Runs a four-tab help popup. Awake caches each tab's highlight object, label and page, then calls
 * setcontent to show the default tab. Each tab method stores the chosen HelpType and calls
 * setcontent, which redraws every tab from that one field. setHelpData fills the cost page text
 * from ticket costs in a JSON token. close removes the popup.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class SpecialDungeonHelpManager : MonoBehaviour
{
    private enum HelpType
    {
        OPEN, COST, RECOMMEND, GETITEM
    };

    GameObject openObj;
    GameObject costObj;
    GameObject recommendObj;
    GameObject getitemObj;

    UILabel openLabel;
    UILabel costLabel;
    UILabel recommendLabel;
    UILabel getitemLabel;

    GameObject openDescObj;
    GameObject costDescObj;
    GameObject recommendDescObj;
    GameObject getitemDescObj;

    /// <summary>
    /// This field is never set before Awake, so it holds the enum default OPEN, and the first
    /// setcontent call shows the open tab.
    /// </summary>
    HelpType type;

    JToken helpToken;
    UILabel costDetailLabel;
    // Use this for initialization
    void Awake()
    {
        Transform buttonPanel = transform.FindChild("buttonPanel");
        Transform helpPanel = transform.FindChild("helpPanel");

        openObj = buttonPanel.FindChild("openButton/select").gameObject;
        costObj = buttonPanel.FindChild("costButton/select").gameObject;
        recommendObj = buttonPanel.FindChild("recommendButton/select").gameObject;
        getitemObj = buttonPanel.FindChild("itemButton/select").gameObject;

        openLabel = buttonPanel.FindChild("openButton/Label").GetComponent<UILabel>();
        costLabel = buttonPanel.FindChild("costButton/Label").GetComponent<UILabel>();
        recommendLabel = buttonPanel.FindChild("recommendButton/Label").GetComponent<UILabel>();
        getitemLabel = buttonPanel.FindChild("itemButton/Label").GetComponent<UILabel>();

        openDescObj = helpPanel.FindChild("openPage").gameObject;
        costDescObj = helpPanel.FindChild("costPage").gameObject;
        recommendDescObj = helpPanel.FindChild("recommendPage").gameObject;
        getitemDescObj = helpPanel.FindChild("itemPage").gameObject;


        // setHelpData writes to this label, so it must be called after Awake has run.
        costDetailLabel = helpPanel.FindChild("costPage/Label/TextLabel2").GetComponent<UILabel>();

        setcontent();
    }

    public void setHelpData(JToken data)
    {
        helpToken = data;


        // Fills the SC00031 template with four integer costs, turned into strings, in the order
        // ticket2cost, ticket3cost, ticket4cost, ticket5cost.
        costDetailLabel.text = LangFormatString.formatString(Lang.getString("SC00031"),
            new string[] { data.Value<int>("ticket2cost") + "", 
                            data.Value<int>("ticket3cost") + "",
                            data.Value<int>("ticket4cost") + "",
                            data.Value<int>("ticket5cost") + ""});

        CCLog.Log(data.ToString() + " is data and text is : " + costDetailLabel.text);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void close()
    {
        // Destroys the whole popup object, not just this component.
        UnityEngine.Object.Destroy(gameObject);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void open()
    {
        type = HelpType.OPEN;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void cost()
    {
        type = HelpType.COST;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void recommend()
    {
        type = HelpType.RECOMMEND;
        setcontent();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void getitem()
    {
        type = HelpType.GETITEM;
        setcontent();
    }

    /// <summary>
    /// Each call sets every tab from type alone, so exactly one highlight and one page are active.
    /// The selected label turns orange (1, 0.69, 0) and the other three go back to white, whatever
    /// was shown before.
    /// </summary>
    void setcontent()
    {
        openObj.SetActive(type == HelpType.OPEN);
        costObj.SetActive(type == HelpType.COST);
        recommendObj.SetActive(type == HelpType.RECOMMEND);
        getitemObj.SetActive(type == HelpType.GETITEM);

        openDescObj.SetActive(type == HelpType.OPEN);
        costDescObj.SetActive(type == HelpType.COST);
        recommendDescObj.SetActive(type == HelpType.RECOMMEND);
        getitemDescObj.SetActive(type == HelpType.GETITEM);

        openLabel.color = type == HelpType.OPEN ? new Color(1f, 0.69f, 0f) : Color.white;
        costLabel.color = type == HelpType.COST ? new Color(1f, 0.69f, 0f) : Color.white;
        recommendLabel.color = type == HelpType.RECOMMEND ? new Color(1f, 0.69f, 0f) : Color.white;
        getitemLabel.color = type == HelpType.GETITEM ? new Color(1f, 0.69f, 0f) : Color.white;
    }
	
}
