/*
 * Makes the first child sprite transparent, then fades it fully opaque over half a second.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
	
	private UISprite fadeSprite;

	private void Awake () {
		fadeSprite = gameObject.GetComponentInChildren<UISprite>();
		fadeSprite.alpha = 0.0f;
	}
	
	private void Start () {
		TweenAlpha.Begin(fadeSprite.gameObject,0.5f,1.0f);
	}
}
