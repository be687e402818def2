using UnityEngine;

namespace EVNEREN
{
	/// <summary>
	/// Helpers the screens call on themselves: preferences kept per player (the key gets the
	/// player's uid), a child's component by the child's name, and a language-table lookup.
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

		public static T FindChildComponent<T>(this Transform self, string name) where T : Component
		{
			Transform child = self.FindChild(name);
			return child == null ? null : child.GetComponent<T>();
		}

		public static string Translate(string key)
		{
			return Lang.getString(key, false);
		}
	}
}
