/*
 * Runs a charged skill for a battle unit, where a longer charge raises chargingRate up to 1.5.
 * shotSkill either starts an auto charge or, during a manual charge, fires. The auto path counts
 * seconds in tickProcessOnFrame and fires at 2 seconds. Both routes end in shotChargingSkill,
 * which turns the charge time into chargingRate, fires through the base shotSkill, maxes the
 * cooldown and then clears the effect, the sound and the manual flag.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[SkipAttribute]
public class UnitChargingManager : UnitManager
{
    /// <summary>
    /// Set through an as-cast in setSkillButtonManager, so it holds null when the button is not the
    /// charging kind.
    /// </summary>
    protected SkillButtonChargingManager chargingButtonManager;

    /// <summary>
    /// Written by shotChargingSkill and read by getChargingRate and getAniName; 1.0 means an
    /// uncharged shot.
    /// </summary>
    private float chargingRate = 1.0f;

	private GameObject chargingEffect;          // チャージ中エフェクト

	private float autoChargingTime;             // チャージ時間（自動発動）
	private bool isAutoChargingStart;           // チャージ開始フラグ（自動発動）

	private bool isManualChargingStart;         // チャージ開始フラグ（手動発動）

	protected AudioSource chargingSoundSource;

	protected override void tickProcessOnFrame()
	{
		// 自動
		if (isAutoChargingStart)
		{
			autoChargingTime += Time.deltaTime;
			// Two seconds of auto charge fires at the rate cap.
			if (autoChargingTime >= 2.0f)
			{
				shotChargingSkill();
			}
		}
	}
	public bool getAutoChargingNow()
	{
		// True only while an auto charge runs and either auto battle is on or a player unit is
		// provoked.
		return (getBattle().AutoBattle || (!isEnemy && getBattle().isMyUnitProvoke))  && isAutoChargingStart;
	}
	public override float getChargingRate()
	{
		return chargingRate;
	}
	public float getAutoChargingTime()
	{
		return autoChargingTime;
	}
	public void startAutoSkillCharging()
	{
		// Ignored while a manual charge is running, so an auto request cannot reset it.
		if (!isManualChargingStart)
		{
			autoChargingTime = 0f;
			isAutoChargingStart = true;

			chargingAction();
			playChargingSound();
		}
	}

	public void forceStartAutoSkillCharging()
	{
		shotChargingSkill();
	}


	public void startMenualSkillCharging()
	{
		autoChargingTime = 0f;
		// shotSkill checks this flag to fire instead of starting an auto charge.
		isManualChargingStart = true;

		chargingAction();
		playChargingSound();
	}

	protected void playChargingSound()
	{
		Object source = ResourceFactory.Load("sound/effectsound/Hold02_3");
		if (source != null)
		{
			// The clip is set to loop on the unit object until cancelChargingSound stops it.
			chargingSoundSource = ServerData.playUnitStoppableSound(aniObj, (source as AudioClip));
			if (chargingSoundSource != null) chargingSoundSource.loop = true;
		}
		else
		{
			CCLog.LogError("effect sound file not found (HOLD) ");
		}
	}

	protected void cancelChargingSound()
	{
		if (chargingSoundSource != null && chargingSoundSource.isPlaying)
		{
			chargingSoundSource.loop = false;
			chargingSoundSource.Stop();
			chargingSoundSource = null;
		}
	}

	protected virtual void chargingAction()
	{
		// Takes a skill order number, plays the opening skill animation and queues the looping
		// skill1 animation after it on track 0.
		currentSkillNum = parentBattle.addSkillCount(isEnemy);
		skillAniEntry = setMainAnimation(0, getAniName("skill", atkModelManager.skillAttackModel1), false, bufModel.slowRate);
        mainAni.state.AddAnimation (0, getAniName ("skill1", atkModelManager.skillAttackModel1), true, 0);
        currentState = UNIT_STATE.SKILL_CHARGING;
	}

	protected void makeChargingEffect(float posX = 0, float posY = 0)
	{
		// Creates the effect only once; later calls keep the existing one.
		if (chargingEffect == null)
		{
			string path = UnitFactory.getSpecialChargingEffectPath(baseStatModel,atkModelManager.skillAttackModel1);
			chargingEffect = CommonPool.AddChild(aniObj, path);
			chargingEffect.transform.localPosition = new Vector3(posX, posY, 0.0f);
		}
	}

	protected void destroyChargingEffect()
	{
		if (chargingEffect != null)
		{
			CommonPool.returnToPool(chargingEffect);
			chargingEffect = null;
		}

		// Also stops the sound and clears the manual flag, so cancels, shots and deaths all end a
		// manual charge.
		cancelChargingSound();
		isManualChargingStart = false;
	}

	public virtual void cancelSkillCharging()
	{
		cancelSkillAttack(EVNEREN.Lang.getString("CL01351"), false);
	}

	protected override void startSkillAni()
	{
		skillAniEntry = setMainAnimation(0, getAniName("skill2"), false, bufModel.slowRate);
		skillAniEntry.End += skillActionEndHandler;
	}

	protected override void shotSkill(int pileCount = 1, bool isSkillOn = true)
	{
		if(skillAniEntry != null)
		{
			skillAniEntry.End -= skillActionEndHandler;
			skillAniEntry = null;
		}
		// スキル使用
		if (isManualChargingStart)
		{
			// A manual charge fires only while the unit is still in the charging state.
			if (currentState != UNIT_STATE.DEAD &&
				currentState == UNIT_STATE.SKILL_CHARGING &&
				_atkModelManager.skillAttackModel1 != null)
				
			{
				isManualChargingStart = false;
				cancelChargingSound();
				shotChargingSkill();

				if (chargingButtonManager != null) chargingButtonManager.showSkillImgEnabled(false);
				// This call runs only when chargingButtonManager is set.
				if (chargingButtonManager != null) chargingButtonManager.setButtonEffect(false);
			}
		}
		else
		{
			if (currentState != UNIT_STATE.DEAD)
			{
				// Without a manual charge, a live unit starts the auto charge instead.
				startAutoSkillCharging();
			}
		}
	}

	protected override void cancelSkillAttack(string skillCancelStr = null, bool isForce = false)
	{
		base.cancelSkillAttack(skillCancelStr, isForce);

		if (chargingButtonManager != null) chargingButtonManager.cancelSkill();

		isSkillStart = false;
		isResumeSkill = false;
		destroyChargingEffect();
	}

	protected override void die()
	{
		destroyChargingEffect();
		base.die();
	}

	public override void setSkillButtonManager(SkillButtonManager buttonManager, int unitNum)
	{
		base.setSkillButtonManager(buttonManager, unitNum);
		chargingButtonManager = buttonManager as SkillButtonChargingManager;
	}

	protected override void makeSkillController()
	{
		_skillController = new SkillToggleController();
	}

    protected override string getAniName(string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null)
    {
        // Falls back to the current skill model when none is passed.
        if (tmpCurrentModel == null) tmpCurrentModel = atkModelManager.currentSkillModel;
        string tmp = base.getAniName(ani, tmpCurrentModel, aniData);
        // Only charges at or near the 2-second cap reach this rate.
        if (getChargingRate() >= 1.5f)
        {
            if (ani.StartsWith("Sbullet")||(ani.StartsWith("skill2")&&tmpCurrentModel.isVariationMaxAnim[2]))
            {
                tmp += "_M";
            }
        }
        return tmp;
    }

    protected override void preLoadEffect()
    {
        base.preLoadEffect();
        ResourceFactory.Load("prefabs/battle/ChargingEffect/ChargingskilluseeffectPrefab");
        ResourceFactory.Load("sound/effectsound/Hold02_3");
    }

	private void shotChargingSkill()
	{
		if (getAutoChargingNow() || skillButtonManager != null)
		{
			float chargingTime = getAutoChargingNow() ? autoChargingTime : chargingButtonManager.getChargingTime();
			// Caps the charge time at 2 seconds, which limits the rate to about 1.5.
			if (chargingTime > 2.0f) chargingTime = 2.0f;

			// Maps 0.6 seconds to 1.0 and 2.0 seconds to 1.5 in a straight line. Example: 1.3
			// seconds gives 0.7 / 1.4 * 0.5 + 1 = 1.25.
			float addedRate = (chargingTime - 0.6f) / 1.4f * 0.5f + 1.0f;
			chargingRate = addedRate;
		}
		else
		{
			chargingRate = 1.0f;
		}

		// Cleared before firing so the tick stops counting the auto charge.
		isAutoChargingStart = false;
		base.shotSkill();

		_skillController.setCoolDelayToMax();
		destroyChargingEffect();
	}
}
