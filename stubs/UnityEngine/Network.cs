// Engine stand-in: WWW and WWWForm doing real HTTP with HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	public sealed class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> pending = new List<WWW>();
		readonly Task task;
		byte[] body = new byte[0];
		string err;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }

		WWW(string url, HttpContent content) {
			this.url = url;
			task = Fetch(url, content);
			lock (pending) pending.Add(this);
		}

		async Task Fetch(string url, HttpContent content) {
			try {
				HttpResponseMessage r = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content);
				body = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				err = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
			}
		}

		// Each frame starts when the requests of the frame before have their answers, so runs repeat exactly.
		internal static void WaitPending() {
			WWW[] now;
			lock (pending) { now = pending.ToArray(); pending.Clear(); }
			foreach (WWW w in now) {
				try { w.task.Wait(); } catch (Exception) { }
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, which also reports partial download progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
		/// <summary>
		/// Always a blank texture whatever the body holds, unlike Unity, which decodes the
		/// downloaded image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public AssetBundle assetBundle {
			get {
				if (!isDone || err != null) return null;
				string path = new Uri(url).AbsolutePath;
				return new AssetBundle { name = path.Substring(path.LastIndexOf('/') + 1), source = url };
			}
		}
		public void Dispose() { }

		// No cache: every call downloads.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
	}
}
