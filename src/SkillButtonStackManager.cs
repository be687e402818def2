using UnityEngine;

/// <summary>The stack count of a stacking passive on its unit's skill button, e.g. "2/5".</summary>
public class SkillButtonStackManager : MonoBehaviour
{
	private UILabel countLabel;

	private void Awake()
	{
		countLabel = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void updateStack(int current, int max)
	{
		countLabel.text = current + "/" + max;
		gameObject.SetActive(max > 0);
	}
}
