using UnityEngine;

/// <summary>
/// The work of setting particle dynamically.
/// </summary>
public class TailParticleEffectManager : MonoBehaviour {
	ParticleSystem particle;

	void Awake()
	{
		// Expects the ParticleSystem on the first child.
		particle=transform.GetChild(0).GetComponent<ParticleSystem>();
	}
	public void setSize(float size){
		particle.startSize = size;
	}
	/// <summary>
	/// A longer lifetime keeps particles alive longer, which lengthens the tail.
	/// </summary>
	public void setTailLength(float lifetime){
		particle.startLifetime = lifetime;
	}

}
