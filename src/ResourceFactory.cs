/*
 * Caches game assets in static tables: loaded asset bundles by bundle name, and loaded objects by
 * resource path. A resource path is split into a bundle file name and an asset name inside it, and
 * both parts are memoised per path. Bundles must be registered through cacheLoadedAssetBundle
 * before any bundle load, because that method creates the bundle table. Asynchronous loads go
 * through one lazily created ResourceAsyncLoader object; addResourceFromAsync adds an object to
 * the cache only when its path is new, and Clear empties the cache except for keys listed in
 * dontClearList.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResourceFactory
{
	private static Hashtable assetbundleList;			///< 로드된 에셋번들 리스트.
	private static Hashtable resourceList;				///< 팩토리에서 생성한 모든 리스트.
	/// <summary>
	/// Keys that Clear keeps; created lazily by the loading methods.
	/// </summary>
	private static ArrayList dontClearList;
	/// <summary>
	/// Memoised split of a resource path into a bundle file name and an asset name, filled by the
	/// three bundle loaders.
	/// </summary>
	private static Dictionary<string, string> path2BundleNameHash = new Dictionary<string, string>();
	private static Dictionary<string, string> path2ResourceNameHash = new Dictionary<string, string>();
	/// <summary>
	/// Prefab names recorded by registerBattlePreloadInstantiated, without duplicates; Clear
	/// empties it.
	/// </summary>
	private static ArrayList instantiatedPrefabList = new ArrayList();
	private static ResourceAsyncLoader resourceAsyncLoader = null;
	
	/// <summary>
	/// Replaces any entry already stored under the same name.
	/// </summary>
	public static void cacheLoadedAssetBundle(string bundleName, CCAssetBundle bundle) {
		if (assetbundleList == null) {
			assetbundleList = new Hashtable();
		}
		if (assetbundleList.Contains(bundleName)) {
			assetbundleList.Remove(bundleName);
		} 
		assetbundleList.Add(bundleName, bundle);
	}
	
	/// <summary>
	/// Unity's Unload(true) also destroys objects loaded from the bundle. The entry stays in the
	/// table with a null bundle, so isAssetBundleLoaded returns false for it afterwards.
	/// </summary>
	public static void unloadAssetBundle(string bundleName) {
		if (assetbundleList.Contains(bundleName)) {
			CCAssetBundle loadedAB = (CCAssetBundle)assetbundleList[bundleName];
			if (loadedAB.assetBundle != null) {
				loadedAB.assetBundle.Unload(true);
				loadedAB.assetBundle = null;
				loadedAB.isDone = false;
			}
		}
	}

	public static ICollection getAllBundleValues() {
		return assetbundleList.Values;
	}

	public static CCAssetBundle getCCAssetBundle(string bundleName) {
		return (CCAssetBundle)assetbundleList[bundleName];
	}
	
	/// <summary>
	/// True only for a registered entry whose bundle is still held.
	/// </summary>
	public static bool isAssetBundleLoaded(string bundleName) {
		if (assetbundleList == null) {
			return false;
		}
	
		if (assetbundleList.ContainsKey(bundleName)) {
			CCAssetBundle loadedAB = (CCAssetBundle)assetbundleList[bundleName];
			if (loadedAB != null) {
				if (loadedAB.assetBundle == null) {
					return false;
				}
				else {
					return true;
				}
			}
			else {
				return false;
			}
		}
		else {
			return false;
		}
	}

	public static void unloadPreloadedAsset(string resourcePath) {
		if (resourceList.ContainsKey(resourcePath)) {
			UnityEngine.Object removedObj = (UnityEngine.Object)resourceList[resourcePath];
			resourceList.Remove(resourcePath);
		}
	}

	/// <summary>
	/// Example: prefabs/Attendance/AttendItemButton maps to the bundle prefabs/attendance.unity3d
	/// and the asset AttendItemButton; the folder part is lowercased and the asset name is not. The
	/// path must contain a slash, and the bundle table must already exist. Returns null, after
	/// logging, when the bundle is unregistered or unloaded.
	/// </summary>
	public static UnityEngine.Object loadFromBundle(string resourcePath) {
		string bundleName = null;
		string resourceName = null;
		if (path2BundleNameHash.ContainsKey(resourcePath)) {
			bundleName = path2BundleNameHash[resourcePath];
		}
		if (path2ResourceNameHash.ContainsKey(resourcePath)) {
			resourceName = path2ResourceNameHash[resourcePath];
		}
		
		if (bundleName == null || resourceName == null) {
			int lastIndex = resourcePath.LastIndexOf('/');
			if (bundleName == null) {
				bundleName = resourcePath.Substring(0, lastIndex);
				bundleName = bundleName.ToLower();
				bundleName += ".unity3d";
				path2BundleNameHash.Add(resourcePath, bundleName);
			}
			if (resourceName == null) {
				resourceName = resourcePath.Substring(lastIndex+1);
				path2ResourceNameHash.Add(resourcePath, resourceName);
			}
		}
		
		// A missing key yields null from the Hashtable rather than throwing.
		object loadedObj = assetbundleList[bundleName];
		if (loadedObj != null)
		{
			CCAssetBundle loadedAB = (CCAssetBundle)loadedObj;
			if (loadedAB.assetBundle != null) {
				UnityEngine.Object result = loadedAB.assetBundle.LoadAsset(resourceName, typeof(UnityEngine.Object));
				return result;
			}
			else {
				Debug.LogError("bundle is not loaded " + bundleName);
			}
		}
		else {
			Debug.LogError("bundle is null " + bundleName);
		}

		return null;
	}
	
	/// <summary>
	/// Splits the path as loadFromBundle does, then hands the load to the shared loader with the
	/// instantiate and destroy flags. An unregistered bundle is passed over without logging.
	/// </summary>
	public static void loadFromBundleAsync(string resourcePath, bool isInstantiate = false, bool destroyAfterInit = true) {
		string bundleName = null;
		string resourceName = null;
		if (path2BundleNameHash.ContainsKey(resourcePath)) {
			bundleName = path2BundleNameHash[resourcePath];
		}
		if (path2ResourceNameHash.ContainsKey(resourcePath)) {
			resourceName = path2ResourceNameHash[resourcePath];
		}
		
		if (bundleName == null || resourceName == null) {
			int lastIndex = resourcePath.LastIndexOf('/');
			if (bundleName == null) {
				bundleName = resourcePath.Substring(0, lastIndex);
				bundleName = bundleName.ToLower();
				bundleName += ".unity3d";
				path2BundleNameHash.Add(resourcePath, bundleName);
			}
			if (resourceName == null) {
				resourceName = resourcePath.Substring(lastIndex+1);
				path2ResourceNameHash.Add(resourcePath, resourceName);
			}
		}
		
		object loadedObj = assetbundleList[bundleName];
		if (loadedObj != null)
		{
			CCAssetBundle loadedAB = (CCAssetBundle)loadedObj;
			if (loadedAB.assetBundle != null) {
				if (resourceAsyncLoader == null) {
					GameObject asyncLoader = new GameObject("asyncLoader");
					resourceAsyncLoader = asyncLoader.AddComponent<ResourceAsyncLoader>();
				}
				resourceAsyncLoader.preLoadAsyncFromBundle(loadedAB.assetBundle, resourceName, resourcePath, isInstantiate, destroyAfterInit);
			}
			else {
				Debug.LogError("bundle is not loaded " + bundleName);
			}
		}
	}
	
	/// <summary>
	/// Unlike the other loaders, it passes the bundle wrapper itself and does not require its
	/// bundle to be loaded.
	/// </summary>
	private static void loadMapFromBundleAsync(string resourcePath, GameObject callbackObj) {
		string bundleName = null;
		string resourceName = null;
		if (path2BundleNameHash.ContainsKey(resourcePath)) {
			bundleName = path2BundleNameHash[resourcePath];
		}
		if (path2ResourceNameHash.ContainsKey(resourcePath)) {
			resourceName = path2ResourceNameHash[resourcePath];
		}
		
		if (bundleName == null || resourceName == null) {
			int lastIndex = resourcePath.LastIndexOf('/');
			if (bundleName == null) {
				bundleName = resourcePath.Substring(0, lastIndex);
				bundleName = bundleName.ToLower();
				bundleName += ".unity3d";
				path2BundleNameHash.Add(resourcePath, bundleName);
			}
			if (resourceName == null) {
				resourceName = resourcePath.Substring(lastIndex+1);
				path2ResourceNameHash.Add(resourcePath, resourceName);
			}
		}
		
		object loadedObj = assetbundleList[bundleName];
		if (loadedObj != null)
		{
			CCAssetBundle loadedAB = (CCAssetBundle)loadedObj;
			if (loadedAB != null) {
				if (resourceAsyncLoader == null) {
					GameObject asyncLoader = new GameObject("asyncLoader");
					resourceAsyncLoader = asyncLoader.AddComponent<ResourceAsyncLoader>();
				}
				resourceAsyncLoader.preLoadMapAsyncFromBundle(loadedAB, resourceName, resourcePath, callbackObj);
			}
			else {
				Debug.LogError("bundle not found " + bundleName);
			}
		}
	}
	
	// Load Assetbundle from Resource folder
	public static UnityEngine.Object LoadFromResource(string resourcePath) {
		if (resourceList == null) {
			resourceList = new Hashtable();
		}
		
		initDontClearList();
		
		UnityEngine.Object loadedObj = resourceList[resourcePath] as UnityEngine.Object;
		if (!resourceList.Contains(resourcePath)) {
			loadedObj = Resources.Load(resourcePath);
			if (loadedObj != null) {
				resourceList.Add(resourcePath, loadedObj);
			}
			else {
				Debug.Log("assetbundle not found : "+resourcePath);
			}
		}
		return loadedObj;
	}
	
	/// <summary>
	/// Returns the cached object when the path is cached. Otherwise it loads from the path's bundle
	/// without adding the result to the cache, so repeated calls reload from the bundle unless the
	/// path was preloaded.
	/// </summary>
	public static UnityEngine.Object Load(string resourcePath) {
		if (resourceList == null) {
			resourceList = new Hashtable();
		}
		
		initDontClearList();
		
		UnityEngine.Object loadedObj = resourceList[resourcePath] as UnityEngine.Object;
		if (!resourceList.Contains(resourcePath)) {
			loadedObj = loadFromBundle(resourcePath);
			if (loadedObj == null) {
				Debug.Log("assetbundle not found : "+resourcePath);
			}
		}
		return loadedObj;
	}
	
	public static void destroyOnFactory(string resourcePath) {
		resourceList.Remove(resourcePath);
	}
	
	/// <summary>
	/// Starts an asynchronous bundle load only for paths that are not yet cached.
	/// </summary>
	public static void preLoadAsync(string resourcePath) {
		if (resourceList == null) {
			resourceList = new Hashtable();
		}
		if (resourceAsyncLoader == null) {
			GameObject asyncLoader = new GameObject("asyncLoader");
			resourceAsyncLoader = asyncLoader.AddComponent<ResourceAsyncLoader>();
		}
		
		initDontClearList();
		
		UnityEngine.Object loadedObj = resourceList[resourcePath] as UnityEngine.Object;
		if (!resourceList.Contains(resourcePath)) {
			loadFromBundleAsync(resourcePath);
		}
	}
	
	public static void addResourceFromAsync(string resourcePath, UnityEngine.Object loadedResource) {
		if (resourceList == null) {
			resourceList = new Hashtable();
		}
		if (!resourceList.Contains(resourcePath)) {
			resourceList.Add(resourcePath, loadedResource);
		}
	}
	
	/// <summary>
	/// Synchronous preload: the asset is instantiated and destroyed at once, then stored in the
	/// cache so that Load returns it afterwards.
	/// </summary>
	public static void preLoad(string resourcePath) {
		if (resourceList == null) {
			resourceList = new Hashtable();
		}
		
		initDontClearList();

		UnityEngine.Object loadedObj = resourceList[resourcePath] as UnityEngine.Object;
		if (!resourceList.Contains(resourcePath)) {
			loadedObj = loadFromBundle(resourcePath);
			if (loadedObj != null) {
				UnityEngine.Object instantiatedObj = UnityEngine.Object.Instantiate(loadedObj);
				UnityEngine.Object.Destroy(instantiatedObj);
				resourceList.Add(resourcePath, loadedObj);
			}
		}
	}
	
	public static void instantiateAsyncBgMap(string resourcePath, GameObject callbackObj = null) {
		loadMapFromBundleAsync(resourcePath, callbackObj);
	}

	/// <summary>
	/// Asynchronous preload that asks the loader to instantiate the asset.
	/// </summary>
	public static void battlePreload(string resourcePath) {
		if (resourceList == null) {
			resourceList = new Hashtable();
		}
		
		initDontClearList();

		UnityEngine.Object loadedObj = resourceList[resourcePath] as UnityEngine.Object;
		if (!resourceList.Contains(resourcePath)) {
			loadFromBundleAsync(resourcePath, true, true);
		}
	}
	
	public static bool isBattlePreloadInstantiated(string prefabName) {
		return instantiatedPrefabList.Contains(prefabName);
	}
	
	public static void registerBattlePreloadInstantiated(string prefabName) {
		if (!instantiatedPrefabList.Contains(prefabName)) {
			instantiatedPrefabList.Add(prefabName);
		}
	}
	
	/// <summary>
	/// Rebuilds the cache from kept keys that have non-null values and drops everything else.
	/// dontClearList must already exist, which Load, LoadFromResource, preLoad, preLoadAsync and
	/// battlePreload ensure.
	/// </summary>
	public static void Clear() {
		if (resourceList != null) {
			Hashtable tempList = new Hashtable();
			for (int i=0; i<dontClearList.Count; i++) {
				object key = dontClearList[i];
				object value = resourceList[key];
				if (value != null) {
					tempList.Add(key, value);
					resourceList.Remove(key);
				}
			}
			resourceList.Clear();
			resourceList = null;
			resourceList = tempList;
		}
		
		if (instantiatedPrefabList != null) {
			instantiatedPrefabList.Clear();
		}
	}

	private static void initDontClearList() {
		if (dontClearList == null) {
			dontClearList = new ArrayList();
		}
	}
}
