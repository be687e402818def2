/*
 * Pooled floating damage text: init resets the child label, places the object above the given
 * world point and tweens the label upward. Update fades it once 0.3 seconds have passed and
 * returns the object to CommonPool when it is fully transparent.
 */
using UnityEngine;

public class BufDamageLabel : MonoBehaviour {
	
	private UILabel Label;
	
	private Vector3 labelPos;

	private float deltaTime = 0;

	void Awake()
	{
		Label = transform.FindChild("Label").GetComponent<UILabel>();
		// The start offset is saved so that init can put the label back in place each time the
		// pooled object is reused.
		labelPos = Label.transform.localPosition;
	}

	public void init( Vector3 Pos, string damage )
	{
		deltaTime = 0;

		Label.alpha = 1;
		Label.transform.localPosition = labelPos;
		Label.text = damage;

		Pos.y += .33333337f;		
		transform.position = Pos;

		iTween.MoveTo(Label.gameObject, iTween.Hash("y", 40, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "time", 0.8f,"ignoretimescale",true));
	}
	
	void Update()
	{
		deltaTime += Time.deltaTime;
		
		if( deltaTime >= 0.3f )
		{
			if( Label.alpha > 0 )
				Label.alpha -= Time.deltaTime / 0.5f;
			else
			{
				iTween.Stop( Label.gameObject );

				CommonPool.returnToPool( gameObject );
			}
		}
	}
}
