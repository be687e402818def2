/*
 * Confirmation popup shown before training starts. init keeps the parent and the unit's token and
 * shows a small unit card at y 60. ok hands the same token to the parent's trainingStartExe and
 * destroys the popup. In the training tutorial, init and ok each advance the tutorial one step.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;
using JsonFx.Json;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitTrainingStartPopUpManager : MonoBehaviour {

	private UnitTrainingInfoManager parent;
	private Newtonsoft.Json.Linq.JToken result;
	// Use this for initialization
	public void init (UnitTrainingInfoManager parent, Newtonsoft.Json.Linq.JToken result) {
		this.parent = parent;
		this.result = result;

		GameObject pre = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
		GameObject obj = NGUITools.AddChild (gameObject, pre);
		obj.GetComponent<UnitSmallItem> ().init (result, false, false , true);
		obj.GetComponent<UnitSmallItem> ().initAddPanel (GameObject.Find ("PopUp"));
		obj.transform.localPosition = new Vector3 (0, 60, 0);
		
		if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.TRAINING)
			ServerData.nextTutorial (gameObject.name);
	}

	void ok () {
		if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.TRAINING)
			ServerData.nextTutorial (gameObject.name);
		
		parent.trainingStartExe (result);
		close ();
	}

	void close () {
		Destroy(gameObject);
	}

	void Awake () {

	}
}
