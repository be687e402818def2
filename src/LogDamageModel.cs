/*
 * Plain holder for a unit id, grade, maximum attack and logged maximum damage, with no logic.
 */
using UnityEngine;

public class LogDamageModel {

	public string unitid;
	public int grade;
	public int maxatk;
	public int logMaxDamage;
	public LogDamageModel()
	{

	}

}
