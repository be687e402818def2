/*
 * Shows a unit's story and combat text. Awake finds the two labels, and init fills them and slides
 * the panel to local y 0, showing the story label only when the move ends. close slides the panel
 * down to y -450, after which destroyObj removes it.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class StoryPanel : MonoBehaviour {
	private Transform labelPanel;
	private UILabel storyLabel;
	private UILabel battleLabel;

	public void init(UnitBaseStatModel stat) {
		storyLabel.text = stat.story_script;
		battleLabel.text = stat.combat_script;

		storyLabel.gameObject.SetActive(false);
		iTween.MoveTo(this.gameObject, iTween.Hash("y", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "visibleText"));
	}

	private void close() {
		iTween.MoveTo(this.gameObject, iTween.Hash("y", -450f, "time", 0.3f, "islocal", true, "easytype", iTween.EaseType.easeInCirc, "oncomplete", "destroyObj"));
	}

	private void destroyObj() {
		Destroy(this.gameObject);
	}
	void Awake () {
		labelPanel = transform.FindChild("labelPanel");
		storyLabel = labelPanel.FindChild("storyLabel").GetComponent<UILabel>();
		battleLabel = labelPanel.FindChild("battleLabel").GetComponent<UILabel>();
	}

	void visibleText() {
		storyLabel.gameObject.SetActive(true);
	}
}
