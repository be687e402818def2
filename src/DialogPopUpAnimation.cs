using UnityEngine;

/// <summary>
/// The pop-in that dialogs play when they open: the dialog grows from a tenth of its size to full
/// size. isFromSmall shrinks it first (callers that set the small scale themselves pass it too);
/// ignoreTimeScale lets it play while a battle is paused.
/// </summary>
public class DialogPopUpAnimation
{
	public static void scaleUpDialog(GameObject dialog, bool isFromSmall = true, bool ignoreTimeScale = false)
	{
		if(isFromSmall) {
			dialog.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		}
		iTween.ScaleTo(dialog, iTween.Hash("x", 1, "y", 1, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "ignoretimescale", ignoreTimeScale));
	}
}
