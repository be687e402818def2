using UnityEngine;

/// <summary>
/// The top-bar buttons of a dialog (see InterfaceFuncManager) run the town interface's own handlers;
/// obj, the dialog, is where the shop returns to. Nothing happens outside the town.
/// </summary>
public class InterfaceFunction
{
	private static InterfaceManager getInterface()
	{
		GameObject obj = GameObject.Find("Interface");
		return obj != null ? obj.GetComponent<InterfaceManager>() : null;
	}

	public static void accountClicked(GameObject obj)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.accountClicked();
		}
	}

	public static void accountClickedOption(GameObject obj)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.accountClickedOption();
		}
	}

	public static void staminaClicked(GameObject obj)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.stageStaminaClicked(obj);
		}
	}

	public static void cashClicked(GameObject obj, float z)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.stageCashClicked(obj);
		}
	}

	public static void goldClicked(GameObject obj)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.goldClicked(obj);
		}
	}

	public static void messageButtonClicked(GameObject obj)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.messageButtonClicked();
		}
	}

	public static void chatClicked(GameObject obj)
	{
		InterfaceManager im = getInterface();
		if (im != null) {
			im.chatClicked();
		}
	}
}
