using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;

namespace EVNEREN
{
	/// <summary>
	/// The request that the game's missing screens, written here, send: the session's fields, the
	/// screen's own fields and the command, posted to a page; the reply comes back to the screen's
	/// ServerConnect, which may read the balances it gives with readBalances.
	/// </summary>
	public partial class ServerData
	{
		/// <summary>
		/// Posts command to the page url under the loading cover.
		/// </summary>
		public static void request(MonoBehaviour owner, string url, string command, Hashtable extra = null)
		{
			ServerLoading();
			requestWithoutLoading(owner, url, command, extra);
		}

		/// <summary>
		/// Posts command to the page url with lang, svr, platform, uid and extra's fields.
		/// </summary>
		public static void requestWithoutLoading(MonoBehaviour owner, string url, string command, Hashtable extra = null)
		{
			Hashtable hash = new Hashtable();
			hash.Add("lang", lang);
			hash.Add("svr", svr);
			hash.Add("platform", platform);
			hash.Add("uid", uid);
			if (extra != null) {
				foreach (DictionaryEntry entry in extra) {
					hash.Add(entry.Key, entry.Value);
				}
			}
			hash.Add("command", command);
			HttpRequest req = new HttpRequest(url, owner.gameObject, JsonFx.Json.JsonWriter.Serialize(hash), 1, 0, "ServerConnect");
			owner.StartCoroutine(req.send());
		}

		/// <summary>
		/// Takes the reply's "gold" and "cash" where it gives them, and shows the balances.
		/// </summary>
		public static void readBalances(JToken reply)
		{
			if (!string.IsNullOrEmpty(reply.Value<string>("gold"))) {
				gold = reply.Value<long>("gold");
			}
			if (!string.IsNullOrEmpty(reply.Value<string>("cash"))) {
				cash = reply.Value<int>("cash");
			}
			refreshGoldNCash();
		}
	}
}
