/*
 * Previews one battle unit at a time and plays its actions on demand. Awake turns currentId into a
 * padded unit code and shows it on the label, then Start calls showUnit, so the label lookup must
 * happen first. Every prefab path is a fixed folder plus currentUnitId. The click handlers animate
 * the shown unit and add bullet, skill and skill-use objects. The id-change handlers move
 * currentId around its range and reload through showUnit. showUnit clears all of those objects
 * before adding the new unit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UnitTestManager : MonoBehaviour 
{	
	private GameObject mainAniObj;
	private SkeletonAnimation mainAni;
	private GameObject rangeAniObj;
	private SkeletonAnimation rangeAni;
	private GameObject skillAniObj;
	private SkeletonAnimation skillAni;
 	private GameObject skillUseEffectObj;
	
	
	/// <summary>
	/// Each path is joined with currentUnitId, so currentId 38 loads "prefabs/battle/UNIT/C0038".
	/// </summary>
	private string mainPath = "prefabs/battle/UNIT/";
	private string rangePath = "prefabs/battle/RangeObject/";
	private string skillPath1 = "prefabs/battle/skillbullet/";
	/// <summary>
	/// Skill paths wrap the id between the two parts:
	/// "prefabs/battle/skillbullet/C0038skillPrefab".
	/// </summary>
	private string skillPath2 = "skillPrefab";
	private string skillusePath1 = "prefabs/battle/skilluseeffect/";
	private string skillusePath2 = "skilluseeffectPrefab";
	
	private UILabel unitidLabel;
	
	private string currentUnitId = string.Empty;
	/// <summary>
	/// currentId wraps within 1..maxCommonUnitId; it starts at unit 38.
	/// </summary>
	private int currentId = 38;
	private int maxCommonUnitId = 43;

	void Awake()
	{
		unitidLabel = transform.FindChild("unitidlabel").GetComponent<UILabel>();		
		// Pads to four digits after "C": 5 becomes "C0005" and 38 becomes "C0038"; ids stay at or
		// below 43, so the two branches cover them all.
		if (currentId < 10) 
		{
			currentUnitId = "C000" + currentId;
		}
		else
		{
			currentUnitId = "C00" + currentId;		
		}
		unitidLabel.text = currentUnitId;
	}

	void Start()
	{
		
		showUnit();
	}
	/// <summary>
	/// If the prefab fails to load, nothing is destroyed and the previous unit and its effects stay
	/// on screen.
	/// </summary>
	private void showUnit()
	{
		GameObject unit = loadPrefab(mainPath + currentUnitId);
		if(unit != null)
		{
			if(mainAniObj != null)
			{
				DestroyImmediate(mainAniObj);
				mainAniObj = null;
				mainAni = null;
			}
			
			if(rangeAniObj != null)
			{
				DestroyImmediate(rangeAniObj);
				rangeAniObj = null;
				rangeAni = null;
			}
			
			if(skillAniObj != null)
			{
				DestroyImmediate(skillAniObj);
				skillAniObj = null;
				skillAni = null;
			}
			if (skillUseEffectObj != null)
			{
				DestroyImmediate(skillUseEffectObj);
				skillUseEffectObj = null;
			}
			
			// AddChild parents the instance under this object; its UnitManager is switched off,
			// leaving animation to this class.
			mainAniObj = NGUITools.AddChild(this.gameObject, unit);
			mainAniObj.GetComponent<UnitManager>().enabled = false;
			
			// The SkeletonAnimation is expected on the first child of the prefab's first child.
			mainAni = mainAniObj.transform.GetChild(0).GetChild(0).GetComponent<SkeletonAnimation>();
			mainAni.state.SetAnimation(0, "stand", true);
		}
	}
	
	/// <summary>
	/// Returns null when ResourceFactory finds nothing; an asset that is not a GameObject makes the
	/// cast throw.
	/// </summary>
	private GameObject loadPrefab(string path)
	{
		UnityEngine.Object obj = ResourceFactory.Load(path);
		if (obj != null) 
		{
			return (GameObject)obj;
		}
		return null;
	}

	/// <summary>
	/// Each click replaces the previous bullet, so only one bullet object exists at a time.
	/// </summary>
	private void attackClicked()
	{
		if (mainAni != null) 
		{
			mainAni.state.SetAnimation(0, "att", false);
		}
		if(rangeAniObj != null)
		{
			DestroyImmediate(rangeAniObj);
			rangeAniObj = null;
			rangeAni = null;
		}
		
		GameObject bullet = loadPrefab(rangePath + currentUnitId);
		if(bullet != null)
		{
			rangeAniObj = NGUITools.AddChild(this.gameObject, bullet);
			// The bullet's own movement scripts are switched off so the iTween move in
			// delayBulletProcess sets its path.
			if(rangeAniObj.GetComponent<BulletManager>() != null)
			{
				rangeAniObj.GetComponent<BulletManager>().enabled = false;
			}
			if(rangeAniObj.GetComponent<BulletLightingManager>() != null)
			{
				rangeAniObj.GetComponent<BulletLightingManager>().enabled = false;
			}	
			if(rangeAniObj.GetComponent<BulletParabolaManager>() != null)
			{
				rangeAniObj.GetComponent<BulletParabolaManager>().enabled = false;
			}
			
			
			// The bullet takes the unit's scale and starts at this object's origin.
			Vector3 scale = mainAni.transform.localScale;
			rangeAniObj.transform.localScale = scale;
			rangeAniObj.transform.localPosition = Vector3.zero;
			
			rangeAni = rangeAniObj.GetComponent<SkeletonAnimation>();
			rangeAni.state.SetAnimation(0, "bullet", true);
			StartCoroutine(delayBulletProcess());
			
		}		
		
	}
	
	/// <summary>
	/// Moves the bullet to a fixed point over one second, then plays its one-shot "boom" animation.
	/// </summary>
	IEnumerator delayBulletProcess()
	{
		iTween.MoveTo(rangeAniObj, new Vector3(1.3888891f, 0f, -0.001f), 1f);
		
		yield return new WaitForSeconds(1f);
		
		rangeAni.state.SetAnimation(0, "boom", false);
		
		yield return new WaitForSeconds(1f);
	}
	
	/// <summary>
	/// Clears both earlier skill objects, then adds a use effect and a skill bullet when their
	/// prefabs exist.
	/// </summary>
	private void skillClicked()
	{
		if (mainAni != null) 
		{
			mainAni.state.SetAnimation(0, "skill", false);
		}
		
		if (skillAniObj != null) 
		{
			DestroyImmediate(skillAniObj);
			skillAniObj = null;
			skillAni = null;
		}
		
		if(skillUseEffectObj != null)
		{
			DestroyImmediate(skillUseEffectObj);
			skillUseEffectObj = null;
		}
		
		GameObject skilluse = loadPrefab(skillusePath1 + currentUnitId + skillusePath2);
		if(skilluse != null)
		{
			// The use effect is parented under the unit's skeleton object, so it moves with the
			// unit rather than this object.
			skillUseEffectObj = NGUITools.AddChild(mainAni.gameObject, skilluse);
		}
		
		GameObject bullet = loadPrefab(skillPath1 + currentUnitId + skillPath2);
		if(bullet != null)
		{
			skillAniObj = NGUITools.AddChild(this.gameObject, bullet);
			
			Vector3 scale = mainAni.transform.localScale;
			skillAniObj.transform.localScale = scale;
			skillAniObj.transform.localPosition = Vector3.zero;
			
			skillAni = skillAniObj.GetComponent<SkeletonAnimation>();
			// An exception from SetAnimation, such as a missing "SBullet" animation, is logged as
			// a warning, and the skill object stays in the scene.
			try
            {
                skillAni.state.SetAnimation(0, "SBullet", false);
            }
            catch (System.Exception ee)
            {
                Debug.LogWarning(ee.StackTrace);
            }
		}

	}
    /// <summary>
    /// Steps forward and wraps past 43 to 1, then rebuilds the code and reloads the unit.
    /// </summary>
    private void changeUpperClicked()
    {
        if (currentId < maxCommonUnitId)
        {
            currentId++;
        }
        else
        {
            currentId = 1;
        }

        if (currentId < 10)
        {
            currentUnitId = "C000" + currentId;
        }
        else
        {
            currentUnitId = "C00" + currentId;
        }
        unitidLabel.text = currentUnitId;
        showUnit();
    }

    /// <summary>
    /// Steps back and wraps from 1 to 43, otherwise the same as changeUpperClicked.
    /// </summary>
    private void changeLowerClicked()
    {
        if (currentId > 1)
        {
            currentId--;
        }
        else
        {
            currentId = maxCommonUnitId;
        }
        if (currentId < 10)
        {
            currentUnitId = "C000" + currentId;
        }
        else
        {
            currentUnitId = "C00" + currentId;
        }
        unitidLabel.text = currentUnitId;
        showUnit();
    }

	private void downClicked()
	{
		if (mainAni != null) 
		{
			mainAni.state.SetAnimation(0, "down", false);
		}
	}

	/// <summary>
	/// "run" loops; the other action animations play once and then hold.
	/// </summary>
	private void walkClicked()
	{
		if (mainAni != null) 
		{
			mainAni.state.SetAnimation(0, "run", true);
		}
	}
	
	private void winClicked()
	{
		if (mainAni != null) 
		{
			mainAni.state.SetAnimation(0, "winer", false);
		}
	}
}
