/*
 * Drives one chapter shortcut button on the world map. Awake caches child objects, init stores the
 * chapter data and sets up the visuals, and a click tells the owning dialog to move to that
 * chapter and report the shortcut click. init must run before clicked, because clicked uses
 * worldDlg.
 */
using UnityEngine;

public class ShortCutButton : MonoBehaviour {

	int           chapterNum = 0;
	int 	      selectedChapter = 0;
	bool          isDiffcultMode = false;
	UILabel  	  chapterNameLabel;
	GameObject    difficultyPanelObj;
	GameObject    selectSpriteObj;
	WorldMapDIalog  worldDlg;

	void Awake()
	{
		Transform t = transform;

		chapterNameLabel 		= t.FindChild ("NameLabel").GetComponent<UILabel>();
		difficultyPanelObj		= t.FindChild ("DifficultyPanel").gameObject;
		selectSpriteObj			= t.FindChild ("SelectSprite").gameObject;
	}

	public void init(int chapterNum, string chapterNameTxt, bool isDiffcultMode, int selectedChapter, WorldMapDIalog worldDlg)
	{
		this.chapterNum = chapterNum;
		this.selectedChapter = selectedChapter;
		this.isDiffcultMode = isDiffcultMode;
		this.chapterNameLabel.text = chapterNum.ToString();
		this.worldDlg = worldDlg;

		// The difficulty badge shows only when the dialog is in difficult mode and this chapter's
		// flag is set. In normal mode the else branch passes false. For example, dialog difficult
		// with flag false gives hidden, and dialog normal with flag true also gives hidden.
		if(worldDlg.IsDiffcultMode){
			difficultyPanelObj.SetActive(isDiffcultMode);
		}else{
			difficultyPanelObj.SetActive(worldDlg.IsDiffcultMode);
		}

		// The selection highlight appears only on the button whose chapter equals selectedChapter.
		selectSpriteObj.SetActive (chapterNum == selectedChapter);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void clicked()
	{
		// The order is moveChapter first, then shortCutClicked.
		worldDlg.moveChapter (chapterNum);
		worldDlg.shortCutClicked ();
	}
}
