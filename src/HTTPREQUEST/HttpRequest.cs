/*
 * Posts a form whose JSON payload is XORed with a fixed key and waits up to TIMEOUT. The decoded
 * reply goes by SendMessage to a method on a target GameObject. On an error, a timeout or an empty
 * reply, it spends retryCount by running a clone of itself from a new HttpRetry component on the
 * target. Once retries are spent, it hands ServerData a clone for a user prompt, unless
 * setIgnoreRetry was called. The HttpRetry that started a clone is destroyed once that clone's
 * wait ends. Separate coroutines fetch a texture from url and pass it to a fixed or a given
 * receiver name.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;
using EVNEREN;

namespace HTTPREQUEST
{
	public partial class HttpRequest{
		private string url;
		private GameObject target;
		private string functionName;
		private string data;
		private int type;
		private int retryCount;
		/// <summary>
		/// Counted by summing Time.deltaTime, which follows Time.timeScale, so with timeScale at 0
		/// the wait does not advance.
		/// </summary>
		private float TIMEOUT = 10f;

		/// <summary>
		/// Used by xorMessage both to encode the request and to decode the reply, since XOR with
		/// the same key undoes itself.
		/// </summary>
		private string messageKey = "MESSAGE_KEY_PLACEHOLDER";

		string function;

		private bool ignoreRetry;

		/// <summary>
		/// The HttpRetry that launched this request, if any. send destroys it after the wait, so
		/// retry components don't pile up on the target.
		/// </summary>
		private HttpRetry currentRetryComp;

		/// <summary>
		/// retry is how many automatic resends remain. functionName defaults to ServerConnect, the
		/// name GuildWarMemberInfoManager implements.
		/// </summary>
		public HttpRequest(string url, GameObject target, string data, int retry = 1, int type = 0, string functionName = "ServerConnect")
		{
			this.url = url;
			this.target = target;
			this.functionName = functionName;
			this.data = data;
			this.type = type;
			this.retryCount = retry;
		}

		public void setCurrentRetry(HttpRetry current)
		{
			currentRetryComp = current;
		}

		public void setIgnoreRetry()
		{
			ignoreRetry = true;
		}

		/// <summary>
		/// Copies the current retryCount, which the retry paths decrement before cloning, so the
		/// chain of retries ends. currentRetryComp is not copied; HttpRetry.init sets it.
		/// </summary>
		public HttpRequest clone()
		{
			HttpRequest re = new HttpRequest(url, target, data, retryCount, type, functionName);
			re.ignoreRetry = ignoreRetry;
			return re;
		}

		public IEnumerator send()
		{
			float delta = 0;
			WWWForm form = new WWWForm();

			//data 에서 hash코드를 생성한다.
			int hash = data.GetHashCode();
			long now = System.DateTime.Now.ToBinary();
			// The k field combines a fixed constant, the payload hash and the timestamp by XOR,
			// and t sends the same timestamp on its own.
			long val = 465498756 ^ hash ^ now;

			form.AddField("j", xorMessage(data));	// 유니티는 인코딩과 디코딩을 하지않아도, 서버로 보낼때 utf8방식으로 보낸다. 
			form.AddField("k", val.ToString());
			form.AddField("t", now.ToString());
			form.AddField("s", EVNEREN.ServerData.serverNum);
			form.AddField("d", "android");

			WWW request = new WWW(url, form);
			
			// yield null resumes on the next frame, so the loop polls once per frame.
			while (!request.isDone && string.IsNullOrEmpty(request.error) && delta < TIMEOUT)
			{
				delta += Time.deltaTime;
				yield return null;
			}
			
			if (currentRetryComp != null)
			{
				GameObject.Destroy(currentRetryComp);
				currentRetryComp = null;
			}
			
			// On failure, retryCount is spent even when the target is inactive and no retry is
			// launched.
			if (!string.IsNullOrEmpty(request.error) || delta > TIMEOUT)
			{
				if (retryCount > 0)
				{
					retryCount--;
					if (target != null && target.activeInHierarchy)
					{
						HttpRetry retryComp = target.AddComponent<HttpRetry>();
						retryComp.init(clone());
						retryComp.send();
					}
					
					if (delta > TIMEOUT)
					{
						CCLog.LogWarning("connection timeout " + url);
					}
					else
					{
						CCLog.LogWarning(request.error.ToString() + url);
					}
					
					if(request != null)
					{
						// The unfinished request is awaited before Dispose is called on it.
						while(!request.isDone)
							yield return null;
						request.Dispose();
						request = null;
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(request.error))
					{
						CCLog.LogWarning(request.error + "  " + url);
					}
					
					if (!ignoreRetry)
					{
						// The prompt gets a fresh clone together with the WINGS01508 message.
						EVNEREN.ServerData.connectionRetryConfirm(target, clone(), Lang.getFixedString(@"WINGS01508"));
					}
					
					if(request != null)
					{
						while(!request.isDone)
							yield return null;
						request.Dispose();
						request = null;
					}
				}
			}
			else if (!string.IsNullOrEmpty(request.text))
			{
				// A non-empty reply is decoded and dispatched. The URL and payload are passed only
				// for logging.
				this.callback(request.text, request.url + "," + data);
				if(request != null)
				{
					request.Dispose();
					request = null;
				}
			}
			else if (retryCount > 0)
			{
				// An empty reply with no error is retried the same way, but nothing is logged.
				retryCount--;
				if (target != null && target.activeInHierarchy)
				{
					HttpRetry retryComp = target.AddComponent<HttpRetry>();
					retryComp.init(clone());
					retryComp.send();
				}
				
				if(request != null)
				{
					request.Dispose();
					request = null;
				}
			}
			else
			{
				if (!ignoreRetry)
				{
					EVNEREN.ServerData.connectionRetryConfirm(target, clone(), Lang.getFixedString(@"WINGS01508"));
				}
			}
			
			if(request != null)
			{
				request.Dispose();
				request = null;
			}
			
		}

		/// <summary>
		/// Drops the first and last character of the trimmed reply, XOR-decodes the rest and parses
		/// it as JSON. A parse failure sets connectError and returns without dispatching. A command
		/// of connecterror or valmodified, or no command at all, also sets connectError, yet the
		/// decoded text is still sent to the receiver. If connectError is already set on entry,
		/// nothing is dispatched.
		/// </summary>
		private void callback(string returnVal, string logstr)
		{
			if (target != null && functionName != null && !ServerData.connectError)
			{
				JToken jsonVal = null;

				try	
				{
					returnVal = returnVal.Trim();
					// E.g. a trimmed reply of length 10 keeps characters 1 to 8. A reply shorter
					// than two characters throws and takes the catch path.
					returnVal = returnVal.Substring(1, returnVal.Length-2);
					returnVal = xorMessage(returnVal);
					jsonVal = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(returnVal);
				}
				catch (System.Exception e)
				{
					CCLog.LogError(e.StackTrace);
					EVNEREN.ServerData.connectError = true;
					EVNEREN.ServerData.UserNotifyDialog(Lang.getFixedString("WINGS01509"));
					return;
				}
				
				if (jsonVal != null)
				{
					string command = jsonVal.Value<string>("command");
					if (command != null)
					{
						if (command.Equals("connecterror"))
						{
							EVNEREN.ServerData.connectError = true;
							PlayerPrefs.SetInt("duplicaterror", 1);
							EVNEREN.ServerData.UserNotifyDialog(Lang.getString(@"CL00057"));
						}
						else if (command.Equals("valmodified"))
						{
							EVNEREN.ServerData.connectError = true;
							EVNEREN.ServerData.UserNotifyDialog(Lang.getFixedString("WINGS01510"));
						}
					}
					else
					{
						EVNEREN.ServerData.connectError = true;
						EVNEREN.ServerData.UserNotifyDialog(Lang.getFixedString("WINGS01509"));
						CCLog.Log("returnVal= " + returnVal +"/ logstr= " + logstr);
					}
				}
				else
				{
					EVNEREN.ServerData.connectError = true;
					EVNEREN.ServerData.UserNotifyDialog(Lang.getFixedString("WINGS01509"));
					CCLog.Log(returnVal + logstr);
				}

				target.SendMessage(functionName, returnVal, SendMessageOptions.RequireReceiver);
			}
		}

		private string encoding(string text){
			byte[] msgPacket = Encoding.UTF8.GetBytes(text);
			
			string enText = System.Convert.ToBase64String(msgPacket);

			return enText;
		}

		/// <summary>
		/// Plain GET of url. callbackAtTexture sends the texture to setPicture when type is 0 and
		/// to setPicture1 for any other type.
		/// </summary>
		public IEnumerator sendForPicture()
		{
			WWW response = new WWW(url);
			yield return response;
			callbackAtTexture(response);
			response.Dispose();
		}

		public IEnumerator sendForPicture1(string fuc)
		{
			// The receiver name is stored here for callbackAtTexture1 to use after the download.
			function = fuc;
			WWW response = new WWW(url);
			yield return response;
			callbackAtTexture1(response);
			response.Dispose();
		}
		
		private void callbackAtTexture1(WWW response)
		{
			target.SendMessage(function, response.texture, SendMessageOptions.RequireReceiver);
		}

		private void callbackAtTexture(WWW response)
		{
			if(type == 0){
				target.SendMessage("setPicture", response.texture, SendMessageOptions.RequireReceiver);
			}else{
				target.SendMessage("setPicture1", response.texture, SendMessageOptions.RequireReceiver);
			}
		}
		
		/// <summary>
		/// XORs each char with the key char at the same index modulo the key length, e.g. with a
		/// 3-char key, message char 5 uses key char 2. The output has the message's length. Null
		/// input gives null, and exceptions are logged and give null.
		/// </summary>
		private string xorMessage(string message)
		{
			try{
				if (message == null){
					return null;
				}
				
				char[] key = messageKey.ToCharArray();
				char[] messages = message.ToCharArray();
				
				int messageLength = messages.Length;
				int keyLength = key.Length;
				
				char[] retChars = new char [ messageLength ];
				
				for(int i = 0; i < messageLength; i++)
				{
					retChars[i] = (char)( messages[i] ^ key[i % keyLength] );
				}
				
				messages = null;
				key = null;
				
				return new string( retChars );
				
			} catch(System.Exception e){
				CCLog.LogWarning(e.ToString());
			}
			return null;
		}
	}
}

/// <summary>
/// Gives a cloned HttpRequest a MonoBehaviour to run its coroutine on. init must be called before
/// send, and the request destroys this component once its wait ends.
/// </summary>
public class HttpRetry : MonoBehaviour
{
	public void send()
	{
		StartCoroutine(request.send());	
	}

	private HTTPREQUEST.HttpRequest request;

	public void init(HTTPREQUEST.HttpRequest request)
	{
		this.request = request;
		this.request.setCurrentRetry(this);
	}
}
