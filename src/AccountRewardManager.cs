/*
 * Runs a reward window whose content comes from the FAMILYLEVELREWARD endpoint and is rebuilt on
 * each reply. Awake finds the widgets and calls getInfo. getInfo, rewardSExe and rewardN each post
 * a JSON request with command "load" and route the reply to ServerConnect. ServerConnect rebuilds
 * up to three special-reward posters and a grid of AccountRewardItem rows, then sets
 * ServerData.newFamilyReward. currentSpecialCount holds the poster on show; the banner methods and
 * left and right change it and slide moveObj to match. setUnitPoster stores each poster's
 * condition value and claimable flag, and rewardS1 to rewardS3 check these before asking the
 * server to claim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class AccountRewardManager : MonoBehaviour
{
	private Transform buttonPanel;

	private Transform labelPanel;

	private Transform unitPoster;

	private GameObject unitPanel;

	private Transform gridPanel;

	private UIGrid grid;

	private UIScrollView scrollView;

	private GameObject gridObject;

	private GameObject firstButton;

	private GameObject secondButton;

	private GameObject thirdButton;

	private GameObject firstRewardButton;

	private GameObject firstDescButton;

	private GameObject firstCompleteButton;

	private GameObject secondRewardButton;

	private GameObject secondDescButton;

	private GameObject secondCompleteButton;

	private GameObject thirdRewardButton;

	private GameObject thirdDescButton;

	private GameObject thirdCompleteButton;

	private GameObject moveObj;

	private UISprite rewardButtonSprtie;

	private UILabel titleLabel;

	private UILabel firstLabel;

	private UILabel secondLabel;

	private UILabel thirdLabel;

	private Transform condition;

	private UISprite starSprite1;

	private UISprite starSprite2;

	private UISprite starSprite3;

	private UISprite starSprite4;

	private UISprite starSprite5;

	private UISprite starSprite6;

	private UILabel titleTextLabel1;

	private UILabel titleTextLabel2;

	private UILabel nameLabel;

	private UISprite unitSprite;

	private JArray specialRewardList;

	private JArray rewardList;

	private JArray progressList;

	private JArray endList;

	/// <summary>
	/// Number of entries in specialRewardList; the banner methods refuse to show a poster index
	/// above it.
	/// </summary>
	private int specialRewardMaxCount;

	/// <summary>
	/// 1-based index of the poster on show; Awake sets it to 1 before the first load.
	/// </summary>
	private int currentSpecialCount;

	/// <summary>
	/// Condition value read by setUnitPoster for poster 1 and sent as rewardS when that poster is
	/// claimed.
	/// </summary>
	private int currentSpecialCondition1;

	private int currentSpecialCondition2;

	private int currentSpecialCondition3;

	/// <summary>
	/// True only when poster 1's last state was 1; rewardS1 does nothing otherwise.
	/// </summary>
	private bool isReward1;

	private bool isReward2;

	private bool isReward3;

	private SwipeFunction swipeFunc;

	private static Dictionary<string, int> anl;

	/// <summary>
	/// Shows the loading overlay, which is later removed by delayAppear or by the other branches of
	/// ServerConnect. The reply text is delivered to the method named by the string ServerConnect.
	/// </summary>
	private void getInfo()
	{
		ServerData.ServerLoading();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("command", "load");
		string text = JsonWriter.Serialize(hashtable);
		HttpRequest httpRequest = new HttpRequest(HttpUrlFactory.FAMILYLEVELREWARD, base.gameObject, text, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// Waits two frames before the toast, the same delay delayAppear uses before it removes the
	/// loading overlay and scales the dialog up.
	/// </summary>
	private IEnumerator delayShowToast(string str)
	{
		yield return null;
		yield return null;
		ServerData.showToast(str, false);
	}

	private IEnumerator delayAppear()
	{
		yield return null;
		yield return null;
		ServerData.ServerLoadingDelete();
		DialogPopUpAnimation.scaleUpDialog(base.gameObject, true, false);
	}

	/// <summary>
	/// Handles the reply text for every request built here. Only command "load" rebuilds the
	/// window; "notice" just shows a message, and any other command only clears the loading
	/// overlay.
	/// </summary>
	[SkipRename]
	public void ServerConnect(string text)
	{
		JToken jToken = JsonConvert.DeserializeObject<JToken>(text);
		string command = jToken.Value<string>("command");
		if (command == "load")
		{
			specialRewardList = jToken.Value<JArray>("specialRewardList");
			rewardList = jToken.Value<JArray>("rewardList");
			progressList = jToken.Value<JArray>("progressList");
			endList = jToken.Value<JArray>("endList");
			// Old poster buttons are deleted before new ones are built. Entries sit 200 apart on x
			// (51.4, 251.4, 451.4); a count above three matches no branch, so no buttons are
			// built.
			specialRewardMaxCount = specialRewardList.Count;
			ServerData.deleteItem(unitPanel);
			GameObject original = ResourceFactory.Load("prefabs/Retention/retentionUnitButton") as GameObject;
			if (specialRewardMaxCount == 1)
			{
				GameObject obj = NGUITools.AddChild(unitPanel, original);
				obj.GetComponent<AccountRewardUnitItem>().init(specialRewardList[0]);
				obj.transform.localPosition = new Vector3(51.4f, 207f, -1f);
			}
			else if (specialRewardMaxCount == 2)
			{
				GameObject obj2 = NGUITools.AddChild(unitPanel, original);
				obj2.GetComponent<AccountRewardUnitItem>().init(specialRewardList[0]);
				obj2.transform.localPosition = new Vector3(51.4f, 207f, -1f);
				obj2 = NGUITools.AddChild(unitPanel, original);
				obj2.GetComponent<AccountRewardUnitItem>().init(specialRewardList[1]);
				obj2.transform.localPosition = new Vector3(251.4f, 207f, -1f);
			}
			else if (specialRewardMaxCount == 3)
			{
				GameObject obj3 = NGUITools.AddChild(unitPanel, original);
				obj3.GetComponent<AccountRewardUnitItem>().init(specialRewardList[0]);
				obj3.transform.localPosition = new Vector3(51.4f, 207f, -1f);
				obj3 = NGUITools.AddChild(unitPanel, original);
				obj3.GetComponent<AccountRewardUnitItem>().init(specialRewardList[1]);
				obj3.transform.localPosition = new Vector3(251.4f, 207f, -1f);
				obj3 = NGUITools.AddChild(unitPanel, original);
				obj3.GetComponent<AccountRewardUnitItem>().init(specialRewardList[2]);
				obj3.transform.localPosition = new Vector3(451.4f, 207f, -1f);
			}
			// Reapplies the current poster so a reload keeps the same view. If the new list is
			// shorter, the banner method's count check makes the call do nothing.
			if (currentSpecialCount == 1)
			{
				banner1();
			}
			else if (currentSpecialCount == 2)
			{
				banner2();
			}
			else if (currentSpecialCount == 3)
			{
				banner3();
			}
			// Rows go in list order: rewardList, then progressList, then endList, all from the
			// same prefab. Each row gets this manager so it can call rewardN.
			ServerData.deleteItem(gridObject);
			GameObject original2 = ResourceFactory.Load("prefabs/Retention/accountRewardItem") as GameObject;
			for (int i = 0; i < rewardList.Count; i++)
			{
				NGUITools.AddChild(gridObject, original2).GetComponent<AccountRewardItem>().init(rewardList[i], this);
			}
			for (int j = 0; j < progressList.Count; j++)
			{
				NGUITools.AddChild(gridObject, original2).GetComponent<AccountRewardItem>().init(progressList[j], this);
			}
			for (int k = 0; k < endList.Count; k++)
			{
				NGUITools.AddChild(gridObject, original2).GetComponent<AccountRewardItem>().init(endList[k], this);
			}
			grid.Reposition();
			scrollView.UpdateScrollbars();
			// Must run before the newFamilyReward check below, which reads the isReward flags set
			// here. Flags for posters beyond the new count keep their values from an earlier
			// reply.
			if (specialRewardMaxCount > 0)
			{
				setUnitPoster(specialRewardList[0], 1);
			}
			if (specialRewardMaxCount > 1)
			{
				setUnitPoster(specialRewardList[1], 2);
			}
			if (specialRewardMaxCount > 2)
			{
				setUnitPoster(specialRewardList[2], 3);
			}
			// msg_code wins over msg. Its msg_param is also looked up as a language key and put
			// into the formatted string, and that toast waits two frames, while a plain msg shows
			// at once.
			if (jToken.Value<string>("msg_code") != null)
			{
				string str = LangFormatString.formatString(Lang.getString(jToken.Value<string>("msg_code"), false), new string[] { Lang.getString(jToken.Value<string>("msg_param"), false) });
				StartCoroutine(delayShowToast(str));
			}
			else if (jToken.Value<string>("msg") != null)
			{
				ServerData.showToast(jToken.Value<string>("msg"), false);
			}
			base.transform.localPosition = Vector3.zero;
			StartCoroutine(delayAppear());
			// The flag is set when any row is in rewardList or any poster is claimable.
			if (rewardList.Count > 0 || isReward1 || isReward2 || isReward3)
			{
				ServerData.newFamilyReward = true;
			}
			else
			{
				ServerData.newFamilyReward = false;
			}
			ServerData.refreshAllIndicator();
		}
		else if (command == "notice")
		{
			ServerData.ServerLoadingDelete();
			ServerData.showToast(Lang.getString(jToken.Value<string>("msg"), false), false);
		}
		else
		{
			ServerData.ServerLoadingDelete();
		}
	}

	[SkipRename]
	private void banner1()
	{
		// Switches only if the list is loaded and holds at least one entry. Any running tween on
		// moveObj is stopped first, so the new slide starts from where the old one left off.
		if (specialRewardList != null && specialRewardMaxCount > 0)
		{
			currentSpecialCount = 1;
			firstButton.SetActive(true);
			secondButton.SetActive(false);
			thirdButton.SetActive(false);
			iTween.Stop(moveObj);
			StartCoroutine(delayMove(0f));
		}
	}

	[SkipRename]
	private void banner2()
	{
		if (specialRewardList != null && specialRewardMaxCount > 1)
		{
			currentSpecialCount = 2;
			firstButton.SetActive(false);
			secondButton.SetActive(true);
			thirdButton.SetActive(false);
			iTween.Stop(moveObj);
			// -493 slides moveObj so the second poster is in view; banner3 uses -988 for the
			// third.
			StartCoroutine(delayMove(-493f));
		}
	}

	[SkipRename]
	private void banner3()
	{
		if (specialRewardList != null && specialRewardMaxCount > 2)
		{
			currentSpecialCount = 3;
			firstButton.SetActive(false);
			secondButton.SetActive(false);
			thirdButton.SetActive(true);
			iTween.Stop(moveObj);
			StartCoroutine(delayMove(-988f));
		}
	}

	/// <summary>
	/// Moves forward one poster; the name is passed to swipeFunc in Awake. From 2 it tries banner3,
	/// which changes nothing unless there are three posters.
	/// </summary>
	[SkipRename]
	private void left()
	{
		if (currentSpecialCount >= 3)
		{
			return;
		}
		if (currentSpecialCount == 2)
		{
			banner3();
		}
		else if (currentSpecialCount == 1)
		{
			banner2();
		}
	}

	/// <summary>
	/// Moves back one poster; at poster 1 nothing happens.
	/// </summary>
	[SkipRename]
	private void right()
	{
		if (currentSpecialCount > 1)
		{
			if (currentSpecialCount == 2)
			{
				banner1();
			}
			else if (currentSpecialCount == 3)
			{
				banner2();
			}
		}
	}

	/// <summary>
	/// Starts the half-second local x slide one frame after the call, after the iTween.Stop in the
	/// calling banner method.
	/// </summary>
	private IEnumerator delayMove(float x)
	{
		yield return null;
		iTween.MoveTo(moveObj, iTween.Hash("x", x, "time", 0.5f, "islocal", true));
	}

	[SkipRename]
	private void rewardS1()
	{
		if (isReward1)
		{
			rewardSExe(currentSpecialCondition1);
		}
	}

	[SkipRename]
	private void rewardS2()
	{
		if (isReward2)
		{
			rewardSExe(currentSpecialCondition2);
		}
	}

	[SkipRename]
	private void rewardS3()
	{
		if (isReward3)
		{
			rewardSExe(currentSpecialCondition3);
		}
	}

	/// <summary>
	/// Same request as getInfo plus rewardS, the poster's condition value; the reply reloads the
	/// whole window through ServerConnect.
	/// </summary>
	[SkipRename]
	private void rewardSExe(int condition)
	{
		ServerData.ServerLoading();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("rewardS", condition);
		hashtable.Add("command", "load");
		string text = JsonWriter.Serialize(hashtable);
		HttpRequest httpRequest = new HttpRequest(HttpUrlFactory.FAMILYLEVELREWARD, base.gameObject, text, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// Public so AccountRewardItem.reward can call it with a row's level. It sends rewardN, and the
	/// reply reloads the window.
	/// </summary>
	public void rewardN(int condition)
	{
		ServerData.ServerLoading();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("rewardN", condition);
		hashtable.Add("command", "load");
		string text = JsonWriter.Serialize(hashtable);
		HttpRequest httpRequest = new HttpRequest(HttpUrlFactory.FAMILYLEVELREWARD, base.gameObject, text, 1, 0, "ServerConnect");
		StartCoroutine(httpRequest.send());
	}

	/// <summary>
	/// num 1 to 3 selects the child container condition, condition2 or condition3 and the matching
	/// condition field. The shared star and label fields are then pointed at that container, so
	/// after a load they refer to the last poster filled.
	/// </summary>
	private void setUnitPoster(JToken token, int num)
	{
		if (num == 1)
		{
			condition = unitPoster.FindChild("moveObj").FindChild("condition");
			currentSpecialCondition1 = token.Value<int>("condition");
		}
		else if (num == 2)
		{
			condition = unitPoster.FindChild("moveObj").FindChild("condition2");
			currentSpecialCondition2 = token.Value<int>("condition");
		}
		else if (num == 3)
		{
			condition = unitPoster.FindChild("moveObj").FindChild("condition3");
			currentSpecialCondition3 = token.Value<int>("condition");
		}
		starSprite1 = condition.FindChild("star1").GetComponent<UISprite>();
		starSprite2 = condition.FindChild("star2").GetComponent<UISprite>();
		starSprite3 = condition.FindChild("star3").GetComponent<UISprite>();
		starSprite4 = condition.FindChild("star4").GetComponent<UISprite>();
		starSprite5 = condition.FindChild("star5").GetComponent<UISprite>();
		starSprite6 = condition.FindChild("star6").GetComponent<UISprite>();
		titleTextLabel1 = condition.FindChild("titleTextLabel1").GetComponent<UILabel>();
		titleTextLabel2 = condition.FindChild("titleTextLabel2").GetComponent<UILabel>();
		nameLabel = condition.FindChild("nameLabel").GetComponent<UILabel>();
		unitSprite = condition.FindChild("unitSprite").GetComponent<UISprite>();
		string key = token.Value<string>("unitid");
		int grade = token.Value<int>("grade");
		string title = token.Value<string>("title");
		int state = token.Value<int>("state");
		// The key is the unitid string followed by the grade digits, so an id X with grade 4 looks
		// up X4. The cast assumes the hash holds a model for that key.
		UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key + grade];
		string unitNameColor = ServerData.getUnitNameColor(grade);
		string unitName = unitBaseStatModel.unitName;
		string nickname = unitBaseStatModel.unitnickname;
		titleTextLabel1.text = title;
		titleTextLabel2.text = LangFormatString.formatString(Lang.getString("CL00372", false), new string[] { unitNameColor + unitName });
		nameLabel.text = nickname;
		unitSprite.spriteName = key;
		// Grade n lights the first n of six stars, so grade 4 gives four GradeStar1 and two
		// GradeStar0; grades outside 1 to 6 leave the stars unchanged.
		switch (grade)
		{
		case 1:
			starSprite1.spriteName = "GradeStar1";
			starSprite2.spriteName = "GradeStar0";
			starSprite3.spriteName = "GradeStar0";
			starSprite4.spriteName = "GradeStar0";
			starSprite5.spriteName = "GradeStar0";
			starSprite6.spriteName = "GradeStar0";
			break;
		case 2:
			starSprite1.spriteName = "GradeStar1";
			starSprite2.spriteName = "GradeStar1";
			starSprite3.spriteName = "GradeStar0";
			starSprite4.spriteName = "GradeStar0";
			starSprite5.spriteName = "GradeStar0";
			starSprite6.spriteName = "GradeStar0";
			break;
		case 3:
			starSprite1.spriteName = "GradeStar1";
			starSprite2.spriteName = "GradeStar1";
			starSprite3.spriteName = "GradeStar1";
			starSprite4.spriteName = "GradeStar0";
			starSprite5.spriteName = "GradeStar0";
			starSprite6.spriteName = "GradeStar0";
			break;
		case 4:
			starSprite1.spriteName = "GradeStar1";
			starSprite2.spriteName = "GradeStar1";
			starSprite3.spriteName = "GradeStar1";
			starSprite4.spriteName = "GradeStar1";
			starSprite5.spriteName = "GradeStar0";
			starSprite6.spriteName = "GradeStar0";
			break;
		case 5:
			starSprite1.spriteName = "GradeStar1";
			starSprite2.spriteName = "GradeStar1";
			starSprite3.spriteName = "GradeStar1";
			starSprite4.spriteName = "GradeStar1";
			starSprite5.spriteName = "GradeStar1";
			starSprite6.spriteName = "GradeStar0";
			break;
		case 6:
			starSprite1.spriteName = "GradeStar1";
			starSprite2.spriteName = "GradeStar1";
			starSprite3.spriteName = "GradeStar1";
			starSprite4.spriteName = "GradeStar1";
			starSprite5.spriteName = "GradeStar1";
			starSprite6.spriteName = "GradeStar1";
			break;
		}
		// State 0 shows the description button and state 1 shows the claim button and marks the
		// poster claimable. State 2 shows the complete button; every other state leaves buttons
		// and flag unchanged.
		switch (state)
		{
		case 0:
			switch (num)
			{
			case 1:
				isReward1 = false;
				firstRewardButton.SetActive(false);
				firstDescButton.SetActive(true);
				firstCompleteButton.SetActive(false);
				break;
			case 2:
				isReward2 = false;
				secondRewardButton.SetActive(false);
				secondDescButton.SetActive(true);
				secondCompleteButton.SetActive(false);
				break;
			case 3:
				isReward3 = false;
				thirdRewardButton.SetActive(false);
				thirdDescButton.SetActive(true);
				thirdCompleteButton.SetActive(false);
				break;
			}
			break;
		case 1:
			switch (num)
			{
			case 1:
				isReward1 = true;
				firstRewardButton.SetActive(true);
				firstDescButton.SetActive(false);
				firstCompleteButton.SetActive(false);
				break;
			case 2:
				isReward2 = true;
				secondRewardButton.SetActive(true);
				secondDescButton.SetActive(false);
				secondCompleteButton.SetActive(false);
				break;
			case 3:
				isReward3 = true;
				thirdRewardButton.SetActive(true);
				thirdDescButton.SetActive(false);
				thirdCompleteButton.SetActive(false);
				break;
			}
			break;
		case 2:
			switch (num)
			{
			case 1:
				isReward1 = false;
				firstRewardButton.SetActive(false);
				firstDescButton.SetActive(false);
				firstCompleteButton.SetActive(true);
				break;
			case 2:
				isReward2 = false;
				secondRewardButton.SetActive(false);
				secondDescButton.SetActive(false);
				secondCompleteButton.SetActive(true);
				break;
			case 3:
				isReward3 = false;
				thirdRewardButton.SetActive(false);
				thirdDescButton.SetActive(false);
				thirdCompleteButton.SetActive(true);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Unlike the load path, this counts only rewardList and ignores the poster flags.
	/// </summary>
	[SkipRename]
	private void newCheck()
	{
		if (rewardList != null && rewardList.Count > 0)
		{
			ServerData.newFamilyReward = true;
		}
		else
		{
			ServerData.newFamilyReward = false;
		}
		ServerData.refreshAllIndicator();
	}

	/// <summary>
	/// Returns to the map view and runs ServerData.familyNewCheck before destroying the window
	/// object.
	/// </summary>
	[SkipRename]
	private void close()
	{
		ServerData.viewmap();
		ServerData.familyNewCheck();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Awake()
	{
		// Set before getInfo so the first load's banner step shows poster 1.
		currentSpecialCount = 1;
		buttonPanel = base.transform.FindChild("buttonPanel");
		labelPanel = base.transform.FindChild("labelPanel");
		unitPoster = base.transform.FindChild("unitPoster");
		unitPanel = base.transform.FindChild("unitPanel").gameObject;
		moveObj = unitPoster.FindChild("moveObj").gameObject;
		swipeFunc = unitPoster.GetComponent<SwipeFunction>();
		// Registers this object with the method names right and left, matching the swipe handlers
		// below.
		swipeFunc.init(base.gameObject, "right", "left");
		gridPanel = base.transform.FindChild("gridPanel");
		scrollView = gridPanel.GetComponent<UIScrollView>();
		grid = gridPanel.FindChild("grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		firstButton = buttonPanel.FindChild("firstButton").FindChild("On").gameObject;
		secondButton = buttonPanel.FindChild("secondButton").FindChild("On").gameObject;
		thirdButton = buttonPanel.FindChild("thirdButton").FindChild("On").gameObject;
		titleLabel = labelPanel.FindChild("titleLabel").GetComponent<UILabel>();
		Transform rewardPanel = base.transform.FindChild("buttonPanel").FindChild("RewardPanel");
		firstRewardButton = rewardPanel.FindChild("Case1").FindChild("rewardButton").gameObject;
		firstDescButton = rewardPanel.FindChild("Case1").FindChild("deafultButton").gameObject;
		firstCompleteButton = rewardPanel.FindChild("Case1").FindChild("completeButton").gameObject;
		secondRewardButton = rewardPanel.FindChild("Case2").FindChild("rewardButton").gameObject;
		secondDescButton = rewardPanel.FindChild("Case2").FindChild("deafultButton").gameObject;
		secondCompleteButton = rewardPanel.FindChild("Case2").FindChild("completeButton").gameObject;
		thirdRewardButton = rewardPanel.FindChild("Case3").FindChild("rewardButton").gameObject;
		thirdDescButton = rewardPanel.FindChild("Case3").FindChild("deafultButton").gameObject;
		thirdCompleteButton = rewardPanel.FindChild("Case3").FindChild("completeButton").gameObject;
		// Requested last, once every widget that ServerConnect writes to has been found.
		getInfo();
	}
}
