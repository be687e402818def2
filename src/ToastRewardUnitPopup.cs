/*
 * Shows a popup for one unit reward. The panel unfolds and a feather effect plays. Once closing is
 * allowed, the unit's icon, grade outline colour and name text are revealed with the same fade,
 * elastic scale and effect sequence as reward items. init only stores the id, so it has to run
 * before that reveal, 0.8 seconds after Start.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class ToastRewardUnitPopup : MonoBehaviour {

	string rewardUnitId;

	UILabel descLabel;
	
	GameObject featherEffectObj;

	GameObject itemObj;
	UISprite itemSprite;
	UISprite itemBgImg;
	UISprite itemOutLineImg;
	GameObject itemGlowEffectObj;
	GameObject itemBgEffectObj;

	bool canClose = false;

	void Awake()
	{
		Transform trans = transform;
		descLabel = trans.FindChild("label").GetComponent<UILabel>();

		featherEffectObj = trans.FindChild("EffectPanel").gameObject;

		Transform itempanTrans = transform.FindChild("RewardItemPanel").FindChild("item");
		itemObj = itempanTrans.gameObject;

		Transform spritePanel = itempanTrans.FindChild("SpritePanel");
		itemSprite = spritePanel.FindChild("itemsprite").GetComponent<UISprite>();
		itemBgImg = spritePanel.FindChild("bg1").GetComponent<UISprite>();
		itemOutLineImg = spritePanel.FindChild("bg2").GetComponent<UISprite>();
		itemGlowEffectObj = itempanTrans.FindChild("wingseffect").gameObject;
		itemBgEffectObj = itempanTrans.FindChild("bgeffect").gameObject;
	}

	void Start()
	{
		transform.localScale = new Vector3(1f, 0.001f, 1f);
		iTween.ScaleTo(gameObject, iTween.Hash("y", 1, "islocal",true , "time", 0.3f, "easetype", iTween.EaseType.linear));	

		StartCoroutine(delayShowEffect());

		// The unit icon and the text stay hidden until delayShowItem fills them.
		itemObj.GetComponent<UIPanel>().alpha = 0f;
		descLabel.text = string.Empty;
	}

	IEnumerator delayShowEffect()
	{
		yield return new WaitForSeconds(0.3f);

		featherEffectObj.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		
		canClose = true;		


		// The reveal starts only after canClose is set, so the popup can be closed before the unit
		// appears.
		StartCoroutine(delayShowItem());
	}

	public void init( string reward )
	{
		rewardUnitId = reward;
	}

	IEnumerator delayShowItem()
	{
		// A null or empty id, or an id missing from the unit table, leaves the popup without icon
		// or text.
		if(string.IsNullOrEmpty(rewardUnitId) == false)
		{
			UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[rewardUnitId];

			if(stat != null)
			{
				string unitid = rewardUnitId.Substring(0, rewardUnitId.Length - 1);

				// The id's last character is the grade, so an id ending in 4 gives grade 4.
				// int.Parse throws if that character is not a digit.
				int grade = int.Parse(rewardUnitId.Substring(rewardUnitId.Length - 1));
							
				UIAtlas atlas = ServerData.changeStringToAtlas(rewardUnitId);

				//이제스텟에 들어있는 것을 쓴다.
				if(atlas != null)
				{
					itemSprite.atlas = atlas;
					itemBgImg.atlas = atlas;
					itemOutLineImg.atlas = atlas;
					itemSprite.spriteName = stat.prefabs;
					itemOutLineImg.color = ServerData.getUnitOutLineColor(grade);
				} 

				string str = Lang.getString("CL01372");			
				string formated = LangFormatString.formatString(str, new string[]{stat.unitName, grade.ToString()});
				descLabel.text = formated;

				itemObj.transform.localScale = new Vector3(2f, 2f, 1f);
				
				yield return new WaitForSeconds(0.7f);
				
				
				TweenAlpha.Begin(itemObj, 0.2f, 1f);
				iTween.ScaleTo(itemObj, iTween.Hash("x", 1f, "y",1f, "time", 0.8f, "easetype", iTween.EaseType.easeOutElastic,"islocal",true));	
				yield return new WaitForSeconds(0.7f);
				
				
				itemGlowEffectObj.SetActive(true);
				
				yield return new WaitForSeconds(0.3f);
				
				itemBgEffectObj.SetActive(true);
			}
		}

	}

	void close()
	{		
		if(canClose)
		{
			Destroy(this.gameObject);
		}
	}

}
