/*
 * Shows a popup that lists presents just received. init adds one PresentPopUpItemButton per JSON
 * entry and hides the grid panel. Start shrinks the popup, and delayShowItem scales it back up and
 * then fades the grid in. An empty array leaves the grid empty but still plays the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class PresentPopUp : MonoBehaviour {

	// local
	private UIPanel gridPanel = null;
	private UIGrid grid = null;
	private GameObject gridObj = null;

	void Awake() {
		gridPanel = transform.FindChild("GridPanel").GetComponent<UIPanel>();
		grid = gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		gridObj = grid.gameObject;

		transform.FindChild("Title").GetComponent<UILabel>().text = Lang.getString("CL00792");
		transform.FindChild("OkButton").FindChild("Label").GetComponent<UILabel>().text = Lang.getString("CL00796");

	}
	
	public void init(JArray list) {
		GameObject popupitemPre = ResourceFactory.Load("prefabs/MessageDialog/PresentPopUpItemButton") as GameObject;

		for(int i = 0 ; i < list.Count ; i++) {
			GameObject item = NGUITools.AddChild(gridObj, popupitemPre);
			item.GetComponent<PresentPopUpItemButton>().init(list[i]);		
		}

		// Alpha 0 is the starting value for the fade in delayShowItem; the grid is repositioned on
		// its next update.
		grid.repositionNow = true;
		gridPanel.alpha = 0;
	}

	void Start () {
		transform.localScale = new Vector3 (0.1f, 0.1f, 1f);
		StartCoroutine (delayShowItem());
	}

	/// <summary>
	/// Waits one frame and scales the popup up from the 0.1 set in Start. After 0.1 seconds it
	/// fades the grid to full alpha over 0.3 seconds.
	/// </summary>
	private IEnumerator delayShowItem() {
		yield return null;
		DialogPopUpAnimation.scaleUpDialog (gameObject, true, false);
		yield return new WaitForSeconds (0.1f);
		TweenAlpha.Begin(gridPanel.gameObject, 0.3f, 1f);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		Destroy(this.gameObject);
	}


}
