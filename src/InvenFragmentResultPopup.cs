/*
 * Shows the result of a fragment combination. initItemInfo looks up the item's table entry, uses
 * its id as the sprite name and writes the name with the dialog's amount. It then starts a
 * coroutine that plays a sound after 0.75 seconds. Awake caches the sprite and label, so
 * initItemInfo must come after Awake has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;

public class InvenFragmentResultPopup : MonoBehaviour {

	private FragmentsCombinationDialog fragmentDialog;
	private InvenFragmentItem fragmentItem;
	private BaseItemModel baseItem;
	
	private UISprite itemSprite;
	private UILabel itemLabel;
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
	void Awake(){
		itemSprite = this.transform.FindChild("RewardItemPanel/FragmentsItembutton/SpritePanel/itemsprite").GetComponent<UISprite>();
		itemLabel = this.transform.FindChild("RewardItemPanel/FragmentsItembutton/SpritePanel/Value").GetComponent<UILabel>();
	}
	
	public void initItemInfo(InvenFragmentItem item,FragmentsCombinationDialog dialog)
	{
		fragmentDialog = dialog;
		fragmentItem = item;
		baseItem = (BaseItemModel)ServerData.itemId2BaseItemModelHash[item.GetItemID()];
		itemSprite.spriteName = item.GetItemID();
		// For an item named N and an amount of 3, the label reads "N x3".
		itemLabel.text = baseItem.itemName+" x"+fragmentDialog.getItemAmount()+"";
		
		StartCoroutine(showSoundInterval());
	}
	
	/// <summary>
	/// The coroutine lives on this object, so closing the popup within 0.75 seconds stops it before
	/// the sound plays.
	/// </summary>
	IEnumerator showSoundInterval(){
		yield return new WaitForSeconds(.75f);
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/stage_add_unit") as AudioClip);
	}
}
