// Engine stand-in: assets. Missing art is a blank placeholder; a text file under EngineHost.ResourcesPath is a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class TextAsset : Object {
		internal string content = "";
		public string text { get { return content; } }
		public override string ToString() { return content; }
	}

	public class Texture2D : Object { }

	public class Material : Object {
		public void SetVector(string name, Vector4 value) { }
	}

	public class AudioClip : Object { }

	public class Mesh : Object {
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public void RecalculateNormals() { }
	}

	public static class Resources {
		// As in Unity, a path finds its asset whatever its case.
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml" };

		internal static void Clear() { cache.Clear(); }

		// The text file behind a resource path, if the game's resources folder holds one.
		static string FileFor(string path) {
			string root = EngineHost.ResourcesPath;
			if (string.IsNullOrEmpty(root) || path == null) return null;
			foreach (string ext in textExtensions) {
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		// A blank placeholder asset for a path with no file, named after the last part of the path: a GameObject,
		// or an empty AudioClip for a path (or a bundle's) under sound/, or the type asked for.
		static Object Placeholder(string path, Type type, string key) {
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == null || type == typeof(Object)) {
				string lower = key.ToLowerInvariant();
				type = lower.StartsWith("sound/") || lower.Contains("/sound/") ? typeof(AudioClip) : typeof(GameObject);
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				GameObject go = new GameObject(name, true);
				go.placeholder = true;
				if (EngineHost.PrefabBuilder != null) EngineHost.PrefabBuilder(name, go);
				return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		internal static Object LoadAsset(string key, string path, Type type) {
			string cacheKey = key + "|" + (type == null ? "" : type.FullName);
			Object o;
			if (cache.TryGetValue(cacheKey, out o) && o != null) return o;
			string file = FileFor(path);
			if (file != null && (type == null || type == typeof(Object) || type == typeof(TextAsset))) {
				TextAsset t = new TextAsset();
				t.content = File.ReadAllText(file);
				t.name = Path.GetFileNameWithoutExtension(file);
				o = t;
			} else o = Placeholder(path, type, key);
			if (o != null) cache[cacheKey] = o;
			return o;
		}

		public static Object Load(string path) { return LoadAsset(path, path, null); }
		public static Object Load(string path, Type systemTypeInstance) { return LoadAsset(path, path, systemTypeInstance); }
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { loaded = Load(path) }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// A downloaded bundle: each asset in it is a text file of that name under the resources folder, or a placeholder.
	public class AssetBundle : Object {
		internal string source = "";
		public Object LoadAsset(string assetName, Type type) { return Resources.LoadAsset(source + "#" + assetName, assetName, type); }
		public AssetBundleRequest LoadAssetAsync(string assetName) { return new AssetBundleRequest { loaded = LoadAsset(assetName, typeof(Object)) }; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
