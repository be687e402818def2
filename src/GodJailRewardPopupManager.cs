/*
 * Shows up to three rewards from a server token as items in a row and reports back to the parent
 * dialog when closed. Closing is ignored for the first half second after Start. A successful close
 * calls boxRewardPopupFinishCallback on the parent before destroying the popup.
 */
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;

public class GodJailRewardPopupManager : MonoBehaviour
{
    private GodJailDialogManager parentDialog;
    private GameObject itemPanel;
    private bool canClose;

    private void Awake()
    {
        itemPanel = transform.FindChild("RewardItemPanel").gameObject;
    }

    private void Start()
    {
        StartCoroutine(delayCanClose());
    }

    private IEnumerator delayCanClose()
    {
        yield return new WaitForSeconds(0.5f);
        canClose = true;
    }

    [SkipRename]
    private void close()
    {
        // Clicks in the first 0.5 seconds do nothing; the parent is told before the popup is
        // destroyed.
        if (canClose)
        {
            parentDialog.boxRewardPopupFinishCallback();
            Destroy(this.gameObject);
        }
    }

    public void init(JToken token, GodJailDialogManager parentDialog)    
    {
        this.parentDialog = parentDialog;
        string reward1 = token.Value<string>("reward1");
        int val1 = token.Value<int>("val1");
        
        string reward2 = token.Value<string>("reward2");
        int val2 = token.Value<int>("val2");

        string reward3 = token.Value<string>("reward3");
        int val3 = token.Value<int>("val3");

        int count = 0;
        GameObject itemObj1 = null;
        GameObject itemObj2 = null;
        GameObject itemObj3 = null;

        GameObject baseObj = ResourceFactory.Load("prefabs/" + "GodjailDialog/" + "godjailRewardItem") as GameObject;

        // Slots are read in order and nested: reward2 is shown only when reward1 is present, and
        // reward3 only when reward2 is, so reward1 "a", an empty reward2 and reward3 "c" show a
        // single item.
        if (!string.IsNullOrEmpty(reward1))
        {
            itemObj1 = NGUITools.AddChild(itemPanel, baseObj);
            itemObj1.GetComponent<GodJailRewardItemManager>().init(reward1, val1.ToString());
            count = 1;

            if (!string.IsNullOrEmpty(reward2))
            {
                itemObj2 = NGUITools.AddChild(itemPanel, baseObj);
                itemObj2.GetComponent<GodJailRewardItemManager>().init(reward2, val2.ToString());
                count = 2;

                if (!string.IsNullOrEmpty(reward3))
                {
                    itemObj3 = NGUITools.AddChild(itemPanel, baseObj);
                    itemObj3.GetComponent<GodJailRewardItemManager>().init(reward3, val3.ToString());
                    count = 3;
                }
            }
        }

        // Items are 160 apart and centred on zero: one at 0, two at -80 and 80, three at -160, 0
        // and 160. When reward1 is empty, count stays 0 and nothing is placed.
        switch(count)
        {
            case 1:
                itemObj1.transform.localPosition = Vector3.zero;
                break;
            case 2:
                itemObj1.transform.localPosition = new Vector3(-80, 0, 0);
                itemObj2.transform.localPosition = new Vector3(80, 0, 0);
                break;
            case 3:
                itemObj1.transform.localPosition = new Vector3(-160, 0, 0);
                itemObj2.transform.localPosition = Vector3.zero;
                itemObj3.transform.localPosition = new Vector3(160, 0, 0);
                break;
        }
    }
}
