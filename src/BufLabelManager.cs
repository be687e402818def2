using UnityEngine;

/// <summary>A buff's name floating up from a unit or a skill button, then back into the pool.</summary>
public class BufLabelManager : MonoBehaviour
{
	private UILabel Label;
	private float deltaTime;

	private void Awake()
	{
		Label = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void setLabelString(string str)
	{
		deltaTime = 0;
		Label.alpha = 1;
		Label.text = str;
		Label.transform.localPosition = Vector3.zero;
		iTween.MoveTo(Label.gameObject, iTween.Hash("y", 40, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutCirc));
	}

	private void Update()
	{
		deltaTime += Time.deltaTime;
		if (deltaTime >= 0.8f) {
			if (Label.alpha > 0) {
				Label.alpha -= Time.deltaTime / 0.4f;
			} else {
				iTween.Stop(Label.gameObject);
				CommonPool.returnToPool(gameObject);
			}
		}
	}
}
