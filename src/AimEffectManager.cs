/*
 * Slides an aim effect sideways from its attacker until it leaves the play area or is told to
 * stop. init places it at the attacker, mirrors it for enemies and sets a stay delay. Update waits
 * out that delay, then calls moveAim every frame. Past world x ±2.5, moveAim ends the attacker's
 * skill and destroys the object; stopMoveAndDestroy instead freezes it and destroys it 1.5 seconds
 * later.
 */
using UnityEngine;
using EVNEREN;

public class AimEffectManager : MonoBehaviour
{
    private UnitManager attacker;
    private float startX;
    private float startY;
    private float startZ;
    private float Speed;
		
    private Transform myTransform;
    private bool isMoveStart;
    private float delayStay;
    private bool isStopAndDestroy;
		
		
    void Awake ()
    {
        myTransform = this.transform;
    }
		
    void Start ()
    {
    }

    public void init (UnitManager attacker, float attackerScale, UnitCommonModel attackerModel)
    {
        this.attacker = attacker;
			
        startX = attacker.getLocalPosition ().x;
				
        if (!attacker.IsEnemy) {
            startX += attackerModel.skillRangeStartX * attackerScale;
        }	
			
        startY = -83f;
        startZ = attacker.getLocalPosition ().z - 0.1f;
			
        if (attacker.IsEnemy) {
            Speed = -attackerModel.skillAimObjSpeed;
            // Enemies get a negated x and never receive the skillRangeStartX offset.
            startX = -startX;
        } else {
            Speed = attackerModel.skillAimObjSpeed;
        }
			
        // Scaling is undone here: a speed of 2 at scale 0.5 becomes 4 local units per second.
        Speed = Speed / attackerScale;
			
        delayStay = attackerModel.rangeObjStayDelay;
			
        transform.localPosition = new Vector3 (startX, startY, startZ);

        // A zero or negative stay delay lets movement start on the first Update.
        if (delayStay <= 0) {
            isMoveStart = true;
        }
			
        //レンジ効果エフェクトの拡大縮小
        Vector3 scale = Vector3.one;
        if (attackerModel.rangeScale != 1) {
            scale = new Vector3 (attackerModel.rangeScale, attackerModel.rangeScale, attackerModel.rangeScale);
        }
			
        myTransform.localScale = scale;
			
        if (attacker.IsEnemy) {
            myTransform.localRotation = Quaternion.Euler (new Vector3 (0, 180, 0));
        }
    }

    private void moveAim ()
    {
        // The bound is checked in world position, but the step below changes local position.
        if (myTransform.position.x > 2.5 || myTransform.position.x < -2.5) {
			CCLog.Log("called aim cancel");            
            var test = PlayerPrefs.GetInt ("AIM_" + ServerData.uid);
            // The popup appears only while the stored "AIM_" value is 0 and the scene is not
            // "tutorialbattle".
            if (test == 0 && Application.loadedLevelName.CompareTo ("tutorialbattle") != 0) {
                ServerData.battleTutorialPopUp (BattlePopUpTutorialManager.TUTORIALTYPE.AIM, null);
            }

            attacker.forceEndSkill ();
          Destroy(gameObject);
            return;
        }

        var speed = Speed;
        if (attacker.getBattle ().Speed2Battle) {
            // In Speed2Battle mode each step is 0.8 times the normal speed.
            speed = Speed * 0.8f;
        }

        var deltaTime = Time.deltaTime;
        var moveAmount = deltaTime * speed;
        var tmp = myTransform.localPosition;
        tmp.x += moveAmount;
        myTransform.localPosition = tmp;
    }
		
    void Update ()
    {
        if (!isMoveStart) {
            delayStay -= Time.deltaTime;
            if (delayStay <= 0) {
                isMoveStart = true;
            }
        } else if (isStopAndDestroy) {
            delayStay -= Time.deltaTime;
            if (delayStay <= 0) {
                Destroy(gameObject);
            }
        } else {
            moveAim ();
        }
    }
		
    public void stopMoveAndDestroy ()
    {
        isStopAndDestroy = true;
        delayStay = 1.5f;
    }
		
}
