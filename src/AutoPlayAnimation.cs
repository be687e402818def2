/*
 * Plays the named Spine animation on track 0 each time the object is enabled, looping if isLoop is
 * set; Awake caches the component first.
 */
using UnityEngine;

public class AutoPlayAnimation : MonoBehaviour 
{
	public string autoAnimName;
	public bool isLoop;

	private SkeletonAnimation anim;

	void Awake()
	{
		anim = GetComponent<SkeletonAnimation>();
	}
	void OnEnable()
	{
		if( autoAnimName != null && anim != null)
		{
			anim.state.SetAnimation(0,autoAnimName, isLoop);
		}
	}


}
