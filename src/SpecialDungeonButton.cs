/*
 * One button in the special dungeon list: init binds it to the dialog and an id, sets the
 * localized title and the background sprite "specialdungeon" plus the id, and a click sends the id
 * to the dialog.
 */
using Beebyte.Obfuscator;
using EVNEREN;
using UnityEngine;

public class SpecialDungeonButton : MonoBehaviour
{
	private SpecialDungeonDialog parentDlg;
	
	public int dungeonId;
	private GameObject selectedObj;
	private UISprite bgSprite;
	private UILabel titleLabel;
	
	private bool isSelected = false;

	void Awake()
	{
		Transform tf = transform;
		selectedObj = tf.FindChild("SelectPanel").gameObject;
		bgSprite = tf.FindChild("buttonBG").GetComponent<UISprite>();
		titleLabel = tf.FindChild("TitleLabel").GetComponent<UILabel>();

		isSelected = false;
	}
	
	public void init(SpecialDungeonDialog dungeonDlg, int dungeonId, string title)
	{
		parentDlg = dungeonDlg;
		this.dungeonId = dungeonId;
		
		titleLabel.text = Lang.getString(title, false);

		bgSprite.spriteName = "specialdungeon" + dungeonId;
	}
	
	public void selectedButton(bool isSelected)
	{
		this.isSelected = isSelected;
		selectedObj.SetActive(isSelected);
	}
	
	/// <summary>
	/// parentDlg is set only in init, so init has to run before any click.
	/// </summary>
	[SkipRename]
	private void clicked()
	{
		parentDlg.selectDungeon(dungeonId);
	}
}
