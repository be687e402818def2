using UnityEngine;

/// <summary>
/// Fades the new scene in after a scene change; LOADING_TYPE tells the loading screen which kind of
/// scene is coming (a battle picks a stage loading picture by stage).
/// </summary>
public class SceneChangeFadeInManager : MonoBehaviour
{
	public enum LOADING_TYPE
	{
		TOWN,
		BATTLE
	}
}
