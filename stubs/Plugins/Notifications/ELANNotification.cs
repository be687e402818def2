// Stand-in for the ELAN local notification plug-in: a notification keeps what it is given; there is no device to show it on.
using UnityEngine;

public class ELANNotification : MonoBehaviour {
	public string title;
	public string message;
	public bool useVibration;
	public bool useSound;
	public EnumTimeType delayTypeTime;
	public int delay;

	public void send() {
	}
}

public enum EnumTimeType {
	TSecond
}
