/*
 * Shows a short-lived mode banner: Awake caches two title labels and two mode roots, init writes
 * the name into the label under the chosen root and shows only that root, then a coroutine
 * destroys the whole banner after one second. Awake must run before init.
 */
using UnityEngine;
using System.Collections;

[Beebyte.Obfuscator.Skip]
public class ModeChangeManager : MonoBehaviour {

	private UILabel titleLabel;
	private UILabel titleLabel2;

	private GameObject difficultyMode;
	private GameObject normalMode;

	void Awake()
	{
		titleLabel = transform.FindChild("DifficultyMode/DifficultyPanel/LabelPanel/TitleLabel").GetComponent<UILabel>();
		titleLabel2 = transform.FindChild("NormalMode/NormalPanel/LabelPanel/TitleLabel").GetComponent<UILabel>();
		difficultyMode = transform.FindChild ("DifficultyMode").gameObject;
		normalMode = transform.FindChild ("NormalMode").gameObject;
	}

	/// <summary>
	/// The name goes to the hard-mode label when isHardmode is true, otherwise to the normal-mode
	/// label; exactly one of the two roots stays active.
	/// </summary>
	public void init(string name, bool isHardmode)
	{
		if (isHardmode){
			titleLabel.text = name;
			difficultyMode.SetActive (true);
			normalMode.SetActive (false);
		}
		else {
			titleLabel2.text = name;
			difficultyMode.SetActive (false);
			normalMode.SetActive (true);
		}

		StartCoroutine(delayClose ());
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the banner would never be
	/// destroyed.
	/// </summary>
	IEnumerator delayClose()
	{
		yield return new WaitForSeconds (1f);
		Destroy(gameObject);
	}
}
