// NGUI stand-in: on a tap (the OnClick message that NGUI sends to the tapped object) sends functionName to target, or to its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour {
	public enum Trigger { OnClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() {
		if (enabled && trigger == Trigger.OnClick) {
			Send();
		}
	}

	// The receiver gets the tapped object as its argument, as NGUI passes it.
	void Send() {
		if (string.IsNullOrEmpty(functionName)) {
			return;
		}
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
