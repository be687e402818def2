/*
 * Component with empty Start, Update and init methods; calling init has no effect.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
public class UnitTranScendResultDialog : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void init(UnitBaseStatModel stat, int currentGrade, UnitTranscendanceDialog dialog){

	}
}
