using UnityEngine;
using EVNEREN;

/// <summary>
/// Chooses which accessory slot the limit break opens: 1 the ear, 2 the neck, 3 the ring. Slots the
/// unit already has are shown open and can't be chosen again.
/// </summary>
public class LimitSlotSelectPopUp : MonoBehaviour
{
	private UnitLimitDialog parent;
	private UnitCommonModel common;

	private GameObject[] openObjs = new GameObject[3];

	void Awake()
	{
		for(int i = 0; i < 3; i++) {
			openObjs[i] = transform.FindChild("Slot" + (i + 1)).FindChild("OpenSprite").gameObject;
		}
	}

	public void init(UnitLimitDialog parent, UnitCommonModel common)
	{
		this.parent = parent;
		this.common = common;
		openObjs[0].SetActive(common.isAccOpen1);
		openObjs[1].SetActive(common.isAccOpen2);
		openObjs[2].SetActive(common.isAccOpen3);
		DialogPopUpAnimation.scaleUpDialog(gameObject);
	}

	private void select(int slot, bool isOpen)
	{
		if(isOpen) {
			return;
		}
		parent.accOpenExe(slot);
		close();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void earClicked() { select(1, common.isAccOpen1); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void neckClicked() { select(2, common.isAccOpen2); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ringClicked() { select(3, common.isAccOpen3); }

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
}
