/*
 * Relays an attack click to the panel set by init, setting attackClick only while the hero's
 * isAttack is 0.
 */
using UnityEngine;

public class ActionPad : MonoBehaviour
{
    public InterfacePanel parent;

    public void init(InterfacePanel parent)
    {
        this.parent = parent;
    }

    public void AttackButtonClicked()
    {
        if (parent.hero.isAttack == 0)
            parent.attackClick = 1;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
