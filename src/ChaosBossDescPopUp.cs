/*
 * Destroys this popup's own game object when the close action runs.
 */
using UnityEngine;

public class ChaosBossDescPopUp : MonoBehaviour {
	
	[Beebyte.Obfuscator.SkipRename]
	private void close(){
		
		Destroy(gameObject);
	}
}
