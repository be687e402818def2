using UnityEngine;
using EVNEREN;

/// <summary>
/// The adventure map: one chapter of twelve stages at a time, the chapter shortcuts and the normal
/// or difficult mode. A stage opens the stage information dialog (which loads the stage from the
/// server); a difficult stage is asked for as 10000 plus its number.
/// </summary>
public class WorldMapDIalog : MonoBehaviour
{
	private const int STAGE_COUNT = 12;
	private const int HARD_OFFSET = 10000;

	public bool isSwipe { get; set; }
	public Vector2 startPos { get; set; }
	public bool IsDiffcultMode { get; set; }

	private int currentChapter = 1;

	private UILabel chapterLabel;
	private GameObject stagePanel;
	private GameObject shortCutPanel;
	private GameObject shortCutGrid;

	void Awake()
	{
		chapterLabel = transform.FindChild("ChapterLabel").GetComponent<UILabel>();
		stagePanel = transform.FindChild("StagePanel").gameObject;
		shortCutPanel = transform.FindChild("ShortCutPanel").gameObject;
		shortCutGrid = shortCutPanel.transform.FindChild("Grid").gameObject;
		shortCutPanel.SetActive(false);
	}

	/// <summary>
	/// shortcutStageNum, when not 0, opens that stage's chapter and its information at once. Back from
	/// a battle (STAGELOAD), the stage the result dialog chose (NEXTSTAGELOAD, nextStageNum) opens, or
	/// the chapter it saved.
	/// </summary>
	public void init(InterfaceManager parent, int shortcutStageNum)
	{
		isSwipe = true;
		if(shortcutStageNum <= 0 && ServerData.NEXTSTAGELOAD) {
			shortcutStageNum = ServerData.nextStageNum;
		}
		ServerData.STAGELOAD = false;
		ServerData.NEXTSTAGELOAD = false;
		if(shortcutStageNum > 0) {
			IsDiffcultMode = shortcutStageNum >= HARD_OFFSET;
			int stageNum = shortcutStageNum % HARD_OFFSET;
			moveChapter(stageNum / 100);
			openStage(stageNum);
		}
		else {
			int savedChapter = PlayerPrefs.GetInt(ServerData.uid + "chapterNum");
			moveChapter(savedChapter > 0 ? savedChapter : getOpenStage(false) / 100);
		}
	}

	/// <summary>
	/// The highest stage the player may enter: the one after the last cleared.
	/// </summary>
	private int getOpenStage(bool isHard)
	{
		int cleared = isHard ? ServerData.stageNumHard % HARD_OFFSET : ServerData.stageNum;
		if(cleared <= 0) {
			return 101;
		}
		if(cleared % 100 >= STAGE_COUNT) {
			return (cleared / 100 + 1) * 100 + 1;
		}
		return cleared + 1;
	}

	public void moveChapter(int chapter)
	{
		int lastChapter = getOpenStage(IsDiffcultMode) / 100;
		currentChapter = Mathf.Clamp(chapter, 1, lastChapter);
		chapterLabel.text = currentChapter.ToString();

		ServerData.deleteItem(stagePanel);
		GameObject stagePrefab = ResourceFactory.Load("prefabs/WorldMapDIalog/stageButton") as GameObject;
		int openStage = getOpenStage(IsDiffcultMode);
		for(int i = 1; i <= STAGE_COUNT; i++) {
			int stageNum = currentChapter * 100 + i;
			GameObject button = NGUITools.AddChild(stagePanel, stagePrefab);
			button.name = stageNum.ToString();
			button.transform.localPosition = new Vector3(-550 + (i - 1) * 100, 0, 0);
			button.transform.FindChild("StageLabel").GetComponent<UILabel>().text = currentChapter + "-" + i;
			button.transform.FindChild("LockSprite").gameObject.SetActive(stageNum > openStage);
			UIButtonMessage message = button.GetComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "stageClicked";
		}
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void stageClicked(GameObject button)
	{
		openStage(int.Parse(button.name));
	}

	private void openStage(int stageNum)
	{
		GameObject dialog = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/StageInfoDialog/StageInfoDialog") as GameObject);
		int requestStageNum = IsDiffcultMode ? stageNum + HARD_OFFSET : stageNum;
		dialog.GetComponent<StageInfoDialog>().init(stageNum, requestStageNum, this, stageNum <= getOpenStage(IsDiffcultMode));
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void nextChapter()
	{
		moveChapter(currentChapter + 1);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void prevChapter()
	{
		moveChapter(currentChapter - 1);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void modeChanged()
	{
		IsDiffcultMode = !IsDiffcultMode;
		moveChapter(currentChapter);
	}

	/// <summary>
	/// Opens the chapter list: one shortcut per open chapter.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void shortCutOpen()
	{
		ServerData.deleteItem(shortCutGrid);
		GameObject prefab = ResourceFactory.Load("prefabs/WorldMapDIalog/shortCutButton") as GameObject;
		int lastChapter = getOpenStage(IsDiffcultMode) / 100;
		for(int chapter = 1; chapter <= lastChapter; chapter++) {
			GameObject obj = NGUITools.AddChild(shortCutGrid, prefab);
			obj.GetComponent<ShortCutButton>().init(chapter, chapter.ToString(), IsDiffcultMode, currentChapter, this);
		}
		shortCutGrid.GetComponent<UIGrid>().Reposition();
		shortCutPanel.SetActive(true);
	}

	public void shortCutClicked()
	{
		shortCutPanel.SetActive(false);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void close()
	{
		ServerData.dialogFadeIn(false, true);
		Destroy(gameObject);
	}
}
