/*
 * Runs one ruin button on a mining screen. init copies a server JToken into public fields and
 * picks which child effects to show. Update then counts the mining timer down and fills its gauge
 * each frame. Awake must run before init, because init uses the child references Awake looks up.
 * The owning RuinsManager supplies stageNum, hammer and toastObj, and receives the selectRuins,
 * adcomplete and registerNotTouch calls. An upgrade result starts a 2.2-second coroutine, which
 * fills a separate gauge over 2 seconds, opens a result popup and reselects this ruin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using HTTPREQUEST;
using Newtonsoft.Json.Linq;
using JsonFx.Json;

public class RuinsButtonManager : MonoBehaviour {
	RuinsManager parent;
	/// <summary>
	/// The raw token is kept so the same data can be passed back to parent.selectRuins after
	/// clicks, upgrades and callbacks.
	/// </summary>
	JToken result;

	UISprite bgSprite;
	GameObject completeSprite;
	GameObject upgradeProgressObj;
	GameObject adEffect;
	GameObject selectEffect;
	GameObject selectLight;
	GameObject selectGlow;
	GameObject upgradeEffect;
	GameObject lockObject;
	GameObject ruinsCompleReward;

	UISlider mineProgressBar;
	UISlider upgradeProgressBar;
	UILabel timeLabel;

	public string ruins;
	public string rewardtype;
	public string rewardtype2;
	public string rewardtype3;
	
	public int level;
	public int rewardcount;
	public int rewardcount2;
	public int rewardcount3;
	public int upgradeprice;
	public string nextrewardtype;
	public string nextrewardtype2;
	public string nextrewardtype3;
	
	public int nextrewardcount;
	public int nextrewardcount2;
	public int nextrewardcount3;
	
	public int nextminattackpower;
	public int nextupgradeprice;
	public int newLevel;
	public int rewardexp;
	public int nextrewardexp;
	
	public string nameStr;
	public float adtime;
	public bool adComplete;
	public int adhour;
	public int lockvalue;
	public string lockdesc;
	public string lockText;

	/// <summary>
	/// Mining duration in seconds, used as the divisor for the mining gauge. For example, adhour 2
	/// gives 7200.
	/// </summary>
	float fullTime;
	/// <summary>
	/// Set true at the start of init and cleared when a result dialog opens or the button is
	/// clicked, so one init opens at most one clear dialog.
	/// </summary>
	private bool rewardOk = false;
	
	private bool rewardShow;
	
	private bool isUpgradeEffectFinished;
	/// <summary>
	/// Seconds elapsed in the upgrade gauge animation. Update advances it only while isUpgrading is
	/// true and caps it at 2.
	/// </summary>
	private float upgradeDelta = 0;
	private bool isUpgrading = false;

	/// <summary>
	/// Call only after Awake, since every branch here writes to the cached child objects. Each
	/// field is read by key from the token, and the visual state is then chosen in this order:
	/// mining or complete look, then upgrade/reward/rewardShow handling, then lock, then
	/// notification.
	/// </summary>
	public void init(JToken result, RuinsManager parent) {
		rewardOk = true;
		this.parent = parent;
		this.result = result;

		lockdesc = result.Value<string>("lockdesc");
		lockvalue = result.Value<int>("lockvalue");
		lockText = result.Value<string>("lockText");
		ruins = result.Value<string>("ruins");
		rewardtype = result.Value<string>("rewardtype");
		rewardtype2 = result.Value<string>("rewardtype2");
		rewardtype3 = result.Value<string>("rewardtype3");
		rewardexp = result.Value<int>("rewardexp");
		level = result.Value<int>("level");
		adhour = result.Value<int>("adhour");
		// Example: adhour 3 gives 3 * 60 * 60 = 10800 seconds.
		fullTime = (adhour) * 60 * 60;
		rewardcount = result.Value<int>("rewardcount");
		rewardcount2 = result.Value<int>("rewardcount2");
		rewardcount3 = result.Value<int>("rewardcount3");
		upgradeprice = result.Value<int>("upgradeprice");
		nextrewardtype = result.Value<string>("nextrewardtype");
		nextrewardtype2 = result.Value<string>("nextrewardtype2");
		nextrewardtype3 = result.Value<string>("nextrewardtype3");
		
		nextrewardcount = result.Value<int>("nextrewardcount");
		nextrewardcount2 = result.Value<int>("nextrewardcount2");
		nextrewardcount3 = result.Value<int>("nextrewardcount3");
		
		nextrewardexp = result.Value<int>("nextrewardexp");
		nextminattackpower = result.Value<int>("nextminattackpower");
		newLevel = result.Value<int>("newLevel");
		nameStr = Lang.getString( result.Value<string>("name"));
		adtime = result.Value<float>("adtime");
		
		// Both flags arrive as integers, and only the exact value 1 counts as true.
		if(result.Value<int>("adComplete") == 1) {
			adComplete = true;
		} else {
			adComplete = false;
		}

		if(result.Value<int>("rewardShow") == 1) {
			rewardShow = true;
		} else {
			rewardShow = false;
		}

		
		//	If timer is counting, RuinsButton will show Mining Type.
		if(adtime > 0) {
			//	Background -> Gray BackGround.
			bgSprite.spriteName = "Line_Profile";
		
			//	Do not show Complete Sprite.
			completeSprite.SetActive(false);
			ruinsCompleReward.SetActive(false);
			// Mining look: a positive adtime hides the complete and upgrade visuals and the
			// selection highlight.
			upgradeProgressObj.SetActive(false);
			//	Show Ad Efffect.
			adEffect.SetActive(true);
			
			//	Close the selected Effect.
			selectEffect.SetActive(false);
			selectLight.SetActive(false);
			selectGlow.SetActive(false);
			upgradeEffect.SetActive(false);
		}
		//	If timer is clear, RuinsButton will show CompleteType.
		else {
			//	Reset Background.
			bgSprite.spriteName = "Line_Profile";
			
			// If adreward is complete, Reward Show.
			if(adComplete) {
				//	Show Complete Sprite.
				completeSprite.SetActive(true);
				ruinsCompleReward.SetActive(true);
				adEffect.SetActive(false);
				upgradeProgressObj.SetActive(false);
				adEffect.SetActive(true);
				//	Close the selected Effect.
				selectEffect.SetActive(false);
				selectLight.SetActive(false);
				selectGlow.SetActive(false);
				upgradeEffect.SetActive(false);
			}
			//  Nothing, Reset.
			else {
				//	Do not show Complete Sprite.
				completeSprite.SetActive(false);
				ruinsCompleReward.SetActive(false);
				upgradeProgressObj.SetActive(false);
				//	Do not show Ad Effect.
				adEffect.SetActive(false);
				selectEffect.SetActive(false);
				selectLight.SetActive(false);
				selectGlow.SetActive(false);
				upgradeEffect.SetActive(false);
			}	
		}

		//	If upgraded, Show Upgrade Effect.
		if(result.Value<string>("upgradecomplete") != null) {
			showUpgradeComplete();
		}
		else if(result.Value<JToken>("reward") != null) {
			//	If a reward was received, show the result dialog.
			if(result.Value<JToken>("reward") != null && rewardOk == true) {
				rewardOk = false;
				
				// The clear dialog is created under the scene object named PopUp and given the
				// reward token plus this button.
				GameObject tmp = NGUITools.AddChild(GameObject.Find ("PopUp"), ResourceFactory.Load("prefabs/Ruins/ruinClearDialogPrefab") as GameObject );
				tmp.GetComponent<RuinsResultManager>().init(result.Value<JToken>("reward"), this);
				
				ruinsCompleReward.SetActive(false);
				// After the reward visuals are hidden, the parent's hammer total is raised by the
				// token's rewardhammer value.
				adEffect.SetActive(false);
				//  Update the hammer.
				parent.hammer += result.Value<int>("rewardhammer");
				
			}
		}
		//	If the reward is ready, show the reward panel.
		else if(rewardShow == true) {
			completeSprite.SetActive(false);
			adEffect.SetActive(true);
			// The RewardPanel inside ruinsCompleReward is not opened here; delayShow turns it on
			// two seconds later.
			ruinsCompleReward.SetActive(true);
			// Show Reward 2 second Later.
			StartCoroutine(delayShow());
			adEffect.SetActive(false);
		}
		
		//	RuinsManager's StageNum(Now Stage) is abler than lockValue.
		if(parent.stageNum >= lockvalue && lockvalue != -1) {
			//	Hide lock sprite.
			lockObject.SetActive(false);	
		}
		//	RuinsManager's StageNum(Now Stage) is not abler than lockValue.
		else {
			//	Show lock sprite.
			lockObject.SetActive(true);	
			// While the ruin is locked, Update never writes timeLabel, so this lock description
			// stays until the next init.
			timeLabel.text = lockdesc;
		}


		// A local notification is scheduled only when the response carries adStart and
		// ServerData.ruinspush is 1.
		if(result.Value<string>("adStart") != null && ServerData.ruinspush == 1) {
			//	Schedule a notification for when the timer ends.
			ELANNotification lTimeNotification = this.gameObject.AddComponent<ELANNotification>();
			// Title and message use the same localized CL00539 text, formatted with the ruin's
			// display name.
			lTimeNotification.title = LangFormatString.formatString( Lang.getString( "CL00539"), new string[]{nameStr});
			lTimeNotification.message = LangFormatString.formatString( Lang.getString( "CL00539"), new string[]{nameStr});
			lTimeNotification.useVibration = true;
			lTimeNotification.useSound = false;
			lTimeNotification.delayTypeTime = EnumTimeType.TSecond;
			// The delay is the full mining duration in seconds (adhour 4 gives 14400), not the
			// remaining adtime.
			lTimeNotification.delay = adhour * 60 * 60;
			lTimeNotification.send();
		}
	}
	

	/// <summary>
	/// Waits two seconds, then turns on the RewardPanel child, looking it up by name at that
	/// moment.
	/// </summary>
	private IEnumerator delayShow() {
		yield return new WaitForSeconds(2);
		ruinsCompleReward.transform.FindChild ("RewardPanel").gameObject.SetActive(true);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void showUpgradeComplete() {
		// Paired with registerNotTouch(false) at the end of delayShowUpgradeEffect, so the parent
		// stays in that mode for the 2.2-second effect.
		parent.registerNotTouch(true);
		//	Close it because it is a complete sprite.
		ruinsCompleReward.SetActive(false);
		
		StartCoroutine(delayShowUpgradeEffect());
	}
	
	//	Upgrade Effect.
	private IEnumerator delayShowUpgradeEffect() {
		// The mining gauge is reset, and the upgrade gauge is driven by Update from upgradeDelta.
		// Update fills it 0 to 1 over 2 seconds, so the 2.2-second wait lets it reach full before
		// it is hidden.
		upgradeProgressObj.SetActive(true);
		mineProgressBar.value = 0;
		upgradeDelta = 0;
		isUpgrading = true;
		yield return new WaitForSeconds(2.2f);
		isUpgradeEffectFinished = true;
		upgradeProgressObj.SetActive(false);
		
		NGUITools.AddChild(GameObject.Find ("PopUp"), ResourceFactory.Load("prefabs/Ruins/ruinsUpgradeResult") as GameObject );
		
		// Reselects this ruin with the stored token once the upgrade result popup is shown.
		parent.selectRuins(this, result,false);
		
		parent.registerNotTouch(false);
	}
	
	//	Set Selected Effect.
	public void setSelectEffect(bool setActive) {
		// The three selection objects are always switched together.
		selectEffect.SetActive(setActive);
		selectLight.SetActive(setActive);
		selectGlow.SetActive(setActive);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void clicked() {
		// A ruin is unlocked when the parent's stageNum is at least lockvalue. A lockvalue of -1
		// keeps it locked at every stage.
		if(parent.stageNum >= lockvalue && lockvalue != -1) {
			// When a reward is waiting, the parent is told the ruin id via adcomplete before the
			// ruin is selected.
			if(rewardShow == true) {
				rewardOk = false;
				parent.adcomplete (ruins);
			}
			
			parent.selectRuins(this, result,false);
		} else {
			// Any existing toast is destroyed first, so repeated taps on a locked ruin leave only
			// one toast on screen.
			if(parent.toastObj != null) {
				Destroy(parent.toastObj);
			}
			
			parent.toastObj = ServerData.showToast(lockText, false);
		}
	}
	
	void Update () {
		// Upgrade gauge step. For example, after 1 second upgradeDelta is 1 and the value is 0.5.
		// At 2 seconds it is clamped, the value stays 1 and the animation stops.
		if(isUpgrading == true) {
			upgradeDelta += Time.deltaTime;
			if(upgradeDelta >= 2) {
				upgradeDelta = 2;
				isUpgrading = false;
			}
			
			upgradeProgressBar.value = upgradeDelta / 2;
		}
		
		// parent is null until init runs, so the timer logic waits for it.
		if(parent != null) {
			//	RuinManager's StageNum(Now Stage) is abler than lockValue.
			if(parent.stageNum >= lockvalue && lockvalue != -1) {
				//	adTime is > 0, show timer.
				if(adtime > 0) {
					// adtime counts down each frame. With fullTime 7200 and adtime 1800 the gauge
					// shows 1 - 0.25 = 0.75. Once adtime drops to 0 or below, the label shows the
					// ruin name instead.
					adtime -= Time.deltaTime;
					timeLabel.text = ServerData.TimeText3(adtime);
					mineProgressBar.value = 1f - adtime / fullTime;
				}
				else {
					//	Show Name.
					timeLabel.text =nameStr;
				}
			}
		}
	}

	/// <summary>
	/// Children are found by fixed names. Two separate GageBar sliders exist: the mining gauge
	/// under adEffect and the upgrade gauge under upgradeSprite.
	/// </summary>
	void Awake() {
		bgSprite = transform.FindChild ("bgSprite").GetComponent<UISprite> ();
		completeSprite = transform.FindChild ("completeSprite").gameObject;
		upgradeProgressObj = transform.FindChild ("upgradeSprite").gameObject;
		adEffect =transform.FindChild("adEffect").gameObject;
		mineProgressBar = adEffect.transform.FindChild ("GageBar").GetComponent<UISlider>();
		upgradeProgressBar = upgradeProgressObj.transform.FindChild ("GageBar").GetComponent<UISlider>();
		selectEffect = transform.FindChild("selectEffect").gameObject;
		selectLight = transform.FindChild("selectLight").gameObject;
		selectGlow = transform.FindChild("selectGlow").gameObject;
		upgradeEffect = transform.FindChild("upgradeEffect").gameObject;
		timeLabel = transform.FindChild("timeLabel").GetComponent<UILabel>();
		lockObject = transform.FindChild("lock").gameObject;
		ruinsCompleReward = transform.FindChild ("ruinsCompleReward").gameObject;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void callbackUpdateHammer() {
		// This is the only call here that passes true as the third argument of selectRuins.
		parent.selectRuins(this, result, true);
	}
}
