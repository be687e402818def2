/*
 * Runs a timed screen flash on the child UISprite. init stores three timings and starts a chain of
 * iTween value tweens, and each tween names the next method in its oncomplete. Alpha rises to 0.8
 * and falls to 0.5, then the sprite switches to a fixed tint and fades to 0, and after deleteTime
 * the object destroys itself. Every tween ignores time scale, so the flash keeps running while the
 * game is paused.
 */
using UnityEngine;

/// <summary>
/// 화면 전체에 흰색으로 페이드하였다가 투명으로 돌아오는 이펙트
/// </summary>
[global::Beebyte.Obfuscator.Skip]
public class FlashEffect : MonoBehaviour
{								
	private UISprite WhiteSprite;
	private float flashingSec;
	private float colorChangeDelay;
	private float deleteTime;
	
	private void Awake() 
	{
		WhiteSprite = GetComponentInChildren<UISprite>();
	}
	
	/// <summary>
	/// Needs Awake to have set WhiteSprite first. Example: flashingSec 1 and colorChangeDelay 0.5
	/// give 0.5 s in, 0.5 s out, a 0.5 s hold, a 2 s fade, then deleteTime before destruction.
	/// </summary>
	public void init(float flashingSec, float colorChangeDelay, float deleteTime=0)
	{	
		this.flashingSec = flashingSec;
		this.colorChangeDelay = colorChangeDelay;
		this.deleteTime = deleteTime;

		flashIn();
	}
	
	/// <summary>
	/// 페이드인
	/// </summary>
	public void flashIn()
	{
		// The chain is linked by method name strings, so renaming flashOut, ColorChange,
		// DeleteDelay or Delete breaks it without a compile error.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.8f, "time", flashingSec * 0.5f, "ignoretimescale", true, "onupdate", "alphaUpdate", "oncompletetarget", gameObject, "oncomplete", "flashOut"));
	}
	
	/// <summary>
	/// OnUpdate
	/// </summary>
	public void alphaUpdate(float x)
	{
		WhiteSprite.alpha = x;
	}
	
	/// <summary>
	/// 페이드 아웃.
	/// </summary>
	public void flashOut()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.8f, "to", 0.5f, "time", flashingSec * 0.5f, "ignoretimescale", true, "onupdate", "alphaUpdate", "oncompletetarget", gameObject, "oncomplete", "ColorChange", "easetype", iTween.EaseType.easeInExpo));
	}
	
	/// <summary>
	/// 색상 변경
	/// </summary>
	public void ColorChange()
	{
		WhiteSprite.color = new Color(60f/255f, 52f/255f, 161f/255f, 0.5f);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0f, "time", flashingSec * 2f, "delay", colorChangeDelay, "ignoretimescale", true, "onupdate", "alphaUpdate", "oncompletetarget", gameObject, "oncomplete", "DeleteDelay"));
	}
	
	/// <summary>
	/// 삭제
	/// </summary>
	public void DeleteDelay()
	{
		// No position is passed; the tween only waits deleteTime before its oncomplete calls
		// Delete.
		iTween.MoveTo(gameObject, iTween.Hash("time", deleteTime, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "Delete"));
	}
	
	
	public void Delete()
	{
		Destroy(gameObject);
	}
}
