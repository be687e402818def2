using UnityEngine;
using EVNEREN;

/// <summary>
/// One row of the chat list. A tap on a system row about a unit or an accessory someone got opens
/// that unit's or accessory's details.
/// </summary>
public class MultiSystemButton : MonoBehaviour
{
	private ChatModel model;
	private UILabel chatLabel;

	void Awake()
	{
		chatLabel = GetComponent<UILabel>();
	}

	public void init(ChatModel model)
	{
		this.model = model;
		chatLabel.text = model.content;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClick()
	{
		showChatInfo(model);
	}

	/// <summary>
	/// Shared with OneLineSystemButton, the ticker line.
	/// </summary>
	public static void showChatInfo(ChatModel model)
	{
		if(model == null) {
			return;
		}
		if(model.funcType == ChatModel.FUNC_TYPE.GET_UNIT) {
			UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[model.unitid] as UnitBaseStatModel;
			GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/chatUnitDescItem") as GameObject);
			obj.GetComponent<ChatUnitDescItem>().initStatModel(stat, model.unitid.Substring(0, model.unitid.Length - 1), model.grade.ToString());
		}
		else if(model.funcType == ChatModel.FUNC_TYPE.GET_EQUIPMENT && model.accInfo != null) {
			GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/INTERFACE/chatItemInfoPopup") as GameObject);
			obj.GetComponent<ChatItemInfoPopUpManager>().init(model.accInfo);
		}
	}
}
