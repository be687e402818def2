using UnityEngine;

/// <summary>
/// The one-line chat ticker's label: a tap opens the same details as the chat row.
/// </summary>
public class OneLineSystemButton : MonoBehaviour
{
	private ChatModel model;

	public void init(ChatModel model)
	{
		this.model = model;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void OnClick()
	{
		MultiSystemButton.showChatInfo(model);
	}
}
