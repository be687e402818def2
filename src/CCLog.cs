using UnityEngine;

/// <summary>
/// The game's log: hands each message to the engine's Debug log at its level.
/// </summary>
public class CCLog
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
