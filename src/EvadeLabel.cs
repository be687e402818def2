using UnityEngine;

/// <summary>A short word over a unit (evade, stun, immune): punched in, held 0.7 s, then faded into the pool.</summary>
public class EvadeLabel : MonoBehaviour
{
	private UILabel Label;
	private float deltaTime;

	private void Awake()
	{
		Label = transform.FindChild("Label").GetComponent<UILabel>();
	}

	/// <summary>The enemies face the other way, so their label is mirrored back to read forwards.</summary>
	public void init(string str, bool isEnemy)
	{
		deltaTime = 0;
		Label.alpha = 1;
		Label.text = str;
		transform.localPosition = new Vector3(0, 130f, -0.15f);
		transform.localRotation = isEnemy ? Quaternion.Euler(0, 180f, 0) : Quaternion.identity;
		iTween.PunchScale(gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.8f);
	}

	private void Update()
	{
		if (deltaTime >= 0.7f) {
			if (Label.alpha > 0) {
				Label.alpha = Label.alpha - Time.deltaTime * 5f;
			} else {
				CommonPool.returnToPool(gameObject);
			}
		} else {
			deltaTime += Time.deltaTime;
		}
	}
}
