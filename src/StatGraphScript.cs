/*
 * Shows a unit's portrait, labels and a five-point stat graph that slides in, draws itself and
 * slides out. init puts the panel at y -650, fills the sprites and labels, turns each stat into a
 * percentage of the largest base value among grade-0 entries, and tweens the panel to y 0. iTween
 * then calls settingStatPos, which tweens one marker per stat upward and sets ismove. While ismove
 * is set, Update joins the markers into a closed pentagon with line renderers, and endPos clears
 * the flag once all five marker tweens finish. close reverses the slide and ends in destroyObj.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

/// <summary>
/// StatGraphScript
/// </summary>
[Beebyte.Obfuscator.Skip]
public class StatGraphScript : MonoBehaviour {
	
	/// <summary>
	/// Graph slots shared by every array: 0 HP, 1 physical attack, 2 magic attack, 3 magic defense,
	/// 4 physical defense.
	/// </summary>
	private const int MAX_STAT_COUNT = 5;
	private LineRenderer[] statLineRenderer;

	private Transform[] objTrans;
	private Transform[] drawPosTrans;
	private Transform drawBg;
	private Transform drawPanel;

	/// <summary>
	/// Per-slot maximum over grade-0 entries, and the current unit's value as a rounded percentage
	/// of it. The maxima are only raised, and only Awake allocates them, so they carry over across
	/// init calls.
	/// </summary>
	private float[] maxStatValues;
	private float[] statValues;
	/// <summary>
	/// moveCount counts finished marker tweens, and ismove controls whether Update redraws the
	/// lines.
	/// </summary>
	private int moveCount;
	private bool ismove;

	private UISprite unitSprite;
	private UISprite unitBGSprite;
	private UISprite starSprite;
	private UILabel nameLabel;
	private UILabel typeLabel;
	private UILabel hpLabel;
	private UILabel patkLabel;
	private UILabel pdefLabel;
	private UILabel matkLabel;
	private UILabel mdefLabel;

	void Awake()
	{
		objTrans = new Transform[MAX_STAT_COUNT];
		drawPosTrans = new Transform[MAX_STAT_COUNT];

		maxStatValues = new float[MAX_STAT_COUNT];
		statValues = new float[MAX_STAT_COUNT];

		statLineRenderer 	= new LineRenderer[MAX_STAT_COUNT];

		drawBg = transform.FindChild("BgPanel").FindChild("DrawBG");

		Transform spritePanel = transform.FindChild ("SpritePanel");
		unitSprite = spritePanel.FindChild ("Sprite").GetComponent<UISprite> ();
		unitBGSprite = spritePanel.FindChild ("BG").GetComponent<UISprite> ();
		starSprite = spritePanel.FindChild ("Star").GetComponent<UISprite> ();

		Transform labelPanel = transform.FindChild ("LabelPanel");
		nameLabel = labelPanel.FindChild ("NameLabel").GetComponent<UILabel> ();
		typeLabel = labelPanel.FindChild ("TypeLabel").GetComponent<UILabel> ();
		hpLabel = labelPanel.FindChild ("hp").GetComponent<UILabel> ();
		patkLabel = labelPanel.FindChild ("patk").GetComponent<UILabel> ();
		pdefLabel = labelPanel.FindChild ("pdef").GetComponent<UILabel> ();
		matkLabel = labelPanel.FindChild ("matk").GetComponent<UILabel> ();
		mdefLabel = labelPanel.FindChild ("mdef").GetComponent<UILabel> ();

		hpLabel.text = Lang.getString ("CL00077", false);
		patkLabel.text = Lang.getString ("CL00822", false);
		matkLabel.text = Lang.getString ("CL00823", false);
		pdefLabel.text = Lang.getString ("CL00079", false);
		mdefLabel.text = Lang.getString ("CL00080", false);

		Transform statPanel = transform.FindChild("StatPanel");
		drawPanel = statPanel.FindChild("DrawPanel");
		
		// Each slot resets its moving marker and its draw anchor to the local origin and gets a
		// thin, two-point line renderer.
		for(int i = 0; i<MAX_STAT_COUNT; i++)
		{
			objTrans[i] = statPanel.FindChild("VecObj"+i).FindChild("Pos");
			objTrans[i].transform.localPosition = Vector3.zero;
			
			drawPosTrans[i] = statPanel.FindChild("DrawPosPanel").FindChild("Pos"+i);
			drawPosTrans[i].transform.localPosition = Vector3.zero;
			
			statLineRenderer[i] = drawPanel.FindChild("Obj"+i).GetComponent<LineRenderer>();
			statLineRenderer[i].SetVertexCount(2);
			statLineRenderer[i].SetWidth(0.03f, 0.03f);
		}
		
		// Stays hidden until the panel has slid in and settingStatPos runs.
		drawBg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Init the specified unitParent. 스탯 그래프 초기화
	/// </summary>
	/// <param name="unitParent">Unit parent.</param>
	public void init(UnitDialog unitParent)
	{
		Vector3 pos = transform.localPosition;
		pos.y = -650;
		transform.localPosition = pos;

		unitSprite.atlas = ServerData.changeStringToAtlas(unitParent.common.unitId);
		unitSprite.spriteName = unitParent.stat.prefabs;
		
		// The background and star frame follow hero status first, then maxGrade 4 or 8. Any other
		// maxGrade uses the third unit frame.
		if(unitParent.stat.isHero){
			unitBGSprite.spriteName = "Hero1";
			starSprite.spriteName = "12Star0";
		}else if(unitParent.common.maxGrade == 4){
			unitBGSprite.spriteName = "Unit1";
			starSprite.spriteName = "4Star0";
		}else if(unitParent.common.maxGrade == 8){
			unitBGSprite.spriteName = "Unit2";
			starSprite.spriteName = "8Star0";
		}else{
			unitBGSprite.spriteName = "Unit3";
			starSprite.spriteName = "12Star0";
		}

		nameLabel.text = unitParent.stat.unitName;
		typeLabel.text = ServerData.getUnitTypeName (unitParent.stat.type);
		
		int grade = unitParent.common.grade;
		Hashtable stats = ServerData.unitidGrade2UnitBaseStatModelHash;
		
		foreach(string key in stats.Keys)
		{
			// Splits each key into unitId, which is all but the last character, and grade, which
			// is the last character only. For example, 10010 gives unitId 1001 and grade 0, and
			// only keys ending in 0 feed the maxima.
			char[] charArray = key.ToCharArray();
			
			string unitId = string.Empty;
			string getGrade = string.Empty;
			
			for(int i = 0; i<charArray.Length; i++)
			{
				if(i == charArray.Length-1)
					getGrade = charArray[i].ToString ();
				else
					unitId += charArray[i];
			}
			
			if(getGrade.CompareTo("0") == 0)
			{
				UnitBaseStatModel temp = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
				// Attack type is looked up with the current unit's grade rather than 0, and it
				// decides whether baseAtk feeds the magic or the physical maximum.
				AttackModelManager atkManager = new AttackModelManager(unitId+grade, null);
				
				if(maxStatValues[0] < temp.baseMaxHp)
					maxStatValues[0] = temp.baseMaxHp;
				
				if(atkManager.normalAttackModel.isMagicAttack)
				{
					if(maxStatValues[2] < temp.baseAtk)
						maxStatValues[2] = temp.baseAtk;
				}
				else
				{
					if(maxStatValues[1] < temp.baseAtk)
						maxStatValues[1] = temp.baseAtk;
				}
				
				if(maxStatValues[3] < temp.baseMDef)
					maxStatValues[3] = temp.baseMDef;
				
				if(maxStatValues[4] < temp.basePDef)
					maxStatValues[4] = temp.basePDef;
			}
		}
		
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitParent.common.unitId + grade] as UnitBaseStatModel;
		AttackModelManager atkModelManager = new AttackModelManager(unitParent.common.unitId + grade, null);
		
		statValues[0] = stat.baseMaxHp;
		// Only one of the two attack slots gets baseAtk. The other is 0, so its marker stays at
		// the origin.
		if(atkModelManager.normalAttackModel.isMagicAttack)
		{
			statValues[1] = 0;
			statValues[2] = stat.baseAtk;
		}
		else
		{
			statValues[2] = 0;
			statValues[1] = stat.baseAtk;
		}

		statValues[3] = stat.baseMDef;
		statValues[4] = stat.basePDef;
		
		// Converts each stat to a percentage. For example, HP 1200 against a maximum of 1600 gives
		// 75.
		for(int i = 0; i<MAX_STAT_COUNT; i++)
			statValues[i] = Mathf.Round((statValues[i]/maxStatValues[i])*100);
		
		// When this half-second slide finishes, iTween sends settingStatPos to this object to
		// start the graph.
		iTween.MoveTo(this.gameObject, iTween.Hash("y", 0, "time", 0.5f, 
		                                           "islocal", true,"easytype", iTween.EaseType.easeInCirc,"oncomplete", "settingStatPos"));
	}

	/// <summary>
	/// Settings the stat position. 배열에 포지션 넣기
	/// </summary>
	void settingStatPos()
	{
		drawBg.gameObject.SetActive(true);
		ismove = true;
		moveCount = 0;

		for(int i = 0; i<MAX_STAT_COUNT; i++)
		{
			// Each marker rises 1.1 local units per percent, so 100% reaches y 110. Timing is
			// speed-based, so higher stats take longer, and each finished tween calls endPos.
			iTween.MoveTo(objTrans[i].gameObject, iTween.Hash("y", statValues[i]*1.1f, "speed", 50f,
			                                                  "islocal", true,"easetype", iTween.EaseType.easeOutExpo, "oncomplete" ,"endPos"));
		}
	}

	/// <summary>
	/// Ends the position. 포지션 갯수 이동하면 멈추게 하기
	/// </summary>
	void endPos()
	{
		moveCount++;
		
		// Once all five markers have stopped, the lines keep their last positions and Update stops
		// redrawing them.
		if(moveCount>=MAX_STAT_COUNT)
		{
			ismove = false;
		}
	}

	/// <summary>
	/// Close this instance. 스탯 그래프 닫기
	/// </summary>
	void close()
	{
		// Hides the graph before sliding down to y -650, after which destroyObj removes the
		// object.
		drawBg.gameObject.SetActive(false);
		drawPanel.gameObject.SetActive(false);
		
		iTween.MoveTo(gameObject, iTween.Hash("y", -650f, "time", 0.5f, 
		                                      "islocal", true,"easytype", iTween.EaseType.easeInCirc,"oncomplete", "destroyObj"));
	}

	/// <summary>
	/// 파괴
	/// </summary>
	void destroyObj()
	{
		Destroy (this.gameObject);
	}

	void Update()
	{
		if( ismove == true )
		{
			for(int i = 0; i<MAX_STAT_COUNT; i++)
			{
				// Copies world positions, so the anchors under DrawPosPanel follow markers that
				// sit under other parents.
				drawPosTrans[i].position = objTrans[i].position;
			}

			for(int i = 0;i < MAX_STAT_COUNT;i++)
			{
				int stepI = i;
				int stepI2 = i + 1;
				// Slot 4 links back to slot 0, which closes the pentagon.
				if( stepI2 >= MAX_STAT_COUNT )
					stepI2 = 0;
				
				statLineRenderer[i].SetPosition(0, drawPosTrans[stepI].localPosition);
				statLineRenderer[i].SetPosition(1, drawPosTrans[stepI2].localPosition);
			}
		}
		
	}
}
