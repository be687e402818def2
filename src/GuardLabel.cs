/*
 * Pooled floating label that punches sideways on init and holds for 0.7 s. It then fades out at 5
 * alpha per second, about 0.2 s, and returns itself to CommonPool.
 */
using UnityEngine;

public class GuardLabel : MonoBehaviour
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

		this.transform.localPosition = new Vector3(0, 130f, -0.15f);

		// The punch x is about 0.222 for enemies and 0.222 - 1, about -0.778, otherwise.
		float dir = 1f / 4.5f;
		if (!isEnemy)
			dir += -1;

		iTween.PunchPosition (gameObject, new Vector3(dir, 0, 0), 0.5f);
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
