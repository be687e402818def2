using System;
using UnityEngine;

/// <summary>
/// Needs a ParticleSystem on the same object, otherwise Start throws.
/// </summary>
public class EffectSelfDestruct : MonoBehaviour
{
	void Start() {
		ParticleSystem p = (ParticleSystem) gameObject.GetComponent("ParticleSystem");
		UnityEngine.Object.Destroy(gameObject, p.duration);//依据粒子播放时长自毁
	}
}
