/*
 * Opens the chaos raid description popup as a child of this object.
 */
using UnityEngine;

public class ChaosBossDesc : MonoBehaviour
{

	[Beebyte.Obfuscator.SkipRename]
	private void clicked(){
		NGUITools.AddChild (this.gameObject, ResourceFactory.Load ("prefabs/PersonalRaid/chaosRaidDescPopup") as GameObject);
	}
}
