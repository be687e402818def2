/*
 * Runs a guild management panel. It fetches the guild's members, join applicants and owned marks
 * from the server and rebuilds one of four tabs from them. Every request posts a JSON form with
 * the player's session fields and a command name, and every reply arrives at ServerConnect, which
 * branches on the reply's own command. Member actions first store a target uid and open a
 * confirmation dialog, and only the dialog's named callback sends the request; most replies to
 * those just call getInfo, which refetches everything and redraws the current tab. Awake must
 * cache the UI references before init starts the first fetch, because the redraw reads them.
 */
using System;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class GuildManagementManager : MonoBehaviour
{
	
	/// <summary>
	/// The four tabs of the panel. MASTER and MANAGE both list members, with the same item prefab;
	/// APPLY lists join applicants and GUILDMARK lists owned marks.
	/// </summary>
	public enum FUNC_TYPE
	{
		MASTER,
		MANAGE,
		APPLY,
		GUILDMARK
	}
	
	private GuildManager manager;
	
	/// <summary>
	/// Selected tab, read by setLabel, setButton and setItem, and by ServerConnect to pick which
	/// tab to redraw after a refetch.
	/// </summary>
	private FUNC_TYPE currentType = FUNC_TYPE.MANAGE;
	
	private Transform buttonPanel;
	
	private Transform listPanel;
	
	private Transform gridPanel;
	
	private UIGrid grid;
	
	private GameObject gridObject;
	
	private Transform markGridPanel;
	
	private UIGrid markGrid;
	
	private GameObject markGridObject;
	
	private GameObject guildMasterButton;
	
	private GameObject guildManagementButton;
	
	private GameObject guildJoinButton;
	
	private GameObject guildMarkButton;
	
	private GameObject guildDisbandedButton;
	
	private GameObject checkButton;
	
	private GameObject markChangeButtonObj;
	
	private GameObject guildMasterButtonSelect;
	
	private GameObject guildManagementButtonSelect;
	
	private GameObject guildJoinButtonSelect;
	
	private GameObject guildMarkButtonSelect;
	
	private GameObject guildDisbandedButtonSelect;
	
	private GameObject checkButtonSelect;
	
	private UILabel guildMasterButtonLabel;
	
	private UILabel guildManagementButtonLabel;
	
	private UILabel guildJoinButtonLabel;
	
	private UILabel guildMarkButtonLabel;
	
	private UILabel listTitleLabel;
	
	private UILabel memberCountTitleLabel;
	
	private UILabel memberCountLabel;
	
	private UILabel signupLabel;
	
	/// <summary>
	/// False until the first guildmanagement reply has been handled; that first reply always opens
	/// the manage tab, whatever currentType holds.
	/// </summary>
	private bool isFirstLoad;
	
	/// <summary>
	/// Member list from the last guildmanagement reply, replaced whole on each one; it is null
	/// until the first reply, so the tab methods and disband need that reply first.
	/// </summary>
	private JArray memberList;
	
	private JArray applyList;
	
	private JArray guildMarkHavingList;
	
	/// <summary>
	/// Sign-up flag from the server, set by both the guildmanagement and the signup replies; it
	/// drives the check sprite and decides whether signupcheck sends the "signup" field.
	/// </summary>
	private bool signup;
	
	/// <summary>
	/// Name of the mark picked through setMark, parsed by markChangeClicked; it stays null until a
	/// mark is picked.
	/// </summary>
	private string selectedMarkName;
	
	/// <summary>
	/// Mark number the server reports as current, used to refuse a change to the mark already in
	/// use.
	/// </summary>
	private int currentGuildMarkNum;
	
	/// <summary>
	/// Mark items built for the GUILDMARK tab, kept so setMark can switch their highlight; setItem
	/// clears it on every rebuild.
	/// </summary>
	private BetterList<GuildMarkChangeItem> markItemList = new BetterList<GuildMarkChangeItem>();
	
	/// <summary>
	/// Each target uid is written by its public action method and read later by the matching Exe
	/// callback, so a second action of the same kind made before confirming replaces the first
	/// target.
	/// </summary>
	private string appointmentTargetUid;
	
	private string commissionTargetUid;
	
	private string exileTargetUid;
	
	private string dismissalTargetUid;
	
	private string rejectTargetUid;
	
	private string admissionTargetUid;
	
	/// <summary>
	/// Stores the owning manager, which later replies use to close the panel or call firstClicked,
	/// then starts the first data fetch.
	/// </summary>
	public void init(GuildManager manager)
	{
		this.manager = manager;
		getInfo();
	}
	
	/// <summary>
	/// Callback named by string in every request this class sends, so its name must stay as
	/// written. It removes the loading indicator first, then parses the reply and switches on its
	/// "command" field; an unknown command only removes the indicator.
	/// </summary>
	[SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken jToken = JsonConvert.DeserializeObject<JToken>(text);
		string a = jToken.Value<string>("command");
		switch (a)
		{
		case "guildmanagement":
			memberList = jToken.Value<JArray>("memberList");
			applyList = jToken.Value<JArray>("applyList");
			guildMarkHavingList = jToken.Value<JArray>("guildmarklist");
			signup = jToken.Value<bool>("signup");
			currentGuildMarkNum = jToken.Value<int>("currentmark");
			// After the first load, the tab that was open is redrawn with the new lists, so an
			// action taken on the apply tab keeps the player on that tab.
			if (!isFirstLoad)
			{
				manage();
				isFirstLoad = true;
			}
			else if (currentType == FUNC_TYPE.MANAGE)
			{
				manage();
			}
			else if (currentType == FUNC_TYPE.APPLY)
			{
				apply();
			}
			else if (currentType == FUNC_TYPE.MASTER)
			{
				master();
			}
			else if (currentType == FUNC_TYPE.GUILDMARK)
			{
				guildMarkChangeTabClicked();
			}
			break;
		// A successful hand-over does not refetch; it shows a toast and returns the manager to its
		// first view.
		case "masterCommission":
			ServerData.showToast(Lang.getString("CL01669", false), false);
			manager.firstClicked();
			break;
		// These replies change membership or rank, so the whole guild state is fetched again and
		// the current tab is redrawn from the fresh lists.
		case "appointment":
			getInfo();
			break;
		case "dismissal":
			getInfo();
			break;
		case "exile":
			getInfo();
			break;
		// Only the flag and the buttons are updated here; the lists and labels stay as they are.
		case "signup":
			signup = jToken.Value<bool>("signup");
			setButton();
			break;
		case "joinReject":
			getInfo();
			break;
		case "joinAccepted":
			getInfo();
			break;
		// Clears the cached guild, refreshes player info if that object exists, and closes the
		// whole guild window.
		case "disbanded":
			ServerData.showToast(Lang.getString(jToken.Value<string>("msg"), false), false);
			ServerData.guild = null;
			if (ServerData.playerinfo != null)
			{
				ServerData.playerinfo.init();
			}
			manager.close();
			break;
		// On any result other than "success" nothing changes and no message is shown; on success
		// only the stored number is updated and the mark list is not rebuilt.
		case "changemark":
		{
			string result = jToken.Value<string>("result");
			if (result.Equals("success"))
			{
				ServerData.showToast(Lang.getString("CL02192", false), false);
				currentGuildMarkNum = jToken.Value<int>("currentmark");
			}
			break;
		}
		case "notice":
			ServerData.showToast(Lang.getString(jToken.Value<string>("msg"), false), false);
			break;
		// Sends the player back to the map before showing the message and closing the window.
		case "notguild":
			ServerData.viewmap();
			ServerData.showToast(Lang.getString(jToken.Value<string>("msg"), false), false);
			manager.close();
			break;
		}
	}
	
	/// <summary>
	/// Requests the full management state; the reply comes back to ServerConnect under the command
	/// "guildmanagement" and refills all three lists.
	/// </summary>
	[SkipRename]
	public void getInfo()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "command", "guildmanagement" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		// The string names the method on this gameObject that receives the response text, which is
		// how every reply reaches ServerConnect.
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	[SkipRename]
	private void master()
	{
		// The type must be set before the three calls below, because each of them reads
		// currentType to choose what to show.
		currentType = FUNC_TYPE.MASTER;
		listTitleLabel.text = Lang.getString("CL01657", false);
		setLabel();
		setButton();
		setItem();
	}
	
	[SkipRename]
	private void manage()
	{
		currentType = FUNC_TYPE.MANAGE;
		listTitleLabel.text = Lang.getString("CL01658", false);
		setLabel();
		setButton();
		setItem();
	}
	
	[SkipRename]
	private void apply()
	{
		currentType = FUNC_TYPE.APPLY;
		listTitleLabel.text = Lang.getString("CL01659", false);
		setLabel();
		setButton();
		setItem();
	}
	
	[SkipRename]
	private void guildMarkChangeTabClicked()
	{
		currentType = FUNC_TYPE.GUILDMARK;
		listTitleLabel.text = Lang.getString("CL02133", false);
		setLabel();
		setButton();
		setItem();
	}
	
	/// <summary>
	/// Handler for the mark-change button. It strips the nine-character "GuildIcon" prefix, so
	/// "GuildIcon12" gives 12. A name without that prefix, or no selection at all, does nothing; a
	/// number equal to the current mark only shows a toast instead of sending a request.
	/// </summary>
	[SkipRename]
	private void markChangeClicked()
	{
		if (!string.IsNullOrEmpty(selectedMarkName))
		{
			int markNum = 0;
			if (selectedMarkName.StartsWith("GuildIcon"))
			{
				string text = selectedMarkName.Substring(9, selectedMarkName.Length - 9);
				markNum = int.Parse(text);
				if (markNum == currentGuildMarkNum)
				{
					ServerData.showToast(Lang.getString("CL02193", false), false);
				}
				else
				{
					requestChangeGuildMark(markNum);
				}
			}
		}
	}
	
	/// <summary>
	/// Sends the chosen mark number; the "changemark" reply updates currentGuildMarkNum on success.
	/// </summary>
	private void requestChangeGuildMark(int markNum)
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "marknum", markNum },
			{ "command", "changemark" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Entry point used by member items: it remembers the target and asks for confirmation, and the
	/// dialog calls appointmentExe by name.
	/// </summary>
	public void appointment(string targetUid)
	{
		appointmentTargetUid = targetUid;
		ServerData.ConfirmDialog(base.gameObject, "appointmentExe", Lang.getString("CL01668", false), null, 0);
	}
	
	/// <summary>
	/// Runs only from the confirmation dialog, which calls it by name; it sends the stored uid and
	/// its reply triggers a refetch.
	/// </summary>
	[SkipRename]
	private void appointmentExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "targetUid", appointmentTargetUid },
			{ "command", "appointment" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Same confirm-then-send pattern, but its reply ("masterCommission") closes the current view
	/// through the manager instead of refetching.
	/// </summary>
	public void commission(string targetUid)
	{
		commissionTargetUid = targetUid;
		ServerData.ConfirmDialog(base.gameObject, "commissionExe", Lang.getString("CL01667", false), null, 0);
	}
	
	[SkipRename]
	private void commissionExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "targetUid", commissionTargetUid },
			{ "command", "masterCommission" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Confirm-then-send for removing a member; exileExe sends the stored uid and its reply
	/// refetches.
	/// </summary>
	public void exile(string targetUid)
	{
		exileTargetUid = targetUid;
		ServerData.ConfirmDialog(base.gameObject, "exileExe", Lang.getString("CL01671", false), null, 0);
	}
	
	[SkipRename]
	private void exileExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "targetUid", exileTargetUid },
			{ "command", "exile" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Confirm-then-send under the "dismissal" command; its reply refetches.
	/// </summary>
	public void dismissal(string targetUid)
	{
		dismissalTargetUid = targetUid;
		ServerData.ConfirmDialog(base.gameObject, "dismissalExe", Lang.getString("CL01670", false), null, 0);
	}
	
	[SkipRename]
	private void dismissalExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "targetUid", dismissalTargetUid },
			{ "command", "dismissal" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Used by applicant items; rejectExe sends the stored uid as "joinReject" and its reply
	/// refetches.
	/// </summary>
	public void reject(string targetUid)
	{
		rejectTargetUid = targetUid;
		ServerData.ConfirmDialog(base.gameObject, "rejectExe", Lang.getString("CL01673", false), null, 0);
	}
	
	[SkipRename]
	private void rejectExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "targetUid", rejectTargetUid },
			{ "command", "joinReject" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Used by applicant items; admissionExe sends the stored uid as "joinAccepted" and its reply
	/// refetches.
	/// </summary>
	public void admission(string targetUid)
	{
		admissionTargetUid = targetUid;
		ServerData.ConfirmDialog(base.gameObject, "admissionExe", Lang.getString("CL01674", false), null, 0);
	}
	
	[SkipRename]
	private void admissionExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "targetUid", admissionTargetUid },
			{ "command", "joinAccepted" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Handler for the check button. The "signup" field is added only when the current flag is
	/// true, so the request carries the present state and the server's reply sets the new one.
	/// </summary>
	[SkipRename]
	private void signupcheck()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "command", "signup" }
		};
		if (signup)
		{
			formData.Add("signup", "signup");
		}
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Disbanding is offered only while the member list holds fewer than two entries; otherwise a
	/// toast is shown and no dialog opens.
	/// </summary>
	[SkipRename]
	private void disband()
	{
		if (memberList.Count < 2)
		{
			ServerData.ConfirmDialog(base.gameObject, "disbandExe", Lang.getString("CL01676", false), null, 0);
		}
		else
		{
			ServerData.showToast(Lang.getString("CL01675", false), false);
		}
	}
	
	[SkipRename]
	private void disbandExe()
	{
		ServerData.ServerLoading();
		var formData = new Dictionary<string, object>
		{
			{ "lang", ServerData.lang },
			{ "svr", ServerData.svr },
			{ "platform", ServerData.platform },
			{ "uid", ServerData.uid },
			{ "guild", ServerData.guild },
			{ "command", "disbanded" }
		};
		string data = JsonFx.Json.JsonWriter.Serialize(formData);
		HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILD, base.gameObject, data, 1, 0, "ServerConnect");
		StartCoroutine(www.send());
	}
	
	/// <summary>
	/// Rebuilds the visible list from the stored data. Both grids and the mark item list are
	/// emptied first, so no rows from the previous tab remain. Each item gets this manager so its
	/// buttons can call back into the public action methods.
	/// </summary>
	private void setItem()
	{
		ServerData.deleteItem(gridObject);
		ServerData.deleteItem(markGridObject);
		markItemList.Clear();
		if (currentType == FUNC_TYPE.MASTER || currentType == FUNC_TYPE.MANAGE)
		{
			GameObject original = ResourceFactory.Load("prefabs/Guild/guildManageItem") as GameObject;
			for (int i = 0; i < memberList.Count; i++)
			{
				// currentType is passed so the shared member item can tell the MASTER tab from the
				// MANAGE tab.
				NGUITools.AddChild(gridObject, original).GetComponent<GuildManageItem>().init(currentType, memberList[i], this);
			}
			grid.Reposition();
		}
		else if (currentType == FUNC_TYPE.APPLY)
		{
			GameObject original2 = ResourceFactory.Load("prefabs/Guild/guildJoinwaitItemButton") as GameObject;
			for (int j = 0; j < applyList.Count; j++)
			{
				NGUITools.AddChild(gridObject, original2).GetComponent<GuildJoinWaitItem>().init(this, applyList[j]);
			}
			grid.Reposition();
		}
		else if (currentType == FUNC_TYPE.GUILDMARK)
		{
			// Marks use their own grid object, and each item is also kept in markItemList for
			// setMark.
			GameObject original3 = ResourceFactory.Load("prefabs/Guild/guildMarkChangeItemButton") as GameObject;
			for (int k = 0; k < guildMarkHavingList.Count; k++)
			{
				JToken jToken = guildMarkHavingList[k];
				GuildMarkChangeItem component = NGUITools.AddChild(markGridObject, original3).GetComponent<GuildMarkChangeItem>();
				component.init(this, jToken);
				markItemList.Add(component);
			}
			markGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Highlights the active tab's label in white and greys the others. The member tabs show a
	/// count of member list size plus one, so four entries display "5 / 30"; the apply tab shows
	/// the applicant count as "n / 50".
	/// </summary>
	private void setLabel()
	{
		guildMasterButtonLabel.color = ((currentType != FUNC_TYPE.MASTER) ? Color.gray : Color.white);
		guildManagementButtonLabel.color = ((currentType != FUNC_TYPE.MANAGE) ? Color.gray : Color.white);
		guildJoinButtonLabel.color = ((currentType != FUNC_TYPE.APPLY) ? Color.gray : Color.white);
		guildMarkButtonLabel.color = ((currentType != FUNC_TYPE.GUILDMARK) ? Color.gray : Color.white);
		memberCountTitleLabel.text = ((currentType == FUNC_TYPE.MASTER || currentType == FUNC_TYPE.MANAGE) ? (Lang.getString("CL01632", false) + " :") : (Lang.getString("CL01666", false) + " :"));
		memberCountLabel.text = ((currentType == FUNC_TYPE.MASTER || currentType == FUNC_TYPE.MANAGE) ? (memberList.Count + 1 + " / 30") : (applyList.Count + " / 50"));
		// The sign-up label appears only on the apply tab, and the count labels only on the two
		// member tabs.
		signupLabel.gameObject.SetActive(currentType == FUNC_TYPE.APPLY);
		memberCountTitleLabel.gameObject.SetActive(currentType == FUNC_TYPE.MASTER || currentType == FUNC_TYPE.MANAGE);
		memberCountLabel.gameObject.SetActive(currentType == FUNC_TYPE.MASTER || currentType == FUNC_TYPE.MANAGE);
	}
	
	/// <summary>
	/// Shows the selection sprite of the active tab and the tab-specific buttons.
	/// </summary>
	private void setButton()
	{
		guildMasterButtonSelect.SetActive(currentType == FUNC_TYPE.MASTER);
		guildManagementButtonSelect.SetActive(currentType == FUNC_TYPE.MANAGE);
		guildMarkButtonSelect.SetActive(currentType == FUNC_TYPE.GUILDMARK);
		guildJoinButtonSelect.SetActive(currentType == FUNC_TYPE.APPLY);
		checkButton.SetActive(currentType == FUNC_TYPE.APPLY);
		// Follows the sign-up flag on every tab, but it is a child of checkButton, so it shows
		// only when the apply tab has made checkButton active.
		checkButtonSelect.SetActive(signup);
		markChangeButtonObj.SetActive(currentType == FUNC_TYPE.GUILDMARK);
		if (currentType == FUNC_TYPE.MASTER || currentType == FUNC_TYPE.MANAGE)
		{
			Lang.getString("CL01637", false);
		}
		else if (currentType == FUNC_TYPE.APPLY)
		{
			Lang.getString("CL01661", false);
		}
		if (currentType == FUNC_TYPE.GUILDMARK)
		{
			Lang.getString("CL01616", false);
		}
	}
	
	/// <summary>
	/// Called with a mark name; it stores the name for markChangeClicked and turns on the select
	/// sprite of every item whose isSameMark matches, turning it off on all the others.
	/// </summary>
	public void setMark(string selectedMarkName)
	{
		this.selectedMarkName = selectedMarkName;
		for (int i = 0; i < markItemList.size; i++)
		{
			if (markItemList[i].isSameMark(selectedMarkName))
			{
				markItemList[i].setSelectSprite(true);
			}
			else
			{
				markItemList[i].setSelectSprite(false);
			}
		}
	}
	
	/// <summary>
	/// Caches every UI reference by child name, so the prefab hierarchy must keep these exact
	/// names; it must run before init, whose first reply redraws through these fields.
	/// </summary>
	private void Awake()
	{
		buttonPanel = base.transform.FindChild("buttonPanel");
		listPanel = base.transform.FindChild("listPanel");
		gridPanel = listPanel.FindChild("gridPanel");
		grid = gridPanel.FindChild("grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		// The mark list uses a second panel whose grid child is also named "grid", so the two
		// grids are told apart only by their parent panels.
		markGridPanel = listPanel.FindChild("gridPanel2");
		markGrid = markGridPanel.FindChild("grid").GetComponent<UIGrid>();
		markGridObject = markGrid.gameObject;
		guildMasterButton = buttonPanel.FindChild("guildMasterButton").gameObject;
		guildManagementButton = buttonPanel.FindChild("guildManagementButton").gameObject;
		guildJoinButton = buttonPanel.FindChild("guildJoinButton").gameObject;
		guildMarkButton = buttonPanel.FindChild("guildMarkButton").gameObject;
		guildDisbandedButton = buttonPanel.FindChild("guildDisbandedButton").gameObject;
		checkButton = buttonPanel.FindChild("checkButton").gameObject;
		markChangeButtonObj = buttonPanel.FindChild("MarkChangeButton").gameObject;
		guildMasterButtonSelect = guildMasterButton.transform.FindChild("SelectSprite").gameObject;
		guildManagementButtonSelect = guildManagementButton.transform.FindChild("SelectSprite").gameObject;
		guildJoinButtonSelect = guildJoinButton.transform.FindChild("SelectSprite").gameObject;
		guildMarkButtonSelect = guildMarkButton.transform.FindChild("SelectSprite").gameObject;
		guildDisbandedButtonSelect = guildDisbandedButton.transform.FindChild("SelectSprite").gameObject;
		checkButtonSelect = checkButton.transform.FindChild("CheckSprite").gameObject;
		guildMasterButtonLabel = guildMasterButton.transform.FindChild("Label").GetComponent<UILabel>();
		guildManagementButtonLabel = guildManagementButton.transform.FindChild("Label").GetComponent<UILabel>();
		guildJoinButtonLabel = guildJoinButton.transform.FindChild("Label").GetComponent<UILabel>();
		guildMarkButtonLabel = guildMarkButton.transform.FindChild("Label").GetComponent<UILabel>();
		listTitleLabel = listPanel.FindChild("labelPanel").FindChild("listTitleLabel").GetComponent<UILabel>();
		memberCountTitleLabel = listPanel.FindChild("labelPanel").FindChild("memberCountTitleLabel").GetComponent<UILabel>();
		memberCountLabel = listPanel.FindChild("labelPanel").FindChild("memberCountLabel").GetComponent<UILabel>();
		signupLabel = listPanel.FindChild("labelPanel").FindChild("signupLabel").GetComponent<UILabel>();
	}
}
