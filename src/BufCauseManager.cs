/*
 * Carries a buff effect from one unit to another. The object starts at the source unit and drifts
 * to a fixed local point over one second while its child sways sideways. It then hands the stored
 * ratio flag and value to the target unit and goes back to CommonPool.
 */
using UnityEngine;
using Beebyte.Obfuscator;

public class BufCauseManager : MonoBehaviour {

	UnitManager target;
	bool isRatio;
	float val;
	Vector3 childPos;

	/// <summary>
	/// Saves the child's rest position, so each reuse from the pool starts the sway from the same
	/// place.
	/// </summary>
	void Awake(){
		this.childPos = this.transform.GetChild(0).localPosition;
	}

	void OnEnable(){
		Vector3 endPos = new Vector3(0.0f,10.0f,-1.0f);
		int targetX = 50;
		// Picks left or right at random, 50 units either way, with the child moving back and forth
		// every 0.49 seconds.
		if(Random.value > 0.5f) targetX = -targetX;
		GameObject child = this.transform.GetChild(0).gameObject;
		child.transform.localPosition = this.childPos;
		iTween.MoveTo(this.gameObject,iTween.Hash("position",endPos,"islocal",true, "time",1.0f,"easetype",iTween.EaseType.linear,"oncompletetarget",this.gameObject, "oncomplete","moveComplete"));
		iTween.MoveTo(child, iTween.Hash("x",(float)targetX,"islocal",true,"time",0.49f,"looptype",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeOutCirc));
	}



	public void setCompleteTarget(UnitManager startUnit ,UnitManager endUnit, bool isRatio, float val){
		this.target = endUnit;
		this.isRatio = isRatio;
		this.val = val;
		Vector3 myPos =	startUnit.MyTransform.position;
		this.transform.position = myPos;
	}
	
	/// <summary>
	/// iTween calls this by name when the one-second move ends, so the target must already be set
	/// by setCompleteTarget.
	/// </summary>
	[SkipRename]
	void moveComplete(){
		this.target.battleCauseCompleteCallback(this.isRatio , this.val);
		CommonPool.returnToPool(this.gameObject);
	}
	
}
