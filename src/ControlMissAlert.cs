using UnityEngine;
using EVNEREN;

/// <summary>A message that a skill control came too late; it shows the language key's text and goes after 1.5 s.</summary>
public class ControlMissAlert : MonoBehaviour
{
	public void init(string langKey)
	{
		transform.FindChild("Label").GetComponent<UILabel>().text = Lang.getString(langKey);
		Destroy(gameObject, 1.5f);
	}
}
