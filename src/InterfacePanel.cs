using UnityEngine;

/// <summary>
/// The control panel of the action pad: the hero it drives and the attack request the pad raises
/// (1) for the hero to take when it is not attacking (isAttack 0).
/// </summary>
public class InterfacePanel : MonoBehaviour
{
	public class Hero
	{
		public int isAttack;
	}

	public Hero hero = new Hero();
	public int attackClick;
}
