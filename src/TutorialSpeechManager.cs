using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

/// <summary>
/// The guide's speech in the tutorial battle. The prefab lists the language keys of the lines said
/// before the fight and after it; a tap shows the next line, and after the last one the battle goes
/// on: the fight starts, or the first hero is chosen.
/// </summary>
public class TutorialSpeechManager : MonoBehaviour
{
	public string[] startSpeechKeys = new string[0];
	public string[] endSpeechKeys = new string[0];

	private TutorialBattleManager battle;
	private string[] lines;
	private int lineIndex;
	private bool isEnd;
	private UILabel speechLabel;

	private void Awake()
	{
		speechLabel = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void startSpeech(TutorialBattleManager battle)
	{
		begin(battle, startSpeechKeys, false);
	}

	public void endSpeech(TutorialBattleManager battle)
	{
		begin(battle, endSpeechKeys, true);
	}

	private void begin(TutorialBattleManager battle, string[] keys, bool isEnd)
	{
		this.battle = battle;
		this.lines = keys;
		this.isEnd = isEnd;
		lineIndex = -1;
		next();
	}

	[SkipRename]
	private void next()
	{
		lineIndex++;
		if (lineIndex < lines.Length) {
			speechLabel.text = Lang.getString(lines[lineIndex]);
			return;
		}
		if (isEnd) {
			// The fight is over: the units step aside for the choice of the first hero.
			battle.hideMyUnits();
			GameObject choice = NGUITools.AddChild(transform.parent.gameObject, ResourceFactory.Load("prefabs/CharacterDialog/CharacterDetailDialog") as GameObject);
			choice.GetComponent<CharacterDetailDialog>().startTween();
		} else {
			battle.startFirstBattle();
		}
		Destroy(gameObject);
	}
}
