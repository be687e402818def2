/*
 * Shows a battle tutorial pop-up that pauses the game while it is open. init records the tutorial
 * kind, the unit and the current time scale, then sets the scale to zero. close puts the saved
 * scale back, lets the unit resume, notifies the battle interface and destroys the pop-up. check
 * flips a per-user PlayerPrefs flag for the kind shown and mirrors it on a check mark.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class BattlePopUpTutorialManager : MonoBehaviour
{
	public enum TUTORIALTYPE
	{
		PERFECTCANCEL,
		CHARGE,
		AIM,
		SKILLCANCEL
	}

	private GameObject checkSprite;
	private BattlePopUpTutorialManager.TUTORIALTYPE currentType;
	private float beforeTimeScale;
	private bool replayCheck;
	private UnitManager unit;
	private bool forecdTimeScale;

    public void init(BattlePopUpTutorialManager.TUTORIALTYPE currentType, UnitManager unit)
    {
		this.currentType = currentType;
		this.unit = unit;
		// Saved so close restores whatever scale was running instead of assuming 1.
		this.beforeTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		this.checkSprite.SetActive(false);
		// Starts tiny so the scale-up animation grows it to full size.
		base.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(base.gameObject, true, true);
    }

	private void check()
	{
		// The key is the kind name plus the user id, e.g. "AIM_" followed by the uid, so each
		// account keeps its own flag.
		string type = string.Empty;
		switch (this.currentType)
		{
		case BattlePopUpTutorialManager.TUTORIALTYPE.PERFECTCANCEL:
			type = "PERFECTCANCEL_" + EVNEREN.ServerData.uid;
			break;
		case BattlePopUpTutorialManager.TUTORIALTYPE.CHARGE:
			type = "CHARGE_" + EVNEREN.ServerData.uid;
			break;
		case BattlePopUpTutorialManager.TUTORIALTYPE.AIM:
			type = "AIM_" + EVNEREN.ServerData.uid;
			break;
		case BattlePopUpTutorialManager.TUTORIALTYPE.SKILLCANCEL:
			type = "SKILLCANCEL_" + EVNEREN.ServerData.uid;
			break;
		}

		// replayCheck starts false, so the first call stores 1 and shows the mark, and a second
		// call stores 0 and hides it.
		if (this.replayCheck)
		{
			PlayerPrefs.SetInt(type, 0);
			this.replayCheck = false;
		}
		else
		{
			PlayerPrefs.SetInt(type, 1);
			this.replayCheck = true;
		}

		this.checkSprite.SetActive(this.replayCheck);
	}

    private void Update()
    {
		//퍼펙트 캔슬과 차지 그리고 에임은 위치가 고정이라서 레드박스 위치가 변경되지 않는한 안 움직인다.
		//스킬의 경우는 몹에 따라서 캔슬포즈 위치시간이 다르기 때문에 변경될 수 있다.
		if (!this.forecdTimeScale && this.currentType == BattlePopUpTutorialManager.TUTORIALTYPE.SKILLCANCEL
			&& Time.timeScale > 0)
		{
			Time.timeScale = 0;
		}
    }

	public void close()
	{
		// Set before restoring the scale so Update does not force the pause back on.
		this.forecdTimeScale = true;
		Time.timeScale = this.beforeTimeScale;

		if (this.currentType == BattlePopUpTutorialManager.TUTORIALTYPE.PERFECTCANCEL)
		{
			//펏캔 다시 재개
			if (this.unit != null)
				this.unit.resumePerfectCancel();
		}
		else if (this.currentType == BattlePopUpTutorialManager.TUTORIALTYPE.SKILLCANCEL)
		{
			if (this.unit != null)
				this.unit.releaseSkillPause();
		}

		GameObject maskDialog = GameObject.Find("DialogPanel");
		if (maskDialog != null)
			EVNEREN.ServerData.deleteItem(maskDialog);
		
		// Perfect cancel gets its own callback, and other kinds get the plain cancel callback
		// because the unit has already resumed above.
		if (this.currentType == BattlePopUpTutorialManager.TUTORIALTYPE.PERFECTCANCEL)
		{
			GameObject go = GameObject.Find("BattleInterface");
			if (go != null)
				go.SendMessage("cancelCallbackForPerfectCancel", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			//캔슬만 오버라이딩해서 보냄. 재개는 이미 여기서 하기 때문에.
			GameObject go = GameObject.Find("BattleInterface");
			if (go != null)
				go.SendMessage("cancelCallback", SendMessageOptions.DontRequireReceiver);
		}

		Destroy(this.gameObject);
	}
	
	private void Awake()
	{
		// Cached in Awake so init can hide it.
		this.checkSprite = this.transform.FindChild("ButtonPanel").FindChild("CheckButton").FindChild("checkSprite").gameObject;
	}
}
