/*
 * A pooled floating label. init resets the clock and the alpha of all three widgets so a reused
 * object starts fresh, then tweens it 60 local units up over 0.8 s. Update waits 0.6 s, fades it,
 * and hands it back to CommonPool.
 */
using UnityEngine;

/// <summary>
/// Extra damage from a condition (burn, bleed, ...): the number over a sprite of that condition, with
/// a caption such as "BURN +20%".
/// </summary>
public class ConditionDamageLabel : MonoBehaviour
{
	private UILabel damageLabel;
	private UILabel extraLabel;
	private UISprite bgSprite;
	private float deltaTime;

	private void Awake()
	{
		damageLabel = transform.FindChild("Label").GetComponent<UILabel>();
		extraLabel = transform.FindChild("ExtraLabel").GetComponent<UILabel>();
		bgSprite = transform.FindChild("BG").GetComponent<UISprite>();
	}

	public void init(Vector3 pos, string damage, string bgSpriteName, string extra)
	{
		deltaTime = 0;
		damageLabel.alpha = 1;
		extraLabel.alpha = 1;
		bgSprite.alpha = 1;
		damageLabel.text = damage;
		extraLabel.text = extra;
		bgSprite.spriteName = bgSpriteName;
		transform.position = pos;
		// The rise is measured from the local position that follows from pos, so pos has to be set
		// first.
		iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 60f, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutCirc));
	}

	private void Update()
	{
		deltaTime += Time.deltaTime;
		if (deltaTime >= 0.6f) {
			if (damageLabel.alpha > 0) {
				// The fade takes about 0.4 s, since alpha drops by deltaTime/0.4 each frame (for
				// example 0.1 per frame at 25 fps). All three widgets follow damageLabel's value.
				float alpha = damageLabel.alpha - Time.deltaTime / 0.4f;
				damageLabel.alpha = alpha;
				extraLabel.alpha = alpha;
				bgSprite.alpha = alpha;
			} else {
				iTween.Stop(gameObject);
				CommonPool.returnToPool(gameObject);
			}
		}
	}
}
