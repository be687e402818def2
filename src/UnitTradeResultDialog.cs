/*
 * Shows the outcome of a unit trade and offers a retrade for higher grades. init loads the unit's
 * battle prefab into the result panel, loops its "winer" animation, starts a background fade and
 * plays a sound. Update accumulates time and, once past 0.3 seconds, reveals the result panel a
 * single time, filling the stars, name and position icon from the stat model. close does nothing
 * until 1.5 seconds have passed; after that it notifies the inventory dialog, closes the trade
 * dialog and destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitTradeResultDialog : MonoBehaviour
{
	InvenHeroDialog invenParent;
	UnitTradeDialog tradeDialog;
	float deltaTime;
	bool updateTime;
	UISprite alpha1;
	Transform resultTrans;
	bool isShowResult;
	UnitBaseStatModel stat;
	int currentGrade;
	GameObject animObj;


	//재 합성
	GameObject reTradePrefab;
	UILabel reTradePriceLabel;
	
	static Dictionary<string,int> reTradeRubytale;

	void Update()
	{
		if(updateTime)
		{
			deltaTime += Time.deltaTime;
			// isShowResult is cleared first, so this reveal runs only once per init.
			if(isShowResult && deltaTime > 0.3f)
			{
				isShowResult = false;
				resultTrans.gameObject.SetActive(true);
				
				animObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 10;

				
				
				resultTrans.FindChild("Star").GetComponentInChildren<UISprite>().spriteName = stat.maxGrade + "Star" + currentGrade;
				resultTrans.FindChild("Name").GetComponent<UILabel>().text = stat.unitName;
				
				Transform posTrans = resultTrans.FindChild("Position");
				// A type outside these five cases leaves every position icon in its prefab state.
				switch(stat.type)
				{
				case "tanker":
					posTrans.FindChild("Tanker").gameObject.SetActive(true);
					break;
				case "long":
					posTrans.FindChild("Long").gameObject.SetActive(true);
					break;
				case "short":
					posTrans.FindChild("Short").gameObject.SetActive(true);
					break;
				case "support":
					posTrans.FindChild("Support").gameObject.SetActive(true);
					break;
				case "mage":
					posTrans.FindChild("Mage").gameObject.SetActive(true);
					break;
				}
			}
		}
	}

	void Awake()
	{
		Transform mytrans = this.transform;
		resultTrans = mytrans.FindChild("_Result");
		resultTrans.gameObject.SetActive(false);
		
		Transform bgTrans = mytrans.FindChild("MainBG");
		alpha1 = bgTrans.FindChild("alpha1").GetComponent<UISprite>();
		alpha1.alpha = 0f;

		//재 합성
		reTradePrefab = transform.FindChild("_Result").FindChild("AddPanel").FindChild("reTradePrefab").gameObject;
		reTradePriceLabel = reTradePrefab.transform.FindChild("LabelPanel").FindChild("CostLabel").GetComponent<UILabel>();
		
		// init resets deltaTime, so time counted between Awake and init does not shorten the
		// reveal delay.
		updateTime = true;
	}

	public void init(UnitBaseStatModel stat, int currentGrade, UnitTradeDialog dialog)
	{
		invenParent = dialog.equipParent.unitParent.invenParent;
		tradeDialog = dialog;

		this.stat = stat;
		this.currentGrade = currentGrade;
		GameObject animPanel1 = resultTrans.FindChild("Anim1Panel").gameObject;
		GameObject so = ResourceFactory.Load("prefabs/battle/UNIT/"+stat.prefabs) as GameObject;
		if(so != null)
		{
			animObj = NGUITools.AddChild(animPanel1, so);
            // Removes the battle prefab's UnitManager so the copy is only displayed.
            Destroy(animObj.GetComponent<UnitManager>());

			SkeletonAnimation ss = animObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
			ss.state.SetAnimation(0, "winer", true);
			
			// A 180 degree turn about Y makes the model face the opposite way.
			ss.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		}

		updateTime = true;
		deltaTime = 0f;
		// NGUI tween fading the background to alpha 0.5 over one second.
		TweenAlpha.Begin(alpha1.gameObject, 1f, 0.5f);
		isShowResult = true;

		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_level_up") as AudioClip);
		// For example, grade 4 on a first trade shows the retrade offer, priced from
		// reTradeRubyTale under key 4; a dialog already marked isReTrade never shows it.
		if (currentGrade >= 4 && tradeDialog != null && tradeDialog.isReTrade == false) {
			reTradePrefab.SetActive(true);
			reTradePriceLabel.text = invenParent.reTradeRubyTale[currentGrade].ToString();
		} else {
			reTradePrefab.SetActive(false);
		}

	}

	[SkipRename]
	void reTrade(){

		tradeDialog.reTradeComfirm ();
	}

	[SkipRename]
	void close()
	{
		// Taps before 1.5 seconds are ignored, so the reveal cannot be skipped.
		if(deltaTime >= 1.5f)
		{
			// tutorial code(62)
			if(TutorialManager.tutorialmanager != null && (TutorialManager.tutorialmanager.getCurrentStep()) == TutorialFactory.TUTORIALSTEP.T42)
			{
				ServerData.nextTutorial(gameObject.name);
			}
			invenParent.unitTradeResultCallback();

			if (tradeDialog != null)
				tradeDialog.close ();

			Destroy(gameObject);
			updateTime = false;
			
			CCLog.LogWarning("dest");
		}
	}
}
