/*
 * EffectPool hands these bars out. init hangs the bar under the unit's animation container so it
 * follows the unit. changeAlpha fades every widget collected at Awake together.
 */
using UnityEngine;

/// <summary>The hp bar over a unit: hp and shield fill, placed over the head, fading with the unit.</summary>
public class EnemyHpIndicatorManager : MonoBehaviour
{
	private UISprite hpSprite;
	private UISprite shieldSprite;
	private UIWidget[] widgets;

	private void Awake()
	{
		hpSprite = transform.FindChild("HP").GetComponent<UISprite>();
		shieldSprite = transform.FindChild("Shield").GetComponent<UISprite>();
		widgets = GetComponentsInChildren<UIWidget>();
	}

	public void init(UnitManager unit, bool isEnemy, float unitHeight, float hpPer)
	{
		transform.parent = unit.getAniContainer().transform;
		transform.localPosition = new Vector3(0, unitHeight + 10f, -0.1f);
		transform.localRotation = isEnemy ? Quaternion.Euler(0, 180f, 0) : Quaternion.identity;
		gameObject.SetActive(true);
		// init starts the bar with no shield fill and at full opacity.
		changeHp(hpPer, 0f);
		changeAlpha(1f);
	}

	public void changeHp(float hpPer, float shieldPer)
	{
		// Both fills are clamped, so an hp share of 1.2 shows a full bar and -0.1 an empty one.
		hpSprite.fillAmount = Mathf.Clamp01(hpPer);
		shieldSprite.fillAmount = Mathf.Clamp01(shieldPer);
	}

	public void changeAlpha(float alpha)
	{
		for (int i = 0; i < widgets.Length; i++) {
			widgets[i].alpha = alpha;
		}
	}
}
