/*
 * Three-tab help dialog in which the BASE, STORAGE and REMOVE tabs each pair a marker sprite, a
 * label and a description page. Awake caches all nine objects and shows BASE, because type starts
 * at its default value. Each tab handler sets type and calls setcontent. setcontent activates only
 * the matching marker and page and tints the matching label amber.
 */
using Beebyte.Obfuscator;
using UnityEngine;

public class HeroStorageHelpDialog : MonoBehaviour
{
    private enum HelpType
    {
        BASE,
        STORAGE,
        REMOVE
    }

	private Transform buttonPanel;
	private Transform helpPanel;

	private GameObject baseObj;
	private GameObject storageObj;
	private GameObject removeObj;

	private UILabel baseLabel;
	private UILabel storageLabel;
	private UILabel removeLabel;

	private GameObject baseDescObj;
	private GameObject storageDescObj;
	private GameObject removeDescObj;

	/// <summary>
	/// Defaults to BASE, the first enum value, so StoragePage is the first page shown.
	/// </summary>
	private HeroStorageHelpDialog.HelpType type;

	private void Awake()
	{
		buttonPanel = transform.FindChild("ButtonPanel");
		helpPanel = transform.FindChild("HelpPanel");
		// The REMOVE tab is bound to the FrequencyButton and FrequencyPage children.
		baseObj = buttonPanel.FindChild("StorageButton").FindChild("Sprite (MainCloseIcon)").gameObject;
		storageObj = buttonPanel.FindChild("StorageUseButton").FindChild("Sprite (MainCloseIcon)").gameObject;
		removeObj = buttonPanel.FindChild("FrequencyButton").FindChild("Sprite (MainCloseIcon)").gameObject;
		baseLabel = buttonPanel.FindChild("StorageButton").FindChild("Label").GetComponent<UILabel>();
		storageLabel = buttonPanel.FindChild("StorageUseButton").FindChild("Label").GetComponent<UILabel>();
		removeLabel = buttonPanel.FindChild("FrequencyButton").FindChild("Label").GetComponent<UILabel>();
		baseDescObj = helpPanel.FindChild("StoragePage").gameObject;
		storageDescObj = helpPanel.FindChild("StorageUsePage").gameObject;
		removeDescObj = helpPanel.FindChild("FrequencyPage").gameObject;
		this.setcontent();
	}

	[SkipRename]
	private void baseClicked()
	{
		this.type = HeroStorageHelpDialog.HelpType.BASE;
		this.setcontent();
	}

	[SkipRename]
	private void storage()
	{
		this.type = HeroStorageHelpDialog.HelpType.STORAGE;
		this.setcontent();
	}

	[SkipRename]
	private void remove()
	{
		this.type = HeroStorageHelpDialog.HelpType.REMOVE;
		this.setcontent();
	}

	[SkipRename]
	private void close()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Every element is set on each call, so the tabs can be switched in any order and exactly one
	/// tab ends up active and highlighted.
	/// </summary>
	private void setcontent()
	{
		this.baseObj.SetActive(this.type == HeroStorageHelpDialog.HelpType.BASE);
		this.storageObj.SetActive(this.type == HeroStorageHelpDialog.HelpType.STORAGE);
		this.removeObj.SetActive(this.type == HeroStorageHelpDialog.HelpType.REMOVE);
		this.baseDescObj.SetActive(this.type == HeroStorageHelpDialog.HelpType.BASE);
		this.storageDescObj.SetActive(this.type == HeroStorageHelpDialog.HelpType.STORAGE);
		this.removeDescObj.SetActive(this.type == HeroStorageHelpDialog.HelpType.REMOVE);
		// The selected label gets RGB 1, 0.69, 0, and the others go back to white.
		this.baseLabel.color = ((this.type != HeroStorageHelpDialog.HelpType.BASE) ? Color.white : new Color(1f, 0.69f, 0f));
		this.storageLabel.color = ((this.type != HeroStorageHelpDialog.HelpType.STORAGE) ? Color.white : new Color(1f, 0.69f, 0f));
		this.removeLabel.color = ((this.type != HeroStorageHelpDialog.HelpType.REMOVE) ? Color.white : new Color(1f, 0.69f, 0f));
	}
}
