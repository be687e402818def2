using UnityEngine;

/// <summary>The super armor glow on a unit: made once per unit, then shown while the armor holds.</summary>
public class SuperArmorEffectManager : MonoBehaviour
{
	private const float SHOW_TIME = 0.2f;
	private float remainTime;

	public static SuperArmorEffectManager makeEffect(GameObject parent)
	{
		GameObject obj = NGUITools.AddChild(parent, ResourceFactory.Load("prefabs/battle/effect3D/superarmoreffect") as GameObject);
		obj.SetActive(false);
		return obj.GetComponent<SuperArmorEffectManager>();
	}

	/// <summary>Called each frame the armor holds; the glow goes out SHOW_TIME after the last call.</summary>
	public void enableEffect()
	{
		remainTime = SHOW_TIME;
		gameObject.SetActive(true);
	}

	private void Update()
	{
		remainTime -= Time.deltaTime;
		if (remainTime <= 0f) {
			gameObject.SetActive(false);
		}
	}
}
