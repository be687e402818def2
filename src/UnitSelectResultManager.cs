/*
 * Shows the unit just obtained, with its looping animation, star sprite, type sprite and name. It
 * clears the parent's selectTransBox flag and destroys itself after three seconds.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class UnitSelectResultManager : MonoBehaviour {

	private Transform animPanel;
	private UISprite starSprite;
	private UISprite typeSprite;	
	private UILabel nameLabel;
	
	private MessageAddPanel parent;

	private bool transchk;
	private string unitid;

	void Awake()
	{
		animPanel = transform.FindChild("animPanel");
		starSprite = transform.FindChild("unitInfoPanel").FindChild("starSprite").GetComponent<UISprite>();
		typeSprite = transform.FindChild("unitInfoPanel").FindChild("typeSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("unitInfoPanel").FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
	}

	/// <summary>
	/// unitid is used both as the key into the stat table and as the source of the star count.
	/// Example: maxGrade 6 and an id ending in "5" give "6Star5"; with chktrans set it is always
	/// "7Star2".
	/// </summary>
	public void init (string unitid, bool chktrans, MessageAddPanel myParent)
	{
		transchk =  chktrans;
		parent = myParent;
		this.unitid = unitid;
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;
		GameObject tempBox = NGUITools.AddChild (animPanel.gameObject, ResourceFactory.Load ("prefabs/battle/UNIT/" + stat.prefabs) as GameObject);
		Destroy(tempBox.GetComponent<UnitManager>());
		UnitClickedEvent unitEvent = tempBox.AddComponent<UnitClickedEvent>();
		tempBox.GetComponentInChildren<MeshRenderer>().sortingOrder = 7;
		SkeletonAnimation anim = tempBox.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
		anim.state.SetAnimation(0, "winer", true);
		// Moves the unit model and all its children onto this dialog's layer, so it renders with
		// the rest of the dialog.
		ServerData.SetLayerRecursively(tempBox, transform.gameObject.layer);
		nameLabel.text = stat.unitName;
		if (!transchk)
			starSprite.spriteName = stat.maxGrade + "Star" + unitid.Substring(unitid.Length-1,1);
		else
			starSprite.spriteName = "7Star2";
		typeSprite.spriteName = stat.type;

		StartCoroutine(delayClose());
	}

	/// <summary>
	/// The flag is cleared as soon as the coroutine starts, before the wait. WaitForSeconds uses
	/// scaled time, so the 3-second close is delayed if the time scale is lowered.
	/// </summary>
	IEnumerator delayClose()
	{
		parent.selectTransBox = false;
		yield return new WaitForSeconds(3);
		close();
	}

	[Beebyte.Obfuscator.SkipRename]
    void close()
    {
        Destroy(gameObject);
    }
}
