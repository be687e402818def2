/*
 * Pooled pop-up text. On each enable it rises to local y 100 while fading out over 2 s, and it
 * returns itself to CommonPool after 2.5 s.
 */
using UnityEngine;

public class NotEnoughPowerLabel : MonoBehaviour {
	
	private UILabel label;
	private float deltaTime;
	private bool isDestroy;
	
	void Awake ()
	{
		label = this.GetComponentInChildren<UILabel>();

	}
	
	void OnEnable()
	{
		label.alpha = 1;
		transform.localPosition = Vector3.zero;
		iTween.MoveTo(gameObject, iTween.Hash("y", 100, "islocal", true, "time", 2));
		TweenAlpha.Begin(label.gameObject, 2, 0);
		deltaTime = 2.5f;
		isDestroy = false;
	}
	
	void Update ()
	{
		if(!isDestroy)
		{
			deltaTime -= Time.deltaTime;

			if(deltaTime < 0)
			{
				// The flag makes the return happen once per activation. Stopping iTween first ends
				// the move tween before the object goes back to the pool.
				isDestroy = true;
				iTween.Stop(gameObject);
				CommonPool.returnToPool(gameObject);
			}
		}
	}
	
	public void setLabelTxt(string txt)
	{
		label.text = txt;
	}
	
}
