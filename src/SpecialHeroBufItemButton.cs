/*
 * A buff item button that opens or closes a description popup under the owning dialog. initItem
 * stores the stat, the dialog object, the common-buff flag and a position index. OnClickItem
 * checks the dialog's open popup and either creates one at the index's offset or destroys the
 * existing one.
 */
using UnityEngine;

/// <summary>
/// SpecialHeroBufItemButton 유닛 or 영웅 Buf 아이템
/// </summary>
public class SpecialHeroBufItemButton : MonoBehaviour 
{
	private float PosX;
	private float PosY;
	private int currentIndexVlaue;
	private UnitBaseStatModel currentStat;
	private GameObject currentObj;
	private bool isCurrentCommonBuf;

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClickItem()
	{
		// An open popup, even one from another button, makes this click close it instead of
		// opening this item's popup.
		if(currentObj.GetComponent<SpecialHeroBufDialog>().GetTempCommentDialog() == null)
		{
			GameObject desc = NGUITools.AddChild(currentObj, ResourceFactory.Load("prefabs/INTERFACE/disciplesTeamDesc") as GameObject);
			initDialogPosition();
			desc.transform.localPosition = new Vector3(PosX, PosY, 0);
			desc.GetComponent<SpecialHeroBufCommentPopUp>().initBufInfo(currentStat, isCurrentCommonBuf);

			currentObj.GetComponent<SpecialHeroBufDialog>().SetTempCommentDialog(desc);
		}
		else
		{
			Destroy(currentObj.GetComponent<SpecialHeroBufDialog>().GetTempCommentDialog());
		}

	}

	public void initItem(UnitBaseStatModel stat, GameObject tempObj, bool isCommonBuf = false, int index = 0)
	{
		currentStat = stat;
		currentObj = tempObj;
		isCurrentCommonBuf = isCommonBuf;
		currentIndexVlaue = index;
	}

	/// <summary>
	/// Indexes 0 to 5 step x from -500 to 0 by 100 on row y 0, and 6 to 11 repeat that on row y
	/// -100. Index 12 sits at (0,0). Any other index leaves PosX and PosY as they were, which is
	/// (0,0) before anything has set them.
	/// </summary>
	public void initDialogPosition()
	{
		switch(currentIndexVlaue)
		{
			case 0:
				PosX = -500;
				PosY = 0;
			break;

			case 1:
				PosX = -400;
				PosY = 0;
			break;

			case 2:
				PosX = -300;
				PosY = 0;
			break;

			case 3:
				PosX = -200;
				PosY = 0;
			break;

			case 4:
				PosX = -100;
				PosY = 0;
			break;

			case 5:
				PosX = 0;
				PosY = 0;
			break;

			case 6:
				PosX = -500;
				PosY = -100;
			break;

			case 7:
				PosX = -400;
				PosY = -100;
			break;

			case 8:
				PosX = -300;
				PosY = -100;
			break;

			case 9:
				PosX = -200;
				PosY = -100;
			break;

			case 10:
				PosX = -100;
				PosY = -100;
			break;

			case 11:
				PosX = 0;
				PosY = -100;
			break;

			case 12:
				PosX = 0;
				PosY = 0;
			break;
		}
	}
}
