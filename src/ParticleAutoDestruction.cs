/*
 * Destroys its GameObject once every ParticleSystem on it or its children, collected at Start,
 * reports stopped. If none are found, it is destroyed on the first Update.
 */
using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour {
	
	ParticleSystem[] particleSystems;

	void Start () {
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}

	void Update () {
		bool isAlive = true;

		foreach (var ps in particleSystems) {
			if(ps.isStopped == false) {
				isAlive = false;
			}
		}
		if(isAlive == true) {
			Destroy(gameObject);
		}
	}
}
