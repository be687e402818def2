/*
 * Gives a unit a skill that attaches a use effect to its animation object and lands a skill hit at
 * the shot time. The effect prefab is chosen by the unit's prefab name in its base stats and
 * placed at a fixed offset. On the player side the skill resumes first, then zooms the camera out
 * and hides the dark layer 0.3 before the shot, once per skill. The effect's particles follow the
 * skill animation timescale.
 */
using UnityEngine;

public class C0047Manager : UnitManager 
{
    private GameObject effectObj;


    public C0047Manager()
    {

    }


    protected override void startSkillAni()
    {
        base.startSkillAni();

        // The earlier reference is dropped before a new effect is created; the earlier effect
        // object itself is not touched here.
        effectObj = null;
        string path = UnitFactory.getSkillUseEffectPrefabPath(baseStatModel.prefabs);
        GameObject loadObj = ResourceFactory.Load(path) as GameObject;
        effectObj = NGUITools.AddChild(aniObj, loadObj);
        // 하드코딩
        effectObj.transform.localPosition = new Vector3(123, 70, 0);
    }


    protected override void checkSkillActionOnFrame()
    {
        if(!isEnemy)
        {
            if(!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }
            
            // This fires 0.3 before the shot: with a shot time of 1.5 the zoom-out happens at 1.2.
            // isPerfectCancelZoomOuted keeps it to a single trigger.
            if(isResumeSkill && !isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart - 0.3f)
            {
                parentBattle.showSkillDarkLayer(false);
                parentBattle.perfectCancelZoomOut();
                isPerfectCancelZoomOuted = true;
            }
            
            // Clearing isResumeSkill stops this hit from running again on later frames.
            if(isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                isSkillStart = false;
                isResumeSkill = false;
                enemySkillHittedMotion(false, 1, false);
            }
        }
        else
        {
            // The enemy side has no resume step and no zoom-out; it hits once the shot time is
            // reached.
            if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                isSkillStart = false;
                enemySkillHittedMotion(false, 1, false);
            }
        }
    }


    protected override void changeSkillAniTimescale(float timescale)
    {
        base.changeSkillAniTimescale(timescale);
        
        // Particle speed follows the animation timescale, but only on the player side.
        if(effectObj != null && !isEnemy)
        {
            ParticleSystem[] array = effectObj.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem ps in array)
            {
                ps.playbackSpeed = timescale;
            }
        }
    }
}
