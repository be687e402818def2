// Stand-in for the effect tool's base behaviour: effects are told of speed changes and of being switched on or off.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour {
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime) {
	}

	public virtual void OnSetActiveRecursively(bool bActive) {
	}
}
