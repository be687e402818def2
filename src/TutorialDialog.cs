using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// One step of the guided tutorial: the guide's words, a pointer at what to tap, or a picture, as the
/// step's model says. A tap on the dialog moves the tutorial on (its name holds "tutorialPrefab").
/// </summary>
public class TutorialDialog : MonoBehaviour
{
	private TutorialModel model;
	private GameObject textObj;
	private GameObject pointerObj;
	private GameObject spriteObj;

	private void Awake()
	{
		textObj = transform.FindChild("TextPanel").gameObject;
		pointerObj = transform.FindChild("Pointer").gameObject;
		spriteObj = transform.FindChild("Sprite").gameObject;
	}

	public void init(TutorialModel model)
	{
		this.model = model;
		transform.localPosition = new Vector3(0f, 0f, model.z);

		textObj.SetActive(model.isText);
		if (model.isText) {
			textObj.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = Lang.getString(model.titleText);
			textObj.transform.FindChild("Label").GetComponent<UILabel>().text = Lang.getString(model.labelText);
			textObj.transform.FindChild("NameLabel").GetComponent<UILabel>().text = Lang.getString(model.npcName);
			textObj.transform.localPosition = new Vector3(model.isLeft ? -300f : (model.isRight ? 300f : 0f), -220f, 0f);
		}

		pointerObj.SetActive(model.isPointer);
		if (model.isPointer) {
			pointerObj.transform.localPosition = new Vector3(model.pointerX, model.pointerY, 0f);
			pointerObj.transform.localScale = new Vector3(model.pointerScaleX, model.pointerScaleY, 1f);
		}

		spriteObj.SetActive(model.isSprite);
		if (model.isSprite) {
			NGUITools.AddChild(spriteObj, ResourceFactory.Load(model.spritePath) as GameObject);
		}
		if (model.addPrefab != null && model.addPrefab.Length > 0) {
			NGUITools.AddChild(gameObject, ResourceFactory.Load(model.addPrefab) as GameObject);
		}
	}

	/// <summary>A forced step waits for its target to be tapped; the others go on with a tap anywhere.</summary>
	[SkipRename]
	private void clicked()
	{
		if (model == null || model.isForced || !model.isNext) {
			return;
		}
		if (model.isClose) {
			Destroy(gameObject);
		}
		TutorialManager.tutorialmanager.next(gameObject.name);
	}
}
