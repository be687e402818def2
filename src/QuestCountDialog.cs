using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The short notice of a quest's progress shown after a battle or a mission: the quest title and
/// progress/clearcount. It fades out by itself.
/// </summary>
public class QuestCountDialog : MonoBehaviour
{
	private UILabel titleLabel;
	private UILabel countLabel;

	void Awake()
	{
		titleLabel = transform.FindChild("TitleLabel").GetComponent<UILabel>();
		countLabel = transform.FindChild("CountLabel").GetComponent<UILabel>();
	}

	public void init(JToken questToken)
	{
		QuestModel model = new QuestModel();
		model.init(questToken);
		titleLabel.text = Lang.getString(model.title, false);
		countLabel.text = (model.progress >= model.clearcount ? model.clearcount : model.progress) + "/" + model.clearcount;
		StartCoroutine(delayClose());
	}

	IEnumerator delayClose()
	{
		yield return new WaitForSeconds(1.5f);
		TweenAlpha.Begin(gameObject, 0.5f, 0f);
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
