/*
 * Plays one Spine hit effect, chosen by hittedType, at a target's position. When the animation
 * ends, the effect moves back under its default parent at defaultPos. setDefaultParent must run
 * before play, because it sets both the type and the parent to return to.
 */
using UnityEngine;
using Spine;

public class HittedEffectManager : MonoBehaviour
{
	private SkeletonAnimation ani;
	private Vector3 defaultPos = new Vector3(0, 5, 0);
	private Transform defaultParent;
	private Transform localTran;
	
	private int hittedType;

	private void Awake()
	{
		localTran = transform;
		ani = localTran.GetChild(0).GetComponent<SkeletonAnimation>();
	}
	
	public void setDefaultParent(Transform defaultParent, EffectPool poolManager, int hittedType)
	{
		this.defaultParent = defaultParent;
		this.localTran.position = defaultPos;
		this.hittedType = hittedType;
	}
	
	// isEnemy = 적 기준
	public void play(Transform parent, bool isEnemy, AttackModel atkModel)
	{
		Vector3 rotationVec = atkModel.hitEffectRotationVec;

		Vector3 pos = parent.position;

		// Offsets the effect from the parent's position by -0.5/900 in z and by 0.5/6, about
		// 0.083, in y.
		pos.z -= 0.5f / 900f;
		rotationVec.z = Random.Range(rotationVec.z - 10f, rotationVec.z + 10f);

		pos.y += 0.5f / 6f;
		localTran.position = pos;
		
		// Types other than 1, 2 or 3 play nothing and never reach HandleEnd.
		if(hittedType == 1)
		{
			TrackEntry entry = ani.state.SetAnimation(0, "blade1", false);
			entry.TimeScale = 0.8f;
			entry.End += HandleEnd;
		}
		else if(hittedType == 2)
		{
			TrackEntry entry = ani.state.SetAnimation(0, "hit", false);
			entry.Time = 0;
			entry.End += HandleEnd;
		}
		else if(hittedType == 3)
		{
			// Random.value already lies in 0..1, so the uniform scale lands between 0.5 and 0.7.
			float ranVal = Mathf.Abs(Random.value) * 0.2f;

			this.transform.localScale = new Vector3 (0.5f + ranVal, 0.5f + ranVal, 0.5f + ranVal);

			TrackEntry entry = ani.state.SetAnimation(0, "boom", false);
			entry.Time = 0;
			entry.End += HandleEnd;
		}
	}
	
	private void HandleEnd (Spine.AnimationState state, int trackIndex)
	{
		localTran.parent = defaultParent;
		localTran.position = defaultPos;
	}
}
