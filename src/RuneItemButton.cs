/*
 * Grid cell for a rune in ZodiacManager: it shows the rune icon, a grade background and a "+level"
 * label, and on click opens an info dialog in main mode or toggles the sell selection otherwise.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class RuneItemButton : MonoBehaviour {

	public ZodiacManager parent;
	private RuneModel model;

	private UISprite itemSprite;
	private UISprite bgSprite;
	private UILabel upgradeLabel;
	private GameObject sellSelectPanel;

	/// <summary>
	/// The background sprite name is built from the grade, so grade 3 gives "grade3"; level 0
	/// leaves the label empty.
	/// </summary>
	public void init(ZodiacManager parent, RuneModel model)
	{
		this.parent = parent;
		this.model = model;
		itemSprite.spriteName = model.runeId;
		bgSprite.spriteName = "grade" + model.grade;
		if(model.runeLevel > 0)
		{
			upgradeLabel.text = "+" + model.runeLevel;
		}
		else
		{
			upgradeLabel.text = string.Empty;
		}		
	}

	/// <summary>
	/// The sell mark changes only when the parent's selectAdd or selectSub returns true, so a
	/// refused change leaves the mark as it was.
	/// </summary>
	[SkipRename]
	private void clicked()
	{
		if(parent.currentDialogType == ZodiacManager.DAILOG_TYPE.MAIN_SELECT)
		{
			GameObject prefab = ResourceFactory.Load("prefabs/ZodiacDialog/runeItemInfoDialog") as GameObject;
			GameObject dialog = NGUITools.AddChild(ServerData.dialogPanel, prefab);
			dialog.GetComponent<RuneItemInfoManager>().init(parent, model);
		}
		else
		{
			if(sellSelectPanel.activeSelf)
			{
				// 리스트에서 제외시키는 처리.
				if(parent.selectSub(model))
				{
					sellSelectPanel.SetActive(false);
				}
			}
			else
			{
				// 리스트에 추가시키는 처리.
				if(parent.selectAdd(model))
				{
					sellSelectPanel.SetActive(true);
				}
			}							
		}

		// After either branch, an ad placement is shown when that feature flag is on and the
		// parent has an equipPanel.
		if(ServerData.isTapjoyOn && parent.equipPanel != null)
		{
			CCLog.Log("call Show Placement Hero_Rune_ClickRune");
			TapjoyUnityManager.showPlacement("Hero_Rune_ClickRune");
		}
	}

	/// <summary>
	/// Clears only the sell mark; the parent's selection list is not changed here.
	/// </summary>
	public void resetSelectObj()
	{
		sellSelectPanel.SetActive(false);
	}
	
	private void Awake()
	{
		itemSprite = transform.FindChild("SpriteBG/ItemSprite").GetComponent<UISprite>();
		bgSprite = transform.FindChild("SpriteBG/ItemBG").GetComponent<UISprite>();
		upgradeLabel = transform.FindChild("SpriteBG/UpgradeLabel").GetComponent<UILabel>();
		sellSelectPanel = transform.FindChild("SellSelectPanel").gameObject;
	}
}
