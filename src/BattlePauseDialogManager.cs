/*
 * Pause dialog for stage battles: it shows the stage name, the narration and three star
 * conditions, each lit or greyed by whether it has been cleared. Awake caches labels and sprites
 * found by name under labelPanel and spritePanel, and init fills them. pauseButtonClicked calls
 * init right after instantiation, when Awake has already run. Resume sends cancelCallback to the
 * interface. Giving up turns auto-stage off and sends closeCallback.
 */
using Beebyte.Obfuscator;
using System;
using UnityEngine;
using EVNEREN;

public class BattlePauseDialogManager : MonoBehaviour
{
	private BattleStarConditionModel model;

	private GameObject callbackObj;

	private UILabel nameLabel;

	private Transform labelPanel;

	private Transform spritePanel;

	private UILabel conditionLabel1;

	private UILabel conditionLabel2;

	private UILabel conditionLabel3;

	private UILabel narationLabel;

	private UISprite starSprite1;

	private UISprite starSprite2;

	private UISprite starSprite3;

	private void Awake()
	{
		this.labelPanel = base.transform.FindChild("labelPanel");
		this.spritePanel = base.transform.FindChild("spritePanel");
		this.conditionLabel1 = this.labelPanel.FindChild("conditionLabel1").GetComponent<UILabel>();
		this.conditionLabel2 = this.labelPanel.FindChild("conditionLabel2").GetComponent<UILabel>();
		this.conditionLabel3 = this.labelPanel.FindChild("conditionLabel3").GetComponent<UILabel>();
		this.narationLabel = this.labelPanel.FindChild("narationLabel").GetComponent<UILabel>();
		this.starSprite1 = this.spritePanel.FindChild("starSprite1").GetComponent<UISprite>();
		this.starSprite2 = this.spritePanel.FindChild("starSprite2").GetComponent<UISprite>();
		this.starSprite3 = this.spritePanel.FindChild("starSprite3").GetComponent<UISprite>();
		this.nameLabel = this.labelPanel.FindChild("stageLabel").GetComponent<UILabel>();
	}

	private void Start()
	{
		base.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(base.gameObject, true, true);
	}

	/// <summary>
	/// A null model leaves the stars and condition labels as the prefab sets them. Each condition
	/// text is prefixed with an NGUI colour tag: [ffbb33] when cleared and [828282] when not. If
	/// starClear2 is false, for example, star 2 uses gradeStar0 and label 2 starts with [828282].
	/// </summary>
	public void init(GameObject callback, string stagename, string narration = "", BattleStarConditionModel model = null)
	{
		this.model = model;
		this.callbackObj = callback;
		this.nameLabel.text = stagename;
		this.narationLabel.text = narration;
		if (model != null)
		{
			string colorTag1 = string.Empty;
			string colorTag2 = string.Empty;
			string colorTag3 = string.Empty;
			if (model.starClear1)
			{
				this.starSprite1.spriteName = "gradeStar";
				colorTag1 = "[ffbb33]";
			}
			else
			{
				this.starSprite1.spriteName = "gradeStar0";
				colorTag1 = "[828282]";
			}
			if (model.starClear2)
			{
				this.starSprite2.spriteName = "gradeStar";
				colorTag2 = "[ffbb33]";
			}
			else
			{
				this.starSprite2.spriteName = "gradeStar0";
				colorTag2 = "[828282]";
			}
			if (model.starClear3)
			{
				this.starSprite3.spriteName = "gradeStar";
				colorTag3 = "[ffbb33]";
			}
			else
			{
				this.starSprite3.spriteName = "gradeStar0";
				colorTag3 = "[828282]";
			}
			this.conditionLabel1.text = colorTag1 + model.getConditionScript(1);
			this.conditionLabel2.text = colorTag2 + model.getConditionScript(2);
			this.conditionLabel3.text = colorTag3 + model.getConditionScript(3);
		}
		CCLog.Log("string is : " + Lang.getString("CL01505", false));
	}

	[SkipRename]
	public void resumeClicked()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		if (this.callbackObj != null)
		{
			this.callbackObj.SendMessage("cancelCallback", SendMessageOptions.DontRequireReceiver);
		}
	}

	[SkipRename]
	private void closeClicked()
	{
		// Blocked with a toast during a tutorial dialog or at tutorial step T13. Otherwise it acts
		// only when the callback object has a StageBattleInterface whose battle is still running;
		// if not, nothing happens and the dialog stays open.
		if (!ServerData.isTutorialDialog && TutorialManager.tutorialmanager.getCurrentStep() != TutorialFactory.TUTORIALSTEP.T13)
		{
			StageBattleInterface component = this.callbackObj.GetComponent<StageBattleInterface>();
			if (component != null && !component.getBattlemanager().getIsBattleFinished())
			{
				// Clears auto-stage both in memory and in the per-user PlayerPrefs key before
				// closing.
				ServerData.isAutoStage = false;
				PlayerPrefs.SetInt("AUTOSTAGE" + ServerData.uid, 0);
				UnityEngine.Object.Destroy(base.gameObject);
				if (this.callbackObj != null)
				{
					this.callbackObj.SendMessage("closeCallback", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else
		{
			ServerData.showToast(Lang.getString("CL01505", false), true);
		}
	}

	[SkipRename]
	private void detailClicked()
	{
		// Opens the option info dialog on DialogPanel and leaves this pause dialog open.
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/OptionInfoDialog") as GameObject);
	}
}
