/*
 * Loads resources asynchronously. Plain Resources loads and preloaded bundle assets are registered
 * with ResourceFactory under their path. Battle maps are instantiated from a downloaded or cached
 * bundle and sent to a callback object. A per-bundle user count keeps a map bundle loaded while
 * any map load from it is in progress and unloads it when the last one finishes. The loader is
 * kept across scene loads, so coroutines started on it keep running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ResourceAsyncLoader : MonoBehaviour {

    Queue<GameObject> loadWaitingQue = new Queue<GameObject>();
    /// <summary>
    /// Counts the map loads in progress per bundle; an entry exists only while its count is above
    /// zero.
    /// </summary>
    Dictionary<CCAssetBundle, int> bundleUsers = new Dictionary<CCAssetBundle, int>();

	// Use this for initialization
	void Start () {
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public void preLoadAsync(string resourcePath)
    {
        StartCoroutine(delayLoad(resourcePath));
    }

    /// <summary>
    /// Polls once per frame until the load finishes, then registers the asset under the path it was
    /// loaded from.
    /// </summary>
    IEnumerator delayLoad(string resourcePath)
    {
        ResourceRequest req = Resources.LoadAsync(resourcePath);
        
        while (!req.isDone)
        {
            yield return null;
        }
        
        ResourceFactory.addResourceFromAsync(resourcePath, req.asset);
    }

    #region battleAssetBundle preLoadAsync
    //
    // battle 맵 assetBundle 불러오는 함수
    // 

    public void preLoadMapAsyncFromBundle(CCAssetBundle ccBundle, string resourceName, string resourcePath, GameObject callbackObj)
    {
        StartCoroutine(delayLoadMapFromBundle(ccBundle, resourceName, resourcePath, callbackObj));
    }

	IEnumerator delayLoadMapFromBundle(CCAssetBundle ccBundle, string resourceName, string resourcePath, GameObject callbackObj)
	{
		// Downloads or reads the cache only when no bundle is held. The version selects the cached
		// copy, so a different version fetches it again.
		if(ccBundle.assetBundle == null) {
			var path = System.IO.Path.Combine(HttpUrlFactory.getAssetBundleUrl(), ccBundle.bundleName);
			var www = WWW.LoadFromCacheOrDownload(path, ccBundle.version);
			yield return www;
			
			if(www.error != null) {
				CCLog.LogError(path + "  " +  www.error);
                ccBundle.isDone = false;
			} else {
                ccBundle.assetBundle = www.assetBundle;
                ccBundle.isDone = true;
            }
            www.Dispose();
            www = null;

            // After a failed download nothing is counted or loaded and no callback is sent.
            if(ccBundle.assetBundle == null) {
                yield break;
            }
        }

        // TryGetValue leaves users at 0 for a bundle without an entry, so the first user stores 1.
        int users;
        bundleUsers.TryGetValue(ccBundle, out users);
        bundleUsers[ccBundle] = users + 1;
        AssetBundleRequest req = ccBundle.assetBundle.LoadAssetAsync(resourceName);
        
         while (!req.isDone)
         {
			yield return null;
         }  // 리소스 로드 대기

        if(req.asset != null) {
            GameObject mapObj = Instantiate(req.asset) as GameObject;

            if(callbackObj != null) {
                // DontRequireReceiver means a callback object without mapInstantiateCallback
                // raises no error.
                callbackObj.SendMessage("mapInstantiateCallback", mapObj, SendMessageOptions.DontRequireReceiver);
            }
        } else {
			CCLog.Log ("assetbundle not found : " + resourcePath);
        }
        
        // Unload(false) keeps the instantiated map but frees the bundle once no other load uses it,
        // so a later call downloads or reads the cache again.
        bundleUsers[ccBundle]--;
        // Example: two maps load from one bundle. The first to finish drops the count from 2 to 1
        // and stops; the second drops it to 0 and unloads.
        if(bundleUsers[ccBundle] > 0) {
            yield break;
        }
        bundleUsers.Remove(ccBundle);
        ccBundle.assetBundle.Unload(false);
        ccBundle.assetBundle = null;
        ccBundle.isDone = false;
    }
    #endregion

    #region Asyctyle preLoadAsync

    // battle 전에 쓰는 assetBundle 함수
    public void preLoadAsyncFromBundle(AssetBundle asset, string resourceName, string resourcePath, bool isInstantiate, bool destroyAfterInit)
    {
        StartCoroutine(delayLoadFromBundle(asset, resourceName, resourcePath, isInstantiate, destroyAfterInit));
    }

    /// <summary>
    /// Does nothing for a null bundle. Instantiation is skipped when ResourceFactory reports the
    /// path as already instantiated. With destroyAfterInit the copy is destroyed at once, leaving
    /// only the registered asset.
    /// </summary>
    IEnumerator delayLoadFromBundle(AssetBundle asset, string resourceName, string resourcePath, bool isInstantiate, bool destroyAfterInit)
    {
        if(asset != null) {
            AssetBundleRequest req = asset.LoadAssetAsync(resourceName);
            
            while (!req.isDone)
            {
                yield return null;
            }  // 리소스 로드 대기
            
            if(req.asset != null) {
                ResourceFactory.addResourceFromAsync(resourcePath, req.asset); //리소스 추가

                if(isInstantiate && !ResourceFactory.isBattlePreloadInstantiated(resourcePath)) {
                    GameObject tmp = Instantiate(req.asset) as GameObject;
                    ResourceFactory.registerBattlePreloadInstantiated(resourcePath);

                    if(destroyAfterInit) {
                        Destroy(tmp);
                    }
                }
            } else {
                CCLog.Log ("assetbundle not found : " + resourcePath);
            }
        }
    }

    #endregion
}
