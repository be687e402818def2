/*
 * Small rune icon that shows a rune's sprite and grade background, and opens a rune description
 * popup when tapped without dragging. Awake caches both child sprites, so it must run before init,
 * which looks up the rune model and fills them in. OnPress records the press and clears isDrag,
 * OnDrag may set it, and the release checks it to decide whether to open the description.
 */
using UnityEngine;
using EVNEREN;

public class StageRuneSmallItemManager : MonoBehaviour {

	private UISprite runeSprite;
	private UISprite runeBgSprite;
	private bool isDrag;
	private Vector3 currentPosition;
	private GameObject addpanel;

	private string runeId;

	/// <summary>
	/// Inits the rune item.
	/// </summary>
	/// <param name="runeId">Rune identifier.</param>
	public void init(string runeId){
		// The id is kept so a later tap can pass it to the description item.
		this.runeId = runeId;

		RuneModel m = ServerData.runeModelData[runeId] as RuneModel;
		// The as cast yields null when the entry is not a RuneModel, and the icon then removes
		// itself instead of showing empty sprites.
		if(m!=null){
			runeSprite.spriteName = m.runeId;
			// The background sprite name is built from the grade, so grade 3 selects "grade3".
			runeBgSprite.spriteName = "grade"+m.grade;
		}else{
			Destroy(gameObject);
		}
	}

	void Awake()
	{
		runeSprite=transform.FindChild("ItemSprite").GetComponent<UISprite>();
		runeBgSprite=transform.FindChild("itembg").GetComponent<UISprite>();
	}

	public void initAddPanel(GameObject addpanel){
		this.addpanel=addpanel;
	}

	[Beebyte.Obfuscator.SkipRename]
	void OnPress(bool isDown)
	{
		if (isDown)
		{
			// Each new press clears isDrag, so only drags inside the current press can block the
			// popup.
			currentPosition=transform.localPosition;
			isDrag=false;
		}else
		{
			// A release with no drag since the press counts as a tap and spawns the description
			// item.
			if(isDrag==false)
			{
				GameObject desitemprefab=ResourceFactory.Load("prefabs/ZodiacDialog/runeDescItem") as GameObject;
				// The item is parented under the scene object named "DialogPanel", found by name
				// on each tap.
				GameObject describeitem=NGUITools.AddChild (UnityEngine.GameObject.Find ("DialogPanel"), desitemprefab);
				describeitem.GetComponent<RuneDescItemManager>().init(runeId);
				// Matching the icon's layer keeps the popup on the same layer as the icon.
				if(describeitem.layer != gameObject.layer){
					NGUITools.SetLayer(describeitem,gameObject.layer);
				}
			}
		}
	}
	[Beebyte.Obfuscator.SkipRename]
	void OnDrag(Vector2 delta)
	{
		// isDrag becomes true unless delta plus 10 equals the stored local position on both axes.
		if(delta.x+10 < currentPosition.x || delta.x+10 > currentPosition.x || delta.y+10 < currentPosition.y || delta.y+10 > currentPosition.y)
		{
			isDrag=true;
		}
	}
}
