/*
 * Reveals one special summon reward in two stages. init stores the reward token, takes a grade and
 * a grade-less id from the rid, and starts a two-second book effect. seq then marks stage 1
 * (effect playing) or 2 (reward shown). Either the timer or a close call moves it from 1 to 2 by
 * hiding the effect and calling setData. setData fills the Item view for accessory, item, rune,
 * gold and stamina rewards, and for any other type spawns an animated unit. A close call at stage
 * 2 asks the parent to reset and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mathfx;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class SpecialSummonResult : MonoBehaviour {

	GameObject unitObj;
	GameObject itemObj;
	
	UISprite starSprite;
	UISprite typeSprite;
	UILabel nameLabel;
	GameObject animObj;
	
	UISprite itemSprite;
	UISprite outLine;
	UISprite itemStarSprite;
	UILabel gradeLabel;
	UILabel itemNameLabel;
	UISprite itemBGsprite;
	
	SpecialSummonDialog parent;

	GameObject bookEffectObj;

	/// <summary>
	/// Reward kind from maintype. It picks the setData branch and decides which parts of rid init
	/// parses.
	/// </summary>
	string type;
	string itemId;
	/// <summary>
	/// rid without its last character. It is set only for types other than item and rune, and is
	/// used as the unit lookup key.
	/// </summary>
	string tmpitemid;
	int grade;
	
	JToken token;

	/// <summary>
	/// 0 before init, 1 while the book effect plays, 2 once the reward is shown.
	/// </summary>
	int seq;
	
	void Awake()
	{
		unitObj = transform.FindChild("Unit").gameObject;
		itemObj = transform.FindChild("Item").gameObject;	
		starSprite = transform.FindChild("Unit/starSprite").GetComponent<UISprite>();
		typeSprite = transform.FindChild("Unit/typeSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("Unit/nameLabel").GetComponent<UILabel>();
		animObj = transform.FindChild("Unit/animPanel").gameObject;
		itemSprite = transform.FindChild("Item/itemSprite").GetComponent<UISprite>();
		outLine = transform.FindChild("Item/outline").GetComponent<UISprite>();
		itemStarSprite = transform.FindChild("Item/starSprite").GetComponent<UISprite>();
		gradeLabel = transform.FindChild("Item/gradeLabel").GetComponent<UILabel>();
		itemNameLabel = transform.FindChild("Item/nameLabel").GetComponent<UILabel>();
		bookEffectObj = transform.FindChild("specialbookEffect").gameObject;
		itemBGsprite = transform.FindChild("Item/itemSprite (1)").GetComponent<UISprite>();
	}
	
	IEnumerator setEffect()
	{
		yield return new WaitForSeconds(2.0f);
		// The seq check stops setData from running a second time when close has already moved to
		// stage 2 during the wait.
		if(seq == 1)
		{
			bookEffectObj.SetActive(false);
			seq = 2;
			setData();	
		}
	}
		
	void setData()
	{
		if(type.Equals("accessory"))
		{
			unitObj.SetActive(false);
			itemObj.SetActive(true);
			
			InvenAccessoryModel model = new InvenAccessoryModel(token.Value<JToken>("accData"));
			if(model == null)
			{
				CCLog.Log("model is null");
			}
			
			itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
			itemSprite.spriteName = itemId;	
			outLine.spriteName = ServerData.getItemGradeFrame(itemId);
			itemStarSprite.spriteName = "Star" + grade;
			gradeLabel.text = ServerData.getItemGradeName(itemId);
			itemNameLabel.text = model.acceName;
		}else if(type.Equals("item"))
		{
			unitObj.SetActive(false);
			itemObj.SetActive(true);
			
			itemStarSprite.enabled=false;
			
			BaseItemModel model = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemId];
			if(model == null)
			{
				CCLog.Log("model is null");
			}
			
			string nameclr = ServerData.getUnitNameColor(model.grade);
			
			int count = token.Value<int>("count");
			
			string test = model.itemName;
			
			// A positive count is appended, e.g. count 3 adds " X3". A zero count shows the name
			// only.
			if(count > 0)
				itemNameLabel.text = nameclr +test +" X"+ count;
			else
				itemNameLabel.text = nameclr + test;
			
			gradeLabel.text = nameclr + ServerData.getItemGradeName(model.grade);
			
			itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
			itemSprite.spriteName = itemId;			
		}else if(type.Equals("rune"))
		{
			RuneModel model = new RuneModel(token.Value<JToken>("rune"));
			unitObj.SetActive(false);
			itemObj.SetActive(true);
			
			itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
			itemSprite.spriteName = itemId;	
			
			string[] type = itemId.Split('_');
			// The grade is the first character of the third underscore-separated part of the id,
			// and it picks the background sprite.
			int grade = int.Parse(type[2][0].ToString());
			
			itemStarSprite.gameObject.SetActive(false);
			
			CCLog.Log("runeid is : " + model.runeId);
			
			gradeLabel.text = ServerData.getItemGradeName(model.runeId);
			
			
			string nameclr = ServerData.getUnitNameColor(model.grade);	
			
			itemNameLabel.text = nameclr + model.runeName;
			
			itemBGsprite.atlas = ServerData.changeStringToAtlas(itemId);
			itemBGsprite.spriteName = "grade" + grade;
			
		}else if(type.Equals("gold"))
		{
			unitObj.SetActive(false);
			itemObj.SetActive(true);
			
			itemSprite.atlas = ServerData.changeStringToAtlas("gold");
			itemSprite.spriteName = "GOLD";			
			itemStarSprite.enabled=false;			
			gradeLabel.text = string.Empty;			
			// For gold and stamina the rid holds the amount, which is shown after " X".
			itemNameLabel.text = Lang.getString("CL00493", false) + " X"+ itemId;
		}else if(type.Equals("stamina"))
		{
			unitObj.SetActive(false);
			itemObj.SetActive(true);
			
			itemSprite.atlas = ServerData.changeStringToAtlas("POSION_EN");
			itemSprite.spriteName = "POSION_EN";			
			itemStarSprite.enabled=false;			
			gradeLabel.text = string.Empty;		
			itemNameLabel.text = Lang.getString("CL01503", false)  + " X"+ itemId;
		}else
		{
			unitObj.SetActive(true);
			itemObj.SetActive(false);			
			// Units are looked up by the grade-less id, while the star row uses the grade taken
			// from the id's last character.
			UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[tmpitemid];
			if(stat == null)
			{
				CCLog.Log("stat is null");
			}
			
			starSprite.spriteName = stat.maxGrade + "Star"+ grade;
			typeSprite.spriteName = stat.type;
			nameLabel.text = stat.unitName;
			
			// The battle prefab is placed under animPanel with its UnitManager component removed.
			// It is drawn at sorting order 6, moved to this object's layer, and set to loop its
			// "winer" animation.
			GameObject prefabs = NGUITools.AddChild(animObj, ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject);
			Destroy(prefabs.GetComponent<UnitManager>());
			prefabs.GetComponentInChildren<MeshRenderer>().sortingOrder = 6;
			SkeletonAnimation spAnimation =  prefabs.transform.FindChild("animMon/anim").GetComponent<SkeletonAnimation>();
			spAnimation.state.SetAnimation(0,"winer",true);
			
			ServerData.SetLayerRecursively(prefabs, this.gameObject.layer);
		}
	}
	
	public void init(SpecialSummonDialog spParent, JToken spToken)
	{		
		parent = spParent;
		token = spToken;	
		// 아이텝타입받아오기	
		type = token.Value<string>("maintype");	
		
		itemId = token.Value<string>("rid");
		
		CCLog.Log("get item token is : " + spToken.ToString());
		
		// For a rid such as "ABC5", tmpitemid becomes "ABC" and grade becomes 5. Item rewards skip
		// both steps, and rune rewards get only the grade.
		if( !type.Equals("item") && !type.Equals("rune"))
		{
			tmpitemid = itemId.Substring(0, itemId.Length - 1);
		}
		
		if(!type.Equals("item"))
			grade = int.Parse(itemId.Substring(itemId.Length - 1,1));
		
		// seq is set after the coroutine starts, but its first step only yields the two-second
		// wait, so seq is already 1 when the check runs.
		StartCoroutine(setEffect());
		seq = 1;
	}
	
	
	void realClose()
	{
		parent.doReset();
		Destroy(this.gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		// Does nothing until init has run. At stage 1 it skips the rest of the effect and shows
		// the reward, and at stage 2 it ends the reveal.
		if(seq == 0)
			return;
		
		if(seq == 1)
		{
			StopCoroutine(setEffect());
			bookEffectObj.SetActive(false);
			seq = 2;
			setData();				
		}else if(seq == 2)
		{
			realClose();
		}
	}
}
