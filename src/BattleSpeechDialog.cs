using UnityEngine;

/// <summary>
/// The speech bubble a unit says before a PvP battle: it follows the unit for a moment and closes
/// itself. isEnemySide turns the bubble to point at a unit facing left.
/// </summary>
public class BattleSpeechDialog : MonoBehaviour
{
	private const float SHOW_TIME = 2f;

	private UnitManager speaker;
	private UILabel speechLabel;
	private float remainTime;

	private void Awake()
	{
		speechLabel = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void pvpInit(UnitManager speaker, string speech, bool isEnemySide = false)
	{
		this.speaker = speaker;
		speechLabel.text = speech;
		remainTime = SHOW_TIME;
		transform.localScale = new Vector3(isEnemySide ? -1f : 1f, 1f, 1f);
		speechLabel.transform.localScale = new Vector3(isEnemySide ? -1f : 1f, 1f, 1f);
	}

	private void Update()
	{
		if (speaker != null) {
			Vector3 pos = speaker.getAniContainer().transform.position;
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}
		remainTime -= Time.deltaTime;
		if (remainTime <= 0f) {
			Destroy(gameObject);
		}
	}
}
