// NGUI stand-in: a sprite widget that keeps its atlas, sprite name and fill; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;

	float fill = 1f;

	public float fillAmount {
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}

	// The atlases hold no sprite list (the art is missing), so any named sprite in an atlas counts.
	public bool isValid {
		get { return atlas != null && !string.IsNullOrEmpty(spriteName); }
	}

	// The size would come from the sprite's art, which is missing: the widget keeps its size.
	public void MakePixelPerfect() {
	}
}

// NGUI stand-in: an atlas component; the sprites it would hold are art the project does not have.
public class UIAtlas : MonoBehaviour {
}
