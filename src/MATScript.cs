/*
 * Connects the MATSDK measurement binding and NPAccount's FB logging to a Unity object, with Awake
 * and OnApplicationPause acting only while ServerData.isMATOn is set. Awake initialises the
 * binding, keeps the object alive across scene loads, asks NPAccount for a deferred app link with
 * this object as listener, and measures a first session. OnResult passes a returned link URL to
 * the binding as the deep link. Each later resume measures another session. The static
 * purchaseEvent and measureEvent send each event to both the binding and NPAccount, and the
 * tracker callbacks only print what they receive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Beebyte.Obfuscator;

[SkipAttribute]
public class MATScript : MonoBehaviour, NPA.INPListenerType, NPA.INPListener {
	
	/// <summary>
	/// Advertiser id and conversion key passed to MATBinding.Init in Awake.
	/// </summary>
	string MAT_ADVERTISER_ID = "YOUR_MAT_ADVERTISER_ID";
	string MAT_CONVERSION_KEY = "YOUR_MAT_CONVERSION_KEY";
	string MAT_PACKAGE_NAME = "com.example.app";
	
	/// <summary>
	/// Awake sets this to true. The first resume clears it without measuring, because Awake has
	/// already measured a session.
	/// </summary>
	bool isFirstPause = true;
	
	void Awake () {
		if(EVNEREN.ServerData.isMATOn) {
			
			CCLog.Log("MAT / dont destroy obj");
			DontDestroyOnLoad(gameObject); // Persist MAT SDK event logging between levels
			
			MATSDK.MATBinding.Init(MAT_ADVERTISER_ID, MAT_CONVERSION_KEY);
			CCLog.Log("MAT / MATBinding.Init");
		    MATSDK.MATBinding.SetShouldAutoCollectDeviceLocation(false);
			CCLog.Log("MAT / MATBinding.SetShouldAutoCollectDeviceLocation(false)");
			CCLog.Log("MAT / MATBinding.SetPackageName");
			CCLog.Log("MAT / MATBinding.SetFacebookEventLogging");
			
		    MATSDK.MATBinding.SetDelegate(true);
			// This object is passed as the listener, so the deferred link result comes back
			// through OnResult.
			NPA.NPAccount.Instance.FBFetchDeferredAppLink(this);
			NPA.NPAccount.Instance.FBActivateApp();
			
			MATSDK.MATBinding.MeasureSession();
			CCLog.Log("MAT / MATBinding.MeasureSession");
		
			isFirstPause = true;
		}
	}
	
	[SkipRename]
	public void OnResult (NPA.NPResult npResult) {
		// errorCode is read before the request tag is checked. Only 0 lets the deferred-link case
		// read result.url.
		int rCode = npResult.resultJson["errorCode"].AsInt;
		string tmpJson = npResult.resultJson.ToString();
		
		CCLog.Log("MATScript / tmpJson[" + tmpJson + "]");
		
		NPA.NPRequestTypeTag reqTag = npResult.requestTag;
		// Only the deferred-app-link tag is handled. Any other request tag falls through the
		// switch and nothing happens.
		switch( reqTag ) {
		case NPA.NPRequestTypeTag.NPRequestTypeFetchDeferredAppLink: {
			if( rCode == 0 ){
				string url = (string) npResult.resultJson["result"]["url"];
				MATSDK.MATBinding.SetDeepLink(url);
				CCLog.Log("MAT / SetDeepLink(url) / url -> " + url);
			}
			break;
		}
		}
	}
	
	void OnApplicationPause(bool pause) {
		if(EVNEREN.ServerData.isMATOn) {
			// Only resumes (pause false) count, and pauses are ignored.
			if(!pause) {
				if(!isFirstPause) {
					MATSDK.MATBinding.MeasureSession();
					CCLog.Log("MAT / MATBinding.MeasureSession");
				}
				else {
					isFirstPause = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Records one item with quantity 1, whose unit price and revenue both equal price. For
	/// example, price 4.99 gives item and event revenue of 4.99. orderId becomes the advertiser
	/// reference id.
	/// </summary>
	public static void purchaseEvent(string productId, string orderId, string currencyCode, double price) {
		CCLog.Log("call MATScript.purchaseEvent / pid[" + productId + "] / oid[" + orderId + "] / ccode[" + currencyCode + "] / price[" + price + "]");
		
		MATSDK.MATItem item = new MATSDK.MATItem(productId);
		item.unitPrice = price;
		item.quantity = 1;
		item.revenue = price;
		
		MATSDK.MATEvent purchase = new MATSDK.MATEvent("Purchase");
		purchase.eventItems = new MATSDK.MATItem[] {item};
		purchase.revenue = price;
		purchase.currencyCode = currencyCode;
		purchase.advertiserRefId = orderId;
		
		MATSDK.MATBinding.MeasureEvent(purchase);
		
		//For Facebook Analytics
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("mygame_packagename", productId);
		NPA.NPAccount.Instance.FBLogPurchase (price, currencyCode, param);
	}
	
	public static void measureEvent(string eventName) {
		// Only for the exact, case-sensitive name "Login", the user id is set to
		// ServerData.npaCode before the event is measured, so the login event already carries it.
		if(eventName.Equals("Login")) {
			MATSDK.MATBinding.SetUserId(EVNEREN.ServerData.npaCode);
		}
		
		MATSDK.MATBinding.MeasureEvent(eventName);
		NPA.NPAccount.Instance.FBLogEvent(eventName);
	}
	
	
	public void trackerDidSucceed(string data) {
		print("MATDelegateScript trackerDidSucceed: " + DecodeFrom64(data));
	}

	public void trackerDidFail(string error) {
		print("MATDelegateScript trackerDidFail: " + error);
	}

	public void trackerDidEnqueueRequest(string refId) {
		print("MATDelegateScript trackerDidEnqueueRequest: " + refId);
	}
	
	/// <summary>
	/// Base64-decodes the string and reads the bytes as UTF-8. Convert.FromBase64String throws
	/// FormatException on text that is not valid Base64, and this method does not catch it.
	/// </summary>
	public static string DecodeFrom64(string encodedString) {
		print("MATDelegateScript.DecodeFrom64(string)");
		
		UTF8Encoding encoder = new UTF8Encoding();
		Decoder utf8Decode = encoder.GetDecoder();

		byte[] todecode_byte = Convert.FromBase64String(encodedString);
		// The characters are counted first so the array has exactly the size the decoded text
		// needs.
		int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
		char[] decoded_char = new char[charCount];
		utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
		string result = new String(decoded_char);
		
		return result;
	}
}
