// NGUI stand-in: buttons, slider, input field and the interface camera, keeping the state the game sets and reads; no device, nothing drawn.
using UnityEngine;

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;

	// Button colours are only drawn.
	public void UpdateColor(bool instant) {
	}
}

public class UIButtonScale : MonoBehaviour {
}

public class UISlider : MonoBehaviour {
	float mValue;

	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIInput : MonoBehaviour {
	public string value = "";
}

public class UICamera : MonoBehaviour {
	// What the last touch hit: the Player's touch step sets it.
	public static RaycastHit lastHit;
}

public class UIDrawCall : MonoBehaviour {
	// Frees unused draw calls in NGUI; there are none.
	public static void ReleaseInactive() {
	}
}
