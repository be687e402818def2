using UnityEngine;

/// <summary>The cover shown while a new PvP opponent is searched; the battle deletes it when the reply comes.</summary>
public class PvpRematchLoadingManager : MonoBehaviour
{
	public void init(string message)
	{
		gameObject.SetActive(true);
		transform.FindChild("Label").GetComponent<UILabel>().text = message;
	}

	public void delete()
	{
		Destroy(gameObject);
	}
}
