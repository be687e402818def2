/*
 * Popup whose close handler destroys its own object.
 */
using UnityEngine;
using Beebyte.Obfuscator;

public class accountInfoPopup : MonoBehaviour {
	
	[SkipRename]
	void close()
	{
		CCLog.Log("clicked input");
		Destroy(gameObject);
	}
}
