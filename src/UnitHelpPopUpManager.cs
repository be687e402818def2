/*
 * Help menu popup whose buttons open the hero or equipment help dialog under the PopUp object and
 * then destroy this menu.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class UnitHelpPopUpManager : MonoBehaviour {

	private void close()
	{
		Destroy(gameObject);
	}

	private void hero()
	{
		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/unitHelpDialog") as GameObject);
		close ();
	}

	private void equipitem()
	{
		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/equipItemHelpDialog") as GameObject);
		close ();
	}
}
