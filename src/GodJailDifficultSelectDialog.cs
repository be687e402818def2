/*
 * Two-button picker where each click reports the choice to the GodJailDialogManager given to init
 * and then destroys the picker, so init must run before any click.
 */
using UnityEngine;
using Beebyte.Obfuscator;

public class GodJailDifficultSelectDialog : MonoBehaviour {

	private GodJailDialogManager parentDialog;

	public void init(GodJailDialogManager parentDialog)
	{
		this.parentDialog = parentDialog;
	}

	[SkipRename]
	private void normalClicked()
	{
		parentDialog.normalSelectCallback();

		Destroy (gameObject);
	}

	[SkipRename]
	private void difficultClicked()
	{
		parentDialog.difficultySelectCallback();

		Destroy (gameObject);
	}
}
