/*
 * Keeps inactive GameObject instances in per-prefab-path stacks, so callers can reuse an instance
 * instead of loading and creating a new one. AddChild takes or creates an instance and places it
 * under a container. returnToPool parks the instance under the parent given to init, so init must
 * run before any return. An object's name must stay equal to its prefab path, because that name is
 * how its stack is found.
 */
using UnityEngine;
using System.Collections;


public class CommonPool {
	
	private static GameObject defaultParent;
	
	/// <summary>
	/// Maps each prefab path to a BetterList used as a stack; AddChild creates the entry on first
	/// use of a path, before anything is returned.
	/// </summary>
	private static Hashtable hash = new Hashtable();
	
	public static void init(GameObject poolParent)
	{
		defaultParent =  poolParent;
	}
	
	public static GameObject AddChild(GameObject container, string prefabPath) 
	{
		if(prefabPath == null || prefabPath.Length < 1) return null;
		
		GameObject go = null;
		
		if(hash.Contains(prefabPath)){
			
			BetterList<GameObject> bl = (BetterList<GameObject>)hash[prefabPath];
			if(bl.size > 0) {
				GameObject ld = bl.Pop();
				// A popped entry that compares null, for example one destroyed while pooled, is
				// replaced by a freshly loaded instance.
				if(ld != null){
					ld.SetActive(true);
					go = ld;
				}else{
					ld = (GameObject)MonoBehaviour.Instantiate(ResourceFactory.Load(prefabPath));
					// The name is set to the path so returnToPool can find this instance's stack.
					ld.name = prefabPath;
					go = ld;
				}
			}else{
				GameObject ld = (GameObject)MonoBehaviour.Instantiate(ResourceFactory.Load(prefabPath));
				ld.name = prefabPath;
				go = ld;
			}
		}else{
			BetterList<GameObject> bl = new BetterList<GameObject>();
			hash.Add(prefabPath, bl);
			
			GameObject ld = (GameObject)MonoBehaviour.Instantiate(ResourceFactory.Load(prefabPath));
			ld.name = prefabPath;
			go = ld;
		}
		
        if (go != null) 
		{
            Transform t = go.transform;
            // Resetting the local transform after parenting makes a reused instance sit at the
            // container's origin, like a new one.
            t.parent = container.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
		
        return go;
    }
	
	public static void returnToPool(GameObject obj){
		// An object whose name is not a known path is destroyed rather than pooled.
		if(hash.Contains(obj.name)){
			obj.transform.parent = defaultParent.transform;
			obj.transform.localPosition = new Vector3(0,20000,0);
			obj.SetActive(false);
			BetterList<GameObject> bl = (BetterList<GameObject>)hash[obj.name];
			
			if(bl != null){
				// The Contains check keeps a repeated return from pushing the same instance twice.
				if(!bl.Contains(obj)) bl.Add(obj);
			}else{
				MonoBehaviour.Destroy(obj);
			}
			
		}else{
			MonoBehaviour.Destroy(obj);
		}
	}
	
	public static void Clear(){
		IEnumerator e = hash.Values.GetEnumerator();
		while (e.MoveNext())
		{
			BetterList<GameObject> bl = e.Current as BetterList<GameObject>;
			for(int i = 0; i < bl.size; i ++){
				MonoBehaviour.Destroy(bl[i]);
			}
			bl.Clear();
		}
		
		hash.Clear();
		defaultParent = null;
	}
}
