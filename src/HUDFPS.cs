/*
 * Shows frames per second on FrameLabel by averaging timeScale / deltaTime over each
 * updateInterval window, then starts a new window.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour 
{
	public UILabel FrameLabel;
	public float updateInterval = .5f;
	
	private float accum = 0f;
	private int frames = 0;
	private float timeleft;
	
	void Start()
	{
		timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if (timeleft <= 0.0)
		{
			float fps = accum / frames;
			string format = System.String.Format("{0:F2} FPS", fps);
			FrameLabel.text = format;
			
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
}
