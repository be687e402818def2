/*
 * Holds one asset bundle's name, cache version, loaded handle, loading group and a done flag;
 * ResourceAsyncLoader fills and clears the handle and flag.
 */
using UnityEngine;

public class CCAssetBundle
{
    public enum LOADING_TYPE
    {
        NONE,
        COMMON,
        TOWN,
        BATTLE,
        NOT_LOAD,
    };

    public string bundleName;
    public int version;
    public AssetBundle assetBundle = null;
    public LOADING_TYPE loadingType;
    public bool isDone = false;
}
