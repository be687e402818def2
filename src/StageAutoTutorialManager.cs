/*
 * Pauses the game for an auto-play tutorial, keeps its hand Spine animation moving, and restores
 * the saved time scale on close.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class StageAutoTutorialManager : MonoBehaviour 
{
	private float currentTimeScale;
	private SkeletonAnimation anim;
	private float lastTime;

	private void Awake()
	{
		currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;

		this.anim = this.transform.FindChild("Handani").GetComponent<SkeletonAnimation>();
	}

	private void Update()
	{
		//스파인으로 제작된 aniamation의 경우 timescale이 0이면 멈추니까 타임스케일이 0일때는 강제로 돌숴준다.
		if (Time.timeScale == 0)
		{ 
			// Real time is used because the animation would stay frozen while the time scale is
			// zero.
			float delta = Time.realtimeSinceStartup - this.lastTime;
			this.anim.Update(delta);
			this.lastTime = Time.realtimeSinceStartup;
		}
	}

	private void close()
	{
		Time.timeScale = this.currentTimeScale;

		Destroy(this.gameObject);
	}
}
