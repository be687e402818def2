using UnityEngine;

/// <summary>
/// The store review request popup: ok sends the caller's method (which opens the store page), close
/// just closes.
/// </summary>
public class ReviewManager : MonoBehaviour
{
	private GameObject target;
	private string func;

	public void init(GameObject target, string func)
	{
		this.target = target;
		this.func = func;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void ok()
	{
		Destroy(gameObject);
		target.SendMessage(func, SendMessageOptions.DontRequireReceiver);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
}
