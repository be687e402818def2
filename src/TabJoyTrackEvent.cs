/*
 * Reports events to Tapjoy either once per device or at most once per calendar day, and uses
 * PlayerPrefs to remember what was sent. The once-only methods key on category plus name and mark
 * the key before checking isTapjoyOn, so an event skipped while Tapjoy is off is never retried.
 * The daily methods add keyExtra to the key and store the local date as yyyyMMdd, and they send
 * and record only when Tapjoy is on.
 */
using UnityEngine;

public class TabJoyTrackEvent {

	public TabJoyTrackEvent() {
	}

	public static void trackEvent(string category, string name, string param1){

		string tempKey = category + name;
		// An unset int key reads as 0, so only the first call for a given key gets past this
		// check.
		if(PlayerPrefs.GetInt(tempKey) == 0){
			PlayerPrefs.SetInt(tempKey, 1);
            PlayerPrefs.Save();
            // TapjoyConnect_forUnity : Tapjoy SDK에 이벤트를 추적 보고.
            if (EVNEREN.ServerData.isTapjoyOn)
            {
                TapjoyUnityManager.trackEvent(category, name, param1, null, 0);
            }
        }
	}
	public static void trackEventPerOneDay(string category, string name, string param1, string keyExtra){
		string tempKey = category + name + keyExtra;
		
		// Local date as yyyyMMdd: same-length digit strings sort in date order, so comparing the
		// strings compares the dates.
		string today = System.DateTime.Now.ToString("yyyyMMdd");		
		string lastTime = PlayerPrefs.GetString(tempKey);
		
		bool isSend = true;
		// A stored date of today or later blocks the send; a missing value, or one of five
		// characters or fewer, allows it.
		if(lastTime != null && lastTime.Length > 5 && lastTime.CompareTo(today) >= 0){		
			isSend = false;		
		}
		if(isSend && EVNEREN.ServerData.isTapjoyOn)
		{ 
			if(lastTime != null || lastTime.Length > 0){										
				PlayerPrefs.DeleteKey(tempKey);
			}
			
			// Storing today's date here means later calls on the same day are blocked until the
			// local date changes.
			PlayerPrefs.SetString(tempKey, today);						
			PlayerPrefs.Save();
			// TapjoyConnect_forUnity : Tapjoy SDK에 이벤트를 추적 보고 
			TapjoyUnityManager.trackEvent(category, name, param1, null, 0);
        }
	}
	
	public static void trackEvent(string category, string name, string param1, string param2){
		
		string tempKey = category + name;
		// Same once-only marking as the three-argument overload, but param2 is also passed to
		// Tapjoy.
		if(PlayerPrefs.GetInt(tempKey) == 0){			
			PlayerPrefs.SetInt(tempKey, 1);											
			PlayerPrefs.Save();
			// TapjoyConnect_forUnity : Tapjoy SDK에 이벤트를 추적 보고 
			if (EVNEREN.ServerData.isTapjoyOn)
            {
                TapjoyUnityManager.trackEvent(category, name, param1, param2, 0);
            }
        }
	}
	public static void trackEventPerOneDay(string category, string name, string param1, string param2, string keyExtra){
		string tempKey = category + name + keyExtra;
		
		string today = System.DateTime.Now.ToString("yyyyMMdd");		
		string lastTime = PlayerPrefs.GetString(tempKey);
		
		bool isSend = true;
		// Same daily rule as the overload above: a stored date of today or later blocks the send.
		if(lastTime != null && lastTime.Length > 5 && lastTime.CompareTo(today) >= 0){		
			isSend = false;		
		}
		if(isSend && EVNEREN.ServerData.isTapjoyOn)
		{ 
			if(lastTime != null || lastTime.Length > 0){										
				PlayerPrefs.DeleteKey(tempKey);
			}
			
			PlayerPrefs.SetString(tempKey, today);				
			PlayerPrefs.Save();
			// TapjoyConnect_forUnity : Tapjoy SDK에 이벤트를 추적 보고 
			TapjoyUnityManager.trackEvent(category, name, param1, param2, 0);
        }
	}
}
