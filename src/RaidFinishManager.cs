/*
 * Keeps the home button hidden until init supplies the battle type. On click, it raises the load
 * flag matching that type and returns to the town scene.
 */
using UnityEngine;

public class RaidFinishManager : MonoBehaviour {
	private string currentBattleType;
	GameObject homeButton;
	
	public void init(string currentBattleType)
	{
		this.currentBattleType = currentBattleType;
		// Because the button only appears here, currentBattleType is already set whenever
		// gotoHomeClicked can run.
		homeButton.SetActive(true);
	}
	
	
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void gotoHomeClicked()
	{
		if(currentBattleType.CompareTo("PERSONALRAID") == 0)
		{
			EVNEREN.ServerData.PRAIDLOAD = true;
		}
		else if(currentBattleType.CompareTo("GUILDRAID") == 0)
		{
			EVNEREN.ServerData.GUILDRAIDLOAD = true;
		}
		else if(currentBattleType.CompareTo("INFINITY") == 0)
		{
			EVNEREN.ServerData.INFINITYLOAD = true;
			EVNEREN.ServerData.INFINITYCHECK = false;
		}
		else{return;} //현재 해당배틀에서는 홈으로가지않는다.
		
		EVNEREN.ServerData.RAIDCHECK = false;
		EVNEREN.ServerData.SceneLoading(3,"town",true);
	}
	
	void Awake () {
		
		homeButton = transform.FindChild("Button").FindChild("HomeButton").gameObject;
		homeButton.SetActive(false);
	}
}
