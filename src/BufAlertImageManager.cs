/*
 * Shows a pooled buff or debuff label image that punches in scale, stays fully visible for one
 * second, fades out over about half a second and then returns itself to CommonPool.
 */
using UnityEngine;

public class BufAlertImageManager : MonoBehaviour {

	UISprite image;
	GameObject equipObj;
	float deltaTime = 0;
	
	void Awake(){
		this.image = this.transform.GetChild(0).FindChild("img").GetComponent<UISprite>();
	}
	
	void Start(){
		iTween.PunchScale(this.gameObject,new Vector3(1.0f,1.0f,1.0f), 1.5f);
	}
	
	/// <summary>
	/// A pas_ prefix is dropped only when text follows it, so pas_attack_up becomes attack_up.
	/// Language 7 uses the bare sprite name and every other language adds _e; a name missing from
	/// the atlas sends the object straight back to the pool.
	/// </summary>
	public void init( string str, bool isPassive){
		if (str.StartsWith("pas_") && str.Length > 4)
		{
			str = str.Substring(4);
		}

		switch (str)
		{
			case "lightning":
				str = "speed_down";
				break;
			
			case "stack_elto_hit_down":
				str = "hit_down";
				break;
		}

		if (EVNEREN.ServerData.lang == 7)
		{
			this.image.spriteName = str;
		}
		else
		{
			this.image.spriteName = str + "_e";
		}


		
		if(this.image.isValid){
			this.image.MakePixelPerfect();
			this.image.alpha = 1.0f;
			this.deltaTime = 0;
		}else{
			CommonPool.returnToPool(this.gameObject);
		}
	}
	

	void Update(){
		this.deltaTime += Time.deltaTime;
		if(this.deltaTime > 1.0f){
			if(this.image.alpha > 0.0f){
				// Alpha drops by twice the frame time each frame, so it falls from 1 to 0 in about
				// 0.5 seconds; the pool return happens on the first frame after alpha reaches
				// zero.
				this.image.alpha -= Time.deltaTime / 0.5f;
			}else{
				CommonPool.returnToPool(this.gameObject);
			}
		}
	}

}
