/*
 * Start dialog for a ruins run. unitSelect spawns a RuinsUnitSelectManager that calls back
 * setPlayerUnit, and ok passes the chosen unit id to the RuinsPopUpManager before closing.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class RuinsStartManager : MonoBehaviour {
	RuinsPopUpManager parent;
	GameObject unit;
	GameObject bg;
	
	long playerunit_id;
	
	public void init(RuinsPopUpManager parent)
	{
		this.parent = parent;
	}
	
	public void setPlayerUnit(JToken token)
	{
		playerunit_id = token.Value<long>("id");
		// Filling the card swaps the empty background for the unit item.
		if(unit != null)
		{
			unit.SetActive(true);
			bg.SetActive(false);
			unit.GetComponent<UnitSmallItem>().init(token, false, false, true);
		}
	}
	#region button_event
	
	[Beebyte.Obfuscator.SkipRename()]
	void unitSelect()
	{
		GameObject unitSelect = NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/Ruins/ruinsUnitSelectPrefab") as GameObject);
		unitSelect.GetComponent<RuinsUnitSelectManager>().init(this);
	}
	
	[Beebyte.Obfuscator.SkipRename()]
	void ok()
	{
		// playerunit_id stays at its default 0 until setPlayerUnit has run.
		parent.advStartExe(playerunit_id);
		close();
	}
	
	[Beebyte.Obfuscator.SkipRename()]
	void close()
	{
		Destroy(gameObject);
	}
	
	#endregion
	
	// Use this for initialization
	void Awake () 
	{
		unit = transform.FindChild("ButtonPanel").FindChild("UnitItemButton").FindChild("unitSmallItem").gameObject;
		bg = transform.FindChild("ButtonPanel").FindChild("UnitItemButton").FindChild("SpriteBG").gameObject;
	}
}
