/*
 * Makes a toggle unit whose normal attack fires lightning bolts; while the toggle is on, the bolts
 * chain across several enemies and each attack costs mana. At the normal attack's hit time,
 * checkNormalAttackActionOnFrame charges the mana or cancels the toggle, and loads the lightning
 * prefab into lightingPrefab. It then calls shotFirstLighting for the first target and
 * shotChainLighting for each further link, and both helpers use the prefab loaded in that pass.
 * The toggle state also switches animation and bullet names to their "1" variants.
 */
using UnityEngine;

public class C0030Manager : UnitToggleManager {
    private GameObject lightingPrefab;

    public C0030Manager (){}

    public override void setUnitInfo (AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy=false, bool isTransform=false) {
        // isTransform is always passed to the base as false, and the unit is then marked as a
        // transform unit.
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, false);

        setIsTransformUnit(true);
        isSkillTypeToggleUseManaPerAtt = true;
    }

    protected override void startSkillAni () {
		base.startSkillAni();

        // The use effect is loaded and added directly rather than pooled, 83 units up.
        GameObject useEffectObj = NGUITools.AddChild(aniObj, (ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(UnitId)) as GameObject));
        useEffectObj.transform.localPosition = new Vector3(0f, 83f, -0.1f);
	}

    protected override void toggleOn() {
        if(toggleButtonManager != null) {
            toggleButtonManager.setButtonEffect(true);
        }
    }

    protected override void toggleOff () {
        if(toggleButtonManager != null) {
            toggleButtonManager.setButtonEffect(false);
        }
    }

	protected override void checkNormalAttackActionOnFrame () {
        if(!isNormalAttackHitted && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
            if(isToggleOn) {
                int needMana = getNeedMana();
                // Strict comparison: with needMana 10 and current mana 10 the toggle is turned off
                // instead of paid for.
                if(needMana < commonModel.currentMana) {
	                addMana(-needMana);
                } else {
                    // Cancels through the toggle button when one exists, otherwise changes the
                    // state directly.
                    if(toggleButtonManager != null) {
                        toggleButtonManager.cancelSkill();
                    } else {
                        changeToggleState(false, false);
                    }
                }
            }

            isNormalAttackHitted = true;
            
            BetterList<UnitManager> endUnitList = null;
            // Candidates are the enemies within 4000 of this unit, and the list order decides
            // which are hit first.
            endUnitList = getAllEnemyInsideRange((UnitManager)this, 4000f);

            lightingPrefab = ResourceFactory.Load(_atkModelManager.normalAttackModel.rangeObjPath) as GameObject;

            if(endUnitList.size > 0) {
                _passiveManager.passiveOnNormalAttack(null);

                // Rage gained per connecting attack is the calculated max mana plus the buff's
                // rage gain.
                addRage(_commonModel.calculatedMaxMana + _bufModel.rageGain);
                refreshSkillButtonRage();

                if(isToggleOn) {
                    // With targetingCount 3 the bolts run self to e0 at 0s, e0 to e1 at 0.15s and
                    // e1 to e2 at 0.30s.
                    for(int i=0; i<endUnitList.size && i<_atkModelManager.skillAttackModel1.targetingCount; i++) {
                        if(i < 1) {
                            shotFirstLighting(endUnitList[0]);
                        } else {
                            shotChainLighting(endUnitList[i - 1], endUnitList[i], i * 0.15f);
                        }
                    }
                } else {
                    shotFirstLighting(endUnitList[0]);
                }
            }
        }
	}

    private void shotFirstLighting(UnitManager endUnit) {
        float beginPosX = MyTransform.localPosition.x;
        float dir = aniObj.transform.localScale.x;
        if(!IsEnemy) {
            // The start point is pushed rangeStartX along the facing, with the sign flipped for
            // enemy units.
            beginPosX += _commonModel.rangeStartX * dir;
        } else {
            beginPosX -= _commonModel.rangeStartX * dir;
        }

        // rangeStartY is scaled by the facing sign and lowered by 83, the same height as the use
        // effect's offset.
        float beginPosY = MyTransform.localPosition.y + _commonModel.rangeStartY * dir - 83f;
        float beginPosZ = MyTransform.localPosition.z - 0.1f;
        Vector3 beginPos = new Vector3(beginPosX, beginPosY, beginPosZ);

        GameObject tmpObj = NGUITools.AddChild(myTransform.parent.gameObject, lightingPrefab);
        BulletLightingManager bullet = tmpObj.GetComponent<BulletLightingManager>();
        bullet.init(this, endUnit, beginPos, 0f);
        if(isToggleOn) {
            bullet.setBulletName(getBulletAnimName("bullet1"));
            bullet.setBoomName("boom1");
        } else {
            bullet.setBulletName(getBulletAnimName("bullet"));
        }
        playUnitSound(_atkModelManager.normalAttackModel, UnitManager.SOUND_TYPE.SHOTSOUND);
        playUnitSound(_atkModelManager.normalAttackModel, UnitManager.SOUND_TYPE.SHOTVOICE);
    }
    private void shotChainLighting(UnitManager beginUnit, UnitManager endUnit, float delay) {
        // A chain link starts at the previous target's position instead of at this unit.
        Vector3 beginPos = beginUnit.MyTransform.localPosition;
        beginPos.z -= 0.1f;

        GameObject tmpObj = NGUITools.AddChild(myTransform.parent.gameObject, lightingPrefab);
        BulletLightingManager bullet = tmpObj.GetComponent<BulletLightingManager>();
        bullet.init(this, endUnit, beginPos, delay);
        if(isToggleOn) {
            bullet.setBulletName(getBulletAnimName("bullet1"));
            bullet.setBoomName("boom1");
        } else {
            bullet.setBulletName(getBulletAnimName("bullet"));
        }
        playUnitSound(_atkModelManager.normalAttackModel, UnitManager.SOUND_TYPE.SHOTSOUND);
        playUnitSound(_atkModelManager.normalAttackModel, UnitManager.SOUND_TYPE.SHOTVOICE);
    }

    protected override string getAniName(string ani, AttackModel tmpCurrentModel=null, Spine.SkeletonData aniData=null) {
        // While transformed and toggled on, every animation name gets "1" appended, for example
        // "attack" becomes "attack1"; otherwise the name is returned unchanged.
        return isTransformUnit && isToggleOn ? ani + "1" : ani;
    }

    private string getBulletAnimName(string baseName) {
        if(atkModelManager.normalAttackModel.isVariationBullet) {
            // Variation bullets append the variation number capped at 5: "bullet1" with number 7
            // becomes "bullet1_5".
            int aniNum = baseStatModel.variationAniNum > 5 ? 5 : baseStatModel.variationAniNum;
            return baseName + "_" + aniNum;
        }
        return baseName;
    }
}
