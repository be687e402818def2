/*
 * Fills in fixed ranged-attack tuning on a UnitCommonModel, chosen by an exact match on the
 * model's unitId string. Each case writes values straight onto the passed model: appear and stay
 * timings, projectile speeds, spawn offsets, scale, bullet height, and control-mode flags such as
 * charging, aiming and toggling. Several IDs share one body through stacked case labels. After the
 * switch, whatever appear time the model now holds is copied into rangeObjAppearTimeOriginal. That
 * copy is either a case's value or the value the model already carried. The method keeps no state
 * of its own; every result lives on the model.
 */
using UnityEngine;

public partial class UnitFactory
{
	/// <summary>
	/// Mutates the model in place and returns nothing. Only the fields named in the matching case
	/// are written; every other field keeps its value from before the call, so the order of this
	/// call relative to other setup of the same model decides which value wins. Every case assigns
	/// constants, so calling it again on the same model yields the same fields as long as
	/// CHARGE_MINTIME is unchanged.
	/// </summary>
	public static void setRangeDefaultProperty(UnitCommonModel model)
	{
		// A switch on a string uses ordinal, case-sensitive equality, so "c0005" or "C0005 "
		// matches no case. A unitId that matches nothing, including a null unitId, leaves the
		// switch with no field changed, and only the copy after it runs. The model itself must be
		// non-null, because unitId is read here first. Most cases also set rangeStartZ to -10 and
		// rangeObjStayDelay to 0.
		switch (model.unitId)
		{
		// L004 takes its appear time from the shared CHARGE_MINTIME value, so editing that value
		// retimes every case that uses it. It uses equal normal and skill speeds of 700, start
		// (308, 200) and scale 0.7. No control flag is assigned, so the charging, aim and toggle
		// flags keep their prior values.
		case "L004":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 700;
			model.rangeStartX = 308f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// L005 sets a second appear time for the extra attack (0.7 against 0.25 for the normal
		// shot). It also sets an extra-attack start point, which here equals the normal start
		// (240, 192), and marks the unit as charging.
		case "L005":
			model.rangeObjAppearTime = 0.25f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.7f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillRangeObjSpeed = 1200;
			model.rangeStartX = 240f;
			model.rangeStartY = 192f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 240f;
			model.extraAttackStartY = 192f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// L006 pairs aim control (isAimControlUnit, maxAimTime 2, skillAimObjSpeed 800) with
		// isUpgradeAimAI. Its extra-attack appear time is explicitly 0 rather than left as it was,
		// and the extra-attack start matches the normal start (210, 246).
		case "L006":
			model.rangeObjAppearTime = 0.56f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 210f;
			model.rangeStartY = 246f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 210f;
			model.extraAttackStartY = 246f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			model.skillAimObjSpeed = 800;
			model.isAimControlUnit = true;
			model.maxAimTime = 2f;
			model.isUpgradeAimAI = true;
			break;
		// L008 sets skillAimObjSpeed but not skillRangeObjSpeed, so the skill projectile speed
		// stays whatever the model held. Its bulletHeight is 120; C0092 is the only other case
		// that departs from 70.
		case "L008":
			model.rangeObjAppearTime = 0.75f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillAimObjSpeed = 900;
			model.rangeStartX = 170f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			model.bulletHeight = 120f;
			break;
		// L010 gives skill shots their own origin (200, 135) while normal shots start at (170,
		// 200). Its aim flags and isUpgradeAimAI match L006.
		case "L010":
			model.rangeObjAppearTime = 0.35f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1000;
			model.skillAimObjSpeed = 1000;
			model.rangeStartX = 170f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.85f;
			model.skillRangeStartX = 200f;
			model.skillRangeStartY = 135f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			model.isUpgradeAimAI = true;
			model.bulletHeight = 70f;
			break;
		// L011 and C0112 assign identical values. C0120/C0103 differ only in the start point (172,
		// 208), and the C0094 group and C0014 are C0120's values plus isChargingUnit.
		case "L011":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 200f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.3f;
			model.bulletHeight = 70f;
			break;
		// L012 assigns CHARGE_MINTIME to rangeScale as well as to the appear time, so changing
		// that shared value changes both the delay and the size here. C0006, C0012, C0042,
		// C00451/C01151, the C0048 family, C0069 and C0118/C3118 reuse it as a scale in the same
		// way. The extra attack appears at 1.66, and skill shots start from (1, 151).
		case "L012":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjAppearTimeAfterExtraAttackStart = 1.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 98f;
			model.rangeStartY = 167f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 1f;
			model.skillRangeStartY = 151f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// L013 is a plain ranged profile: appear time 0.8, speed 600 for both attacks, start (200,
		// 167) and no control flags.
		case "L013":
			model.rangeObjAppearTime = 0.8f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 200f;
			model.rangeStartY = 167f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// L014 never assigns rangeObjAppearTime, so the copy after the switch stores the appear
		// time the model came in with. Skill projectiles are faster than normal ones (1400 against
		// 1000), start at (0, 800) and use a skillObjStayDelay of 1.
		case "L014":
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1000;
			model.skillRangeObjSpeed = 1400;
			model.rangeStartX = 200f;
			model.rangeStartY = 180f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 0f;
			model.skillRangeStartY = 800f;
			model.skillObjStayDelay = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0003 is an aim-control profile with maxAimTime 2 and skillAimObjSpeed 800. Like L008,
		// it sets no skillRangeObjSpeed.
		case "C0003":
			model.rangeObjAppearTime = 0.45f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1000;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 150f;
			model.rangeStartY = 150f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			break;
		// C0004 and C0004T are separate exact IDs, and the trailing T selects a different profile.
		// Compared with C0004, C0004T has speed 1800 against 100, appear time 0.1 against
		// CHARGE_MINTIME, scale 0.5 against 0.7, and no charging flag.
		case "C0004":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillRangeObjSpeed = 100;
			model.rangeStartX = 171f;
			model.rangeStartY = 285f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		case "C0004T":
			model.rangeObjAppearTime = 0.1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 128f;
			model.rangeStartY = 120f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.5f;
			model.bulletHeight = 70f;
			break;
		// C0005 sets isToggleControlUnit and uses speed 400 for both attacks. After the switch,
		// 0.66 is copied into rangeObjAppearTimeOriginal.
		case "C0005":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 400;
			model.skillRangeObjSpeed = 400;
			model.rangeStartX = 136f;
			model.rangeStartY = 213f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isToggleControlUnit = true;
			break;
		// C0006 and C0069 share every value except speed: 1800 here and 1500 for C0069. The skill
		// origin shares X (228) with the normal start but sits lower in Y (150 against 206).
		case "C0006":
			model.rangeObjAppearTime = 0.43f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 228f;
			model.rangeStartY = 206f;
			model.skillRangeStartX = 228f;
			model.skillRangeStartY = 150f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0007 sets no rangeObjSpeed and no normal start X/Y; only the skill origin (150, 80) and
		// skill speed 500 are given. Its appear time of 0 means the copy after the switch records
		// 0. The C0064 group uses the same values.
		case "C0007":
			model.rangeObjAppearTime = 0f;
			model.rangeObjStayDelay = 0f;
			model.skillRangeObjSpeed = 500;
			model.skillRangeObjSpeed = 500;
			model.skillRangeStartX = 150f;
			model.skillRangeStartY = 80f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0010 is an aim-control profile with a slow normal speed of 108 and a high start point
		// (100, 400).
		case "C0010":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 108;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 100f;
			model.rangeStartY = 400f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			break;
		// C0011 is a charging unit with separate normal (275, 195), extra-attack (275, 195) and
		// skill (210, 157) origins. Its extra attack appears at 1.16, against 0.65 for the normal
		// shot. L015 keeps the same extra-attack and skill origins but uses its own normal start
		// and a normal speed of 1300.
		case "C0011":
			model.rangeObjAppearTime = 0.65f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 1.16f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 275f;
			model.rangeStartY = 195f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 275f;
			model.extraAttackStartY = 195f;
			model.skillRangeStartX = 210f;
			model.skillRangeStartY = 157f;
			model.rangeScale = 1f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0012 assigns the same values as C0118/C3118, including CHARGE_MINTIME as its scale.
		case "C0012":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 72f;
			model.rangeStartY = 210f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			break;
		// C0013 uses a low start point (62, 107), scale 0.7 and speed 500, with no flags.
		case "C0013":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 500;
			model.skillRangeObjSpeed = 500;
			model.rangeStartX = 62f;
			model.rangeStartY = 107f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// C0014 carries the same values as the C0094 group, charging flag included.
		case "C0014":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 172f;
			model.rangeStartY = 208f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.3f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0016 keeps skill objects for a skillObjStayDelay of 10, ten times L014's value. Its
		// skill speed (1400) is lower than its normal speed (1800). C0090 uses the same skill
		// origin (100, 300) and delay.
		case "C0016":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1400;
			model.rangeStartX = 200f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 100f;
			model.skillRangeStartY = 300f;
			model.skillObjStayDelay = 10f;
			model.bulletHeight = 70f;
			break;
		// C0017's skill speed of 2000 is well above its normal speed of 700. The skill origin
		// keeps X at 137 but lowers Y from 265 to 165.
		case "C0017":
			model.rangeObjAppearTime = 0.9f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 2000;
			model.rangeStartX = 137f;
			model.rangeStartY = 265f;
			model.skillRangeStartX = 137f;
			model.skillRangeStartY = 165f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0018 is an aim-control profile with scale 1.3. C0125 starts from the same point (105,
		// 206).
		case "C0018":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 105f;
			model.rangeStartY = 206f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.3f;
			model.bulletHeight = 70f;
			model.skillAimObjSpeed = 800;
			model.isAimControlUnit = true;
			model.maxAimTime = 2f;
			break;
		// C0019 assigns only the scale and the toggle flag. Every timing, speed and origin field,
		// and the appear time copied after the switch, come from the model's earlier state.
		case "C0019":
			model.rangeScale = 1f;
			model.isToggleControlUnit = true;
			break;
		// C0021 is a charging profile with the enlarged scale of 1.5 and appear time 0.7.
		case "C0021":
			model.rangeObjAppearTime = 0.7f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 800;
			model.rangeStartX = 152f;
			model.rangeStartY = 260f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.5f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0022 is a charging profile with speed 1200 for both attacks and start (137, 235).
		case "C0022":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillRangeObjSpeed = 1200;
			model.rangeStartX = 137f;
			model.rangeStartY = 235f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0023 sets only the charging flag and bulletHeight, leaving all timings, speeds and
		// origins as they were.
		case "C0023":
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0027 and C00271 write the same values. Only the statement order differs, and that has
		// no effect because each field is assigned once. Skill shots start at (5, 220) with a stay
		// delay of 10.
		case "C0027":
			model.rangeObjAppearTime = 0.65f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1000;
			model.skillRangeObjSpeed = 1000;
			model.skillObjStayDelay = 10f;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 178f;
			model.rangeStartY = 170f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 5f;
			model.skillRangeStartY = 220f;
			model.rangeScale = 1.2f;
			model.maxAimTime = 2f;
			model.bulletHeight = 70f;
			model.isAimControlUnit = true;
			break;
		case "C00271":
			model.rangeObjAppearTime = 0.65f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1000;
			model.skillRangeObjSpeed = 1000;
			model.skillObjStayDelay = 10f;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 178f;
			model.rangeStartY = 170f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 5f;
			model.skillRangeStartY = 220f;
			model.rangeScale = 1.2f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0028 is a charging profile using CHARGE_MINTIME for its appear time, speed 800 and
		// start (162, 188).
		case "C0028":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 800;
			model.rangeStartX = 162f;
			model.rangeStartY = 188f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// Four IDs share one body. For example, "C00302" lands here and gets appear time 0.75,
		// speed 600, start (205, 125) and toggle control.
		case "C0030":
		case "C00301":
		case "C00302":
		case "C00303":
			model.rangeObjAppearTime = 0.75f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 205f;
			model.rangeStartY = 125f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.isToggleControlUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0031 differs from C00311/C00313 only in speed (700 against 600). C00312 matches those
		// two but leaves isChargingUnit unassigned.
		case "C0031":
			model.rangeObjAppearTime = 1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 700;
			model.rangeStartX = 100f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		case "C00311":
		case "C00313":
			model.rangeObjAppearTime = 1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 100f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		case "C00312":
			model.rangeObjAppearTime = 1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 100f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// The C0033 family shares origin (32, 267) and scale 0.5. C0033, C00331 and C00333 use
		// CHARGE_MINTIME for the appear time, C00332 uses a fixed 0.45, and C00334 lowers the
		// speed to 700.
		case "C0033":
		case "C00331":
		case "C00333":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 850;
			model.skillRangeObjSpeed = 850;
			model.rangeStartX = 32f;
			model.rangeStartY = 267f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.5f;
			model.bulletHeight = 70f;
			break;
		case "C00332":
			model.rangeObjAppearTime = 0.45f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 850;
			model.skillRangeObjSpeed = 850;
			model.rangeStartX = 32f;
			model.rangeStartY = 267f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.5f;
			model.bulletHeight = 70f;
			break;
		case "C00334":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 700;
			model.rangeStartX = 32f;
			model.rangeStartY = 267f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.5f;
			model.bulletHeight = 70f;
			break;
		// C0034 and C00341–C00344 share appear time 0.4, normal speed 800 and start (205, 145).
		// C0034 alone has a skill speed of 1600 and the charging flag; the four variants use 800
		// and set no flag.
		case "C0034":
			model.rangeObjAppearTime = 0.4f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 1600;
			model.rangeStartX = 205f;
			model.rangeStartY = 145f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0071 assigns neither the appear time, rangeStartZ nor any skill speed, so those keep
		// the model's prior values.
		case "C0071":
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.rangeStartX = 200f;
			model.rangeStartY = 200f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		case "C00341":
		case "C00342":
		case "C00343":
		case "C00344":
			model.rangeObjAppearTime = 0.4f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 800;
			model.rangeStartX = 205f;
			model.rangeStartY = 145f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// C0036 starts close to the unit horizontally (20, 120), with speed 400 and no flags.
		case "C0036":
			model.rangeObjAppearTime = 0.55f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 400;
			model.skillRangeObjSpeed = 400;
			model.rangeStartX = 20f;
			model.rangeStartY = 120f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0037 has a long appear time of 1.15 and a low start at Y 75.
		case "C0037":
			model.rangeObjAppearTime = 1.15f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillRangeObjSpeed = 1200;
			model.rangeStartX = 220f;
			model.rangeStartY = 75f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0038 uses a negative X (-250) for both the normal and skill origins, with skill Y at
		// 300 and normal Y at 150. No normal speed is assigned, only a skill speed of 2000.
		case "C0038":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.skillRangeObjSpeed = 2000;
			model.skillRangeStartX = -250f;
			model.skillRangeStartY = 300f;
			model.rangeStartX = -250f;
			model.rangeStartY = 150f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// Four IDs share these values. C0123 repeats them except for an appear time of 0.46, and
		// it also sets an extra-attack appear time of 0.46.
		case "C0039":
		case "C00391":
		case "C00392":
		case "C00393":
			model.rangeObjAppearTime = 0.7f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 800;
			model.rangeStartX = 113f;
			model.rangeStartY = 178f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0042 has the largest normal start (366, 311) and uses CHARGE_MINTIME both as its appear
		// time and as its scale.
		case "C0042":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 366f;
			model.rangeStartY = 311f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			break;
		// C0044 and C00441–C00444 differ only in skill speed: 700 for C0044 and 800 for the four
		// variants.
		case "C0044":
			model.rangeObjAppearTime = 0.55f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 700;
			model.rangeStartX = 205f;
			model.rangeStartY = 155f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 130f;
			model.skillRangeStartY = 220f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		case "C00441":
		case "C00442":
		case "C00443":
		case "C00444":
			model.rangeObjAppearTime = 0.55f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 800;
			model.rangeStartX = 205f;
			model.rangeStartY = 155f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 130f;
			model.skillRangeStartY = 220f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// Six IDs from two numbering series share this body: normal speed 100, skill speed 1600,
		// and one origin (70, 114) for both attacks. C00452/C01152 differ by a normal speed of 110
		// and no charging flag. C0141 repeats this body and also sets the extra-attack appear time
		// to CHARGE_MINTIME.
		case "C0045":
		case "C00453":
		case "C00454":
		case "C0115":
		case "C01153":
		case "C01154":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillRangeObjSpeed = 1600;
			model.rangeStartX = 70f;
			model.rangeStartY = 114f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 70f;
			model.skillRangeStartY = 114f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C00451/C01151 appear at 1 for the normal shot and 1.26 for the extra attack. They use
		// speed 1800 and origin (50, 184) for both attacks, with CHARGE_MINTIME as the scale.
		case "C00451":
		case "C01151":
			model.rangeObjAppearTime = 1f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 1.26f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 50f;
			model.rangeStartY = 184f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 50f;
			model.skillRangeStartY = 184f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// These two IDs share the C0045 group's origin and skill speed. They move slightly faster
		// on normal shots (110) and leave isChargingUnit unassigned.
		case "C00452":
		case "C01152":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 110;
			model.skillRangeObjSpeed = 1600;
			model.rangeStartX = 70f;
			model.rangeStartY = 114f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 70f;
			model.skillRangeStartY = 114f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// The C0046 family and C00461 assign the same timing, speed 1500 and start (190, 178).
		// Only C00461 also sets isChargingUnit.
		case "C0046":
		case "C00462":
		case "C00463":
		case "C00464":
			model.rangeObjAppearTime = 0.53f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 190f;
			model.rangeStartY = 178f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		case "C00461":
			model.rangeObjAppearTime = 0.53f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 190f;
			model.rangeStartY = 178f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0048 and C00481–C00484 differ only in the charging flag, which only C0048 sets.
		case "C0048":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 95f;
			model.rangeStartY = 145f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		case "C00481":
		case "C00482":
		case "C00483":
		case "C00484":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 95f;
			model.rangeStartY = 145f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			break;
		// C0052 is a toggle-control profile with a quick 0.1 appear time and speed 1800. C0052T is
		// a separate ID with a different profile.
		case "C0052":
			model.rangeObjAppearTime = 0.1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 215f;
			model.rangeStartY = 160f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.5f;
			model.isToggleControlUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0052T starts at X 0 and Y 340, with slow shots (110) and scale 0.7.
		case "C0052T":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 110;
			model.skillRangeObjSpeed = 110;
			model.rangeStartX = 0f;
			model.rangeStartY = 340f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// C0053 is a toggle-control profile with the long appear time of 1.3.
		case "C0053":
			model.rangeObjAppearTime = 1.3f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 700;
			model.rangeStartX = 260f;
			model.rangeStartY = 115f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.isToggleControlUnit = true;
			model.bulletHeight = 70f;
			break;
		// These three IDs set isToggleCancelNoEffectUnit alongside isToggleControlUnit.
		// C0089/C0122 set only those two flags.
		case "C0055":
		case "C0134":
		case "C3134":
			model.rangeObjAppearTime = 0.1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 320f;
			model.rangeStartY = 211f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.8f;
			model.skillRangeStartX = 250f;
			model.skillRangeStartY = 246f;
			model.isToggleControlUnit = true;
			model.isToggleCancelNoEffectUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0057's skill speed (100) is far below its normal speed (1800). Its extra attack appears
		// at 0.36 from its own origin (100, 180), and it uses the usual aim settings.
		case "C0057":
			model.rangeObjAppearTime = 0.1f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.36f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.rangeStartX = 215f;
			model.rangeStartY = 160f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 100f;
			model.extraAttackStartY = 180f;
			model.rangeScale = 0.5f;
			model.skillRangeStartX = 120f;
			model.skillRangeStartY = 320f;
			model.skillRangeObjSpeed = 100;
			model.skillAimObjSpeed = 800;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0060 uses one origin (161, 140) and one speed (1200) for both normal and skill shots,
		// and is a charging unit.
		case "C0060":
			model.rangeObjAppearTime = 0.45f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillRangeObjSpeed = 1200;
			model.rangeStartX = 161f;
			model.rangeStartY = 140f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 161f;
			model.skillRangeStartY = 140f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0062/C0110 use speed 100 for both attacks. The skill origin sits 10 higher in Y (175
		// against 165).
		case "C0062":
		case "C0110":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillRangeObjSpeed = 100;
			model.rangeStartX = 161f;
			model.rangeStartY = 165f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 161f;
			model.skillRangeStartY = 175f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0063 is an aim-control profile with a slow normal speed of 100 and a separate skill
		// origin (120, 325).
		case "C0063":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 60f;
			model.rangeStartY = 281f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.9f;
			model.skillRangeStartX = 120f;
			model.skillRangeStartY = 325f;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			break;
		// Six IDs share the C0007 values: no normal speed or normal start, skill origin (150, 80)
		// and skill speed 500.
		case "C0064":
		case "C0066":
		case "C0067":
		case "C0075":
		case "C0080":
		case "C0082":
			model.rangeObjAppearTime = 0f;
			model.rangeObjStayDelay = 0f;
			model.skillRangeObjSpeed = 500;
			model.skillRangeStartX = 150f;
			model.skillRangeStartY = 80f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0065 is a charging profile with one origin (150, 150) and one speed (1000) for both
		// attacks.
		case "C0065":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1000;
			model.skillRangeObjSpeed = 1000;
			model.rangeStartX = 150f;
			model.rangeStartY = 150f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 150f;
			model.skillRangeStartY = 150f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0069 repeats C0006 except for a speed of 1500.
		case "C0069":
			model.rangeObjAppearTime = 0.43f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 228f;
			model.rangeStartY = 206f;
			model.skillRangeStartX = 228f;
			model.skillRangeStartY = 150f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0074/C0114 use slow speeds of 100 and a skill origin (90, 270) left of and above the
		// normal start (150, 250).
		case "C0074":
		case "C0114":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillRangeObjSpeed = 100;
			model.rangeStartX = 150f;
			model.rangeStartY = 250f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 90f;
			model.skillRangeStartY = 270f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0076 and C0106 assign identical values apart from the charging flag, which only C0076
		// sets. C0085 is C0106's values plus the aim fields.
		case "C0076":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 180f;
			model.rangeStartY = 120f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.9f;
			model.skillRangeStartX = 180f;
			model.skillRangeStartY = 120f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0079 is a charging profile with one origin (150, 180) and speed 1500 for both attacks.
		case "C0079":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 150f;
			model.rangeStartY = 180f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.9f;
			model.skillRangeStartX = 150f;
			model.skillRangeStartY = 180f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0081 is a charging profile with one origin (180, 270) and slow speeds of 100.
		case "C0081":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillRangeObjSpeed = 100;
			model.rangeStartX = 180f;
			model.rangeStartY = 270f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.9f;
			model.skillRangeStartX = 180f;
			model.skillRangeStartY = 270f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0083 assigns only the scale and the charging flag.
		case "C0083":
			model.rangeScale = 1f;
			model.isChargingUnit = true;
			break;
		// C0086 shares C0011's skill origin (210, 157). Its extra-attack start equals its own
		// normal start (275, 225), it sets no extra-attack appear time and it has no charging
		// flag.
		case "C0086":
			model.rangeObjAppearTime = 0.33f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 275f;
			model.rangeStartY = 225f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 275f;
			model.extraAttackStartY = 225f;
			model.skillRangeStartX = 210f;
			model.skillRangeStartY = 157f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0087 shares the skill origin (250, 246) and scale 0.8 of the C0055 group. It adds an
		// extra-attack origin (150, 250) without an extra-attack appear time, and it is a charging
		// unit.
		case "C0087":
			model.rangeObjAppearTime = 0.1f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1800;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 320f;
			model.rangeStartY = 100f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 150f;
			model.extraAttackStartY = 250f;
			model.rangeScale = 0.8f;
			model.skillRangeStartX = 250f;
			model.skillRangeStartY = 246f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0120 and C0103 share the C0094 group's values but leave isChargingUnit unassigned.
		case "C0120":
		case "C0103":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 172f;
			model.rangeStartY = 208f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.3f;
			model.bulletHeight = 70f;
			break;
		// C0089 and C0122 change only the two toggle flags, leaving all timings and origins as
		// they were.
		case "C0089":
		case "C0122":
			model.isToggleControlUnit = true;
			model.isToggleCancelNoEffectUnit = true;
			break;
		// Nine IDs share one charging profile. For example, "C0136" gets appear time
		// CHARGE_MINTIME, speed 900, start (172, 208) and scale 1.3.
		case "C0094":
		case "C00941":
		case "C00942":
		case "C00943":
		case "C00944":
		case "C0095":
		case "C0137":
		case "C0135":
		case "C0136":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 172f;
			model.rangeStartY = 208f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.3f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0118/C3118 repeat C0012's aim-control values.
		case "C0118":
		case "C3118":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillAimObjSpeed = 800;
			model.rangeStartX = 72f;
			model.rangeStartY = 210f;
			model.rangeStartZ = -10f;
			model.rangeScale = CHARGE_MINTIME;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.isAimControlUnit = true;
			break;
		// C0088 is a charging profile with speed 600 and start (100, 200).
		case "C0088":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.rangeStartX = 100f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0092 repeats L008's layout with a normal speed of 1200 instead of 700. It sets
		// maxAimTime and skillAimObjSpeed but does not assign isAimControlUnit.
		case "C0092":
			model.rangeObjAppearTime = 0.75f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillAimObjSpeed = 900;
			model.rangeStartX = 170f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.maxAimTime = 2f;
			model.bulletHeight = 120f;
			break;
		// C0090 shares C0016's skill origin and stay delay of 10, with a slower normal speed (700)
		// and a faster skill (900).
		case "C0090":
			model.rangeObjAppearTime = 0.95f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 250f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 100f;
			model.skillRangeStartY = 300f;
			model.skillObjStayDelay = 10f;
			model.bulletHeight = 70f;
			break;
		// C0106 is C0076 without the charging flag.
		case "C0106":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 180f;
			model.rangeStartY = 120f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.9f;
			model.skillRangeStartX = 180f;
			model.skillRangeStartY = 120f;
			model.bulletHeight = 70f;
			break;
		// C0085 adds aim control (maxAimTime 2, skillAimObjSpeed 800) to the C0106 values.
		case "C0085":
			model.rangeObjAppearTime = 0.66f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 180f;
			model.rangeStartY = 120f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.9f;
			model.skillRangeStartX = 180f;
			model.skillRangeStartY = 120f;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.skillAimObjSpeed = 800;
			model.isAimControlUnit = true;
			break;
		// C0112 matches L011.
		case "C0112":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 900;
			model.rangeStartX = 200f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1.3f;
			model.bulletHeight = 70f;
			break;
		// C0123 sets its extra-attack appear time equal to its normal one (0.46).
		case "C0123":
			model.rangeObjAppearTime = 0.46f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.46f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 800;
			model.skillRangeObjSpeed = 800;
			model.rangeStartX = 113f;
			model.rangeStartY = 178f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			break;
		// C0125 is the only case that sets skillRangeScale (2), and it has the largest rangeScale
		// (2.5).
		case "C0125":
			model.rangeObjAppearTime = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 600;
			model.skillRangeObjSpeed = 600;
			model.skillRangeScale = 2f;
			model.rangeStartX = 105f;
			model.rangeStartY = 206f;
			model.skillRangeStartX = 105f;
			model.skillRangeStartY = 206f;
			model.rangeStartZ = -10f;
			model.rangeScale = 2.5f;
			model.bulletHeight = 70f;
			model.skillAimObjSpeed = 800;
			model.isAimControlUnit = true;
			model.maxAimTime = 2f;
			break;
		// L015 uses C0011's extra-attack and skill origins and timings, with its own normal start
		// (175, 135) and normal speed 1300.
		case "L015":
			model.rangeObjAppearTime = 0.65f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 1.16f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1300;
			model.skillRangeObjSpeed = 1800;
			model.rangeStartX = 175f;
			model.rangeStartY = 135f;
			model.rangeStartZ = -10f;
			model.extraAttackStartX = 275f;
			model.extraAttackStartY = 195f;
			model.skillRangeStartX = 210f;
			model.skillRangeStartY = 157f;
			model.rangeScale = 1f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0084's extra attack appears sooner (0.3) than its normal shot (0.63), and its skill
		// speed is 1500.
		case "C0084":
			model.rangeObjAppearTime = 0.63f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.3f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 62f;
			model.rangeStartY = 172f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// C0119 has a short appear time of 0.13 and speed 500.
		case "C0119":
			model.rangeObjAppearTime = 0.13f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 500;
			model.skillRangeObjSpeed = 500;
			model.rangeStartX = 62f;
			model.rangeStartY = 180f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// C0128 appears late on normal shots (1.1) but sooner on extra attacks (0.5), with a
		// charging flag.
		case "C0128":
			model.rangeObjAppearTime = 1.1f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1300;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 62f;
			model.rangeStartY = 210f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 62f;
			model.skillRangeStartY = 200f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0129/C0130 appear quickly (0.23) and use a skill origin (62, 200) that differs from the
		// normal start (100, 180).
		case "C0129":
		case "C0130":
			model.rangeObjAppearTime = 0.23f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 100f;
			model.rangeStartY = 180f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 62f;
			model.skillRangeStartY = 200f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0131 is a charging profile whose extra attack (0.33) appears slightly before its normal
		// shot (0.36).
		case "C0131":
			model.rangeObjAppearTime = 0.36f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.33f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 80f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 62f;
			model.skillRangeStartY = 200f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0097/C3097 set only isShowBossSkillWarning, and this is the only place that flag is
		// assigned.
		case "C0097":
		case "C3097":
			model.isShowBossSkillWarning = true;
			break;
		// C0133 shares L004's speed, start and scale but uses fixed appear times (1.6 normal, 0.86
		// extra) instead of CHARGE_MINTIME.
		case "C0133":
			model.rangeObjAppearTime = 1.6f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.86f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 700;
			model.skillRangeObjSpeed = 700;
			model.rangeStartX = 308f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.bulletHeight = 70f;
			break;
		// C0140 is a charging profile with a separate skill origin (180, 190) and an extra-attack
		// appear time of 0.5.
		case "C0140":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 100f;
			model.rangeStartY = 200f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 180f;
			model.skillRangeStartY = 190f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		// C0141 repeats the C0045 group's values and also sets the extra-attack appear time to
		// CHARGE_MINTIME.
		case "C0141":
			model.rangeObjAppearTime = CHARGE_MINTIME;
			model.rangeObjAppearTimeAfterExtraAttackStart = CHARGE_MINTIME;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 100;
			model.skillRangeObjSpeed = 1600;
			model.rangeStartX = 70f;
			model.rangeStartY = 114f;
			model.rangeStartZ = -10f;
			model.skillRangeStartX = 70f;
			model.skillRangeStartY = 114f;
			model.rangeScale = 1f;
			model.bulletHeight = 70f;
			model.isChargingUnit = true;
			break;
		// C0142 appears at 0 on normal shots and 0.83 on extra attacks, starts high at (125, 405),
		// and assigns no rangeScale.
		case "C0142":
			model.rangeObjAppearTime = 0f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.83f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1200;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 125f;
			model.rangeStartY = 405f;
			model.rangeStartZ = -10f;
			model.bulletHeight = 70f;
			break;
		// C0143 assigns neither rangeScale nor a skill origin, so both keep their prior values.
		case "C0143":
			model.rangeObjAppearTime = 0.73f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 1.36f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 65f;
			model.rangeStartY = 208f;
			model.rangeStartZ = -10f;
			model.bulletHeight = 70f;
			break;
		// C0144 combines aim control with isUpgradeAimAI, like L006 and L010, and uses a separate
		// skill origin (180, 120).
		case "C0144":
			model.rangeObjAppearTime = 0.73f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.5f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 1500;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 90f;
			model.rangeStartY = 260f;
			model.rangeStartZ = -10f;
			model.rangeScale = 1f;
			model.skillRangeStartX = 180f;
			model.skillRangeStartY = 120f;
			model.bulletHeight = 70f;
			model.maxAimTime = 2f;
			model.skillAimObjSpeed = 800;
			model.isAimControlUnit = true;
			model.isUpgradeAimAI = true;
			break;
		// C0146 is a charging profile with start (180, 245), skill origin (62, 200) and an
		// extra-attack appear time of 0.83.
		case "C0146":
			model.rangeObjAppearTime = 1f;
			model.rangeObjAppearTimeAfterExtraAttackStart = 0.83f;
			model.rangeObjStayDelay = 0f;
			model.rangeObjSpeed = 900;
			model.skillRangeObjSpeed = 1500;
			model.rangeStartX = 180f;
			model.rangeStartY = 245f;
			model.rangeStartZ = -10f;
			model.rangeScale = 0.7f;
			model.skillRangeStartX = 62f;
			model.skillRangeStartY = 200f;
			model.isChargingUnit = true;
			model.bulletHeight = 70f;
			break;
		}
		if (model != null)
		{
			// Stores the appear time the model holds after the switch. For C0005 that is 0.66. For
			// L014, C0071 or an unmatched ID it is whatever the model held before the call.
			model.rangeObjAppearTimeOriginal = model.rangeObjAppearTime;
		}
	}
}
