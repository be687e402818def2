using UnityEngine;

/* @ingroup NC_Effect
 * @brief 오브젝트가 활성화시 false로 변경하고 리턴
 */
public class NcDontActive : NcEffectBehaviour
{
	void Awake()
	{
		// Turns itself off on load and again on every enable, so it stays inactive.
		gameObject.active = false;
	}

	void OnEnable()
	{
		gameObject.active = false;
	}
}
