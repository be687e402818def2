/*
 * Shows one difficulty entry in the daily stage list. init reads the difficulty, its name, the
 * unlock condition and the lock flag from a server token, and sets the sprite, label and lock
 * icon. A lock value of 1 means unlocked. When the entry is clicked, select either asks the parent
 * manager for that difficulty's info or shows the condition as a toast.
 */
using UnityEngine;
using WOSDataTable;
using LegacyWOS;
using WOSBattleInterface;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class DailyStageItem : MonoBehaviour {
	
	private DailyStageManager parent;
	
	private UISprite difficultySprite;
	private UILabel difficultyLabel;
	private GameObject lockSprite;
	
	
	private int difficulty;
	private string diffyname;
	private string condition;
	private string conditiondesc;
	private int lockCondition;
	
	private GameObject on;
	private GameObject off;
	
	public void init(JToken result, bool isSelect, DailyStageManager parent) {
		
		this.parent = parent;
		
		difficulty = result.Value<int>("difficulty");
		diffyname = result.Value<string>("diffyname");
		condition = result.Value<string>("condition");
		conditiondesc = result.Value<string>("conditiondesc");
		lockCondition = result.Value<int>("lock");
		
		difficultySprite.spriteName = "dungeon_level" + difficulty;
		difficultySprite.MakePixelPerfect();
		// Below difficulty 5, the name is used as the text itself. At 5 and above, it is treated
		// as a Lang key.
		if(difficulty < 5) {
			difficultyLabel.text = diffyname;
		} else {
			difficultyLabel.text = Lang.getString(diffyname, false);
		}
		
		// A locked entry shows its condition in place of its name, using the same below-5 rule.
		if(lockCondition == 1) {
			lockSprite.SetActive(false);
		} else {
			
			lockSprite.SetActive(true);
			
			if(difficulty < 5) {
				difficultyLabel.text = condition;
			} else {
				difficultyLabel.text = Lang.getString(condition, false);
			}
			
		}
		
		
		// Only an entry that is both selected and unlocked gets highlighted and reports to the
		// parent. In every other case on/off stay as they were.
		if(isSelect && lockCondition == 1) {
			parent.setLockInfo(lockCondition, conditiondesc);
			on.SetActive(true);
			off.SetActive(false);
		}
	}
	
    [SkipRename]
	private void select() {

		if(lockCondition == 1) {
			parent.getInfo(difficulty);
		} else {
			// Destroys any earlier toast first, so only one condition toast shows at a time.
			if(parent.toast != null) {
				Destroy(parent.toast);
			}
			parent.toast = ServerData.showToast(conditiondesc, false);
		}
	}
	
	void Awake() {
		difficultySprite = transform.FindChild("difficultySprite").GetComponent<UISprite>();
		difficultyLabel = transform.FindChild("difficultyLabel").GetComponent<UILabel>();
		lockSprite = transform.FindChild("lockSprite").gameObject;
		
		on = transform.FindChild("on").gameObject;
		off = transform.FindChild("off").gameObject;
	}
}
