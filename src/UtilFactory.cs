/*
 * Static helpers: mapping an item id to a sprite name, and reading the Android SDK level through
 * JNI to gate a platform feature.
 */
using UnityEngine;
using EVNEREN;
using System.Collections.Generic;
using System;
using NPA;

public class UtilFactory 
{
	private static Dictionary<string, int>	 preJobMapList;

	/// <summary>
	/// RUBY picks its icon by count: 1000 gives icon_ruby1 and 999 gives Icon_Ruby. Any other id is
	/// returned unchanged as the sprite name.
	/// </summary>
	public static string getItemSpriteName(string itemid, int count=0)
	{
		switch(itemid)
		{
		case "RUBY":
			if(count >= 1000){
				return "icon_ruby1";
			}else{
				return "Icon_Ruby";
			}
		default:
			return itemid;

		}
	}

	#region GoogleRecording API
	public static bool CheckGooglerecordingAPI()
	{
		// The && short-circuits, so the account is not queried when the level is below 21.
		return GetSDKLevel() >= 21 && NPAccount.Instance.IsEnableGamePlatform();
	}

	// Check Android SDK Level (Build.VERSION.SDK_INT)
	public static int GetSDKLevel()
	{
		// Reads the static int field SDK_INT of android.os.Build.VERSION.
		IntPtr version = AndroidJNI.FindClass ("android.os.Build$VERSION");
		IntPtr fieldSDK = AndroidJNI.GetStaticFieldID(version, "SDK_INT", "I");
		int resultSDK = AndroidJNI.GetStaticIntField (version, fieldSDK);

		return resultSDK;
	}
	#endregion
}
