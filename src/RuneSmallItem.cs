/*
 * Shows one rune icon with its grade frame and, on a tap that is not a drag, opens a rune
 * description item under a panel that the caller supplies. Awake caches the two sprites, init
 * fills them from ServerData.runeModelData, and initAddPanel sets the parent that OnPress uses.
 */
using Beebyte.Obfuscator;
using UnityEngine;
using EVNEREN;

public class RuneSmallItem : MonoBehaviour
{
	private UISprite runeSprite;

	private UISprite runeBgSprite;

	private bool isDrag;

	private Vector3 currentPosition;

	private GameObject addpanel;

	private string runeId;

	public void init(string runeId)
	{
		this.runeId = runeId;
		// When the entry is null or not a RuneModel, the item destroys itself. Grade 3 gives the
		// frame sprite grade3, and depth 5 over depth 4 keeps the icon drawn above the frame.
		RuneModel runeModel = ServerData.runeModelData[runeId] as RuneModel;
		if (runeModel != null)
		{
			runeSprite.spriteName = runeModel.runeId;
			runeSprite.depth = 5;
			runeBgSprite.spriteName = "grade" + runeModel.grade;
			runeBgSprite.depth = 4;
		}
		else
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void Awake()
	{
		runeSprite = base.transform.FindChild("itemSprite").GetComponent<UISprite>();
		runeBgSprite = base.transform.FindChild("itembg").GetComponent<UISprite>();
	}

	public void initAddPanel(GameObject addpanel)
	{
		this.addpanel = addpanel;
	}

	[SkipRename]
	private void OnPress(bool isDown)
	{
		if (isDown)
		{
			currentPosition = base.transform.localPosition;
			isDrag = false;
		}
		else if (!isDrag)
		{
			// Reached only on release when no OnDrag came after the press; the new item takes this
			// item's layer so that it renders alongside it.
			GameObject gameObject = NGUITools.AddChild(addpanel, ResourceFactory.Load("prefabs/ZodiacDialog/runeDescItem") as GameObject);
			gameObject.GetComponent<RuneDescItemManager>().init(runeId);
			if (gameObject.layer != base.gameObject.layer)
			{
				NGUITools.SetLayer(gameObject, base.gameObject.layer);
			}
		}
	}

	[SkipRename]
	private void OnDrag(Vector2 delta)
	{
		// Any drag between press and release sets isDrag, so that release opens no description.
		if (delta.x + 10f >= currentPosition.x || delta.x + 10f <= currentPosition.x || delta.y + 10f >= currentPosition.y || delta.y + 10f <= currentPosition.y)
		{
			isDrag = true;
		}
	}
}
