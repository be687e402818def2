/*
 * Popup for choosing one of three towns. Awake finds the town 2 and town 3 buttons, then locks and
 * greys out each one whose ServerData.stageNum threshold (612 and 1212) has not been reached.
 * Start slides the popup into place. Each town handler sets ServerData.CurrentTown and calls
 * ServerData.SceneLoading for the "town" scene. When a town's threshold is not met, the handler
 * shows a toast and destroys the popup instead.
 */
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class TownPopUpManager : MonoBehaviour
{
    GameObject town2Button;
    GameObject town3Button;

    GameObject town2ButtonLock;
    GameObject town3ButtonLock;

    UILabel town2ButtonLabel;
    UILabel town3ButtonLabel;

    private GameObject toastObj;

    #region 버튼 이벤트
    void town1()
    {
        ServerData.isPortal = 0;
        ServerData.CurrentTown = "TOWN1";
        ServerData.isPortal = 1;
        ServerData.SceneLoading(3.0f, "town");
    }

    void town2()
    {
        // This threshold must match the one in init, which sets the locked look of the same
        // button.
        if (ServerData.stageNum >= 612)
        {
            ServerData.isPortal = 0;
            ServerData.isPortal = 1;
            ServerData.CurrentTown = "TOWN2";
            ServerData.SceneLoading(3.0f, "town");
        }
        else
        {
            //토스트 오픈
            if (toastObj != null)
            {
                Destroy(toastObj);
            }
            toastObj = ServerData.showToast(Lang.getString("CL00580"));
            // The popup is destroyed right after the toast appears.
            close();
        }
    }

    void town3()
    {
        if (ServerData.stageNum >= 1212)
        {
            ServerData.isPortal = 0;
            ServerData.isPortal = 1;
            ServerData.CurrentTown = "TOWN3";
            ServerData.SceneLoading(3.0f, "town");
        }
        else
        {
            //토스트 오픈
            if (toastObj != null)
            {
                Destroy(toastObj);
            }
            toastObj = ServerData.showToast(Lang.getString("CL00581"));
            close();
        }
    }


    #endregion
    /// <summary>
    /// The lock state is read from stageNum once, during Awake, and is not refreshed while the
    /// popup stays open.
    /// </summary>
    private void init()
    {

        if (ServerData.stageNum >= 612)
        {
            town2ButtonLock.SetActive(false);
            town2ButtonLabel.color = new Color(1, 1, 1, 1);
        }
        else
        {
            town2ButtonLock.SetActive(true);
            // Locked labels are dimmed to a grey of about 122/255 on each colour channel, and
            // unlocked labels are set to white.
            town2ButtonLabel.color = new Color(0.47843137f, 0.47843137f, 0.47843137f, 1f);
        }

        if (ServerData.stageNum >= 1212)
        {
            town3ButtonLock.SetActive(false);
            town3ButtonLabel.color = new Color(1, 1, 1, 1);
        }
        else
        {
            town3ButtonLock.SetActive(true);
            town3ButtonLabel.color = new Color(0.47843137f, 0.47843137f, 0.47843137f, 1f);
        }
    }

    private void close()
    {
        Destroy(this.gameObject);
    }
    void Start()
    {
        // Moves the popup's local y to 0 over 0.4 seconds, starting from wherever the object was
        // placed.
        iTween.MoveTo(this.gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.4f));

    }

    /// <summary>
    /// Both buttons sit under "buttonPanel", each with "Lock" and "Label" children. init runs last
    /// because it needs these fields.
    /// </summary>
    void Awake()
    {
        town2Button = transform.FindChild("buttonPanel").FindChild("town2Button").gameObject;
        town2ButtonLock = town2Button.transform.FindChild("Lock").gameObject;
        town2ButtonLabel = town2Button.transform.FindChild("Label").GetComponent<UILabel>();

        town3Button = transform.FindChild("buttonPanel").FindChild("town3Button").gameObject;
        town3ButtonLock = town3Button.transform.FindChild("Lock").gameObject;
        town3ButtonLabel = town3Button.transform.FindChild("Label").GetComponent<UILabel>();

        init();
    }



}
