/*
 * Shows a purchase reward toast that unfolds vertically, plays a sound and an effect, and fills
 * its text from a JSON reward list passed to init. A single GOLD or RUBY entry gets only a text
 * summary. Any other non-empty list also spawns one ToastRewardItem icon per entry, each from its
 * own coroutine, in a centred row. close does nothing until canClose is set 0.8 seconds after
 * Start, and it advances the tutorial while DEFEAT3 is active.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

[Beebyte.Obfuscator.Skip]
public class ToastRewardDialog : MonoBehaviour {

    UILabel descLabel;
    UILabel plusLabel;
    ShopItem parent;
	GameObject effectObj;
	bool canClose = false;

	void Awake()
	{
		Transform trans = transform;
		descLabel = trans.FindChild("label").GetComponent<UILabel>();
		effectObj = trans.FindChild("EffectPanel").gameObject;

		// plusLabel is optional in the prefab, and the bonus text is skipped when it is absent.
		if(trans.FindChild("plusLabel") != null)
		{
			plusLabel = trans.FindChild("plusLabel").GetComponent<UILabel>();
		}
	}

	void Start()
	{
		// The panel starts flattened and grows to full height over 0.3 seconds, which matches the
		// first wait in delayShowEffect.
		transform.localScale = new Vector3(1f, 0.001f, 1f);
		iTween.ScaleTo(gameObject, iTween.Hash("y", 1, "islocal",true , "time", 0.3f, "easetype", iTween.EaseType.linear));	

		StartCoroutine(delayShowEffect());
	}

	IEnumerator delayShowEffect()
	{
		yield return new WaitForSeconds(0.3f);

		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/bm_buy") as AudioClip, 1f);
		effectObj.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		canClose = true;		
	}

	public void init( JArray rewardList , ShopItem parent )
	{
		this.parent = parent;		

		// An empty list leaves both labels untouched.
		if(rewardList.Count > 0)
		{
			string id = rewardList[0].Value<string>("id");
			
			// A lone currency reward returns early below, so it never creates icons.
			if( rewardList.Count == 1 && (id.CompareTo("GOLD") == 0||id.CompareTo("RUBY") == 0))
			{
				long afterValue = rewardList[0].Value<long>("cnt");		
				long bonusValue = rewardList[0].Value<long>("cntBonus");		
				long realamount = rewardList[0].Value<long>("realamount");		
				
				string cntString = ServerData.getNumberFormatComma(afterValue);		
				string bonusString = ServerData.getNumberFormatComma(bonusValue);		
				
				if(id.CompareTo("GOLD") == 0)
				{
					descLabel.text = LangFormatString.formatString(Lang.getString("CL00887"), new string[]{cntString});
				}
				else 
				{
					// The second line appears only for RUBY with a positive realamount, and it
					// shows realamount times 10.
					if(realamount > 0)
					{
						descLabel.text = LangFormatString.formatString(Lang.getString("CL00888"), new string[]{cntString})+"\n"+LangFormatString.formatString(Lang.getString("CL03066"), new string[]{(realamount*10).ToString()});
					}
					else
					{
						descLabel.text = LangFormatString.formatString(Lang.getString("CL00888"), new string[]{cntString});
					}
				}
				
				if( bonusValue > 0 && plusLabel != null)
				{
					if(id.CompareTo("GOLD") == 0)
					{
						plusLabel.text = "+"+LangFormatString.formatString(Lang.getString("CL01048"), new string[]{bonusString});				
					}
					else 
					{
						plusLabel.text = "+"+LangFormatString.formatString(Lang.getString("CL01048"), new string[]{bonusString});
					}
				}
				
				return;
			}

			long value = rewardList[0].Value<long>("cnt");

			string valueString = ServerData.getNumberFormatComma(value);

            // Only the first entry's id is checked, so POSION_EN takes priority over the
            // count-based texts. With several entries, the label shows the number of entries
            // instead of a cnt.
            if (id.CompareTo("POSION_EN") == 0)
            {
                descLabel.text = LangFormatString.formatString(Lang.getString("CL01504"), new string[] { valueString });
            }
			else if( rewardList.Count == 1 )
			{
				descLabel.text = LangFormatString.formatString(Lang.getString("CL00889"), new string[]{valueString});
			}
			else
			{
				descLabel.text = LangFormatString.formatString(Lang.getString("CL00889"), new string[]{rewardList.Count+""});
			}

			GameObject itemPresent =  ResourceFactory.Load("prefabs/ConfirmDialog/toastRewardItembutton") as GameObject;

			// Icons sit 160 units apart and are centred on zero: 3 entries give startX -160 and x
			// positions -160, 0 and 160.
			float startX = -((rewardList.Count - 1) * 80);

			GameObject itemPanel = transform.FindChild("RewardItemPanel").gameObject;

			for(int i = 0; i < rewardList.Count; i ++)
			{
				JToken itemdata = rewardList[i];

				StartCoroutine(delayShowItem(itemPanel,itemPresent,itemdata,startX,i));
			}

		}

	}

	IEnumerator delayShowItem(GameObject itemPanel, GameObject itemPrefab, JToken itemdata, float startX , int num)
	{
		// The icon is added one frame later, after init has returned.
		yield return null;

		GameObject itemObj = NGUITools.AddChild(itemPanel, itemPrefab);

		itemObj.GetComponent<ToastRewardItem>().init(itemdata);

		itemObj.transform.localPosition = new Vector3(startX + (num * 160f) , 0f, 0f);
	}

	void close()
	{
		if(canClose)
		{
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT3)
			{
				ServerData.nextTutorial(this.gameObject.name);
			}

			Destroy(this.gameObject);
		}
	}
}
