/*
 * Represents one numbered mark choice in the guild creation panel. init stores the number, shows
 * it as text and maps it to a sprite named GuildIcon plus the number; for example, 3 gives
 * GuildIcon3. A click sends the number to GuildCreateManager.setMark, and setSelectSprite toggles
 * the highlight.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;

public class GuildMarkItem : MonoBehaviour {
	private GuildCreateManager manager;
	
	private UILabel numberLabel;
	private UISprite markSprite;
	private GameObject selectSprite;
	
	private int mark;
	
	[SkipRename]
	private void markSelect() {
		manager.setMark(mark);
	}
	
	public void setSelectSprite(bool isSelect) {
		selectSprite.SetActive(isSelect);
	}
	
	public int getMark() {
		return mark;
	}
	
	/// <summary>
	/// Must run after Awake, which resolves the label and sprite used here.
	/// </summary>
	public void init(GuildCreateManager manager, int mark) {
		this.manager = manager;
		
		this.mark = mark;
		
		numberLabel.text = mark.ToString();
		markSprite.spriteName = "GuildIcon"+mark;
	}
	
	void Awake () {
		numberLabel = transform.FindChild("numberLabel").GetComponent<UILabel>();
		markSprite = transform.FindChild("markSprite").GetComponent<UISprite>();
		selectSprite = transform.FindChild("SelectSprite").gameObject;
	}
	
}
