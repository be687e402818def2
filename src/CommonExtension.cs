using UnityEngine;

namespace EVNEREN
{
	/// <summary>
	/// Helpers the screens call on themselves: preferences kept per player (the key gets the
	/// player's uid), and a language-table lookup.
	/// </summary>
	public static class CommonExtension
	{
		public static int GetCCPrefInt(this MonoBehaviour self, string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key + ServerData.uid, defaultValue);
		}

		public static void SetCCPrefInt(this MonoBehaviour self, string key, int value)
		{
			PlayerPrefs.SetInt(key + ServerData.uid, value);
		}

		public static string Translate(string key)
		{
			return Lang.getString(key, false);
		}
	}
}
