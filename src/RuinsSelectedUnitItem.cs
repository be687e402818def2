/*
 * Wraps a child UnitSmallItem found in Awake and fills it from a unit token, ignoring null tokens.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class RuinsSelectedUnitItem : MonoBehaviour {

	UnitSmallItem unit;
	

	public void init(JToken token)
	{
		if(unit != null && token != null)
		{
			unit.init(token, false, false, true);
		}
	}
	
	void Awake () {
		unit = transform.FindChild("unitSmallItem").GetComponent<UnitSmallItem>();
	}
}
