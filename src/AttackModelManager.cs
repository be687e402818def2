/*
 * Builds the attack models of one unit from its ID. IDs starting with 'O' get a fresh empty normal
 * model and no skills; for other IDs, setData looks the models up in ServerData's attack table.
 * currentSkillModel starts as the normal model.
 */
using UnityEngine;

using EVNEREN;

public class AttackModelManager 
{
	private string unitRefCol;
	private string enemyRefUnitId;

	private AttackModel _normalAttackModel;
	private AttackModel _skillAttackModel1;
	private AttackModel _skillAttackModel2;
	private AttackModel _skillAttackModel3;
	public AttackModel currentSkillModel;
	
	public AttackModelManager(string unitId, string enemyAttUnitId = null)
	{
		unitRefCol = unitId;
		enemyRefUnitId = enemyAttUnitId;
		if( unitId.StartsWith( "O" ) )
		{
			_normalAttackModel = new AttackModel();
		}
		else
		{
			setData ();
		}
		// Until its first attack a unit's current attack is its normal one (a skill tapped before it reads it).
		currentSkillModel = _normalAttackModel;
	}

	public AttackModel normalAttackModel
	{
		get{ return _normalAttackModel; }
	}
	public AttackModel skillAttackModel1
	{
		get{ return _skillAttackModel1; }
	}
	public AttackModel skillAttackModel2
	{
		get{ return _skillAttackModel2; }
	}
	public AttackModel skillAttackModel3
	{
		get{ return _skillAttackModel3; }
	}

	/// <summary>
	/// When an enemy reference ID is given, it picks whose attack rows are fetched, while
	/// setDefaultProperty still receives this unit's own ID. Keys append the attack number, so unit
	/// 'C0037' reads 'C00371' for the normal attack and 'C00372' for the first skill. Skills 2 and
	/// 3 are never filled here.
	/// </summary>
	private void setData ()
	{
		string unitId;
		if( enemyRefUnitId != null )
		{
			unitId = enemyRefUnitId;
		}
		else
		{
			unitId = unitRefCol;
		}
		string atkId = unitId + "1";
		_normalAttackModel = (AttackModel)(ServerData.unitidAtkNum2AttackModelHash[ atkId ] );
		UnitFactory.setDefaultProperty( _normalAttackModel,unitRefCol, 1);

		atkId = unitId + "2";
		_skillAttackModel1 = (AttackModel)(ServerData.unitidAtkNum2AttackModelHash[ atkId ] );
		// Hashtable's indexer yields null for a missing key, which is how an absent skill row
		// reaches this check.
		if( _skillAttackModel1 != null )
		{
			UnitFactory.setDefaultProperty(_skillAttackModel1, unitRefCol, 2);
		}
		else
		{
			CCLog.LogWarning( " == skill not found " + atkId );
		}
	}
}
