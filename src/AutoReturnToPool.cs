/*
 * Returns its object to CommonPool after returnTime seconds of scaled game time, restarting the
 * countdown on every enable.
 */
using UnityEngine;

using Beebyte.Obfuscator;

[Skip]
public class AutoReturnToPool : MonoBehaviour
{
	public float returnTime = 1f;

	private float remainTime;
	private bool isActive;

	void OnEnable()
	{
		remainTime = returnTime;
		isActive = true;
	}

	void Update()
	{
		if( isActive )
		{
			remainTime -= Time.deltaTime;
			if( remainTime <= 0 )
			{
				// Cleared first so the pool call happens once per enable, even if Update runs
				// again before the object is deactivated.
				isActive = false;
				CommonPool.returnToPool( gameObject );
			}
		}
	}
}
