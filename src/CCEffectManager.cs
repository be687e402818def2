/*
 * Shows a looping Spine status-effect animation on a unit for one debuff type. init stores the
 * type, then places, scales and fades the object from the type and the unit height, and starts the
 * clip; setAnimation maps each type to a clip on track 0. Unity calls OnEnable before Start, so
 * the first enable plays nothing until Start sets canAniRun. Later re-enables of a pooled object
 * replay the stored type. Both remove methods play a final non-looping clip and give the
 * GameObject back to CommonPool when that clip's track ends.
 */
using UnityEngine;
using Spine;

public class CCEffectManager : MonoBehaviour {

	public enum DEBUFTYPE {
		BLEED,
		FIRE,
		FREEZE,
		POISON,
		SCAR_POISON,
		PARALIZE,
		SLEEP,
		STUN,
		FEAR,
		KNOCKBACK,
		NOHEAL,
		NOSKILL,
		NORAGE,
		DOT_EXPLOSION,
		CHARM,
		WEAK,
		STONE_CURSE,
		SLOW,
		PROVOKE,
		SKILLCOOLTIME_SLOW,
		SILENCE,
		ANI_PERDAMAGE,
		BLIND,
		ROYDEN_CURESE,
		SKILL_DAMAGE_DOWN,
		ELECTRIC_SHOCK,
		WEAPON_BREAK,
	}
	
	private DEBUFTYPE currentType;
	private SkeletonAnimation anim;

	private bool canAniRun;

	private float unitHeight = 120;

	private void Awake() {
		// The skeleton must sit on the first child, because init, setAnimation and both remove
		// methods go through anim.
		this.anim = this.transform.GetChild(0).GetComponent<SkeletonAnimation>();
	}

	private void Start() {
		this.canAniRun = true;
		// Called by hand because the OnEnable that ran before Start returned early while canAniRun
		// was still false.
		this.OnEnable();
	}

	private void OnEnable() {
		if (this.canAniRun == false) {
			return;
		}
		this.setAnimation();
	}

	private void setAnimation() {
		string aniName = null;
		TrackEntry track = null;
		
		// SCAR_POISON shares the poison clip.
		switch (this.currentType) {
		
		case DEBUFTYPE.BLEED:
			aniName = "blood";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.FIRE: 
			aniName = "fire";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.DOT_EXPLOSION: 
			aniName = "explosion";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.POISON:
		case DEBUFTYPE.SCAR_POISON:
			aniName = "poison";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.FREEZE:
			// Freeze plays its start clip once, then the queued looping idle clip follows it on
			// the same track.
			this.anim.state.SetAnimation(0, "freeze_s", false);
			track = this.anim.state.AddAnimation(0, "freeze_i", true, 0);
			break;
		
		case DEBUFTYPE.PARALIZE:
			aniName = "shock";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.SLEEP:
			aniName = "sleep";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.FEAR:
			aniName = "dread";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.STUN:
		case DEBUFTYPE.KNOCKBACK:
			aniName = "stun";
			track = this.anim.state.SetAnimation(0, aniName, true);
			// Stun and knockback share one looping clip, played at half speed.
			track.TimeScale = 0.5f;
			break;
		
		case DEBUFTYPE.NOHEAL:
			aniName = "no_hill";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.NOSKILL:
			aniName = "no_magic";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.NORAGE:
			aniName = "no_powerup";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.CHARM:
			aniName = "charm";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;

		case DEBUFTYPE.WEAK:
			aniName = "masha";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.STONE_CURSE:
			this.anim.state.SetAnimation(0, "stone_s", false);
			// Stone curse uses the same start-then-loop pattern as freeze.
			track = this.anim.state.AddAnimation(0, "stone_i", true, 0);
			break;

		case DEBUFTYPE.SLOW:
			aniName = "slow";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.SKILLCOOLTIME_SLOW:
			aniName = "cooldown";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.PROVOKE:
			aniName = "provoke";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.SILENCE:
			aniName = "silence";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.ANI_PERDAMAGE:
			aniName = "annie";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.BLIND:
			aniName = "blindness";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.ROYDEN_CURESE:
			aniName = "L013";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.SKILL_DAMAGE_DOWN:
			aniName = "C0146";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.ELECTRIC_SHOCK:
			aniName = "electronic";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		
		case DEBUFTYPE.WEAPON_BREAK:
			aniName = "sword";
			track = this.anim.state.SetAnimation(0, aniName, true);
			break;
		}
	}

	public void init(DEBUFTYPE type, float unitHeight, float parentScale, bool isEnemy) {
		this.currentType = type;
		this.unitHeight = unitHeight;
		
		// Scale grows linearly with unit height: 180 gives 0.5, 220 gives 0.7 and 380 gives 1.5. A
		// 220-high poison effect ends at 0.5 after its 0.2 reduction.
		float targetScale = ((this.unitHeight - 180) / 200) + 0.5f;
		// Body effects sit at half the unit's height, while the head-level icons below are offset
		// down from the top.
		float tHeight = this.unitHeight / 2;
		float zPosition = -0.1f;
		float transparency = 1f;
		
		if (isEnemy) {
			// Depth is mirrored for enemy units: -0.1 becomes 0.1.
			zPosition *= -1;
		}

		switch (this.currentType) {
			case DEBUFTYPE.POISON:
				this.transform.localPosition = new Vector3(10, tHeight, zPosition);
				targetScale -= 0.2f;
				// Only the two poison types are drawn translucent; every other type keeps alpha 1,
				// which is applied after the switch.
				transparency = 0.6f;
				break;
			case DEBUFTYPE.SCAR_POISON:
				this.transform.localPosition = new Vector3(10, tHeight, zPosition);
				targetScale -= 0.2f;
				transparency = 0.6f;
				break;
			case DEBUFTYPE.BLEED:
				this.transform.localPosition = new Vector3(10, tHeight, zPosition);
				targetScale -= 0.1f;
				break;
			case DEBUFTYPE.FIRE:
			case DEBUFTYPE.FREEZE:
			case DEBUFTYPE.PARALIZE:
			case DEBUFTYPE.DOT_EXPLOSION:
			case DEBUFTYPE.WEAK:
			case DEBUFTYPE.STONE_CURSE:
			case DEBUFTYPE.SKILL_DAMAGE_DOWN:
			case DEBUFTYPE.ELECTRIC_SHOCK:
			case DEBUFTYPE.WEAPON_BREAK:
				this.transform.localPosition = new Vector3(10, tHeight, zPosition);
				this.anim.skeleton.A = 1.0f;
				break;
		
			case DEBUFTYPE.SLEEP:
			case DEBUFTYPE.STUN:
			case DEBUFTYPE.FEAR:
			case DEBUFTYPE.KNOCKBACK:
			case DEBUFTYPE.NOHEAL:
			case DEBUFTYPE.NOSKILL:
			case DEBUFTYPE.NORAGE:
			case DEBUFTYPE.SLOW:
			case DEBUFTYPE.SKILLCOOLTIME_SLOW:
				// Head-level icons sit 30 to the side and 83 below the unit's top, and keep the
				// height-based scale.
				this.transform.localPosition = new Vector3(30, this.unitHeight - 83, zPosition);
				break;
		
			case DEBUFTYPE.CHARM:
			case DEBUFTYPE.ANI_PERDAMAGE:
				this.transform.localPosition = new Vector3(10, this.unitHeight - 50, zPosition);
				break;
		
			case DEBUFTYPE.PROVOKE:
			case DEBUFTYPE.SILENCE:
			case DEBUFTYPE.BLIND:
			case DEBUFTYPE.ROYDEN_CURESE:
				this.transform.localPosition = new Vector3(120, this.unitHeight - 50, zPosition);
				// These icons are mirrored about the Y axis and forced to scale 1 whatever the
				// unit height.
				this.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
				targetScale = 1F;
				break;
		}
		
		Vector3 vc = new Vector3(targetScale,targetScale,targetScale);
		this.transform.localScale = vc;
		// Alpha is set last, so it overrides any value set inside the switch.
		this.anim.skeleton.A = transparency;
		
		// On a reused pooled object OnEnable may already have played the previous type, so the
		// clip is set again for the new one.
		this.setAnimation ();
	}

	public void removeFrozenAutoDestroy() {
		// Replaces the looping freeze clip with its end clip; the object goes back to the pool
		// only when that clip's track ends.
		TrackEntry track = this.anim.state.SetAnimation (0, "freeze_e", false);
		track.End += FrozenEnd;
	}

	private void FrozenEnd (Spine.AnimationState state, int trackIndex) {
		CommonPool.returnToPool(this.gameObject);
	}

	public void removeAutoDestroy(string endAniName) {
		// General form of the freeze exit: the caller names the end clip, and autoEndHandler
		// returns the object to the pool when it finishes.
		TrackEntry track = this.anim.state.SetAnimation (0, endAniName, false);
		track.End += autoEndHandler;
	}
	
	private void autoEndHandler (Spine.AnimationState state, int trackIndex) {
		CommonPool.returnToPool(this.gameObject);
	}
}
