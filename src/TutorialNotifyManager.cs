/*
 * Fills a text box with content, picks one of two speaker animations and a localized title. Awake
 * finds the children by name, so init depends on Awake having run first; close destroys the whole
 * object.
 */
using System;
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class TutorialNotifyManager : MonoBehaviour
{
	private Transform textbox;
	private Transform animPanel;
	private GameObject monoAnim;
	private GameObject ayudaAnim;
	private UILabel titleLabel;
	private UILabel contentLabel;

	public void init (string txt, string npc)
	{
		contentLabel.text = txt;
		// Only the exact string "mono" takes this branch; any other name, empty included, shows
		// the other animation, and a null npc throws.
		if (npc.CompareTo ("mono") == 0) {
			monoAnim.SetActive (true);
			ayudaAnim.SetActive (false);
			titleLabel.text = Lang.getString ("CL00455", false);
		} else {
			monoAnim.SetActive (false);
			ayudaAnim.SetActive (true);
			titleLabel.text = Lang.getString ("CL00456", false);
		}
	}

	private void close ()
	{
		Destroy (gameObject);
	}

	private void Awake ()
	{
		textbox = transform.FindChild ("textbox");
		animPanel = textbox.FindChild ("animPanel");
		monoAnim = animPanel.FindChild ("Mono").gameObject;
		ayudaAnim = animPanel.FindChild ("Ayuda").gameObject;
		titleLabel = textbox.FindChild ("titleLabel").GetComponent<UILabel> ();
		contentLabel = textbox.FindChild ("contentLabel").GetComponent<UILabel> ();
	}
}
