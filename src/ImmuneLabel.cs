/*
 * Pooled label that punch-scales by 1.2 over 0.8 s on init. After 0.7 s it fades at 5 alpha per
 * second, about 0.2 s, and returns itself to CommonPool.
 */
using UnityEngine;

public class ImmuneLabel : MonoBehaviour
{
	private UILabel Label;
	private float deltaTime;

	private void Awake()
	{
		Label = transform.FindChild ("Label").GetComponent<UILabel>();
	}
	
	public void init(string str, bool isEnemy)
	{
		// Reset here because a pooled instance keeps the previous run's values.
		this.deltaTime = 0;
		Label.alpha = 1;
		Label.text = str;
		
		transform.localPosition = new Vector3(0,130f,-0.15f);

		iTween.PunchScale (gameObject, new Vector3(1.2f,1.2f,1.2f), 0.8f);
	}
	
	private void Update()
	{
		if(deltaTime >= 0.7f)
		{
			if(Label.alpha > 0)
				Label.alpha = Label.alpha - Time.deltaTime * 5f;
			else
				CommonPool.returnToPool(gameObject);
		}
		else
		{
			deltaTime += Time.deltaTime;
		}
	}
}
