/*
 * Shows which buff ids a unit's UnitPassiveManager holds by copying each slot's bufId string into
 * a public field, and leaves null for an empty slot. Start finds the UnitManager on the same
 * GameObject and calls viewPassive once. Update uses the same countdown-and-refresh pattern as the
 * buff inspector, keyed on isUpdateValue and deltaTime.
 */
using UnityEngine;

public class DevAllPassiveSkillInspector : MonoBehaviour {

    private bool isUpdateValue =false;
    private float deltaTime =0;
    /// <summary>
    /// Null if this GameObject has no UnitManager, in which case viewPassive changes nothing.
    /// </summary>
    private UnitManager parentUnit;
    
    /// <summary>
    /// Holds the bufId of the manager's currentStackData, or null when that is null.
    /// </summary>
    public string currentStack;
    public string passive1,passive2,passive3,passive4,passive5,passive6,normalAttack1,normalAttack2,normalAttack3,skillAttack1,skillAttack2,skillAttack3;

	public string accessoryPassive1,accessoryPassive2,accessoryPassive3;

	public string guardianPassive1,guardianPassive2,guardianPassive3,guardianPassive4,guardianPassive5,guardianPassive6;
    public string apo_buf1, apo_buf2, apo_buf3;

    // Use this for initialization
    void Start () {
        parentUnit = GetComponent<UnitManager>();
        viewPassive();
    }

    void Update()
    {
        if (isUpdateValue)
        {
            deltaTime -= Time.deltaTime;
            if (deltaTime < 0)
            {
                isUpdateValue = false;
                viewPassive();
            }
        }
    }

    void viewPassive()
    {
        // Both checks are needed: a unit without a passive manager leaves every field at its last
        // value instead of throwing.
        if(parentUnit != null && parentUnit.passiveManager != null)
        {
            UnitPassiveManager manager = parentUnit.passiveManager;
            currentStack = manager.currentStackData == null ? null : manager.currentStackData.bufId;
            passive1 = manager.passive1 == null ? null : manager.passive1.bufId;
            passive2 = manager.passive2 == null ? null : manager.passive2.bufId;
            passive3 = manager.passive3 == null ? null : manager.passive3.bufId;
            passive4 = manager.passive4 == null ? null : manager.passive4.bufId;
            passive5 = manager.passive5 == null ? null : manager.passive5.bufId;
            passive6 = manager.passive6 == null ? null : manager.passive6.bufId;
            normalAttack1 = manager.normalAttack1 == null ? null : manager.normalAttack1.bufId;
            normalAttack2 = manager.normalAttack2 == null ? null : manager.normalAttack2.bufId;
            normalAttack3 = manager.normalAttack3 == null ? null : manager.normalAttack3.bufId;
            skillAttack1 = manager.skillAttack1 == null ? null : manager.skillAttack1.bufId;
            skillAttack2 = manager.skillAttack2 == null ? null : manager.skillAttack2.bufId;
            skillAttack3 = manager.skillAttack3 == null ? null : manager.skillAttack3.bufId;
            
            // The apo_buf slots use the same null-to-null mapping as the slots above.
            apo_buf1 = manager.apo_buf1 == null ? null : manager.apo_buf1.bufId;
            apo_buf2 = manager.apo_buf2 == null ? null : manager.apo_buf2.bufId;
            apo_buf3 = manager.apo_buf3 == null ? null : manager.apo_buf3.bufId;
        }
    }
}
