using UnityEngine;

/// <summary>
/// A damage number that rises above the hit unit and fades back into the pool. The unit's height and
/// skeleton scale place it over the head.
/// </summary>
public class DamageLabel : MonoBehaviour
{
	protected UILabel Label;
	protected float deltaTime;
	protected float holdTime = 0.4f;
	protected float riseY = 50f;

	protected virtual void Awake()
	{
		Label = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void init(Vector3 pos, float unitHeight, float scale, string damage)
	{
		deltaTime = 0;
		Label.alpha = 1;
		Label.text = damage;
		transform.position = pos;
		Vector3 local = transform.localPosition;
		local.y += unitHeight * Mathf.Abs(scale) * 0.5f;
		local.z = -1f;
		transform.localPosition = local;
		Label.transform.localPosition = Vector3.zero;
		iTween.MoveTo(Label.gameObject, iTween.Hash("y", riseY, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "time", 0.8f));
	}

	protected virtual void Update()
	{
		deltaTime += Time.deltaTime;
		if (deltaTime >= holdTime) {
			if (Label.alpha > 0) {
				Label.alpha -= Time.deltaTime / 0.4f;
			} else {
				iTween.Stop(Label.gameObject);
				CommonPool.returnToPool(gameObject);
			}
		}
	}
}
