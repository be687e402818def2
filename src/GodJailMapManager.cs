/*
 * Drives the map screen's difficulty indicator and reset counter for a parent
 * GodJailDialogManager. Awake finds the child objects by path, init stores the parent, and the
 * reset button's handler forwards the click to that parent, so init must run before any reset
 * click.
 */
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class GodJailMapManager : MonoBehaviour
{
    private GodJailDialogManager parentDialog;
    private GameObject difficultyObj;
    private UILabel resetCountLabel;

    private void Awake()
    {
        difficultyObj = transform.FindChild("ButtonPanel/DifficultyButton").gameObject;
        resetCountLabel = transform.FindChild("ButtonPanel/RepeatButton/" + "resetLabel").GetComponent<UILabel>();
    }

    private void Start()
    {
    }

    public void init(GodJailDialogManager parentManager)
    {
        parentDialog = parentManager;
    }

    public void setResetCount(string count)
    {
        resetCountLabel.text = count;
    }

    public void changeDifficultyButton(bool isDifficult)
    {
        // Both branches load the same mode-change popup and message key; only the flag passed to
        // ModeChangeManager differs.
        if (isDifficult)
        {
            NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/" + "WorldMapDialog/" + "modeChangePrefab") as GameObject).GetComponent<ModeChangeManager>().init(Lang.getString("CL02694"), true);
        }
        else
        {
            NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/" + "WorldMapDialog/" + "modeChangePrefab") as GameObject).GetComponent<ModeChangeManager>().init(Lang.getString("CL02694"), false);
        }
        setDifficutyButton(isDifficult);
    }

    /// <summary>
    /// Shows the difficulty object only in difficult mode; unlike changeDifficultyButton it opens
    /// no popup.
    /// </summary>
    public void setDifficutyButton(bool isDifficult)
    {
        if (isDifficult)
        {
            difficultyObj.SetActive(true);
        }
        else
        {
            difficultyObj.SetActive(false);
        }
    }

    [SkipRename]
    private void resetClicked()
    {
        this.parentDialog.resetClickedCallback();
    }
}
