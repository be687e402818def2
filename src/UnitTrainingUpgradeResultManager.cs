/*
 * Shows a training-room upgrade result. init sets the room name, the effect and panel appear after
 * 2.5 seconds, and close only destroys the object after one more second.
 */
using System;
using System.Collections;
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class UnitTrainingUpgradeResultManager : MonoBehaviour
{
	private UILabel trainingRoomLabel;
	private GameObject accountLevelupEffect;
	private GameObject panel;

	private bool isClose;
		
	public UnitTrainingUpgradeResultManager()
		: base()
	{
	}

    public void init(string name)
    {
        this.trainingRoomLabel.text = name;

		this.StartCoroutine(this.delayShow());
    }

	private IEnumerator delayShow() 
	{
		yield return new WaitForSeconds(2.5f);

		this.accountLevelupEffect.SetActive(true);
		this.panel.SetActive(true);

		this.StartCoroutine(this.delayClose());
	}

	private IEnumerator delayClose() 
	{
		yield return new WaitForSeconds(1f);

		// Until this point, about 3.5 seconds after init, close does nothing, so early taps cannot
		// dismiss the result.
		this.isClose = true;
	}


    private void close()
    {
		if(this.isClose)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
    }

    private void Awake()
    {
		this.trainingRoomLabel = this.transform.FindChild("Panel").FindChild("trainingRoomLabel").GetComponent<UILabel>();
		this.accountLevelupEffect = this.transform.FindChild("AccountLevelupEffect").gameObject;
		this.panel = this.transform.FindChild("Panel").gameObject;
    }
}
