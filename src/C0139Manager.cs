/*
 * Adds nothing to UnitManager; every behaviour is inherited.
 */
using UnityEngine;


public class C0139Manager : UnitManager
{
    public C0139Manager()    //생성자1
    {
    }
}
