/*
 * Shows the end-of-raid result dialog. Awake caches the child labels, then init must be called
 * with the battle's figures to fill them, and Start pops the dialog up from a tenth of its size.
 * init also keeps the damage, unit list and battle type for the button handlers, which either open
 * a detail dialog or return to the town scene.
 */
using UnityEngine;

public class PersonalRaidResultManager : MonoBehaviour
{
	private const int limitTime = 180;
	
	Transform labelPanel;
	UILabel rankLabel;
	UILabel timeLabel;
	UILabel damageLabel;
	UILabel winLabel;
	long totalDamage; 
	BetterList<UnitManager> myUnitList;
	
	string currentBattleType;
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void home()
	{
		// Both exits clear RAIDCHECK before loading the town, but only raid() also raises the load
		// flag for the finished battle type.
		EVNEREN.ServerData.RAIDCHECK = false;
		EVNEREN.ServerData.SceneLoading(3,"town",true);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void raid()
	{
		if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
		{
			EVNEREN.ServerData.nextTutorial(gameObject.name);
		}
		// Battle types other than PERSONALRAID and GUILDRAID set no load flag but still go back to
		// town.
		if(currentBattleType.CompareTo("PERSONALRAID") == 0)
		{
			EVNEREN.ServerData.PRAIDLOAD = true;
		}
		else if(currentBattleType.CompareTo("GUILDRAID") == 0)
		{
			EVNEREN.ServerData.GUILDRAIDLOAD = true;
		}
		
		EVNEREN.ServerData.RAIDCHECK = false;
		EVNEREN.ServerData.SceneLoading(3,"town",true);
	}

	public void init(long damage, int rank, int time, bool win, string currentBattleType, BetterList<UnitManager> myUnitList)
	{
		totalDamage = damage;
		this.currentBattleType = currentBattleType;
		this.myUnitList = myUnitList;
		damageLabel.text = EVNEREN.ServerData.getNumberFormatComma((int)damage);
		rankLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00139"),EVNEREN.ServerData.getNumberFormatComma(rank));
		// The displayed time is capped at limitTime, so a time of 200 is shown as 180.
		if(time >= limitTime)
		{
			time = limitTime;	
		}
		timeLabel.text = EVNEREN.ServerData.TimeText2(time);
		if(win)
		{
			winLabel.gameObject.SetActive(true);
		}
		
		EVNEREN.ServerData.addGuideMissionProgress();
		
		if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID)
		{
			EVNEREN.ServerData.nextTutorial(gameObject.name);
		}
	}
	
	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(0.1f,0.1f,1);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}
	
	void Awake()
	{
		labelPanel = transform.FindChild("labelPanel");
		rankLabel = labelPanel.FindChild("rankLabel").GetComponent<UILabel>();
		timeLabel = labelPanel.FindChild("timeLabel").GetComponent<UILabel>();
		damageLabel = labelPanel.FindChild("damageLabel").GetComponent<UILabel>();
		winLabel = labelPanel.FindChild("winLabel").GetComponent<UILabel>();
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void battleInfoClicked()
	{
		// The detail dialog is added to this dialog's parent rather than to this dialog. It
		// receives the damage and units that init stored.
		GameObject win = NGUITools.AddChild(transform.parent.gameObject,ResourceFactory.Load("prefabs/PersonalRaid/personalRaidDetailDialog") as GameObject);
		win.GetComponent<PersonalRaidDetailViewDialog>().init(totalDamage,myUnitList);
	}
}
