/*
 * Runs a boss intro banner. Awake parks the upper and lower panels 1500 units off to either side,
 * plays a sound and slides them in, while two coroutines keep fading the next label in and out.
 * init fills in the boss name and speech and schedules close after two seconds. close slides the
 * panels back out, hands control to the battle manager and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class stageBossPopupManager : MonoBehaviour {
	
	BattleManager parent;
	
	Transform labelPanel;
	Transform upperTran;
	Transform lowerTran;
	
	SkeletonAnimation bossAni;
	
	UILabel raidbossnameLabel;
	UILabel nextLabel;
	UILabel bosstextLabel;
	
	
	bool canClose;
	bool isClosed;
	bool isChaos;
	
	public void init(JToken bossPopupObj, BattleManager parent)
	{
		this.parent = parent;
		UnitBaseStatModel model = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[bossPopupObj.Value<string>("bossunitid")];
		isChaos = bossPopupObj.Value<bool>("ischaos");
		canClose = false; 

		int bosslevel = bossPopupObj.Value<int>("bosslevel");
		// The level suffix is left off for level 0 or chaos bosses. Level 12 gives the name
		// followed by "   Lv. 12".
		if(bosslevel == 0||isChaos)
			raidbossnameLabel.text = model.unitName;
		else
			raidbossnameLabel.text = model.unitName +"   Lv. "+ bosslevel;
		
		bosstextLabel.text = EVNEREN.Lang.getString(bossPopupObj.Value<string>("speech"));
		
		StartCoroutine(delayClose());
	}
	
	IEnumerator delayClose()
	{
		yield return new WaitForSeconds(2f);
		close();
	}
	
	/// <summary>
	/// fadeIn and fadeOut each start the other after 0.9 s, so the label keeps blinking until the
	/// object is destroyed.
	/// </summary>
	IEnumerator fadeIn()
    {	
        yield return new WaitForSeconds(0.9f);
		TweenAlpha.Begin(nextLabel.gameObject,0.8f,1f);
        StartCoroutine(fadeOut());
    }
    
	IEnumerator fadeOut()
    {	
        yield return new WaitForSeconds(0.9f);
        TweenAlpha.Begin(nextLabel.gameObject,0.8f,0f);
        StartCoroutine(fadeIn());
    }
    
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		// isClosed stops a second call, from the timer or a click, from notifying the parent
		// twice. canClose blocks closing during the first 0.7 s while the panels slide in.
		if(canClose && !isClosed)
		{
			isClosed = true;
			iTween.MoveTo(upperTran.gameObject, iTween.Hash("x", 1500, "islocal", true, "time", 0.4f));
			iTween.MoveTo(lowerTran.gameObject, iTween.Hash("x", -1500, "islocal", true, "time", 0.4f));
			
			parent.bossPopupNextStep();
			// The 0.5 s delay lets the 0.4 s slide-out finish first.
			Destroy(gameObject,0.5f);
		}
		
	}
	
	void Awake()
	{
		upperTran = transform.FindChild("upper");
		lowerTran = transform.FindChild("lower");
		raidbossnameLabel = lowerTran.FindChild("raidbossnameLabel").GetComponent<UILabel>();
		nextLabel = lowerTran.FindChild("nextLabel").GetComponent<UILabel>();
		bosstextLabel = upperTran.FindChild("bosstextLabel").GetComponent<UILabel>();
		
		upperTran.transform.localPosition = new Vector3(-1500,0,0);
		lowerTran.transform.localPosition = new Vector3(1500,0,0);
		
		StartCoroutine(delayShowBossName());
		EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/raidboss")as AudioClip,1f);
	}
	
	IEnumerator delayShowBossName()
	{
		
		iTween.MoveTo(upperTran.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.4f));
		iTween.MoveTo(lowerTran.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.4f));
		
		StartCoroutine(fadeOut());
		yield return new WaitForSeconds(0.7f);
		canClose = true;
	}
	
}
