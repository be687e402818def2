/*
 * Shows the local player's avatar in town: a skeleton-animated unit prefab with an optional aura,
 * a name label and a guild label under a child panel named "AnimPanel". Awake caches the panel and
 * labels, loads the chat bubble prefab, stores this component in ServerData.playerinfo and calls
 * init. init reads the hero, costume, transcendence, name and guild from ServerData. It rebuilds
 * only the parts whose cached value differs from the last call. The remaining methods turn,
 * animate and layer the avatar, and must run after init has created the skeleton.
 */
using System;
using System.Collections;
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class PlayerInfo : MonoBehaviour
{
	/// <summary>
	/// Parent of the avatar, aura and labels, and the holder of the UIPanel used for depth sorting.
	/// </summary>
	private Transform animPanel;

	private UIPanel panel;

	private GameObject chatItem;

	public TownManager townparent
	{
		get;
		set;
	}

	private SkeletonAnimation anim;

	private UILabel nameLabel;

	private UILabel guildLabel;

	private GameObject auraObj;

	/// <summary>
	/// leaderid, costumeid, myname and guild hold the ServerData values from the last init, so
	/// repeat calls skip unchanged parts.
	/// </summary>
	private string leaderid;

	private string guild;

	private string myname;

	private string costumeid;

	private GameObject animObj;

	public void setFront()
	{
		this.anim.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
	}

	public void setRear()
	{
		this.anim.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
	}

	public void setWalk()
	{
		this.anim.state.SetAnimation(0, "run", true);
	}

	public void setStand()
	{
		this.anim.state.SetAnimation(0, "stand", true);
	}

	/// <summary>
	/// Reads the quaternion's y component, which is 0 after setFront and nonzero after setRear's
	/// 180-degree turn about Y.
	/// </summary>
	public bool isFront()
	{
		if (this.anim.transform.rotation.y == 0f)
		{
			return true;
		}
		return false;
	}

	public void setPanelDepth(float depth)
	{
		// Maps a float depth to panel depth with integer division, e.g. 80 gives (80-30)/5 = 10,
		// and 32 gives 2/5 = 0.
		this.panel.depth = ((int)depth - 30) / 5;
	}

	public void setChat(string content)
	{
		GameObject obj = NGUITools.AddChild(base.gameObject, this.chatItem);
		Transform transform = obj.transform;
		transform.localPosition = new Vector3(0f, 0f, -5f);
	}

	private IEnumerator chatProgress(string content, SkeletonAnimation chatAnim, UILabel chatLabel)
	{
		// Text appears after 0.2s. The animation is frozen for 2s, then resumed, and the text is
		// cleared 1.2s later. The bubble is hidden after 0.5s more, 3.9s in all.
		yield return new WaitForSeconds(0.2f);
		chatLabel.text = content;
		chatAnim.timeScale = 0f;
		yield return new WaitForSeconds(2f);
		chatAnim.timeScale = 1f;
		yield return new WaitForSeconds(1.2f);
		chatLabel.text = string.Empty;
		yield return new WaitForSeconds(0.5f);
		chatAnim.gameObject.SetActive(false);
	}

	private void setAnimPlay(string content)
	{
		// ChatAnimPlay.setAnim gives an animation name for the chat text or null. On null, nothing
		// is played.
		string anim = ChatAnimPlay.setAnim(content);
		if (anim != null)
		{
			this.anim.state.SetAnimation(0, anim, false);
			// Every animation except "down" is followed by a looping "stand". After "down" the
			// avatar stays on that animation's end.
			if (anim != "down")
			{
				this.anim.state.AddAnimation(0, "stand", true, 0f);
			}
		}
	}

	[SkipRename]
	public void npcClicked()
	{
	}

	private void Awake()
	{
		this.animPanel = base.transform.FindChild("AnimPanel");
		this.panel = this.animPanel.GetComponent<UIPanel>();
		this.nameLabel = this.animPanel.FindChild("NameLabel").GetComponent<UILabel>();
		this.guildLabel = this.animPanel.FindChild("GuildLabel").GetComponent<UILabel>();
		this.nameLabel.text = string.Empty;
		this.guildLabel.text = string.Empty;
		this.chatItem = (ResourceFactory.Load("prefabs/TOWN/town_characters/ChattingPanel") as GameObject);
		ServerData.playerinfo = this;
		// Runs last because init needs animPanel and nameLabel, which are set above.
		this.init();
	}

	public void init()
	{
		// The skeleton is rebuilt only when the hero or costume changed since the last call.
		if (this.leaderid != ServerData.heroid || this.costumeid != ServerData.heroCostumeid)
		{
			this.leaderid = ServerData.heroid;
			this.costumeid = ServerData.heroCostumeid;
			if (this.animObj != null)
			{
				UnityEngine.Object.Destroy(this.animObj);
			}
			// The prefab name comes from the costume id if set, else from the unit's stat model,
			// else from the hero id itself.
			string text = null;
			if (ServerData.heroCostumeid != null)
			{
				text = ServerData.heroCostumeid;
			}
			else
			{
				UnitBaseStatModel unitBaseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[ServerData.heroid];
				if (unitBaseStatModel != null)
				{
					text = unitBaseStatModel.prefabs;
				}
				else
				{
					text = ServerData.heroid;
				}
			}
			if (text != null)
			{
				this.animObj = NGUITools.AddChild(this.animPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + text) as GameObject);
				// The battle prefab's UnitManager is removed here, so only the visual part stays
				// in town.
				UnityEngine.Object.Destroy(this.animObj.GetComponent<UnitManager>());
				this.anim = this.animObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				this.anim.gameObject.GetComponent<MeshRenderer>().sortingOrder = -1;
				this.setStand();
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		// A positive transcendence level always recreates the aura. Levels 1 to 5 play the looping
		// animation with the same name.
		if (ServerData.heroTranscendance > 0)
		{
			if (this.auraObj != null)
			{
				UnityEngine.Object.Destroy(this.auraObj);
				this.auraObj = null;
			}
			string transcendanceAuraPathTown = UnitFactory.getTranscendanceAuraPathTown(ServerData.heroTranscendance);
			this.auraObj = NGUITools.AddChild(this.animPanel.gameObject, ResourceFactory.Load(transcendanceAuraPathTown) as GameObject);
			SkeletonAnimation componentInChildren = this.auraObj.transform.GetComponentInChildren<SkeletonAnimation>();
			if (ServerData.heroTranscendance == 1)
			{
				componentInChildren.state.SetAnimation(0, "1", true);
			}
			if (ServerData.heroTranscendance == 2)
			{
				componentInChildren.state.SetAnimation(0, "2", true);
			}
			if (ServerData.heroTranscendance == 3)
			{
				componentInChildren.state.SetAnimation(0, "3", true);
			}
			if (ServerData.heroTranscendance == 4)
			{
				componentInChildren.state.SetAnimation(0, "4", true);
			}
			if (ServerData.heroTranscendance == 5)
			{
				componentInChildren.state.SetAnimation(0, "5", true);
			}
		}
		else if (this.auraObj != null)
		{
			UnityEngine.Object.Destroy(this.auraObj);
			this.auraObj = null;
		}
		if (this.myname != ServerData.playerName)
		{
			this.myname = ServerData.playerName;
			this.nameLabel.text = ServerData.playerName;
		}
		if (this.guild != ServerData.guild)
		{
			this.guild = ServerData.guild;
			// A null or empty guild shows the localized text for key "CL00163" instead.
			if (!string.IsNullOrEmpty(this.guild) && this.guild != null && !this.guild.Equals(string.Empty))
			{
				this.guildLabel.text = ServerData.guild;
			}
			else
			{
				this.guildLabel.text = Lang.getString("CL00163", false);
			}
		}
	}
}
