/*
 * Drives one reward box in the summon reveal. The dialog instantiates it and calls init with a
 * JSON result and a slot position. Start then flies the box to that slot and plays a short sway
 * before attaching a glow effect. After the dialog enables clicks, a click or the dialog's
 * open-all routine starts delayOpen, which plays the box animation, shows the effect and the item
 * details, hides the box and reports back through itemOpenCallback. isClicked blocks repeat
 * clicks, while isRevealed, set only at the end of the opening, is the flag the dialog checks.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class ShopItem10PickItem : MonoBehaviour 
{
	private ShopItem10PickDialog parentDlg;

	private Transform myTran;
	private Vector3 endPos;

	private GameObject boxObj;
	private UISprite itemImg, outlineImg;

	private GameObject openEffectObj, unitInfoObj;
	private UILabel nameLabel, gradeLabel;
	private UISprite starImg;

	private bool isClicked = false;
	private bool isRevealed = false;
	private bool canClick = false;



	void Awake()
	{
		myTran = transform;

		openEffectObj = myTran.FindChild("EffectPanel").gameObject;
		unitInfoObj = myTran.FindChild("UnitInfoPanel").gameObject;

		boxObj = myTran.FindChild("ItemSprite").gameObject;
		
		nameLabel = myTran.FindChild("UnitInfoPanel").FindChild("LabelPanel").FindChild("nameLabel").GetComponent<UILabel>();
		gradeLabel = myTran.FindChild("UnitInfoPanel").FindChild("LabelPanel").FindChild("gradeLabel").GetComponent<UILabel>();

		itemImg = myTran.FindChild("UnitInfoPanel").FindChild("itemSprite").GetComponent<UISprite>();
		outlineImg = myTran.FindChild("UnitInfoPanel").FindChild("outline").GetComponent<UISprite>();

		starImg = myTran.FindChild("UnitInfoPanel").FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();
	}


	void Start () 
	{
		iTween.MoveTo(gameObject, iTween.Hash("x", endPos.x,
		                                      "y", endPos.y,
		                                      "islocal", true,
		                                      "time", 1.3f,
		                                      "easetype", iTween.EaseType.easeOutBack));

		StartCoroutine(delayPingpong());
	}

	private JToken result;
	private string unitRefcol;
	private int grade;
	
	private UnitBaseStatModel stat;

	/// <summary>
	/// Runs right after instantiation, after Awake has found the widgets and before Start reads
	/// endPos. An accessory result takes its grade, names and sprite from the nested accessory
	/// object. For grade 4, the sprite name is the item id with 4 appended and the star sprite is
	/// Star4. Any other result is looked up by itemid in the shared item table, and if the lookup
	/// yields null the labels keep their prefab text.
	/// </summary>
	public void init(ShopItem10PickDialog parent, JToken result, Vector3 endPos)
	{
		parentDlg = parent;

		this.endPos = endPos;
		
		this.result = result;
		string type = result.Value<string>("type");
		if (type.Equals("accessory"))
		{
			JToken acceToken = result.Value<JToken>("accessory");
			
			grade = acceToken.Value<int>("grade");
			Color wingColor = ServerData.getUnitOutLineColor(grade);
			outlineImg.color = wingColor;
			
			InvenAccessoryModel model = new InvenAccessoryModel(acceToken);
			string gradeName = ServerData.getItemGradeName(model.itemid);
			string color = ServerData.getUnitNameColor(model.grade);
			gradeName = color + gradeName;
			gradeLabel.text = gradeName;
			nameLabel.text = color + model.acceName;

			string itemid = model.itemid;
			itemImg.spriteName = itemid + grade;

			starImg.spriteName = "Star" + grade;
		}
		else
		{
			// Only accessories set grade here. Otherwise grade stays 0, so delayPingpong attaches
			// the blue effect.
			starImg.enabled = false;

			string itemId = result.Value<string>("itemid");
			BaseItemModel model = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemId];
			if(model != null)
			{
				string color = ServerData.getUnitNameColor(model.grade);

				int count = result.Value<int>("count");
				string name = model.itemName;

				if (!string.IsNullOrEmpty(name))
				{
					nameLabel.text = color + name;
				}
				else
				{
					nameLabel.text = string.Empty;
				}

				gradeLabel.text = color + ServerData.getItemGradeName(model.grade);

				// Only ids starting with E get an atlas and sprite; any other id hides the item
				// image.
				if(!string.IsNullOrEmpty(itemId) && itemId.StartsWith("E"))
				{
					UIAtlas atlas = ServerData.changeStringToAtlas(itemId);
					itemImg.atlas = atlas;
					outlineImg.atlas = atlas;

					itemImg.spriteName = itemId;
				}
				else
				{
					itemImg.enabled = false;
				}
			}
		}
		
	}

	[SkipRename]
	public void setCanClick()
	{
		canClick = true;
	}

	/// <summary>
	/// Ignored until the dialog calls setCanClick, and ignored again once the first open has begun.
	/// </summary>
	[SkipRename]
	void OnClick()
	{
		if(isClicked == false && canClick == true)
		{
			itemOpen();
		}
	}

	public bool isOpened()
	{
		return isRevealed;
	}

	/// <summary>
	/// Called by OnClick and by the dialog's open-all routine. isClicked is set at once, but
	/// isRevealed is set only 1.7 s later, at the end of delayOpen.
	/// </summary>
	public void itemOpen()
	{
		isClicked = true;
		
		StartCoroutine(delayOpen());
	}

	/// <summary>
	/// Order matters here: isRevealed is set before notifying the dialog, so the dialog's check
	/// already counts this item as open.
	/// </summary>
	private IEnumerator delayOpen()
	{
		shakeBeforeOpen();

		yield return new WaitForSeconds(1.4f);

		openEffectObj.SetActive(true);
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/equip_enhance") as AudioClip);

		yield return new WaitForSeconds(0.3f);
		unitInfoObj.SetActive(true);

		boxObj.SetActive(false);
		isRevealed = true;

		parentDlg.itemOpenCallback();
	}

	private void shakeBeforeOpen()
	{
		SkeletonAnimation box = boxObj.GetComponentInChildren<SkeletonAnimation>();
		box.state.SetAnimation(0, "box_open", false);
	}

	/// <summary>
	/// Sways the box 100 units to a randomly chosen side and back over 1.2 s, then waits 1.1 s
	/// more. It then attaches a gold effect when grade is above 3, or a blue one otherwise, 60
	/// units above the item.
	/// </summary>
	private IEnumerator delayPingpong()
	{
		float time = 0.6f;

		float shakePos = 100f;
		if (Random.value > 0.5f)
		{
			shakePos *= -1f;
		}

		iTween.MoveTo(boxObj, iTween.Hash("x", shakePos,
		                                  "time", time,
		                                  "islocal", true,
		                                  "easetype", iTween.EaseType.linear));

		yield return new WaitForSeconds(time);

		iTween.MoveTo(boxObj, iTween.Hash("x", 0,
		                                  "time", time,
		                                  "islocal", true,
		                                  "easetype", iTween.EaseType.linear));

		yield return new WaitForSeconds(time + 0.5f);

		if (grade > 3)
		{
			GameObject effect = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/ShopDialog/SummonEffectGoldPrefab") as GameObject);
			effect.transform.localPosition = new Vector3(0f, 60f, 0f);
		}
		else
		{
			GameObject effect = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/ShopDialog/SummonEffectBluePrefab") as GameObject);
			effect.transform.localPosition = new Vector3(0f, 60f, 0f);
		}
	}

}
