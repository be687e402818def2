/*
 * A popup whose only behavior is close, which destroys its own GameObject.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

public class DailyStageWeekendDescItem : MonoBehaviour {
	
	[SkipRename]
	void close(){
		Destroy(gameObject);
	}
}
