using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The popup after a premium package purchase: the package's name and what it gave ("list" of
/// itemid and count in the purchase reply).
/// </summary>
public class ShopPremiumPopUpManager : MonoBehaviour {
	private UILabel titleLabel;
	private UIGrid grid;

	void Awake() {
		titleLabel = transform.FindChild("LabelPanel/TitleLabel").GetComponent<UILabel>();
		grid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
	}

	public void init(JToken result) {
		titleLabel.text = Lang.getString(result.Value<string>("name"), false);
		ServerData.deleteItem(grid.gameObject);
		JArray list = result.Value<JArray>("list");
		if (list != null) {
			GameObject itemPrefab = ResourceFactory.Load("prefabs/battleinterface/stagecleardialog/stageItemSmall") as GameObject;
			for (int i = 0; i < list.Count; i++) {
				GameObject obj = NGUITools.AddChild(grid.gameObject, itemPrefab);
				obj.GetComponent<ItemSmallItem>().init(list[i].Value<string>("itemid"), list[i].Value<int>("count"));
			}
		}
		grid.Reposition();
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		Destroy(gameObject);
	}
}
