/*
 * Shows one unit's result row after a stage. init reads level, start and end experience, name and
 * sprite id from a JSON result, then starts a one-second coroutine that lets Update begin filling
 * the bar. Experience arrives on a 0–100 scale and is divided by 100 to fit the slider. Update
 * raises the slider by the frame time and lowers the remaining gain by the same amount. Each time
 * the bar fills it resets to zero and the level label goes up.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using System.Collections.Generic;
using Beebyte.Obfuscator;
public class StageCompleteItem : MonoBehaviour {
	
	public JSONObject result;
	public UILabel LevelLabel;
	public UILabel NameLabel;


	public UISprite UnitSprite;
	public UISlider ExpBar;
	public GameObject LevelUpSprite;
	public int blevel;
	public float startvalue;
	public float endvalue;
	public string myName;
	public string id;
	public int isExp = 0;
	
	public AudioSource lvUpSound;
	
	
	/// <summary>
	/// Children are found by name, so each of these must exist under this transform or the
	/// GetComponent call fails on a null result.
	/// </summary>
	void Awake(){
		LevelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		NameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		UnitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
		ExpBar = transform.FindChild("ExpBar").GetComponent<UISlider>();
		LevelUpSprite = transform.FindChild("LevelUpSprite").gameObject;
		lvUpSound = transform.FindChild("Sound").GetComponent<AudioSource>();
	}
	
	public void init (JSONObject result) {
		this.result = result;
		if(result.GetField("blevel") != null){
			blevel = int.Parse(result.GetField("blevel").ToString());
			LevelLabel.text = blevel.ToString();
		}
		
		if(result.GetField("startvalue") != null){
			startvalue = float.Parse(result.GetField("startvalue").ToString());
			ExpBar.value = startvalue / 100;
		}
		
		if(result.GetField("endvalue") != null){
			endvalue = float.Parse(result.GetField("endvalue").ToString());
			endvalue = endvalue / 100;
		}
		
		if(result.GetField("name") != null){
			this.myName = result.GetField("name").ToString().Replace("\"", string.Empty);
			NameLabel.text = this.myName;
		}
		
		// A result without an id hides the whole row.
		if(result.GetField("id") != null){
			this.id = result.GetField("id").ToString().Replace("\"", string.Empty);
			UnitSprite.spriteName = this.id;
		}
		else {
			this.gameObject.SetActive(false);
		}
		
		StartCoroutine(delay());
	}
	
	IEnumerator delay() {
		yield return new WaitForSeconds(1f);
		
		isExp = 1;
	}
	
	void Update () {
		if (isExp == 1 && endvalue > 0f) {

			float deltaTime = Time.deltaTime;
			// Example: startvalue 80 and endvalue 30 become 0.8 and 0.3; after 0.2 seconds the bar
			// reaches 1, the level goes up and the bar resets, and the remaining 0.1 leaves it
			// near 0.1.
			endvalue -= deltaTime;
			ExpBar.value += deltaTime;
			
			if(ExpBar.value >= 1f){
				LevelUpSprite.SetActive(true);
				
				blevel ++;
				LevelLabel.text = blevel.ToString();
				lvUpSound.Play();
				ExpBar.value = 0.0f;
			}
		} 
	}

}
