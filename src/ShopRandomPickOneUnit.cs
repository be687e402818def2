/*
 * Plays the reveal of one summoned unit. init looks the unit up by the result's id, spawns its
 * battle prefab dark and off to the right, and tweens it in over 1.7 s; moveComplete then restores
 * its colours and shows its info. skipanim jumps to the end of that walk. skipend turns true when
 * the reveal ends, and the dialog reads it before closing.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ShopRandomPickOneUnit : MonoBehaviour {

	Transform		unitAnimPanel;
	Transform		infoPanel;
	UILabel			nameLabel;
	UISprite		positionSprite;
	UISprite		star;

	UnitBaseStatModel unit;

	float deltaTime;
	GameObject unitObj;
	SkeletonAnimation unitAnim;
	GameObject beforeEffect;
	GameObject afterEffect;
    public bool skipend;

	void Awake() {
		unitAnimPanel = this.transform.FindChild("unitAnimPanel");
		infoPanel = this.transform.FindChild("Panel");

		nameLabel = infoPanel.FindChild("nameLabel").GetComponent<UILabel>();
		positionSprite = infoPanel.FindChild("positionSprite").GetComponent<UISprite>();
		star = infoPanel.FindChild("star").GetComponent<UISprite>();

		beforeEffect = unitAnimPanel.FindChild("beforeEffect").gameObject;
		afterEffect = unitAnimPanel.FindChild("afterEffect").gameObject;

		deltaTime = 0.3f;
	}


	/// <summary>
	/// The id must be a key of the unit table, since the prefab path is read from its model. The
	/// last character of the id is parsed as the grade digit; for example, an id ending in 3 gives
	/// the sprite maxGrade followed by Star3.
	/// </summary>
	public void init(JToken result) {
		string unitId = result.Value<string>("itemid");
		unit = new UnitBaseStatModel();
		unit = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitId];
		CCLog.LogWarning(unitId);
		unitObj = NGUITools.AddChild(unitAnimPanel.gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + unit.prefabs) as GameObject);

		Destroy(unitObj.GetComponent<UnitManager>());

		//유닛 사이즈
		unitObj.transform.GetChild(0).GetChild(0).transform.localScale = new Vector3(1f, 1f, 1f);

		//유닛 위치
		unitObj.transform.localPosition = new Vector3(1000, 80, 0);

		unitAnim = unitObj.GetComponentInChildren<SkeletonAnimation>();

		unitObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 10;
		unitAnim.state.SetAnimation(0, "run", true);
		unitAnim.transform.localRotation = Quaternion.Euler(new Vector3(0f,180f,0f));
		
		// The dark tint shows the unit as a silhouette until delayShowUnit sets it back to 1.
		unitAnim.skeleton.r = 0.1f;
		unitAnim.skeleton.g = 0.1f;
		unitAnim.skeleton.b = 0.1f;

		// Runs from x 1000 to (620, -50) in 1.7 s, then calls moveComplete by name on this object.
		iTween.MoveTo(unitObj, iTween.Hash("x", 620, "y", -50, "islocal", true, "time", 1.7f, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "moveComplete"));

		nameLabel.text = unit.unitName;

		positionSprite.spriteName = "position_" + unit.type;

		int length = unitId.Length;
		int grade = int.Parse(unitId.Substring(length-1, 1));

		star.spriteName = unit.maxGrade+"Star"+grade;
		star.MakePixelPerfect();

		// The name, position and stars stay hidden until delayShowUnit.
		infoPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops the tween and places the unit at its end point, then starts the same reveal.
	/// </summary>
	public void skipanim() {
		iTween.Stop(gameObject, true);
		unitObj.transform.localPosition = new Vector3(620, -50, 0);
		moveComplete();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void moveComplete() {
		StartCoroutine(delayShowUnit());
	}

	/// <summary>
	/// Two 0.1 s steps: first the before-effect, then full colour, the info panel and the
	/// after-effect. skipend is set last, after everything is visible.
	/// </summary>
	IEnumerator delayShowUnit() {
		UnitClickedEvent clickEvent = unitObj.AddComponent<UnitClickedEvent>();
		clickEvent.bossInit(unit);

		yield return new WaitForSeconds(0.1f);

		beforeEffect.SetActive(true);

		yield return new WaitForSeconds(0.1f);

		unitAnim.skeleton.r = 1f;
		unitAnim.skeleton.g = 1f;
		unitAnim.skeleton.b = 1f;

		infoPanel.gameObject.SetActive(true);
		afterEffect.SetActive(true);

		skipend = true;
	}
	
	/// <summary>
	/// Counts deltaTime down from 0.3 to zero or just below.
	/// </summary>
	void Update() {
		if(deltaTime > 0f) {
			deltaTime -= Time.deltaTime;
		}
	}
}
