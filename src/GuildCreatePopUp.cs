/*
 * Name entry popup for guild creation: ok trims the input, passes a non-empty name to
 * GuildCreateManager.create or shows a toast, and destroys the popup in both cases.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class GuildCreatePopUp : MonoBehaviour {

    private GuildCreateManager manager;
    private UIInput inputButton;
    
    public void init(GuildCreateManager manager) {
        this.manager = manager;
    }

    [Beebyte.Obfuscator.SkipRename]
    void ok() {
        // Whitespace-only input trims to empty and is rejected like no input.
        string input = inputButton.value.Trim();
        if(!string.IsNullOrEmpty(input)) {
            manager.create(input);
        }
        else {
            EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01622"), false);
        }
        close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void close() {
        GameObject.Destroy(this.gameObject);
    }

    void Awake() {
        inputButton = transform.FindChild("ButtonPanel").FindChild("InputButton").GetComponent<UIInput>();
    }
}
