/*
 * Marks one banner button as selected by toggling its SelectSprite child, and on click passes the
 * index given to init back to the owning banner controller, so init must run before any click.
 */
using Beebyte.Obfuscator;
using UnityEngine;

public class PackageShopBannerButtonManager : MonoBehaviour
{
	private PackageShopBannerController bannerController;

	private GameObject selectedObj;

	private int buttonIdx;

	private void Awake()
	{
		selectedObj = base.transform.FindChild("SelectSprite").gameObject;
	}

	public void init(PackageShopBannerController parentController, int idx)
	{
		bannerController = parentController;
		buttonIdx = idx;
	}

	public void setSelected(bool isSelected)
	{
		if (isSelected)
		{
			selectedObj.SetActive(true);
		}
		else
		{
			selectedObj.SetActive(false);
		}
	}

	[SkipRename]
	private void clicked()
	{
		bannerController.bannerButtonClickedCallback(buttonIdx);
	}
}
