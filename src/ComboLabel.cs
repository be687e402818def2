using UnityEngine;

/// <summary>
/// The combo counter of the battle interface. A combo stays enabled while it is shown; it lapses
/// COMBO_SHOW_TIME seconds after the last hit.
/// </summary>
public class ComboLabel : MonoBehaviour
{
	private const float COMBO_SHOW_TIME = 3f;

	private UILabel countLabel;
	private UILabel extraLabel;
	private UIPanel panel;
	private float remainTime;

	private void Awake()
	{
		countLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
		extraLabel = transform.FindChild("ExtraLabel").GetComponent<UILabel>();
		panel = GetComponent<UIPanel>();
	}

	public void init(string str, string extra)
	{
		countLabel.text = str;
		extraLabel.text = extra;
		panel.alpha = 1f;
		remainTime = COMBO_SHOW_TIME;
		iTween.PunchScale(countLabel.gameObject, new Vector3(1.3f, 1.3f, 1f), 0.3f);
	}

	public bool isComboEnabled()
	{
		return remainTime > 0f;
	}

	private void Update()
	{
		if (remainTime > 0f) {
			remainTime -= Time.deltaTime;
			if (remainTime <= 0f) {
				panel.alpha = 0f;
			}
		}
	}
}
