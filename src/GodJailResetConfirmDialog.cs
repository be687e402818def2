/*
 * Confirmation popup that shows a price and, on OK, calls a method by name on an object the caller
 * supplies, then destroys itself; init must run before OK is pressed.
 */
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class GodJailResetConfirmDialog : MonoBehaviour
{
    private UILabel priceLabel;
    private GameObject callbackObj;
    private string callbackFunc;
    private bool isClosed;

    private void Awake()
    {
        priceLabel = transform.FindChild("labelPanel/priceTextLabel").GetComponent<UILabel>();
    }

    public void init(string priceStr, GameObject callbackObj, string callbackFunc)
    {
        priceLabel.text = priceStr;
        this.callbackObj = callbackObj;
        this.callbackFunc = callbackFunc;
    }

    [SkipRename]
    private void ok()
    {
        // Destroy only takes effect at the end of the frame, so this flag stops a second OK in the
        // same frame from sending the callback twice.
        if (!isClosed)
        {
            callbackObj.SendMessage(callbackFunc, SendMessageOptions.DontRequireReceiver);
            Destroy(this.gameObject);
            isClosed = true;
        }
    }

    [SkipRename]
    private void close()
    {
        Destroy(this.gameObject);
        isClosed = true;
    }
}
