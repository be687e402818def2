/*
 * Opens the character detail dialog and returns to login. Each of the three character handlers
 * adds the same CharacterDetailDialog prefab under the "DetailPanel" child found in Awake. close
 * brings back the login dialog, moving an existing instance to the origin or creating one under
 * "DialogPanel", and then destroys this dialog.
 */
using UnityEngine;

using HTTPREQUEST;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using Beebyte.Obfuscator;


[SkipAttribute]
public class CharacterDialog : MonoBehaviour
{
    Transform detailPanelTrans;

    void Awake()
    {
        detailPanelTrans = transform.FindChild("DetailPanel");
    }

    void character_1_Clicked()
    {
        // Every click adds a new instance, so repeated clicks stack several dialogs.
        NGUITools.AddChild(detailPanelTrans.gameObject, ResourceFactory.Load("prefabs/CharacterDialog/CharacterDetailDialog") as GameObject);
    }

    void character_2_Clicked()
    {
        NGUITools.AddChild(detailPanelTrans.gameObject, ResourceFactory.Load("prefabs/CharacterDialog/CharacterDetailDialog") as GameObject);
    }

    void character_3_Clicked()
    {
        NGUITools.AddChild(detailPanelTrans.gameObject, ResourceFactory.Load("prefabs/CharacterDialog/CharacterDetailDialog") as GameObject);
    }

    void close()
    {
        GameObject loginDialogObj = GameObject.Find("LoginDialog(Clone)");
        if(loginDialogObj == null)
        {
            NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.LoadFromResource("LoginDialog") as GameObject);
        }
        else
        {
            // An existing login dialog is reused by moving it back to the centre.
            loginDialogObj.transform.localPosition = Vector3.zero;
        }

        Destroy(gameObject);
    }

}
