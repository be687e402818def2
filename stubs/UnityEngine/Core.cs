// Engine stand-in: time, application, log, screen and device statics (no device: input is idle, sound and vibration do nothing).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		internal static int frameCount;
		public static float timeScale { get; set; } = 1f;
		internal static float timeSinceLevelLoadStart;
		public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
		internal static void Reset() {
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoadStart = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Application {
		/// <summary>
		/// Always Android here, whatever the host runs on, unlike Unity, which reports the real
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Starts at 30 here, where Unity's default is -1; Engine.Step takes each frame as exactly
		/// 1/targetFrameRate seconds.
		/// </summary>
		public static int targetFrameRate { get; set; } = 30;
		public static string loadedLevelName { get; internal set; } = "";

		static string Home(string env, string sub) {
			string p = Environment.GetEnvironmentVariable(env);
			if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client", sub);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string persistentDataPath { get { return Home("PERSISTENT_DATA_PATH", "data"); } }
		public static string dataPath { get { return Home("GAME_DATA_PATH", "app"); } }

		// The scene is dropped and built at the end of the frame, by EngineHost.SceneBuilder.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// Only logs the URL here; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		/// <summary>
		/// Only logs here; Unity closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	// What Debug.logger hands out.
	public class Logger {
		public void Log(object message) { Debug.Write("Log", message); }
	}

	// Log lines go to standard error, so that the Player's printed screen stays apart.
	public static class Debug {
		public static Logger logger { get; } = new Logger();
		internal static void Write(string kind, object message) {
			Console.Error.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		internal static void LogException(Exception exception) { Write("Exception", exception); }
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public static class SystemInfo {
		/// <summary>
		/// Fixed text here; Unity reports the real device.
		/// </summary>
		public static string deviceModel { get { return "stand-in"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; }
	}

	public static class Handheld {
		public static void Vibrate() { }
	}

	// No Java VM: every lookup gives nothing.
	public static class AndroidJNI {
		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID) { return 0; }
	}

	public static class GUI {
		/// <summary>
		/// Draws nothing here, unlike Unity's OnGUI label.
		/// </summary>
		public static void Label(Rect position, string text) { }
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;

		static string FilePath {
			get {
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-client", "playerprefs.json");
				return p;
			}
		}

		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				string path = FilePath;
				if (File.Exists(path)) {
					using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(path))) {
						foreach (System.Text.Json.JsonProperty p in doc.RootElement.EnumerateObject()) {
							System.Text.Json.JsonElement v = p.Value;
							string kind = v.GetProperty("t").GetString();
							System.Text.Json.JsonElement val = v.GetProperty("v");
							prefs[p.Name] = kind == "i" ? (object)val.GetInt32() : kind == "f" ? (object)val.GetSingle() : val.GetString();
						}
					}
				}
				return prefs;
			}
		}

		static void Write() {
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			Dictionary<string, Dictionary<string, object>> o = new Dictionary<string, Dictionary<string, object>>();
			foreach (KeyValuePair<string, object> p in Prefs)
				o[p.Key] = new Dictionary<string, object> { { "t", p.Value is int ? "i" : p.Value is float ? "f" : "s" }, { "v", p.Value } };
			File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(o));
		}

		// The next use reads the file again (EngineHost.Reset).
		internal static void Reload() { prefs = null; }

		/// <summary>
		/// Each change is written to the file at once in this stub; Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Write(); }
		static T Get<T>(string key, T def) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is T ? (T)v : def;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Write(); }
		public static void Save() { Write(); }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) { }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
