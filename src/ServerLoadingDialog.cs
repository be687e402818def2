/*
 * Delays a loading indicator. The spinner, background and label all start hidden; while isLoading
 * is 0, Update counts down 1.5 seconds, then reveals them and sets isLoading to 1.
 */
using UnityEngine;

public class ServerLoadingDialog : MonoBehaviour {

    private SkeletonAnimation anim;
    private UISprite bgSprtie;
    private GameObject labelObj;
    private UILabel label;

    public int isLoading
    {
        get; set;
    }

    private float timer ;


	void Awake () {
        anim = transform.FindChild("anim").GetComponent<SkeletonAnimation>();
		bgSprtie = transform.FindChild("Bg").GetComponent<UISprite>();
		labelObj = transform.FindChild("Label").gameObject;
		label = transform.FindChild("Label").GetComponent<UILabel>();
		label.text = EVNEREN.Lang.getString("CL01876");
		// When the lookup gives back the key string unchanged, the label is left blank instead.
		if(label.text.CompareTo("CL01876") == 0)
		{
			label.text = string.Empty;
		}

		timer = 1.5f;
	}

	void Start () {
 		anim.gameObject.SetActive(false);
  		bgSprtie.enabled = false;
		labelObj.SetActive(false);
	}

	void Update () {

        if(isLoading == 0) {

            if(timer > 0.0f)
            {
                // Uses unscaled time, so the countdown still runs while Time.timeScale is 0.
                timer -= Time.unscaledDeltaTime;
                return;
            }

            anim.gameObject.SetActive(true);
            bgSprtie.enabled = true;
            labelObj.SetActive(true);

            isLoading = 1;
        }
	}
}
