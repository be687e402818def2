/*
 * Shows one entry of the comment board and forwards its actions to the owning AssessmentDialog.
 * init fills name, level, recommend count and text, and stretches the background to fit the
 * wrapped text. It also places the item at the dialog's itemPositionY and moves that value down by
 * its own height, so entries must be initialised in display order. The delete button shows only on
 * the viewer's own entries in mode 0. Recommend and delete go through the dialog's requests, each
 * item debouncing them for one second.
 */
using UnityEngine;
using System.Collections;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using EVNEREN;

public class AssessmentItemButton : MonoBehaviour
{
    AssessmentDialog asseParent;

    JToken token;
    Transform myTrans;

    GameObject deletButtonObj;

    UILabel levelLabel;
    UILabel nameLabel ;
    UILabel textLabel ;
    UILabel recommendLabel ;
    UILabel recommend_text;

    long server_id;
    string uid;
    string whirer_name;
    bool buttonFlag;
    Transform bg1;
    Transform bg2;
    Transform bg3;
    Transform bg4;
    /// <summary>
    /// Delete starts hidden and the recommend caption empty; init turns them on where they apply.
    /// </summary>
    void Awake()
    {
        myTrans = transform;

        Transform textContent = myTrans.FindChild("TextContent");
        deletButtonObj = textContent.FindChild("DeleteButton").gameObject;
        textLabel = textContent.FindChild("Text").GetComponent<UILabel>();

        deletButtonObj.SetActive(false);
        recommend_text = myTrans.FindChild("Recommend").GetComponent<UILabel>();
        recommend_text.text = string.Empty;
        
        levelLabel = myTrans.FindChild("Level").GetComponent<UILabel>();
        nameLabel = myTrans.FindChild("Name").GetComponent<UILabel>();
        recommendLabel = myTrans.FindChild("LikeButton").FindChild("Label").GetComponent<UILabel>();

        Transform BGtr = myTrans.FindChild("BG");
        bg1 = BGtr.FindChild("BG1Button");
        bg2 = BGtr.FindChild("BG2");
        bg3 = BGtr.FindChild("BG3");
        bg4 = BGtr.FindChild("BG4");

        buttonFlag = false;
    }

    public void init(AssessmentDialog asseParent , JToken token, bool isRank)
    {
        this.asseParent = asseParent;
        this.token = token;
        if (asseParent.check == 0)
        {
            // The wrap width depends on the dialog mode and is set before the text, so
            // processedText below wraps at that width.
            textLabel.width = 345;
        }
        else
        {
            textLabel.width = 448;
        }
        server_id = token.Value<long>("id");
        uid = token.Value<string>("uid");
        string name = token.Value<string>("name");
        string level = token.Value<string>("level");
        int recommend = token.Value<int>("recommend");

        nameLabel.text = name;
        levelLabel.text = "Lv." + level;
        // Pads to at least three digits: 7 shows as 007, while 1234 stays 1234.
        recommendLabel.text = string.Format("{0:000}", recommend);

        if (isRank)
        {
            // Only entries from the dialog's ranked list get this caption.
            recommend_text.text = Lang.getString("CL00614");
        }

        string content = token.Value<string>("content");
        textLabel.text = content;

        // processedText is the text as the label wrapped it, so splitting on newlines counts the
        // displayed lines.
        string s = textLabel.processedText;
        string[] arr = s.Split('\n');

        int iLine = arr.Length;
        Vector3 localScale = new Vector3();

        // Each line beyond three adds 18 to the y scale of all four background pieces; for example
        // 5 lines add 36. Three lines or fewer keep the prefab height.
        if (iLine > 3)
        {
            localScale = bg1.localScale;
            localScale.y += (iLine - 3) * 18;
            bg1.localScale = localScale;

            localScale = bg2.localScale;
            localScale.y += (iLine - 3) * 18;
            bg2.localScale = localScale;

            localScale = bg3.localScale;
            localScale.y += (iLine - 3) * 18;
            bg3.localScale = localScale;

            localScale = bg4.localScale;
            localScale.y += (iLine - 3) * 18;
            bg4.localScale = localScale;
        }

        // bg1's y scale, after any growth, is the height this entry takes in the list.
        localScale = bg1.localScale;
        // For example, a dialog y of 0 and a bg1 height of 100 put this item at 0 and the next one
        // at -100.
        myTrans.localPosition = new Vector3(0f, this.asseParent.itemPositionY, 0f);
        this.asseParent.itemPositionY -= localScale.y;
        // Only the viewer's own entries can show the delete button.
        if (uid.Equals(ServerData.uid))
        {
            if (asseParent.check == 0)
            {
                deletButtonObj.SetActive(true);

                textLabel.text = arr[iLine - 1];
                textLabel.width = 0;

                Vector2 vRelativeSize = textLabel.relativeSize;
                float iPointerX = vRelativeSize.x * textLabel.transform.localScale.x;

                float iPointerY = -(iLine * textLabel.transform.localScale.y);

                if (asseParent.check == 0)
                {
                    textLabel.lineWidth = 345;
                }
                else
                {
                    textLabel.lineWidth = 448;
                }

                // Puts the full content back after the label held only its last line.
                textLabel.text = content;
            }
            else
            {
                if (deletButtonObj != null)
                {
                    deletButtonObj.SetActive(false);
                }
            }
        }
        else
        {
            if (deletButtonObj != null)
            {
                deletButtonObj.SetActive(false);
            }
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void clicked()
    {
        // Opens a character popup under the PopUp object with this entry's token, then sets the
        // popup's layer recursively to 11.
        GameObject obj = ServerData.add_NewDialog(GameObject.Find("PopUp")
            , ResourceFactory.Load("prefabs/INTERFACE/CharacterPopupButton") as GameObject , 50f, new Vector3());
        obj.GetComponent<CharacterPopupButton>().init(token);
        ServerData.SetLayerRecursively(obj, 11);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void recommendClicked()
    {
        // Recommending one's own entry only shows a toast and sends nothing.
        if (uid.Equals(ServerData.uid))
        {
            ServerData.showToast(Lang.getString("CL00612"), false);
            return;
        }

        if (buttonFlag)
        {
            return;
        }
        buttonFlag = true;

        asseParent.requestRecommend(server_id);

        StartCoroutine(resetButton());
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void deleteClicked()
    {
        if (buttonFlag)
        {
            return;
        }
        buttonFlag = true;

        // The timer starts whatever the answer. Accepting the confirm dialog calls deleteObj on
        // this object.
        StartCoroutine(resetButton());
        ServerData.ConfirmDialog(gameObject, "deleteObj", Lang.getString("CL00615"), null, 0);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
        void deleteObj()
        {
            // On success the dialog reloads the whole list.
            asseParent.requestDelete(server_id);
        }

    IEnumerator resetButton()
    {
        yield return new WaitForSeconds(1f);
        buttonFlag = false;
    }
}
