using UnityEngine;

/// <summary>
/// Asks a new player for a name after the hero choice; ok hands the name to CharacterDetailDialog,
/// which registers it with the hero.
/// </summary>
public class NameDialog : MonoBehaviour
{
	private CharacterDetailDialog parent;
	private UIInput nameInput;

	void Awake()
	{
		nameInput = transform.FindChild("NameInput").GetComponent<UIInput>();
	}

	public void init(CharacterDetailDialog parent)
	{
		this.parent = parent;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ok()
	{
		string nickname = nameInput.value.Trim();
		if(nickname.Length < 1) {
			return;
		}
		parent.requestok_complete(nickname);
		close();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		// The touch that closed the dialog is the start of the next swipe, not a swipe itself.
		parent.nameDialogCallback(Input.mousePosition);
		Destroy(gameObject);
	}
}
