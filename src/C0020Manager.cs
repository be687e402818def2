/*
 * Unit that adds nothing of its own to UnitManager.
 */
using UnityEngine;

public class C0020Manager : UnitManager {

}
