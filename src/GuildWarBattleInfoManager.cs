/*
 * Switches a tabbed guild-war info panel between four views. Each tab handler turns on its own
 * cover object and turns the other three off, passes addPanel to ServerData.deleteItem, and then
 * adds that tab's prefab under addPanel. Awake finds the four covers and addPanel by their
 * hierarchy paths, then opens the occupation tab.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarBattleInfoManager : MonoBehaviour
{
	GuildWarBattleDialog parent;
	
	GameObject addPanel;
	GameObject occupationCover;
	GameObject contributeCover;
	GameObject guildCover;
	GameObject memberCover;
	
	public void init(GuildWarBattleDialog parent)
	{
		this.parent = parent;
	}
	
	[SkipRename]
	private void occupation()
	{
		// Each tab method turns on only its own cover, so the active cover shows which tab is
		// selected.
		occupationCover.SetActive(true);
		contributeCover.SetActive(false);
		guildCover.SetActive(false);
		memberCover.SetActive(false);
		
		ServerData.deleteItem(addPanel);
		
		// NGUITools.AddChild instantiates the loaded prefab as a child of addPanel, and the prefab
		// path decides which view appears.
		NGUITools.AddChild(addPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/battleStatsPrefab") as GameObject);
	}
	
	[SkipRename]
	private void memberinfo()
	{
		occupationCover.SetActive(false);
		contributeCover.SetActive(false);
		guildCover.SetActive(false);
		memberCover.SetActive(true);
		
		ServerData.deleteItem(addPanel);
		
		NGUITools.AddChild(addPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/guildpeoplePrefab") as GameObject);
	}
	
	[SkipRename]
	private void contribute()
	{
		occupationCover.SetActive(false);
		contributeCover.SetActive(true);
		guildCover.SetActive(false);
		memberCover.SetActive(false);
		
		ServerData.deleteItem(addPanel);
		
		NGUITools.AddChild(addPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/contributePrefab") as GameObject);
	}
	
	[SkipRename]
	private void guild()
	{
		occupationCover.SetActive(false);
		contributeCover.SetActive(false);
		guildCover.SetActive(true);
		memberCover.SetActive(false);
		
		ServerData.deleteItem(addPanel);
		
		NGUITools.AddChild(addPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/battleRankPrefab") as GameObject);
	}
	
	[SkipRename]
	private void close()
	{
		// This destroys the whole panel object this component sits on, not just the current tab's
		// content.
		Destroy(gameObject);
	}
		
	void Awake()
	{
		// These paths must match the prefab hierarchy exactly; FindChild returns null for a
		// missing child, so a renamed node throws at .gameObject.
		occupationCover = transform.FindChild("ButtonPanel").FindChild("_ButtonCover").FindChild("occupationButton_cover").gameObject;
		contributeCover = transform.FindChild("ButtonPanel").FindChild("_ButtonCover").FindChild("ContributeRankButton_cover").gameObject;
		guildCover = transform.FindChild("ButtonPanel").FindChild("_ButtonCover").FindChild("guild_cover").gameObject;
		memberCover = transform.FindChild("ButtonPanel/_ButtonCover/guildpeopleButton_cover").gameObject;
		addPanel = transform.FindChild("AddPanel").gameObject;
		
		// This call must come after the lookups above because occupation uses those fields, and it
		// makes the panel open on the stats view.
		occupation();
	}
}
