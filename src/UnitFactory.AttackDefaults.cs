/*
 * Fills an AttackModel with hard-coded timing, effect-type, effect-path and flag values chosen by
 * a key built from a unit id and an attack number. setDefaultProperty drops the last character of
 * the id, appends atkNum, and switches on the joined text. Each case writes only the fields it
 * names, so any field a case skips keeps the value the model already held. After the switch, a
 * shared tail runs for every non-null model: it forces one resume time, copies the hit and shot
 * times into the *Original fields, and marks atkNum 2 as a skill. Times are written as fractions
 * such as 21/30f, which evaluates to 0.7.
 */
using UnityEngine;
using System.Collections;

public partial class UnitFactory
{
	/// <summary>
	/// Mutates model in place and returns nothing, so the caller keeps working with the same
	/// instance. Labels come in pairs per stripped id: those ending in 1 serve atkNum 1, and those
	/// ending in 2 serve atkNum 2, which the tail also flags as a skill. A key with no matching
	/// label leaves the model unchanged except for the tail. A null model passed with a matching
	/// key throws NullReferenceException on the first field write inside that case, before the null
	/// check after the switch is reached.
	/// </summary>
	public static void setDefaultProperty (AttackModel model, string unitId, int atkNum)
	{
		// Reassigns the parameter itself, so every later use of unitId, including the rangeObjPath
		// strings, sees the shortened id. For example, "L0019" becomes "L001". A null id throws
		// NullReferenceException when Length is read. An empty id calls Remove(-1), which throws
		// ArgumentOutOfRangeException.
		unitId = unitId.Remove (unitId.Length - 1);
		// The concatenation turns the int into its decimal text. Stripped id "L001" with atkNum 1
		// gives "L0011", and "C0001" with atkNum 2 gives "C00012". Seven-character labels such as
		// "C000111" come from six-character stripped ids like "C00011". Any atkNum still
		// concatenates, but the result only matches a case if the joined text equals a label
		// exactly.
		string baseUnitId = unitId + atkNum;

		// String switch with no default branch. A key that equals no label skips every case
		// silently: nothing is logged here, and the model keeps all its prior field values. Inside
		// a case, the assignments target different fields, so their order does not matter. The
		// exception is a whole-array replacement of isVariationAnim, which discards any earlier
		// element writes to that array.
		switch (baseUnitId) {
		// First attack for stripped id "L001". hitTimeAfterAttackStart is a plain decimal, 0.570,
		// rather than a fraction; it falls between 17/30 (about 0.567) and 18/30 (0.6).
		// hitTimeAfterExtraAttackStart of 1.3 is written only by cases that carry a second hit
		// timing. Cases that skip it leave the field as it was.
		case "L0011":
			model.resumeTimeAfterSkillStart = 0.0f;
			model.hitTimeAfterAttackStart = 0.570f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
            model.hitTimeAfterExtraAttackStart = 1.3f;
			break;
		// Skill for "L001". perfectCancelTime and hitTimeAfterAttackStart are both 72/30 = 2.4.
		// forceCancelTimeAfterStart is 16/30, about 0.533, so it comes well before the hit. The
		// 21/30 resume value written here is replaced by 4.5/30 in the tail.
		case "L0012":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 72/30f;
			model.hitTimeAfterAttackStart = 72/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 16/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			// LONG_RIGHT is one of several CAMERA_SHAKE members used in this method. Cases that do
			// not write cameraShakeType keep the model's prior shake.
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_RIGHT;
            // Indexed write into an existing array. isVariationAnim must already be non-null and
            // hold at least one element, or this line throws. Only slot 0 changes; the other slots
            // keep their prior values.
            model.isVariationAnim [0] = true;
			break;
		// 33/30f is float division because the divisor carries an f, so it evaluates to 1.1.
		// Without the f on either operand, C# would do integer division: 33/30 would be 1, and
		// 21/30 would be 0.
		case "L0021":
			model.resumeTimeAfterSkillStart = 0.0f;
			model.hitTimeAfterAttackStart = 33/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		// The longest hit wait in this method: 300/30 = 10 for both perfectCancelTime and
		// hitTimeAfterAttackStart. The two are kept equal, as in most melee skill cases.
		// forceCancelTimeAfterStart is 30/30 = 1.
		case "L0022":
			model.resumeTimeAfterSkillStart = 39/30f;
			model.perfectCancelTime = 300/30f;
			model.hitTimeAfterAttackStart = 300/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// hitTimeAfterAttackStart takes the class constant CHARGE_MINTIME instead of a literal.
		// Changing that constant therefore moves every case that uses it, both as a hit time and
		// as a force-cancel time. The tween values below are written over 60 instead of 30, so the
		// same numerator gives half the value.
		case "L0031":
			model.resumeTimeAfterSkillStart = 0.000f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.hitTimeAfterExtraAttackStart = 25.5f/30f;
			model.shotTimeAfterSkillStart = 0.000f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			// The z rotation of 10.009 appears in many cases beside 0. It is a literal repeated in
			// each case, not a shared constant, so changing it means editing every case that uses
			// it.
			model.hitEffectRotationVec.z = 10.009f;
            // Here, as in the other cases that set needAttackTween, the four tween timings follow
            // right after the flag. Cases without the flag leave those four fields untouched.
            model.needAttackTween = true;
            model.tweenFowardAniTime = 27f / 60f;       //0.450;タイミングを前にする。
            // 62/60f is about 1.033. Its numerator has no f, but the f on the divisor still makes
            // the division float.
            model.tweenBackAniTime = 62 / 60f;
            model.tweenFowardDelay = 9f / 60f;      //0.15
            model.tweenBackDelay = 24f / 60f;       //0.399999976
			break;
		// Hit and perfect cancel are both 39/30 = 1.3, with force cancel at 30/30 = 1.
		// isSkillUseEffect appears in this method only on labels ending in 2.
		case "L0032":
			model.resumeTimeAfterSkillStart = 0.000f;
			model.perfectCancelTime = 39f/30f;
			model.hitTimeAfterAttackStart = 39f/30f;
			model.shotTimeAfterSkillStart = 0.000f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
            model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		// A bare first attack: all three timings are 0 and a range object path is set. unitId is
		// the stripped id at this point, so the path ends in "L004", not the full id that was
		// passed in.
		case "L0041":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// forceCancelTimeAfterStart, 50/30 (about 1.667), lands later than the hit at 30/30 = 1.
		// In L0012 the force cancel comes before the hit instead.
		case "L0042":
			model.resumeTimeAfterSkillStart = 66f/30f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 30/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 50f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
            model.isVariationAnim [0] = true;
			break;
		// The timing sits in shotTimeAfterSkillStart (7.5/30 = 0.25) rather than
		// hitTimeAfterAttackStart. The hit effect type is NONE, with isRangeHitEffect set.
		case "L0051":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 7.5f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// perfectCancelTime equals shotTimeAfterSkillStart (6/30 = 0.2), while
		// hitTimeAfterAttackStart is 0. Shot-driven skills here tie the perfect cancel to the shot
		// time, and hit-driven ones tie it to the hit time. Slot 2 of both isVariationAnim and
		// isVariationMaxAnim is written, so both arrays need at least three elements.
		case "L0052":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 6f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6f/30f;
			model.forceCancelTimeAfterStart = 60f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
            model.isVariationAnim [2] = true;
            model.isVariationMaxAnim [2] = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// A fresh Hashtable replaces any table the model already held, and then two entries are
		// added. Hashtable.Add throws ArgumentException on a repeated key. Any new entry must
		// therefore use an ADD_EFFECT_TYPE not already added in the same case.
		case "L0061":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.addEffectPathHash = new Hashtable();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.SKILLCANCEL, "prefabs/battle/stackEffect/L006StackPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.COOLTIME_READY, "prefabs/battle/stackEffect/L006StackCastPrefab");
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Sets both isVariationBullet and isSkillBullet. Nothing in this method clears a flag, so
		// flags this case does not mention keep their earlier values.
		case "L0062":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 3f/30f;
			model.hitTimeAfterAttackStart = 3f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 78f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// The hit time of 0.450 and the extra-attack hit time of 18/45 = 0.4 use different scales;
		// the second is written over 45 rather than 30. addEffectObjPath is a single path,
		// separate from the addEffectPathHash table that other cases fill.
		case "L0071":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0.450f;
			model.shotTimeAfterSkillStart = 0.000f;		//18/45かけてからのattack
			model.hitTimeAfterExtraAttackStart = 18/45f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.addEffectObjPath			 = "prefabs/battle/stackEffect/L007StackPrefab";
            model.needAttackTween = true;
            // 3.9/30 evaluates to 0.13. The field names spell "Foward", and that spelling must be
            // kept because it is the AttackModel member name.
            model.tweenFowardAniTime = 3.9f / 30f;
            model.tweenBackAniTime = 24f / 30f;
            model.tweenFowardDelay = 9f / 30f;
            model.tweenBackDelay = 9f / 30f;
			break;
		// Writes both timings: the hit at 46.5/30 = 1.55 and the shot at 12/30 = 0.4. Most cases
		// set only one of the two to a non-zero value.
		case "L0072":
			model.resumeTimeAfterSkillStart = 45/30f;
			model.perfectCancelTime = 46.5f/30f;
			model.hitTimeAfterAttackStart = 46.5f/30f;
			model.shotTimeAfterSkillStart = 12/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_DOWN;
            model.isVariationAnim [0] = true;
			break;
		// ICE hit effect with all timings at 0 and a range object under the stripped id "L008".
		case "L0081":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			break;
		// ICE again. hitTimeAfterAttackStart is 0, while the shot and the perfect cancel are both
		// 12/30 = 0.4; force cancel is 21/30 = 0.7.
		case "L0082":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 12/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 12/30f;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// This first attack sets perfectCancelTime (16.5/30 = 0.55), which most atkNum-1 cases
		// skip. The extra-attack hit at 46/30 (about 1.533) comes later than the main hit. A new
		// table receives the BUF_P_DEF_UP and BUF_P_DEF_UP_ING paths, which are two distinct keys.
		case "L0091":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 16.5f/30f;	// if you set value, isMelee become true.
			model.hitTimeAfterExtraAttackStart = 46f/30f;
			model.hitTimeAfterAttackStart = 16.5f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_P_DEF_UP, 	"prefabs/battle/stackEffect/L009StackPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_P_DEF_UP_ING, "prefabs/battle/effect3D/defencePrefab");
			break;
		// MIDDLE_DOWN shake, with hit and perfect cancel at 36/30 = 1.2 and force cancel at 1.
		case "L0092":
			model.resumeTimeAfterSkillStart = 45/30f;
			model.perfectCancelTime = 36f/30f;
			model.hitTimeAfterAttackStart = 36f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_DOWN;
			model.isVariationAnim [0] = true;
			break;
		// The hit and shot timings are written in the opposite order from most cases. This has no
		// effect, because the two fields are independent.
		case "L0101":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			break;
		// BLEED effect with MIDDLE_RIGHT shake. The perfect cancel at 39/30 = 1.3 is later than
		// the shot at 24/30 = 0.8, and force cancel is 21/30 = 0.7.
		case "L0102":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 39/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.BLEED;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_RIGHT;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [2] = true;
			model.isSkillBullet = true;
			break;
		// rangeObjPath uses the fixed id "C0094" instead of unitId. This unit therefore loads that
		// object, and the path does not follow its own stripped id "L011".
		case "L0111":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + "C0094";
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			break;
		// isVariationAnim is replaced with a new three-element array of true values. After this,
		// index writes into slots 0 to 2 succeed for this model whatever array it held before.
		case "L0112":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 60/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 60/30f;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isVariationAnim = new bool[]{ true, true, true };
			break;
		// No hitEffectType or rotation is written, so both keep the model's prior values.
		// isStackBullet is written only here and in C00871.
		case "L0121":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isVariationBullet = true;
			model.isStackBullet = true;
			break;
		// Sets three bullet flags together (isSkillBullet, isVariationBullet,
		// isVariationMaxBullet) with LONG_LEFT shake. Perfect cancel is 34/30, about 1.133.
		case "L0122":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 34/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isSkillBullet = true;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			break;
		// NONE hit effect with isRangeHitEffect set and all timings at 0, the same pattern as
		// L0051 except for the shot time.
		case "L0131":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// Hit and perfect cancel are both 22/30, about 0.733, and isVariationAnim[0] is set.
		case "L0132":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 22f/30f;
			model.hitTimeAfterAttackStart = 22f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		// Shot at 21/30 = 0.7, with a NONE hit effect and a range hit effect, as in L0051 and
		// L0131.
		case "L0141":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 21/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// Perfect cancel at 28.5/30 = 0.95 differs from the hit at 6/30 = 0.2, so the two are not
		// tied in this case. Uses the L014SKILL effect type.
		case "L0142":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.L014SKILL;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_RIGHT;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
			/* ----------------------------------------------------------------------------------
			* C
			*-----------------------------------------------------------------------------------*/
		case "C00011":
			// C-prefixed labels start here. "C00011" and "C00012" come from stripped id "C0001".
			// The longer "C000111" and "C000112" come from "C00011", so ids that differ by one
			// digit get separate cases with nearly the same numbers.
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Hit and perfect cancel at 21/30 = 0.7 with LONG_DOWN shake, plus the slot-0 animation
		// variation.
		case "C00012":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
            model.isVariationAnim [0] = true;
			break;
		// The same values as C00011, written as separate literals, so editing one does not change
		// the other.
		case "C000111":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Matches C00012 except that isVariationAnim[0] is not written, so this model keeps its
		// prior slot-0 value.
		case "C000112":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		// Repeats C000111 for stripped id "C00012".
		case "C000121":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Repeats C000112; again no variation-animation write.
		case "C000122":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		// Tween values: forward 6/30 = 0.2, back 19.5/30 = 0.65, both delays 9/30 = 0.3. C000211
		// to C000241 hold the same numbers as their own literals.
		case "C00021":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 6/30f;
			model.tweenBackAniTime = 19.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// LONG_UP shake, with hit and perfect cancel both at 27/30 = 0.9. The forward tween (21/30
		// = 0.7) is longer than in the first attack. The variants below match these values but
		// skip isVariationAnim.
		case "C00022":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_UP;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 21/30f;
			model.tweenBackAniTime = 34.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
            model.isVariationAnim [0] = true;
			break;
		// Copy of C00021 for stripped id "C00021".
		case "C000211":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 6/30f;
			model.tweenBackAniTime = 19.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C00022 without the slot-0 variation write. Its numerators carry f, which gives
		// the same float results as the int numerators there.
		case "C000212":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_UP;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 21/30f;
			model.tweenBackAniTime = 34.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C00021 for stripped id "C00022".
		case "C000221":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 6/30f;
			model.tweenBackAniTime = 19.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C000212.
		case "C000222":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_UP;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 21/30f;
			model.tweenBackAniTime = 34.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C00021 for stripped id "C00023".
		case "C000231":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 6/30f;
			model.tweenBackAniTime = 19.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C000212.
		case "C000232":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_UP;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 21/30f;
			model.tweenBackAniTime = 34.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C00021 for stripped id "C00024".
		case "C000241":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 6/30f;
			model.tweenBackAniTime = 19.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Copy of C000212.
		case "C000242":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_UP;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 21/30f;
			model.tweenBackAniTime = 34.5f/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Hit at 39/30 = 1.3. No rotation is written, so hitEffectRotationVec.z keeps its prior
		// value.
		case "C00031":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Resume is 81/30 = 2.7. The perfect cancel at 30/30 = 1 comes before the hit at 51/30 =
		// 1.7, and the shot is also at 1.
		case "C00032":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 51/30f;	//快感UP的ために。
			model.shotTimeAfterSkillStart = 30/30f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// FIRE effect with a range hit effect. Like C00031, it leaves the rotation untouched.
		case "C00041":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.isRangeHitEffect = true;
			break;
		// The perfect cancel at 42.3/30 = 1.41 is far later than the shot at 6/30 = 0.2. Force
		// cancel is 66/30 = 2.2.
		case "C00042":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 42.3f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 66/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
            model.isVariationAnim [2] = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Sets no hit effect type: only the three timings and the range object path.
		case "C00051":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// Force cancel at 12/30 = 0.4 comes long before the hit at 60/30 = 2.
		case "C00052":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 60/30f;
			model.hitTimeAfterAttackStart = 60/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 12/30f;
			model.hitEffectRotationVec.z = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.isSkillBullet = true;
			break;
		// Same shape as C00051: timings and range path only.
		case "C00061":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// ICE, with shot and perfect cancel both at 6/30 = 0.2 and force cancel at 24/30 = 0.8.
		case "C00062":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 24/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Melee first attack with its hit at 24/30 = 0.8.
		case "C00071":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Force cancel at 40/30 (about 1.333) is later than the hit at 27/30 = 0.9. Sets both
		// skill bullet and skill-use effect.
		case "C00072":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Hit at 15/30 = 0.5 with the 10.009 rotation.
		case "C00081":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			break;
		// No hitEffectType is written, so the prior value stays. Camera shake is set explicitly to
		// NONE. isMeleeButNotPerfectCancel is set while perfectCancelTime still receives 36/30 =
		// 1.2.
		case "C00082":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.NONE;
			model.isSkillUseEffect = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		// ELECTRIC hit at 24/30 = 0.8.
		case "C00091":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Resume 84/30 = 2.8, shot 42/30 = 1.4, perfect cancel 54/30 = 1.8. Hit is 0, so the shot
		// drives this skill.
		case "C00092":
			model.resumeTimeAfterSkillStart = 84/30f;
			model.perfectCancelTime = 54f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 42/30f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			break;
		// FIRE range attack with its hit at 1.3.
		case "C00101":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			break;
		// Three separate timings: hit 25.5/30 = 0.85, shot 3/30 = 0.1, perfect cancel 60/30 = 2.
		case "C00102":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 60/30f;
			model.hitTimeAfterAttackStart = 25.5f/30f;
			model.shotTimeAfterSkillStart = 3/30f;
			model.forceCancelTimeAfterStart = 63/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isSkillBullet = true;
			break;
		// Range hit effect without a hit effect type.
		case "C00111":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Shot and perfect cancel both 4.5/30 = 0.15, which is the same number the tail forces
		// into the resume time.
		case "C00112":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// Range attack with timings and path only.
		case "C00121":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// NORMAL hit effect. Hit, shot and perfect cancel are all 6/30 = 0.2. C01182 and C31182
		// hold the same values.
		case "C00122":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		// Range hit effect without a hit effect type.
		case "C00131":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// No hitEffectType is written. Force cancel is 52.5/30 = 1.75, against a hit at 2.
		case "C00132":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 60/30f;
			model.hitTimeAfterAttackStart = 60/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 52.5f/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			break;
		// ICE range attack.
		case "C00141":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			break;
		// Writes isVariationMaxAnim[2] without touching isVariationAnim, and sets
		// isSpecialChargingEffect.
		case "C00142":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 27/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxAnim [2] = true;
			model.isSpecialChargingEffect = true;
			model.isSkillUseEffect = true;
			break;
		// Hit at 16.5/30 = 0.55.
		case "C00151":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 16.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Resume 84/30 = 2.8. C0015SKILL effect with SHORT_RIGHT shake.
		case "C00152":
			model.resumeTimeAfterSkillStart = 84/30f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0015SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_RIGHT;
            model.isVariationAnim [0] = true;
			break;
		// Same timings as C00151, but with a NORMAL hit effect.
		case"C001511":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 16.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Same as C00152, plus isSkillBullet.
		case"C001512":
			model.resumeTimeAfterSkillStart = 84/30f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0015SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_RIGHT;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			break;
		// The shot at 15/30 = 0.5 drives this first attack; the hit is 0.
		case "C00161":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// ELECTRIC skill. All three isVariationAnim slots become true through a new array.
		case "C00162":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 15/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim = new bool[]{ true, true, true };
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Hit at 51/30 = 1.7 with a range object.
		case "C00171":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 51/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// C0017SKILL effect, with shot and perfect cancel at 0.2 and force cancel at 0.4.
		case "C00172":
			model.resumeTimeAfterSkillStart = 66/30f;
			model.perfectCancelTime = 6f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 12f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0017SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// Range attack with no hit effect type. Its hit is at 1.7, like C00171.
		case "C00181":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 51/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// C0018SKILL effect; C01252 uses the same type.
		case "C00182":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0018SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// Sets isVariationAnim[0] on an atkNum-1 label, which most first attacks in this method do
		// not do.
		case "C00191":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.isVariationAnim [0] = true;
			break;
		// Melee skill flagged isMeleeButNotPerfectCancel while its perfect cancel is still 27/30 =
		// 0.9.
		case "C00192":
			model.resumeTimeAfterSkillStart = 60/30f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 24f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		// Same 0.570 hit time as L0011.
		case "C00201":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0.570f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		// Hit and perfect cancel at 54/30 = 1.8, force cancel at 1.5.
		case "C00202":
			model.resumeTimeAfterSkillStart = 21f/30f;
			model.perfectCancelTime = 54f/30f;
			model.hitTimeAfterAttackStart = 54f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 45/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			break;
		// Range attack with timings and path only.
		case "C00211":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// No isSkillBullet is written, although the shot (12/30 = 0.4) drives the skill. Uses
		// MIDDLE_SHAKE_RIGHT shake.
		case "C00212":
			model.resumeTimeAfterSkillStart = 84/30f;
			model.perfectCancelTime = 36.3f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 12/30f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_SHAKE_RIGHT;
			model.isVariationAnim [2] = true;
			model.isVariationMaxAnim [2] = true;
			break;
		// The shot time is written before the hit time; the order has no effect.
		case "C00221":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// No perfectCancelTime is written for this skill, so the model keeps its prior value for
		// that field.
		case "C00222":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [2] = true;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// This first attack sets perfectCancelTime (27/30 = 0.9). The extra hit, 34f/30 (about
		// 1.133), puts the f on the numerator, which still gives float division.
		case "C00231":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterExtraAttackStart = 34f/30;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.soundType = 2;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_HP_BUMPUP, 	"prefabs/battle/stackEffect/C0023StackPrefab");
			break;
		// Resume 4.5/30 already equals the value the tail forces. Perfect cancel and hit are at
		// 3/30 = 0.1.
		case "C00232":
			model.resumeTimeAfterSkillStart = 4.5f/30f;
			model.perfectCancelTime = 3/30f;
			model.hitTimeAfterAttackStart = 3/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isVariationAnim [2] = true;
			model.isVariationMaxAnim [2] = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		// Plain melee first attack at 0.5.
		case "C00241":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Hit and perfect cancel at 36/30 = 1.2.
		case "C00242":
			model.resumeTimeAfterSkillStart = 0;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		// The hit waits for CHARGE_MINTIME.
		case "C00251":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// The shot at 21/30 = 0.7 comes well before the perfect cancel at 90/30 = 3.
		case "C00252":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 90/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 21/30f;	//当たる前に出す（外れる前に出す）。
			model.forceCancelTimeAfterStart = 15f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_SHAKE_RIGHT;
			model.isSkillUseEffect = true;
			break;

		// Hit at 12/30 = 0.4.
		case "C00261":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// The shot at 27/30 drives this skill while the perfect cancel is 36/30; no isSkillBullet
		// is written.
		case "C00262":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 27/30f;
			model.forceCancelTimeAfterStart = 45/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		// All timings are 0, and a range path is set.
		case "C00271":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// FIRE skill that does not write a rotation.
		case "C00272":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			break;
		// Same as C00271 for stripped id "C00271".
		case "C002711":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// ICE variant of C00272, with the skill-use effect added.
		case "C002712":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 60/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.isVariationAnim[0] = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Range hit effect, with the hit at 1.3.
		case "C00281":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
            model.isRangeHitEffect = true;
			break;
		// Shot at 0.2, LONG_SHAKE_RIGHT shake.
		case "C00282":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 6/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_SHAKE_RIGHT;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// Plain melee first attack at 0.5.
		case "C00291":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Force cancel at 6/30 = 0.2 comes far before the hit at 1.
		case "C00292":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 30/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 6/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		// Hit at 22.8/30 = 0.76. C003011, C003021 and C003031 repeat this case.
		case "C00301":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 22.8f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isVariationBullet = true;
			break;
		// C003012, C003022 and C003032 repeat this skill exactly.
		case "C00302":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			break;
		case "C003011":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 22.8f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isVariationBullet = true;
			break;
		case "C003012":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			break;
		case "C003021":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 22.8f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isVariationBullet = true;
			break;
		case "C003022":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			break;
		case "C003031":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 22.8f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isVariationBullet = true;
			break;
		case "C003032":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;

			break;
		// NONE hit effect with a range hit effect and all timings at 0.
		case "C00311":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.isRangeHitEffect = true;
			break;
		// C0031SKILL, with three bullet flags and shot and perfect cancel at 0.2.
		case "C00312":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0031SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// ELECTRIC range attack. The C00312x and C00313x first attacks below repeat it.
		case "C003111":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			break;
		// Shot and perfect cancel at 9/30 = 0.3. C003112 and C003132 set isVariationBullet, but
		// C003122 does not.
		case "C003112":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 9/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 9/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0031SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		case "C003121":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			break;
		case "C003122":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 9/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 9/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0031SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		case "C003131":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ELECTRIC;
			break;
		case "C003132":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 9/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 9/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0031SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// Extra hit at 25/30 (about 0.833), after the main hit at 0.7.
		case "C00321":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterExtraAttackStart = 25f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		// Force cancel uses CHARGE_MINTIME, the same constant some cases use as a hit time. The
		// tween timings match those in C01042.
		case "C00322":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 39/30f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 27/30f;
			model.tweenBackAniTime = 42/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 6/30f;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			break;
		// Range hit effect with a NONE effect type and its hit at 0.4.
		case "C00331":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// The rotation is written as the integer 10, not 10.009, which converts implicitly to
		// float.
		case "C00332":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 45/30f;
			model.hitTimeAfterAttackStart = 45/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10;
			model.isSkillUseEffect = true;
			break;
		// Copy of C00331 for stripped id "C00331".
		case "C003311":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// Like C00332, but with its hit at 0.7, a NONE effect, and no skill-use effect.
		case "C003312":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 10;
			break;
		case "C003321":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// Force cancel at 3/30 = 0.1.
		case "C003322":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 30/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 3/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 10;
			model.isSkillUseEffect = true;
			break;
		case "C003331":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		case "C003332":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 10;
			break;
		case "C003341":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isRangeHitEffect = true;
			break;
		// Force cancel at 12/30 = 0.4 instead of CHARGE_MINTIME.
		case "C003342":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 12/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 10;
			break;
		// Range attack with no hit effect type.
		case "C00341":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// Shot and perfect cancel at 3.6/30 = 0.12.
		case "C00342":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 3.6f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 3.6f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim[2] = true;
			model.isSkillBullet = true;
			break;
		// The four C0034x first attacks share these values.
		case "C003411":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// Shot and perfect cancel at 1, with force cancel also at 1. C003422 to C003442 repeat
		// this case.
		case "C003412":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 30/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		case "C003421":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C003422":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 30/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		case "C003431":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C003432":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 30/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		case "C003441":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C003442":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 30/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		// This first attack sets both perfect cancel and hit to CHARGE_MINTIME, and it also has a
		// tween.
		case "C00351":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = CHARGE_MINTIME;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 6/30f;
			model.tweenBackAniTime = 27/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Hit and perfect cancel at 99/30 = 3.3.
		case "C00352":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 99/30f;
			model.hitTimeAfterAttackStart = 99/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 45/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// Hit at 22.1/30 (about 0.737). A new table maps STATE_POISON to a stack-effect path.
		case "C00361":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 22.1f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.STATE_POISON, 	"prefabs/battle/stackEffect/C0036StackPrefab");
			break;
		// Two close but separate values: about 1.5327 for perfect cancel and 1.532 for the hit.
		// Here the f sits on the numerator.
		case "C00362":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 45.98f/30;
			model.hitTimeAfterAttackStart = 45.96f/30;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0036SKILL;
			model.hitEffectRotationVec.z = 10;
			model.isSkillUseEffect = true;
			model.isVariationAnim [0] = true;
			break;
		// The extra hit at 26.8/30 (about 0.893) comes before the main hit at 34/30 (about 1.133).
		case "C00371":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 34/30f;
			model.hitTimeAfterExtraAttackStart = 26.8f/30;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// Hit and perfect cancel at 120/30 = 4.
		case "C00372":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 120/30f;
			model.hitTimeAfterAttackStart = 120/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 10;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			model.isVariationAnim [0] = true;
			break;
		// Extra hit at 33/30 = 1.1, after the main hit at 0.7.
		case "C00381":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 33/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// The shot at 27/30 = 0.9 drives this skill, with both variation flags set.
		case "C00382":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 27/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim[0] = true;
			model.isVariationBullet = true;
			model.isSkillBullet	= true;
			break;
		// Range hit effect at 0.9. The C0039x variants repeat this first attack.
		case "C00391":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Hit and perfect cancel at 1. No skill-bullet flag is set.
		case "C00392":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 30/30f;
			model.hitTimeAfterAttackStart = 30/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 36/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.isSkillUseEffect = true;
			break;
		case "C003911":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Hit at 54/30 = 1.8, without isSkillBullet.
		case "C003912":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 54/30f;
			model.hitTimeAfterAttackStart = 54/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 36/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.isSkillUseEffect = true;
			break;
		case "C003921":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Same as C003912, plus isSkillBullet.
		case "C003922":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 54/30f;
			model.hitTimeAfterAttackStart = 54/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 36/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C003931":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Uses 57/30 = 1.9, where C003912 and C003922 use 54/30.
		case "C003932":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 57/30f;
			model.hitTimeAfterAttackStart = 57/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 36/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Hit at 19.5/30 = 0.65.
		case "C00401":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 19.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C00402":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 39/30f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		// Hit at 9/30 = 0.3.
		case "C004011":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 9/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit at 33/30 = 1.1 with SHORT_DOWN shake.
		case "C004012":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 33/30f;
			model.hitTimeAfterAttackStart = 33/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		
		// Hit at 25.5/30 = 0.85.
		case "C004021":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 25.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// The shot at 0.7 drives this skill. No perfectCancelTime is written, and
		// isMeleeButNotPerfectCancel is set.
		case "C004022":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 21/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isMeleeButNotPerfectCancel = true;
			break;
		// Hit at 42/30 = 1.4.
		case "C00411":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 42/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 85/30, about 2.833.
		case "C00412":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 85f/30f;
			model.hitTimeAfterAttackStart = 85f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Range hit effect with its hit at 1.3.
		case "C00421":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Force cancel is CHARGE_MINTIME, with hit and perfect cancel at 1.4.
		case "C00422":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 42/30f;
			model.hitTimeAfterAttackStart = 42/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		// CHARGE_MINTIME hit. The four C0043x variants repeat it.
		case "C00431":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 28.5/30 = 0.95, force cancel at 0.5. Only C004312 in this
		// group adds the slot-0 variation.
		case "C00432":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004311":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004312":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		case "C004321":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004322":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004331":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004332":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004341":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		case "C004342":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// SWORD range attack with a range hit effect.
		case "C00441":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isRangeHitEffect = true;
			break;
		// C0044SKILL effect with three bullet flags. Force cancel is 9/30 = 0.3.
		case "C00442":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0044SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		case "C004411":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isRangeHitEffect = true;
			break;
		// Neither hitTimeAfterAttackStart nor perfectCancelTime is written, so the tail's
		// hitTimeOriginal copies whatever hit time the model arrived with.
		case "C004412":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00441SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004421":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isRangeHitEffect = true;
			break;
		// Same shape as C004412, with the C00442SKILL effect.
		case "C004422":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00442SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004431":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 39/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isRangeHitEffect = true;
			break;
		// Same shape again, with the C00443SKILL effect.
		case "C004432":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00443SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		// FIRE range attack with no range hit effect.
		case "C004441":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			break;
		// Writes the hit and perfect cancel timings that its siblings skip, and uses SWORD instead
		// of a special effect type.
		case "C004442":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		// SWORD range attack with its hit at 0.2.
		case "C00451":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Shot at 0.2, force cancel CHARGE_MINTIME, and the C00454SKILL effect. C004522 to C004542
		// reuse this effect type.
		case "C00452":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00454SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// isVariationBullet is set on this first attack and on its skill.
		case "C004511":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isVariationBullet = true;
			break;
		// Shot at 4/30 (about 0.133) against a perfect cancel at 42/30 = 1.4.
		case "C004512":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 42/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 4/30f;
			model.forceCancelTimeAfterStart = 39/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0045SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
            model.isVariationBullet = true;
			break;
		// Copy of C00451 for stripped id "C00452".
		case "C004521":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// The shot and the perfect cancel are both 21/30 = 0.7.
		case "C004522":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 21/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00454SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C004531":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C004532":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 21/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00454SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Copy of C00451 for stripped id "C00454".
		case "C004541":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Force cancel is 9/30 instead of CHARGE_MINTIME.
		case "C004542":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00454SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// This group mirrors the C0045x cases with the C0115SKILL effect type.
		case "C01151":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C01152":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0115SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C011511":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isVariationBullet = true;
			break;
		case "C011512":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 42/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 4/30f;
			model.forceCancelTimeAfterStart = 39/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0115SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
            model.isVariationBullet = true;
			break;
		case "C011521":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C011522":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 21/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0115SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C011531":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C011532":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 21/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0115SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C011541":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C011542":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0115SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Range hit effect at 0.4. The C0046x variants repeat it.
		case "C00461":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Shot and perfect cancel at 34.5/30 = 1.15.
		case "C00462":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 34.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 34.5f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.isSkillBullet = true;
			break;
		case "C004611":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// The shot is at 6/30 = 0.2, unlike the 34.5/30 its siblings use.
		case "C004612":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			
			break;
		case "C004621":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		case "C004622":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 34.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 34.5f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			model.isSkillBullet = true;
			break;
		case "C004631":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Leaves out isSkillBullet, which C00462, C004612 and C004622 set. C004642 leaves it out
		// too.
		case "C004632":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 34.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 34.5f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		case "C004641":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		case "C004642":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 34.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 34.5f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		// NAILSCRATCH effect with a range hit effect, at 0.5.
		case "C00471":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		// C0047SKILL, which C00992 and C30992 also use. Shot and perfect cancel at 1.2.
		case "C00472":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 36/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0047SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C004711":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		// Shot and perfect cancel at 24/30 = 0.8, with SWORD instead of a special effect.
		case "C004712":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			
			break;
		case "C004721":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		case "C004722":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004731":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		// C00473SKILL, with the 1.2 shot time.
		case "C004732":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 36/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C00473SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		case "C004741":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		// Same as C004732, but with a SWORD effect.
		case "C004742":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 36/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Range hit effect at 1.3. The C0048x variants repeat it.
		case "C00481":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Shot and perfect cancel at 0.2.
		case "C00482":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004811":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		case "C004812":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004821":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// hitTimeAfterAttackStart is 51/30 = 1.7, while the sibling skills in this group write 0.
		case "C004822":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 51/30f;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004831":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		case "C004832":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		case "C004841":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		case "C004842":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			break;
		// Hit at 15.8/30, about 0.527. The C0049x variants repeat it.
		case "C00491":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// C0049SKILL with SHORT_DOWN shake and the slot-0 variation. The variants below use SWORD
		// and LONG_DOWN, without the variation.
		case "C00492":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0049SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim [0] = true;
			break;
		case "C004911":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		case "C004912":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		case "C004921":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		case "C004922":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		case "C004931":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		case "C004932":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		case "C004941":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		case "C004942":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		// Hit at 0.5.
		case "C00501":
			model.resumeTimeAfterSkillStart = 0.0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		// Hit and perfect cancel at 0.9, force cancel at 16/30 (about 0.533).
		case "C00502":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 16/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_RIGHT;
			model.isVariationAnim [0] = true;
			break;
		case "C005011":
			model.resumeTimeAfterSkillStart = 0.0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0;
			break;
		case "C005012":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 16/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_RIGHT;
			model.isVariationAnim [0] = true;
			break;
		// NAILSCRATCH with a tween: forward 4.8/30 = 0.16, back 28.8/30 = 0.96, delays 12/30 =
		// 0.4.
		case "C00511":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 17f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 4.8f/30f;
			model.tweenBackAniTime = 28.8f/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Sets isSkillUseEffect, which C005112 and C005122 below leave out. Hit at 1.25.
		case "C00512":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 37.5f/30f;
			model.hitTimeAfterAttackStart = 37.5f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 16/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 22f/30f;
			model.tweenBackAniTime = 46f/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		case "C005111":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 17f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 4.8f/30f;
			model.tweenBackAniTime = 28.8f/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			break;
		case "C005112":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 37.5f/30f;
			model.hitTimeAfterAttackStart = 37.5f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 16/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 22f/30f;
			model.tweenBackAniTime = 46f/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			break;
		case "C005121":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 17f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 4.8f/30f;
			model.tweenBackAniTime = 28.8f/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			break;
		case "C005122":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime = 37.5f/30f;
			model.hitTimeAfterAttackStart = 37.5f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 16/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 22f/30f;
			model.tweenBackAniTime = 46f/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			break;
		// Hit at 96/30 = 3.2. isVariationHittedEffect is written only here.
		case "C00521":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 96/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.isVariationBullet = true;
			model.isVariationHittedEffect = true;
			model.isRangeHitEffect = true;
			break;
		// FIRE, with hit and perfect cancel at 1.5 and force cancel at 2.2.
		case "C00522":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 45/30f;
			model.hitTimeAfterAttackStart = 45/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 66/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isSkillUseEffect = true;
			break;
		// Range hit effect, with no hit effect type.
		case "C00531":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 96/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Hit and perfect cancel at 1.8. isMeleeButNotPerfectCancel is set.
		case "C00532":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 54/30f;
			model.hitTimeAfterAttackStart = 54/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 60f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isMeleeButNotPerfectCancel = true;
			break;
		// Range attack that also sets soundType.
		case "C00541":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.isRangeHitEffect = true;
			break;
		case "C00542":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 39/30f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.forceCancelTimeAfterStart = 66f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			break;
		// Shot at 12.3/30 = 0.41 with the SMALLBULLET effect.
		case "C00551":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 96/30f;
			model.shotTimeAfterSkillStart = 12.3f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLBULLET;
			break;
		// Two labels share one body. The range path is fixed to "C0134", so both keys load the
		// same object whatever their stripped id is.
		case "C01341":
		case "C31341":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 96/30f;
			model.shotTimeAfterSkillStart = 12.3f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/C0134";
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLBULLET;
			break;
		// Three labels share this body, so a change here alters the "C0055", "C0134" and "C3134"
		// skills together. LASERHIT effect, with shot and perfect cancel at 1.4.
		case "C00552":
		case "C01342":
		case "C31342":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 42/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 42/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.LASERHIT;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			break;
		// Hit at 15.7/30, about 0.523.
		case "C00561":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.7f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Hit and perfect cancel at 27.6/30 = 0.92.
		case "C00562":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// SMALLBULLET range attack at 3.2.
		case "C00571":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 96/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLBULLET;
			model.isRangeHitEffect = true;
			break;
		// C0057SKILL, with shot and perfect cancel at 0.2.
		case "C00572":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0057SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// CHARGE_MINTIME hit, with soundType set.
		case "C00581":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		case "C00582":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 29f/30f;
			model.hitTimeAfterAttackStart = 29f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		// Tween values: forward 3/30 = 0.1, back 16/30 (about 0.533), forward delay 0.3, back
		// delay 0.4.
		case "C00591":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 3/30f;
			model.tweenBackAniTime = 16/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Forward delay 7.5/30 = 0.25. C01082 and C01052 repeat these numbers as separate
		// literals.
		case "C00592":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 33/30f;
			model.hitTimeAfterAttackStart = 33/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 24/30f;
			model.tweenBackAniTime = 39/30f;
			model.tweenFowardDelay = 7.5f/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		// A five-character label, shorter than the other C labels. It matches only when the
		// stripped id and atkNum join to exactly "C0108", for example "C010" with atkNum 8. That
		// atkNum is not 2, so the tail leaves isSkill alone.
		case "C0108":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 3/30f;
			model.tweenBackAniTime = 16/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 12/30f;
			break;
		case "C01081":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 3/30f;
			model.tweenBackAniTime = 16/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 12/30f;
			break;
		case "C01082":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 33/30f;
			model.hitTimeAfterAttackStart = 33/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 24/30f;
			model.tweenBackAniTime = 39/30f;
			model.tweenFowardDelay = 7.5f/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		// SMALLSTONE range hit effect.
		case "C00601":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLSTONE;
			model.isRangeHitEffect = true;
			break;
		// Shot at 2/30 (about 0.067), against a perfect cancel at 26/30.
		case "C00602":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 26f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 2f/30f;
			model.forceCancelTimeAfterStart = 66/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLSTONE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim[2] = true;
			model.isSkillBullet = true;
			break;
		// Tween: forward 7.5/30 = 0.25, back 19/30, forward delay 4.5/30 = 0.15.
		case "C00611":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Hit and perfect cancel at 29/30, with tween back at 1.1.
		case "C00612":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 29f/30f;
			model.hitTimeAfterAttackStart = 29f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 24/30f;
			model.tweenBackAniTime = 33/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			break;
		// Five-character label like C0108; it holds C00611's values.
		case "C0109":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		case "C01091":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		case "C01092":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 29f/30f;
			model.hitTimeAfterAttackStart = 29f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 24/30f;
			model.tweenBackAniTime = 33/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			break;
		// SWORD range attack at 1.3.
		case "C00621":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Same timings as C00602, with a SWORD effect and three bullet flags.
		case "C00622":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 26f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 2f/30f;
			model.forceCancelTimeAfterStart = 66/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim[2] = true;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// Another five-character label, holding C00621's values.
		case "C0110":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C01101":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		case "C01102":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 26f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 2f/30f;
			model.forceCancelTimeAfterStart = 66/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim[2] = true;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// ICEARROW range attack.
		case "C00631":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICEARROW;
			break;
		// ICE with shot and perfect cancel at 0.2.
		case "C00632":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 66/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
		// Hit at 0.4, with soundType set.
		case "C00701":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Perfect cancel and hit both use CHARGE_MINTIME.
		case "C00702":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = CHARGE_MINTIME;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isSkillBullet = true;
			break;
		// Range hit effect at 1.3.
		case "C00691":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// ICEPIERCING with three bullet flags.
		case "C00692":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 27/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICEPIERCING;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Tween reuses C00611's numbers.
		case "C00641":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// The hit at 16.5/30 = 0.55 comes before the perfect cancel at 34.5/30 = 1.15. This skill
		// has no tween, although its first attack does.
		case "C00642":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 34.5f/30f;
			model.hitTimeAfterAttackStart = 16.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		// The hit at 3/30 = 0.1 is the only timing set.
		case "C00651":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 3/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Shot and perfect cancel at 0.1, force cancel at 0.3.
		case "C00652":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 3/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 3/30f;
			model.forceCancelTimeAfterStart = 9/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim[2] = true;
			model.isSkillBullet = true;
			break;
		// CHARGE_MINTIME hit with a tween.
		case "C00661":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Hit and perfect cancel at 25/30, about 0.833.
		case "C00662":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 25/30f;
			model.hitTimeAfterAttackStart = 25/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		// Same tween as C00641.
		case "C00671":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Hit and perfect cancel at 0.95, with LONG_DOWN shake.
		case "C00672":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// tweenBackAniTime takes CHARGE_MINTIME, the only tween field in this method fed by that
		// constant.
		case "C00681":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 3/30f;
			model.tweenBackAniTime = CHARGE_MINTIME;
			model.tweenFowardDelay = 7.7f/30f;
			model.tweenBackDelay = 9/30f;
			break;
		// Force cancel is CHARGE_MINTIME. Tween forward 19.5/30 = 0.65, back 1.
		case "C00682":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.hitEffectRotationVec.z = 10.009f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 19.5f/30f;
			model.tweenBackAniTime = 30/30f;
			model.tweenFowardDelay = 3/30f;
			model.tweenBackDelay = 9/30f;
			model.isVariationAnim [0] = true;
			break;
		// The hit and the extra hit are both 0.7. This case and C00871 are the only cases that
		// write hitExtraEffectType.
		case "C00711":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.hitTimeAfterExtraAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitExtraEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Hit and perfect cancel at 31.5/30 = 1.05.
		case "C00712":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 31.5f/30f;
			model.hitTimeAfterAttackStart = 31.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		
		// Hit at 0.5, with soundType set.
		case "C00721":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// No hitEffectType is written. CHARGE_MINTIME is used for both perfect cancel and hit.
		case "C00722":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = CHARGE_MINTIME;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		
		// Hit at 0.5.
		case "C00731":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Hit and perfect cancel at 25.8/30 = 0.86.
		case "C00732":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 25.8f/30f;
			model.hitTimeAfterAttackStart = 25.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// The shot at 0.5 drives this first attack.
		case "C00741":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Three bullet flags, with shot and perfect cancel at 0.2.
		case "C00742":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Same tween as C00641.
		case "C00751":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 7.5f/30f;
			model.tweenBackAniTime = 19/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Tween forward 0.5 and back 1.1, with force cancel at 0.8.
		case "C00752":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 24/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 15/30f;
			model.tweenBackAniTime = 33/30f;
			model.tweenFowardDelay = 4.5f/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			break;
		
		// Hit at 13.9/30, about 0.463.
		case "C00761":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 13.9f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Same as C00742 apart from the case label.
		case "C00762":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Hit at 0.4.
		case "C00771":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 0.8, force cancel CHARGE_MINTIME.
		case "C00772":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		
		// CHARGE_MINTIME hit.
		case "C00781":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Same as C00772.
		case "C00782":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		
		// Same as C00761.
		case "C00791":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 13.9f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Force cancel at 21/30 = 0.7.
		case "C00792":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Hit at 0.4.
		case "C00801":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 0.9.
		case "C00802":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		
		// SWORD range attack at 1.3.
		case "C00811":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Resume is 4.5/30, which equals the tail's forced value.
		case "C00812":
			model.resumeTimeAfterSkillStart = 4.5f/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Hit at 0.4.
		case "C00821":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 85.2/30 = 2.84, force cancel at 81/30 = 2.7.
		case "C00822":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 85.2f/30f;
			model.hitTimeAfterAttackStart = 85.2f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 81/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		
		// Hit at 1.2. No rotation is written.
		case "C00831":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 36/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// CHARGE_MINTIME for both perfect cancel and hit, with LONG_LEFT shake.
		case "C00832":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = CHARGE_MINTIME;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isSkillUseEffect = true;
			break;
		
		// All timings are 0.
		case "C00841":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Shot and perfect cancel at 1.5.
		case "C00842":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 45/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 45/30f;
			model.forceCancelTimeAfterStart = 21/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// Range hit effect with all timings at 0.
		case "C00861":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Shot and perfect cancel at 0.4.
		case "C00862":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 12/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 12/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isVariationAnim [0] = true;
			break;
		
		// shotTimeAfterSkillStart 12.3/30 = 0.41, and shotTimeAfterExtraAttackStart 21/30 = 0.7.
		// The extra hit uses FIRE_MEDIUM.
		case "C00871":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 12.3f/30f;
			model.shotTimeAfterExtraAttackStart = 21f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLBULLET;
			model.hitExtraEffectType = AttackModel.HITEFFECT_TYPE.FIRE_MEDIUM;
			model.isStackBullet = true;
			break;
		// Perfect cancel and force cancel are both 69/30 = 2.3. isVariationChargingEffect is
		// written only here.
		case "C00872":
			model.resumeTimeAfterSkillStart = 15/30f;
			model.perfectCancelTime = 69/30f;
			model.hitTimeAfterAttackStart = 3/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 69/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SMALLBULLET;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationMaxAnim [2] = true;
			model.isSpecialChargingEffect = true;
			model.isVariationChargingEffect = true;
			break;
		
		// Range hit effect with all timings at 0.
		case "C01201":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// Perfect cancel at 0.15, while the shot and hit are both 0.
		case "C01202":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			break;
		// Extra hit at 34.7/30, about 1.157.
		case "C00891":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.hitTimeAfterExtraAttackStart = 34.7f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Hit and perfect cancel at 27.8/30, about 0.927.
		case "C00892":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.8f/30f;
			model.hitTimeAfterAttackStart = 27.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isVariationAnim [0] = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		// Same as C00891.
		case "C00931":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.hitTimeAfterExtraAttackStart = 34.7f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Same as C00892, without isMeleeButNotPerfectCancel.
		case "C00932":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.8f/30f;
			model.hitTimeAfterAttackStart = 27.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.isVariationAnim [0] = true;
			break;
		
		// Shot at 16.8/30 = 0.56.
		case "C00941":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 16.8f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// isVariationMaxBullet is set without isVariationBullet.
		case "C00942":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isMeleeButNotPerfectCancel = true;
			break;

		// The C0094x variants repeat C00941 and C00942.
		case "C009411":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 16.8f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C009412":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		case "C009421":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 16.8f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C009422":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		case "C009431":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 16.8f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C009432":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
		case "C009441":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 16.8f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C009442":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isMeleeButNotPerfectCancel = true;
			break;
			
		// C00951 and C01371 share a body that fixes the range path to "C0095". C01361 below
		// repeats the same fixed path in its own case.
		case "C00951":
		case "C01371":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/C0095";
			break;
		// Shared skill body for both labels. Unlike C00942, it does not set
		// isMeleeButNotPerfectCancel.
		case "C00952":
		case "C01372":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// Uses unitId, so the path ends in the stripped id "C0135".
		case "C01351":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		case "C01352":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		// Fixed "C0095" path, repeated from C00951.
		case "C01361":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/C0095";
			break;
		case "C01362":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
			
		// A new table maps SKILLCANCEL to a spine-effect path. C30971 writes the same entry.
		case "C00971":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.SKILLCANCEL, 	"prefabs/battle/spineeffect/BossArmor");
			break;
		// Hit and perfect cancel at 0.95.
		case "C00972":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		
		// Same as C00471 except for the range flag source.
		case "C00991":
			model.resumeTimeAfterSkillStart = 0.0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		// Same values as C00472.
		case "C00992":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 36/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0047SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		
		// Extra hit at 16/30, about 0.533.
		case "C01001":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.hitTimeAfterExtraAttackStart = 16/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Resume at 33/30 = 1.1.
		case "C01002":
			model.resumeTimeAfterSkillStart = 33/30f;
			model.perfectCancelTime = 30f/30f;
			model.hitTimeAfterAttackStart = 30f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		// CHARGE_MINTIME hit.
		case "C01011":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Force cancel is CHARGE_MINTIME.
		case "C01012":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		// CHARGE_MINTIME hit.
		case "C01021":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Camera shake is set explicitly to NONE.
		case "C01022":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 22/30f;
			model.hitTimeAfterAttackStart = 22/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.NONE;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		
		// CHARGE_MINTIME is used as the shot time, not the hit time.
		case "C01031":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = CHARGE_MINTIME;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// Writes only five fields. The shot time, effect type and shake keep their prior values,
		// and the tail's shotTimeOriginal copies that prior shot time.
		case "C01032":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectRotationVec.z = 0f;
			break;
		
		// Extra hit at 25/30.
		case "C01041":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 25f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// isRangeHitEffect is set on a melee skill that has a tween. C31042 repeats this case.
		case "C01042":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime =39/30f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 27/30f;
			model.tweenBackAniTime = 42/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 6/30f;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			model.isRangeHitEffect = true;
			break;
		
		// Range attack at 1.3.
		case "C01181":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		
		// Same as C00122.
		case "C01182":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		
		
		// Uses the C0088SKILL effect on a first attack.
		case "C00881":
			model.resumeTimeAfterSkillStart = 0f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			model.isVariationBullet = true;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0088SKILL;
			break;
		// Same effect type on the skill.
		case "C00882":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0088SKILL;
			model.isSkillBullet = true;
			break;
			
		// ICE shot at 0.8.
		case "C00921":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 24/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Shot and perfect cancel at 0.8.
		case "C00922":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 24/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.ICE;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		
		// Resume is 27/30 on an atkNum-1 label, and the tail then replaces it.
		case "C00901":
			model.resumeTimeAfterSkillStart = 27/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Shot at 0.5; force cancel at 6/30 comes before it.
		case "C00902":
			model.resumeTimeAfterSkillStart = 27/30f;//最初のコマンドキャンセルが36/30だったので。15/30だとコマンドキャンセル時間外。
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.forceCancelTimeAfterStart = 6/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0090SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim = new bool[]{ true, true, true };
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		
		// Same as C00971.
		case "C30971":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.SKILLCANCEL, 	"prefabs/battle/spineeffect/BossArmor");
			break;
		// Same as C00972.
		case "C30972":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 28.5f/30f;
			model.hitTimeAfterAttackStart = 28.5f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 15/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		
		// Same as C01011.
		case "C31011":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Same as C01012.
		case "C31012":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 24/30f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.hitEffectRotationVec.z = 10.009f;
			model.isVariationAnim [0] = true;
			break;
		
		// Same as C01041.
		case "C31041":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 25f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Same as C01042.
		case "C31042":
			model.resumeTimeAfterSkillStart = 21/30f;
			model.perfectCancelTime =39/30f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 27/30f;
			model.tweenBackAniTime = 42/30f;
			model.tweenFowardDelay = 12/30f;
			model.tweenBackDelay = 6/30f;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			model.isRangeHitEffect = true;
			break;
		
		// Same as C01181.
		case "C31181":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		
		// Same as C01182.
		case "C31182":
			model.resumeTimeAfterSkillStart = 81/30f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillBullet = true;
			break;
		
		// Extra hit at 16f/30, about 0.533.
		case "C01211":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 16f/30;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// All three variation-animation slots are set through a new array.
		case "C01212":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 27f/30f;
			model.hitTimeAfterAttackStart = 27f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isSkillUseEffect = true;
			model.isVariationAnim =new bool[]{ true, true, true };
			break;
		
		
		
		// The range path is fixed to "C0076" rather than the stripped id.
		case "C01061":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 24/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + "C0076" ;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Shot and perfect cancel at 40/30.
		case "C01062":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 40/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 40/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Same as C00591.
		case "C01051":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 3/30f;
			model.tweenBackAniTime = 16/30f;
			model.tweenFowardDelay = 9/30f;
			model.tweenBackDelay = 12/30f;
			break;
		// Same as C00592.
		case "C01052":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 33/30f;
			model.hitTimeAfterAttackStart = 33/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.needAttackTween = true;
			model.tweenFowardAniTime = 24/30f;
			model.tweenBackAniTime = 39/30f;
			model.tweenFowardDelay = 7.5f/30f;
			model.tweenBackDelay = 12/30f;
			model.isVariationAnim [0] = true;
			model.isSkillUseEffect = true;
			break;
		
		
		// The hit and the extra hit are both 0.4.
		case "C01071":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 12/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 38/30, about 1.267.
		case "C01072":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 38f/30f;
			model.hitTimeAfterAttackStart = 38f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isSkillUseEffect = true;
			break;
		
		// The hit and the extra hit are both 1.
		case "C00851":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 30/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 30/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			break;
		// Shot and perfect cancel at 7.8/30 = 0.26.
		case "C00852":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 7.8f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 7.8f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0085SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationBullet = true;
			model.isVariationAnim = new bool[]{ true, true, true };
			break;
		// Both labels hit an empty body, so the model reaches the tail untouched and only the tail
		// writes to it.
		case "C01261":
		case "C01262":
			break;
		// hitTimeAfterExtraAttackStart is written explicitly as 0.
		case "C01111":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 34/30.
		case "C01112":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 34/30f;
			model.hitTimeAfterAttackStart = 34/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isSkillUseEffect = true;
			break;
		
		// Shot at 0.76, with the extra hit at 0.
		case "C01121":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 22.8f/30f;
			model.hitTimeAfterExtraAttackStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			break;
		// Shot and perfect cancel at 0.86.
		case "C01122":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 25.8f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 25.8f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			break;
		
		// Same as C00561.
		case "C01131":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.7f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Same as C00562.
		case "C01132":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// Same as C00561.
		case "C011311":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 15.7f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.soundType = 2;
			break;
		// Same as C00562.
		case "C011312":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 27.6f/30f;
			model.hitTimeAfterAttackStart = 27.6f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// Same as C00741.
		case "C01141":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Same as C00742.
		case "C01142":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			break;
		
		// Extra hit at 13f/30, about 0.433.
		case "C01221":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 12/30f;
			model.hitTimeAfterExtraAttackStart = 13f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// isStopSkillCancel is written only here.
		case "C01222":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = CHARGE_MINTIME;
			model.hitTimeAfterAttackStart = CHARGE_MINTIME;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_DOWN;
			model.isVariationAnim = new bool[]{ true, true, true };
			model.isSkillUseEffect = true;
			model.isStopSkillCancel = true;
			break;
		
		
		// All timings are 0.
		case "C01231":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// Hit and perfect cancel at 36.8/30, about 1.227.
		case "C01232":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 36.8f/30f;
			model.hitTimeAfterAttackStart = 36.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 36/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		
		// Two entries: DEBUF_ARMOR_BREAK and BUF_HEALUP.
		case "C01241":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 10/30f;
			model.hitTimeAfterExtraAttackStart = 17f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.DEBUF_ARMOR_BREAK, "prefabs/battle/spineeffect/C0124StackPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_HEALUP, "prefabs/battle/effect3D/healplusPrefab");
			break;
		// FIRE, with hit and perfect cancel at 45.8/30.
		case "C01242":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 45.8f/30f;
			model.hitTimeAfterAttackStart = 45.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_DOWN;
			model.isVariationAnim [0] = true;
			break;
		// Range attack at 1.7.
		case "C01251":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 51/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			break;
		// C0018SKILL, like C00182.
		case "C01252":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0018SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isSkillBullet = true;
			break;
			
		// The shot is a plain 1.23, not a fraction. The fixed path "L015" equals what unitId holds
		// for this label anyway.
		case "L0151":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 1.23f;
			model.rangeObjPath = "prefabs/battle/RangeObject/L015";
			model.addEffectPathHash = new Hashtable();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.NORMAL1, "prefabs/battle/skillbullet/L015skillPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.NORMAL_HIT1, "prefabs/battle/hiteffect/L015skillhittedeffectPrefab");
			model.isRangeHitEffect = true;
			break;
		// Resume is 1, and the tail then replaces it.
		case "L0152":
			model.resumeTimeAfterSkillStart = 1f;
			model.perfectCancelTime = 4.5f/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 4.5f/30f;
			model.forceCancelTimeAfterStart = 40/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_LEFT;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSpecialChargingEffect = true;
			break;
		
		// Same as C00991.
		case "C30991":
			model.resumeTimeAfterSkillStart = 0.0f;
			model.hitTimeAfterAttackStart = 15/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NAILSCRATCH;
			model.hitEffectRotationVec.z = 0;
			model.isRangeHitEffect = true;
			break;
		// Same as C00992.
		case "C30992":
			model.resumeTimeAfterSkillStart = 30/30f;
			model.perfectCancelTime = 36/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 36/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0047SKILL;
			model.hitEffectRotationVec.z = 10.009f;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		// Range hit effect at 1.3.
		case "C01191":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 39/30f;
			model.shotTimeAfterSkillStart = 0;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.isRangeHitEffect = true;
			break;
		// No hitEffectType is written.
		case "C01192":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 15.8f/30f;
			model.hitTimeAfterAttackStart = 15.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 52.5f/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
			
		// isVariationBoom is set along with the variation bullet.
		case "C01281":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.isVariationBullet = true;
			model.isVariationBoom = true;
			break;
		// Sets isVariationBoom and isSpecialChargingEffect, with shot and perfect cancel at 0.2.
		case "C01282":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.SHORT_DOWN;
			model.isVariationBullet = true;
			model.isVariationBoom = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isVariationBoom = true;
			model.isSpecialChargingEffect = true;
			break;
			
			
		// addEffectObjPath appends "ST" to the range path, so stripped id "C0129" gives
		// ".../RangeObject/C0129ST".
		case "C01291":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 7/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.addEffectObjPath = "prefabs/battle/RangeObject/" + unitId + "ST";
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			break;
		// Slot 2 of both animation arrays is set.
		case "C01292":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 15/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 15/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim[2] = true;
			model.isVariationMaxAnim[2] = true;
			model.isSkillBullet = true;
			break;
		// The extra shot at 15/30 = 0.5 comes after the main shot at 7/30.
		case "C01301":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 7/30f;
			model.shotTimeAfterExtraAttackStart = 15f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			break;
		// MACE effect. Hit at 26/30, shot at 6/30, perfect cancel at 15/30.
		case "C01302":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 15/30f;
			model.hitTimeAfterAttackStart = 26/30f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.MACE;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim[2] = true;
			model.isVariationMaxAnim[2] = true;
			model.isSpecialChargingEffect = true;
			model.isSkillUseEffect = true;
			break;
		
		// Two buff paths are added. No hitEffectType is written.
		case "C01311":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 7/30f;
			model.shotTimeAfterExtraAttackStart = 15f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_RESURRECTION, "prefabs/battle/spineeffect/revivaleffect");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_COOLTIME_BACK, "prefabs/battle/stackEffect/StackTimerPrefab");
			break;
		// Hit and perfect cancel at 13/30, about 0.433.
		case "C01312":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 13/30f;
			model.hitTimeAfterAttackStart = 13/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.MACE;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim[2] = true;
			model.isVariationMaxAnim[2] = true;
			model.isSpecialChargingEffect = true;
			model.isSkillUseEffect = true;
			break;
		
		// Extra hit at 20/30, after the main hit at 13/30.
		case "C01321":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 13/30f;
			model.hitTimeAfterExtraAttackStart = 20f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// No hitEffectType is written. Force cancel is 1.75.
		case "C01322":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 21/30f;
			model.hitTimeAfterAttackStart = 21/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 52.5f/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isSkillUseEffect = true;
			model.isVariationBullet = true;
			model.isVariationBoom = true;
			break;
		
		
		// A new table holds the STACK entry.
		case "C01331":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.STACK, "prefabs/battle/stackEffect/C0133StackPrefab");
			model.hitEffectRotationVec.z = 0f;
			break;
		// Hit and perfect cancel at 7/30, force cancel at 50/30.
		case "C01332":
			model.resumeTimeAfterSkillStart = 66/30f;
			model.perfectCancelTime = 7/30f;
			model.hitTimeAfterAttackStart = 7/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 50/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			break;
		
		// Matches L0091's timings without its effect table.
		case "C01381":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 16.5f/30f;	// if you set value, isMelee become true.
			model.hitTimeAfterExtraAttackStart = 46f/30f;
			model.hitTimeAfterAttackStart = 16.5f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 10.009f;
			break;
		// Hit and perfect cancel at 1.9.
		case "C01382":
			model.resumeTimeAfterSkillStart = 45/30f;
			model.perfectCancelTime = 57/30f;
			model.hitTimeAfterAttackStart = 57/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.MIDDLE_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// C0139ATTACK, with a COLD_WAVE path.
		case "C01391":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 22.8f/30f;
			model.shotTimeAfterSkillStart = 0;
			model.hitTimeAfterExtraAttackStart = 16f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0139ATTACK;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.COLD_WAVE, "prefabs/battle/spineeffect/iceeffect");
			break;
		// C0139SKILL, with hit and perfect cancel at 16/30.
		case "C01392":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 16f/30f;
			model.hitTimeAfterAttackStart = 16f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0139SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		// DEBUF_IM_DEAD and STACK paths go into a new table.
		case "C01401":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.shotTimeAfterExtraAttackStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.isVariationBullet = true;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add ( AttackModel.ADD_EFFECT_TYPE.DEBUF_IM_DEAD, 	"prefabs/battle/spineeffect/C0140SmokePrefab");
			model.addEffectPathHash.Add ( AttackModel.ADD_EFFECT_TYPE.STACK, 			"prefabs/battle/stackEffect/C0140StackPrefab");
			break;
		// isStraightBullet is written only here.
		case "C01402":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 15/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.MACE;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isVariationAnim [2] = true;
			model.isSpecialChargingEffect = true;
			model.isStraightBullet = true;
			break;
			
		// Range attack at 0.2.
		case "C01411":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 6/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			break;
		// C0141SKILL, with three bullet-related flags.
		case "C01412":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 6/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 6/30f;
			model.forceCancelTimeAfterStart = CHARGE_MINTIME;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0141SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.isVariationMaxBullet = true;
			model.isSkillBullet = true;
			model.isSkillUseEffect = true;
			break;
		
		// Five distinct keys go into a fresh table, so none of the Add calls collides.
		case "C01421":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 26/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 25f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.JULIANA_PARAL4, "prefabs/battle/RangeHittedEffect/C0142");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.JULIANA_PARAL5, "prefabs/battle/RangeHittedEffect/C01421");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.JULIANA_PARAL6, "prefabs/battle/RangeHittedEffect/C01422");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_IGNORE_IMMUNE, "prefabs/battle/stackEffect/C0142StackPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.COOLTIME_READY, "prefabs/battle/stackEffect/C0142StackCastPrefab");
			model.isVariationBullet = true;
			model.isVariationBoom = true;
			break;
		// MACE, with hit and perfect cancel at 0.9.
		case "C01422":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 27/30f;
			model.hitTimeAfterAttackStart = 27/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.MACE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// Five distinct heal and debuff keys go into a fresh table.
		case "C01431":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.shotTimeAfterExtraAttackStart = 0f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NONE;
			model.isVariationBullet = true;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_DOTHEAL2_4, 	"prefabs/battle/skilluseeffect/C0143skilluseeffectPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_DOTHEAL2_5, 	"prefabs/battle/skilluseeffect/C01431skilluseeffectPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_DOTHEAL2_6, 	"prefabs/battle/skilluseeffect/C01432skilluseeffectPrefab");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_DOT_DOWN, 	"prefabs/battle/spineeffect/C0143buffeffect");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.DEBUF_HITDOWN, 	"prefabs/battle/spineeffect/C0143stackeffect");
			break;
		// Hit and perfect cancel at 10.8/30 = 0.36.
		case "C01432":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 10.8f/30f;
			model.hitTimeAfterAttackStart = 10.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim [0] = true;
			model.isSkillBullet = true;
			break;
		// DEBUF_SKILLDMG_RETURN stack path, with the extra hit at 1.
		case "C01441":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 30f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.SWORD;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationBullet = true;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.DEBUF_SKILLDMG_RETURN,"prefabs/battle/stackEffect/C0144StackPrefab");
			break;
		// C0085SKILL, with all three slots set by a new array.
		case "C01442":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 7f/30f;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 7f/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.C0085SKILL;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationBullet = true;
			model.isVariationAnim = new bool[]{ true, true, true };
			break;
		
		// Three keys for the metamorphosis, stack-hit and vampirism paths.
		case "C01451":
			model.resumeTimeAfterSkillStart = 0f;
			model.hitTimeAfterAttackStart = 9/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.hitTimeAfterExtraAttackStart = 20f/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.addEffectPathHash = new Hashtable ();
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.BUF_METAMORPHOSIS, 		"prefabs/battle/spineeffect/C0145skilleffect");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.STACK_HIT, 				"prefabs/battle/spineeffect/C0145stackeffect1");
			model.addEffectPathHash.Add (AttackModel.ADD_EFFECT_TYPE.HELLEN_VAMP, 	"prefabs/battle/spineeffect/C0145stackeffect2");
			break;
		// FIRE, with hit and perfect cancel at 0.96.
		case "C01452":
			model.resumeTimeAfterSkillStart = 0f;
			model.perfectCancelTime = 28.8f/30f;
			model.hitTimeAfterAttackStart = 28.8f/30f;
			model.shotTimeAfterSkillStart = 0f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.FIRE;
			model.hitEffectRotationVec.z = 0f;
			model.cameraShakeType = AttackModel.CAMERA_SHAKE.LONG_DOWN;
			model.isVariationAnim [0] = true;
			break;
		
		// The extra shot at 25/30 comes before the main shot at 1.
		case "C01461":
			model.resumeTimeAfterSkillStart = 0;
			model.hitTimeAfterAttackStart = 0f;
			model.shotTimeAfterSkillStart = 30f/30f;
			model.shotTimeAfterExtraAttackStart = 25f/30f;
			model.rangeObjPath = "prefabs/battle/RangeObject/" + unitId;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.NORMAL;
			model.isVariationBullet = true;
			break;
		// MACE, with shot and perfect cancel at 16/30.
		case "C01462":
			model.resumeTimeAfterSkillStart = 0;
			model.perfectCancelTime = 16/30f;
			model.hitTimeAfterAttackStart = 0;
			model.shotTimeAfterSkillStart = 16/30f;
			model.forceCancelTimeAfterStart = 30/30f;
			model.hitEffectType = AttackModel.HITEFFECT_TYPE.MACE;
			model.hitEffectRotationVec.z = 0f;
			model.isVariationAnim[2] = true;
			model.isVariationBullet = true;
			model.isSpecialChargingEffect = true;
			model.isSkillUseEffect = true;
			break;
		}
		// Logs through CCLog with the built key. A null model reaches this line only when the key
		// matched no case or an empty one; a case that writes a field would already have thrown
		// NullReferenceException on its first assignment.
		if(model == null) CCLog.LogWarning ("model is null " + baseUnitId);

		// The shared tail, run for every non-null model whether or not a case matched.
		if ( model != null ) {
			// Overwrites whatever the case wrote, so every model leaves with
			// resumeTimeAfterSkillStart = 4.5/30 = 0.15. L0022's 39/30 or C00092's 84/30 does not
			// survive this call.
			model.resumeTimeAfterSkillStart = 4.5f/30f;
			// These copies are taken after the switch, so they hold the case's values. For a key
			// with no case, or a case that skips a field, they copy the value the model arrived
			// with.
			model.hitTimeOriginal	= model.hitTimeAfterAttackStart;
			model.shotTimeOriginal	= model.shotTimeAfterSkillStart;
			// isSkill is only set to true here and is never cleared in this method. A model filled
			// for atkNum 2 and later refilled for atkNum 1 keeps true.
			if (atkNum == 2) {
				model.isSkill = true;
			}
		}
	}
}
