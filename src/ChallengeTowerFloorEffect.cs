/*
 * Shows a battle-start banner for a challenge-tower floor. Awake first finds five UILabel children
 * under "LabelPanel", and init then writes the same localized text into each. The floor number is
 * substituted into that text, so init must run after Awake or the label fields are still null.
 */
using UnityEngine;

public class ChallengeTowerFloorEffect : MonoBehaviour
{
    private UILabel battleStartLabel1;
    private UILabel battleStartLabel2;
    private UILabel battleStartLabel3;
    private UILabel battleStartLabel4;
    private UILabel battleStartLabel5;

    public ChallengeTowerFloorEffect()
    {
    }

    /// <summary>
    /// Reads and formats the "CL00244" entry once per label, with the floor as its only argument;
    /// for floor 12 each label receives the format string with "12" filled in.
    /// </summary>
    public void init(int floor)
    {
        battleStartLabel1.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00244", false), new string[]{floor.ToString()});
        battleStartLabel2.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00244", false), new string[]{floor.ToString()});
        battleStartLabel3.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00244", false), new string[]{floor.ToString()});
        battleStartLabel4.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00244", false), new string[]{floor.ToString()});
        battleStartLabel5.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00244", false), new string[]{floor.ToString()});
    }

    /// <summary>
    /// Each FindChild path must exist in the prefab, or GetComponent is called on null and Awake
    /// throws.
    /// </summary>
    private void Awake()
    {
        var labelPanelTrans = transform.FindChild("LabelPanel");

        this.battleStartLabel1 = labelPanelTrans.FindChild("BattleStartLabel1").GetComponent<UILabel>();
        this.battleStartLabel2 = labelPanelTrans.FindChild("BattleStartLabel2").GetComponent<UILabel>();
        this.battleStartLabel3 = labelPanelTrans.FindChild("BattleStartLabel3").GetComponent<UILabel>();
        this.battleStartLabel4 = labelPanelTrans.FindChild("BattleStartLabel4").GetComponent<UILabel>();
        this.battleStartLabel5 = labelPanelTrans.FindChild("BattleStartLabel5").GetComponent<UILabel>();
    }
}
