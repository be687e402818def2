using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour {
	// press Play then click on the blue cube several times to see the demo with animation
	
	public Transform effectToPlay;
	public Transform objectToAnimate;
	
	
	void OnMouseDown() {
		// Each click starts its own coroutine, so rapid clicks overlap and spawn several effects.
		StartCoroutine(PlayEffect());
	}
	
	IEnumerator PlayEffect() {	
		objectToAnimate.GetComponent<Animation>().Play("attack");//播放攻击动作
		objectToAnimate.GetComponent<Animation>().PlayQueued("idle");//播放追加动作,其他动作播放完播放待机动作
		yield return new WaitForSeconds(0.4f);//.4s后实例化特效,播放自毁脚本
		float distance = -10;
		
		Vector3 effectPos = objectToAnimate.TransformPoint(objectToAnimate.forward * distance);//特效出现位置
		effectPos.y += 1.2f;
		effectPos.x -= 1.5f;
		Transform effect = Instantiate(effectToPlay, effectPos, Quaternion.identity) as Transform;
		// The effect prefab needs a ParticleSystem, because EffectSelfDestruct reads its duration.
		effect.gameObject.AddComponent<EffectSelfDestruct>();
	}	
}
