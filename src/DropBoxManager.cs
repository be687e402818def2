/*
 * Animates a dropped box. The object falls to a fixed local point over one second with an
 * accelerating ease, while its first child swings sideways back and forth to a random offset from
 * randomRange(100,170), mirrored half the time. When the fall ends, the box notifies the battle
 * interface and destroys itself. setCompleteTarget has to be called before the one-second fall
 * finishes.
 */
using UnityEngine;

[Beebyte.Obfuscator.Skip]

public class DropBoxManager : MonoBehaviour {

	private BattleInterface battleInterface;
	
	void Start () {
	
		float targetX = -432 - 27;
		int deltaX = EVNEREN.ServerData.randomRange(100,170);
		if(Random.value>0.5f)
		{
			deltaX *= -1;
		}
		GameObject box = transform.GetChild(0).gameObject;
		
		iTween.MoveTo (gameObject, iTween.Hash("x",targetX,"y",316,"islocal",true, "time",1.0f,"easetype",iTween.EaseType.easeInExpo, "oncompletetarget",gameObject,"oncomplete","moveComplete"));
		iTween.MoveTo (box, iTween.Hash("x",(float)deltaX,"islocal",true, "time",0.45f,"looptype",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeInSine));
	
	}
	
	public void setCompleteTarget(BattleInterface parentInterface)
	{
		battleInterface = parentInterface;
	}
	
	/// <summary>
	/// iTween calls this by its string name through "oncomplete".
	/// </summary>
	void moveComplete()
	{
		battleInterface.dropBoxComplete();
		Destroy(gameObject);
	}
	
}
