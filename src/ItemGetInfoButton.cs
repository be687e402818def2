using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One stage where an item drops, in the item's "where to get" list. A stage the player has
/// reached (mystagenum, or hardstagenum for a difficult stage) opens the adventure map at it.
/// </summary>
public class ItemGetInfoButton : MonoBehaviour
{
	private const int HARD_OFFSET = 10000;

	private GameObject disableObj;
	private UILabel stageLabel;

	private int stageNum;
	private bool isOpen;

	void Awake()
	{
		disableObj = transform.FindChild("disable").gameObject;
		stageLabel = transform.FindChild("StageLabel").GetComponent<UILabel>();
	}

	public void init(JToken stage, int myStageNum, int hardStageNum, BaseItemModel item)
	{
		stageNum = stage.Value<int>("stagenum");
		bool isHard = stageNum >= HARD_OFFSET;
		isOpen = isHard ? stageNum <= hardStageNum + 1 : stageNum <= myStageNum + 1;
		disableObj.SetActive(!isOpen);
		stageLabel.text = Lang.getString(stage.Value<string>("stagename"), false);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clicked()
	{
		if(!isOpen) {
			return;
		}
		ServerData.deleteItem(GameObject.Find("DialogPanel"));
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.townmanager.info.adventure(stageNum);
	}
}
