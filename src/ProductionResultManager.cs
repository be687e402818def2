/*
 * Plays a three-stage reveal effect, then spawns one ProductionResultItem per entry of the result
 * array into a grid. init stores the array and starts the timed coroutine. skip either jumps
 * straight to the final state or, once results are shown, destroys the window. isResult makes sure
 * the items and the sound are produced once.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using WingsNetwork;
using Newtonsoft.Json;
using AssetBundles;

public class ProductionResultManager : MonoBehaviour {
	GameObject gridObj;
	UIGrid grid;

	GameObject evolve1Obj;
	GameObject evolve2Obj;
	GameObject evolve3Obj;

	bool isResult;
	JArray resultItemList;
	IEnumerator effectRoutine;

	void Awake () {
		gridObj = transform.FindChild ("GridPanel/Grid").gameObject;
		grid = transform.FindChild ("GridPanel/Grid").GetComponent<UIGrid>();

		evolve1Obj = transform.FindChild ("evolution").gameObject;
		evolve2Obj = transform.FindChild ("evolutionLight1").gameObject;
		evolve3Obj = transform.FindChild ("EcBackground1").gameObject;
	}

	public void init(JArray resultList) {
		resultItemList = resultList;
		effectRoutine = effectStart ();
		StartCoroutine (effectRoutine);
	}

	[Beebyte.Obfuscator.SkipRename]
	void skip() {
		if (!isResult) {
			if (effectRoutine != null)
				StopCoroutine(effectRoutine);
			evolve1Obj.SetActive(false);
			evolve2Obj.SetActive(false);
			evolve3Obj.SetActive(true);
			setResultItem();
			EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/equip_enhance") as AudioClip,1.0f);
		} else {
			close();
		}
	}

	/// <summary>
	/// Guarded by isResult so the coroutine's finish and a skip cannot both add the items.
	/// </summary>
	void setResultItem() {
		if (isResult)
			return;
		isResult = true;
		CCLog.Log("iam count") ;
		GameObject productionItemObj = ResourceFactory.Load ("prefabs/InvenItem/ProductionItem/productionResultItem") as GameObject;
		for (int i = 0; i < resultItemList.Count; i++) {
			JToken obj = resultItemList[i];
			
			GameObject go = NGUITools.AddChild (gridObj, productionItemObj);
			go.GetComponent<ProductionResultItem>().init(obj);
		}
		grid.Reposition();

	}

	/// <summary>
	/// The first effect shows for 1.5 s and the second for 0.3 s, then the final background stays
	/// on. Results therefore appear about 1.8 s after init unless skip runs first.
	/// </summary>
	IEnumerator effectStart() {
		evolve1Obj.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		evolve1Obj.SetActive(false);
		evolve2Obj.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		evolve2Obj.SetActive(false);
		evolve3Obj.SetActive(true);
		if (!isResult) {
			EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/equip_enhance") as AudioClip,1.0f);
			setResultItem();
		}

	}

	void close() {
		Object.Destroy (gameObject);
	}

}
