using UnityEngine;

/// <summary>
/// The server list on the title screen. isShowDialog tells IntroAnim's back key whether the list is
/// open (close it) or the title itself is showing (ask to quit).
/// </summary>
public class ServerSelectDialog : MonoBehaviour
{
	public bool isShowDialog;

	private GameObject listPanel;

	void Awake()
	{
		listPanel = transform.FindChild("ListPanel").gameObject;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void open()
	{
		isShowDialog = true;
		listPanel.SetActive(true);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		isShowDialog = false;
		listPanel.SetActive(false);
	}
}
