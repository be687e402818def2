// Stand-in for the effect tool's manager: it hands speed changes and activation on to the effect behaviours under an object.
using UnityEngine;

public class NsEffectManager {
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate) {
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true)) {
			effect.OnUpdateEffectSpeed(fSpeedRate, true);
		}
	}

	public static void SetActiveRecursively(GameObject target, bool bActive) {
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true)) {
			effect.OnSetActiveRecursively(bActive);
		}
		SetActiveTree(target.transform, bActive);
	}

	static void SetActiveTree(Transform node, bool bActive) {
		node.gameObject.SetActive(bActive);
		for (int i = 0; i < node.childCount; i++) {
			SetActiveTree(node.GetChild(i), bActive);
		}
	}
}
