/*
 * Shows one enemy unit slot from a JSON unit entry. init rebuilds a UnitCommonModel and computes
 * its stats and attack range from base stat data. It then hides the slot when there is no unit id,
 * or otherwise sets the star, the portrait and, for infinity entries, the hp and rage bars.
 * clicked opens a unit info dialog under the parent passed to init, using the same JSON.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Text;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class infinityEnemyUnitItem : MonoBehaviour 
{	
	private UnitBaseStatModel stat;
	
    private GameObject parent;
    private JToken result;    
	private UISprite unitSprite;
	private UISprite starSprite;		
	private UISlider hpBar;
	private UISlider rageBar;	
	
    public UnitCommonModel common
    {
        get;
        set;
    }

    public int position 
    {
        get;
        set;
    }

    public float range
    {
        get;
        set;
    }

	private string id;

	private StringBuilder sb;
	
    void Awake () 
	{	
		this.unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		this.starSprite = transform.FindChild("StarSprite").GetComponent<UISprite>();		
		hpBar = transform.FindChild("HpBar").GetComponent<UISlider>();
		rageBar = transform.FindChild("GuageBar").GetComponent<UISlider>();
    }
	
	public void init(JToken result, GameObject parent)
	{
        this.parent = parent;
        this.result = result;
        
        JToken temp = result;
        
        common = new UnitCommonModel();
        common.setUnitInfo(temp, false);
        
        // Stats and range are computed only when the unit id is non-empty; the lookup key is
        // unitId concatenated with grade.
        if(common.unitId != null && common.unitId.Length>0)
        {
            string unitGrade = common.unitId + common.grade;
            stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitGrade];        
            
			AttackModelManager attackManager = new AttackModelManager(unitGrade);
			
			common.calculateUnitStat(stat, attackManager, false);
			
			this.range = attackManager.normalAttackModel.attackRange;
        }
        
		if(result != null && common != null && common.unitId != null && common.unitId.Length > 0)
		{
            this.gameObject.SetActive(true);
            
			this.id = common.unitId;
			int t_maxGrade = common.maxGrade;
			int t_grade = common.grade;
			
			// The star sprite never shows a max below the current grade: maxGrade 4 with grade 5
			// gives "5Star5".
			if(t_maxGrade < t_grade)
			{
				t_maxGrade = t_grade;	
			}
			
			this.starSprite.spriteName = t_maxGrade + "Star" + t_grade;
			
			
            unitSprite.atlas = ServerData.changeStringToAtlas(this.id);
            this.unitSprite.spriteName =  this.id;			
			
			// Bars show only when the entry has an infinity value. With life 1 and hp below 1, the
			// bars show full hp and empty rage. Otherwise hp 500 against a computed currentHp of
			// 1000 fills the bar to 0.5.
			if(result.Value<string>("infinity") != null)
			{
				hpBar.gameObject.SetActive(true);
				rageBar.gameObject.SetActive(true);
				
				int hp = result.Value<int>("hp");
				int rage = result.Value<int>("rage");
				int life = result.Value<int>("life");
				
				if(life == 1 && hp < 1)
				{
					hpBar.value = 1;
					rageBar.value = 0;
				}
				else
				{
					hpBar.value = hp / (float)common.currentHp;
					rageBar.value = rage / (float)common.calculatedMaxMana;
				}
			}
			else
			{
				hpBar.gameObject.SetActive(false);
				rageBar.gameObject.SetActive(false);
			}
		} 
		else 
		{
            this.gameObject.SetActive(false);
		}
    }
    
    /// <summary>
    /// The dialog is placed at z -10 under the parent given to init, so init must have run first.
    /// </summary>
    private void clicked()
    {   
        GameObject tempUnit = NGUITools.AddChild(parent, ResourceFactory.Load("prefabs/StageInfoDialog/StageUnitInfoDialog") as GameObject);
        tempUnit.GetComponent<StageUnitInfoDialog>().init(this.result);
		tempUnit.transform.localPosition = new Vector3(-0,0,-10);
	}

	private int upSelect;
}
