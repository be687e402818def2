using UnityEngine;

/// <summary>
/// The box a battle unit shows over itself when one of its passives fires; the battle's effect
/// pool hands it out.
/// </summary>
public class PassiveDescBox : MonoBehaviour
{
}
