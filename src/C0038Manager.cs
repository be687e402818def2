/*
 * The skill fires three bullets at fixed times through shotC0038Bullet, each spawned from the
 * skill bullet prefab beside this unit with every enemy within 4000 as its targets. Player units
 * wait for the resume time and release the skill pause at the first bullet. At 0.4 seconds they
 * also remove the dark layer and zoom out once. Enemy units only close the force-cancel window.
 * cancelSkillAttack and die call finishSkill on bulletManager when it is set and alive.
 */
using UnityEngine;

public class C0038Manager : UnitManager
{

    /// <summary>
    /// Bullets fired in the current skill, from 0 to 3; selects which timed shot comes next.
    /// </summary>
    private int shotedBulletCount = 0;
    private BulletC0038Manager bulletManager;

    protected override void startSkillAni()
    {
        base.startSkillAni();

        shotedBulletCount = 0;
    }

    /// <summary>
    /// Does nothing when this unit is dead. Otherwise it fires the normal-attack passive with no
    /// target and spawns the bullet under this unit's parent. The bullet is initialized with facing
    /// taken from the animation's x scale, and sounds come from the normal or skill model depending
    /// on isSkill.
    /// </summary>
    protected void shotC0038Bullet(float destoryDelay, bool isDeco = false, bool isSkill = false, 
        int damageDevide = 1, float forceVectorX = 0, float forceVectorY = 0, float addX = 0, float addY = 0)
    {
        if (currentState != UNIT_STATE.DEAD)
        {
            _passiveManager.passiveOnNormalAttack(null);
            float rate = getChargingRate();
            string bulletPrefabPath = UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1f);
            GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, bulletPrefabPath);
            Bullet3DManager manager = bullet.GetComponent<Bullet3DManager>();
            BetterList<UnitManager> targetList = null;
            targetList = getAllEnemyInsideRange(this, 4000f);
            manager.init(this, aniObj.transform.localScale.x, getCommonModel(), targetList, destoryDelay, isDeco, 
                damageDevide, forceVectorX, forceVectorY, addX, addY);
            if (!isSkill)
            {
                playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
            }
            else
            {
                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
            }
            refreshSkillButtonRage();
        }
    }

    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill)
            {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
                {
                    isResumeSkill = true;
                    parentBattle.changeLayerForSkill(this, false);
                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill)
            {
                // Bullets fire at shotTime, +0.2 and +0.4 seconds, each one raised by addY 0, 100
                // and 180 and passing 3 as damageDevide. The else-if chain fires at most one
                // bullet per frame.
                if (shotedBulletCount == 0 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
                {
                    shotedBulletCount++;
                    shotC0038Bullet(0, false, true, 3, 0, 0, 0, 0);
                    releaseSkillPause();

                }
                else if (shotedBulletCount == 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.2f)
                {
                    shotedBulletCount++;
                    shotC0038Bullet(0, false, true, 3, 0, 0, 0, 100);
                }
                else if (shotedBulletCount == 2 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.4f)
                {
                    shotedBulletCount++;
                    shotC0038Bullet(0, false, true, 3, 0, 0, 0, 180);
                    isSkillStart = false;
                    isResumeSkill = false;
                }
            }

            // Depends only on animation time, not on isResumeSkill, and the flag keeps it to once
            // per skill.
            if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= 0.4f)
            {
                parentBattle.showSkillDarkLayer(false);
                parentBattle.perfectCancelZoomOut();
                isPerfectCancelZoomOuted = true;
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            if (shotedBulletCount == 0 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                shotedBulletCount++;
                shotC0038Bullet(0, false, true, 3, 0, 0, 0, 0);
            }
            else if (shotedBulletCount == 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.2f)
            {
                shotedBulletCount++;
                shotC0038Bullet(0, false, true, 3, 0, 0, 0, 100);
            }
            else if (shotedBulletCount == 2 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.4f)
            {
                shotedBulletCount++;
                shotC0038Bullet(0, false, true, 3, 0, 0, 0, 180);
                // On the third bullet the enemy branch clears only isSkillStart.
                isSkillStart = false;
            }
        }
    }

    protected override void cancelSkillAttack(string skillCancelStr = null, bool isForce = false)
    {
        base.cancelSkillAttack(skillCancelStr, isForce);

        // Guarded so finishSkill runs only when a bullet manager is set and still alive.
        if (bulletManager != null && bulletManager.isAlive())
        {
            bulletManager.finishSkill();
        }

    }

    protected override void die()
    {
        base.die();

        // 예외처리
        if (bulletManager != null && bulletManager.isAlive())
        {
            bulletManager.finishSkill();
        }

    }

}
