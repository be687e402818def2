/*
 * Shows one stage where an item can be obtained, with the stage name, floor and background, and
 * enters that stage when clicked while open. A stage counts as open only if the token's isopen is
 * positive and the player's stageNumHard has reached SPECIALDUNGEON_LOCK. Otherwise the disable
 * overlay is shown and clicks do nothing.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JsonFx.Json;
using EVNEREN;

public class StuffItemGetButton : MonoBehaviour
{
	private GameObject disableObj;
	
	private UILabel stageLabel;
	
	private UISprite stageBg;
	
	private bool isOpen;
	
	private StuffItemGetManager parent;
	private JToken myToken;
	
	private int stagenum;
	private int floor;
	
	void Awake()
	{
		disableObj = transform.FindChild("disable").gameObject;
		stageLabel = transform.FindChild ("StageLabel").GetComponent<UILabel>();
		stageBg = transform.FindChild("dungeonBG").GetComponent<UISprite>();
	}

	public void init(JToken token, StuffItemGetManager siParent)
	{
		myToken = token;
		parent = siParent;

		int is_open = token.Value<int> ("isopen");
		if (is_open > 0) {
			isOpen = true;
			disableObj.SetActive (false);
		} else {
			isOpen = false;		
			disableObj.SetActive (true);
		}

		// This progress check overrides the token, so a stage the server marks open stays locked
		// below the threshold.
		if(EVNEREN.ServerData.stageNumHard < EVNEREN.ServerData.SPECIALDUNGEON_LOCK)
		{
			isOpen = false;
			disableObj.SetActive(true);
		}

		stagenum = token.Value<int> ("stagenum");
		string stageName = token.Value<string> ("stagename");
		floor = token.Value<int> ("floor");

		// The floor number is inserted into a localized format string after the localized stage
		// name.
		stageLabel.text = Lang.getString (stageName)+ " " + LangFormatString.formatString(Lang.getString ("CL00644"), floor.ToString ());
		// The background sprite name has the stage number appended; for example stage 2 uses
		// specialdungeon2.
		stageBg.spriteName = "specialdungeon" + stagenum;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void joinclicked()
	{
		if(isOpen)
		{
			requestStageInfoClicked(stagenum);
		}
	}
	
	void close()
	{
		Destroy(gameObject);
	}
	
	public void requestStageInfoClicked(int stagenum)
	{
		// Checked again here because this method is public and can be called without going through
		// joinclicked.
		if(isOpen == true)
		{
			EVNEREN.ServerData.deleteItem(GameObject.Find("DialogPanel"));
			EVNEREN.ServerData.townmanager.info.specialDungeon(stagenum);
		}
	}
}
