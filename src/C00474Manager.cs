/*
 * Gives a unit a skill that spawns a use effect at a fixed offset on its animation object and
 * deals a skill hit at the shot time. On the player side the skill resumes at the resume time.
 * Then, 0.3 before the shot time, it hides the skill dark layer and zooms the camera out once, and
 * the hit comes at the shot time. The effect's particle speed follows the skill animation
 * timescale.
 */
using UnityEngine;

public class C00474Manager : UnitManager 
{
    
    private GameObject effectObj;


    public C00474Manager()
    {

    }
    

    protected override void startSkillAni()
    {
        base.startSkillAni();

        // The effect is loaded through ResourceFactory and added with NGUITools, using the prefab
        // named by the common model's unitId.
        effectObj = null;
        string path = UnitFactory.getSkillUseEffectPrefabPath(getCommonModel().unitId);
        GameObject loadObj = ResourceFactory.Load(path) as GameObject;
        effectObj = NGUITools.AddChild(aniObj, loadObj);
        // 하드코딩
        effectObj.transform.localPosition = new Vector3(122, 70, 0);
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

            // This fires 0.3 before the shot: with a shot time of 1.2 the zoom-out happens at 0.9.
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
