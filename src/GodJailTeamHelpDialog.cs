/*
 * Help popup with a check box whose state is stored in PlayerPrefs under "godjailhelp" as 1 or 0.
 * Awake restores the check from the stored value, clicks toggle it, and close writes and saves it
 * before destroying the popup.
 */
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class GodJailTeamHelpDialog : MonoBehaviour
{
    private GameObject checkSpriteObj;

    private bool isCheckOn;

    private void Awake()
    {
        checkSpriteObj = transform.FindChild("ButtonPanel/CheckButton/checkSprite").gameObject;
        checkSpriteObj.SetActive(false);

        // GetInt returns 0 when the key is missing, so the box starts unchecked on first use.
        int isHelpOn = PlayerPrefs.GetInt("godjailhelp");

        if(isHelpOn == 1)
        {
            isCheckOn = true;
            checkSpriteObj.SetActive(true);
        }
        else
        {
            isCheckOn = false;
            checkSpriteObj.SetActive(false);
        }
    }

    [SkipRename]
    private void checkClicked()
    {
        if(!isCheckOn)
        {
            isCheckOn = true;
            checkSpriteObj.SetActive(true);
        }
        else
        {
            isCheckOn = false;
            checkSpriteObj.SetActive(false);
        }
    }

    [SkipRename]
    private void close()
    {
        if (isCheckOn)
        {
            PlayerPrefs.SetInt("godjailhelp", 1);
        }
        else
        {
            PlayerPrefs.SetInt("godjailhelp", 0);
        }
        PlayerPrefs.Save();
        Destroy(this.gameObject);
    }
}
