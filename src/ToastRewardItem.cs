/*
 * Displays one reward icon and its label from a JSON entry. It starts invisible at double size,
 * then fades in and settles to normal scale, and glow and background effects follow.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class ToastRewardItem : MonoBehaviour {

	UISprite itemSprite;
	UILabel valueLabel;

	UIPanel panel;

	GameObject glowEffectObj;
	GameObject bgEffectObj;

	void Awake()
	{
		Transform spritePanel = transform.FindChild("SpritePanel");

		itemSprite = spritePanel.FindChild("itemsprite").GetComponent<UISprite>();
		valueLabel = spritePanel.FindChild("Value").GetComponent<UILabel>();

		glowEffectObj = transform.FindChild("wingseffect").gameObject;
		bgEffectObj = transform.FindChild("bgeffect").gameObject;


		panel = GetComponent<UIPanel>();
		// The icon stays hidden until delayTweenScale fades it in, 0.7 seconds after Start.
		panel.alpha = 0f;
	}

	void Start()
	{
		StartCoroutine(delayTweenScale());
	}

	IEnumerator delayTweenScale()
	{
		transform.localScale = new Vector3(2f, 2f, 1f);
	
		yield return new WaitForSeconds(0.7f);
	
	
		TweenAlpha.Begin(this.gameObject, 0.2f, 1f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y",1f, "time", 0.8f, "easetype", iTween.EaseType.easeOutElastic,"islocal",true));	
		yield return new WaitForSeconds(0.7f);


		// The glow appears 1.4 seconds after Start, and the background effect 0.3 seconds after
		// the glow.
		glowEffectObj.SetActive(true);

		yield return new WaitForSeconds(0.3f);

		bgEffectObj.SetActive(true);
	}
		
	public void init( JToken data )
	{
		string id = data.Value<string>("id");
		int cnt = data.Value<int>("cnt");

		itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(id);
		itemSprite.spriteName = id;

        // Ids that start with C or L and do not contain TICKET are treated as units.
        if ((id[0] == 'C' || id[0] == 'L') && !id.Contains("TICKET"))
		{
			UnitBaseStatModel unitstat = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[id] as UnitBaseStatModel;
			
			
			valueLabel.text = unitstat.unitName;
		}
		else 
		{
			BaseItemModel itemmodel = EVNEREN.ServerData.itemId2BaseItemModelHash[id] as BaseItemModel;
			
			if(itemmodel != null)
			{
				valueLabel.text = itemmodel.itemName;
			}
            else if (id.CompareTo("POSION_EN") == 0)
            {
                valueLabel.text = Lang.getString("CL01503");
            }
		}

		// A count of 3, for example, adds "x3" on a second line.
		if(cnt > 1)
			valueLabel.text = valueLabel.text + "\n"+"x"+ cnt;




	}
}
