/*
 * Shows the win or defeat result of a guild war battle and sends the player on to the next screen.
 * Awake caches the Win and Defeat panels and the coin label. init switches between the panels and
 * keeps both unit lists. Start plays the pop-up scale animation from a tenth of full size. home,
 * guildwar, summon and unit each remove the PopUp object and load the town scene, and the last
 * three first set a ServerData flag.
 */
using UnityEngine;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using JsonFx.Json;
using Tapjoy;
using AssemblyCSharp;
using Beebyte.Obfuscator;

public class GuildWarResultManager : MonoBehaviour 
{	
	private GameObject defeat;
	private GameObject win;
	
	private UILabel guildCointLabel;
	private int getGuildCoin;
	
	/// <summary>
	/// Neither isReStart nor isWinBattle is read anywhere in this class.
	/// </summary>
	private bool isReStart = true;
	
	private BetterList<UnitManager> totalMyUnitList;
	private BetterList<UnitManager> totalEnemyUnitList;
	private bool isWinBattle;
	
	void Start()
	{
		transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);		
	}
	
	/// <summary>
	/// On a loss the coin label keeps its prefab text and getGuildCoin is left unchanged; a win
	/// with coin 120 shows "x 120".
	/// </summary>
	public void init(int coin, bool isWin, BetterList<UnitManager> totalMyUnitList, BetterList<UnitManager> totalEnemyUnitList)
	{
		this.totalMyUnitList = totalMyUnitList;
		this.totalEnemyUnitList = totalEnemyUnitList;
		if(isWin)
		{
			
			defeat.SetActive(false);
			win.SetActive(true);
			
			getGuildCoin = coin;
			guildCointLabel.text = "x " + getGuildCoin;
		}
		else
		{
			defeat.SetActive(true);
			win.SetActive(false);
			
		}
	}
	
	[SkipRename]
	private void battleInfoClicked()
	{		
		// The detail dialog is added as a sibling under this dialog's parent, with z set to -50,
		// and receives the lists stored by init; before init has run those fields are null.
		GameObject popupInstance = NGUITools.AddChild(this.transform.parent.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/battledetailviewdialog") as GameObject);
		popupInstance.transform.localPosition = new Vector3(0f,0f,-50f);
		popupInstance.GetComponent<BattleDetailViewDialog>().init(totalMyUnitList, totalEnemyUnitList);
	}
	
	[SkipRename]
	private void home()
	{
		ServerData.deleteItem(GameObject.Find("PopUp"));
		ServerData.SceneLoading(3f, "town", true);
	}
	
	[SkipRename]
	private void guildwar()
	{
        // This flag is set before the scene load, so that it is already in place when the town
        // scene starts.
        ServerData.GUILDWARLOAD = true;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3f, "town", true);
	}
	
	[SkipRename]
	private void summon()
	{
        ServerData.SUMMONLOAD = true;
        // summon and unit also clear TOWERCHECK before leaving; home and guildwar leave it as it
        // is.
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3f, "town", true);
	}
	
	[SkipRename]
	private void unit()
	{
        ServerData.UNITLOAD = true;
        ServerData.TOWERCHECK = false;
        ServerData.deleteItem(GameObject.Find("PopUp"));
        ServerData.SceneLoading(3f, "town", true);
	}
		
	/// <summary>
	/// Awake runs when the object is created, before the caller can call init, so these references
	/// exist when init toggles the panels.
	/// </summary>
	private void Awake()
	{
		defeat = transform.FindChild("Defeat").gameObject;
		win = transform.FindChild("Win").gameObject;
		
		guildCointLabel = win.transform.FindChild("RewardItem").FindChild("countLabel").GetComponent<UILabel>();
	}
}
