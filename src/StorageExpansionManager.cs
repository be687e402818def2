/*
 * Shows a storage expansion confirmation with the current size, the size after expansion, the cash
 * price and the player's cash. On ok it asks the parent manager to carry out the expansion, then
 * closes.
 */
using UnityEngine;
using EVNEREN;
using Obfuscator = Beebyte.Obfuscator;

[Obfuscator.Skip]
public class StorageExpansionManager : MonoBehaviour {

    HeroStorageManager parent;
    UILabel basicCostLabel;

    UILabel afterCostLabel;
    UILabel cashLabel;
    UILabel userCashLabel;

    /// <summary>
    /// The two cost-named labels show slot counts: for inven 40 and storageValue 10, they show 40
    /// and 50.
    /// </summary>
    public void init(HeroStorageManager parent, int price, int storageValue, int inven) {
        this.parent = parent;
        basicCostLabel.text = inven.ToString();
        afterCostLabel.text = (inven + storageValue).ToString();
        cashLabel.text = ServerData.getNumberFormatComma(price);
        userCashLabel.text =  ServerData.getNumberFormatComma(ServerData.cash);
    }

    /// <summary>
    /// This dialog checks no cash. It hands straight to invenaddExe, then destroys itself.
    /// </summary>
    void ok() {
        parent.invenaddExe();
        close();
    }

    void close() {
        Destroy(gameObject);
    }

    void Awake() {
        basicCostLabel = transform.FindChild("SlotPlusPaenl").FindChild("LabelPanel").FindChild("basicCostLabel").GetComponent<UILabel>();
        afterCostLabel = transform.FindChild("SlotPlusPaenl").FindChild("LabelPanel").FindChild("afterCostLabel").GetComponent<UILabel>();
        cashLabel = transform.FindChild("cashLabel").GetComponent<UILabel>();
        userCashLabel = transform.FindChild("usercashLabel").GetComponent<UILabel>();
    }
}
