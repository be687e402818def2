/*
 * Destroys its own game object when close is invoked.
 */
using UnityEngine;

[Beebyte.Obfuscator.SkipAttribute]
public class PersonalRaidRewardManager : MonoBehaviour
{
	void close()
	{
		Destroy(gameObject);
	}

}
