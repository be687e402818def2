/*
 * Plays a speech balloon: Awake freezes the animation, and init stores the text and starts a
 * sequence that plays 0.3 seconds of animation, freezes it, shows the text and returns the object
 * to CommonPool after 2.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class TextBalloonManager : MonoBehaviour
{
    SkeletonAnimation anim;
    UILabel label;

    string labelTxt;

    void Awake()
    {

        Transform panel = transform.FindChild("Panel");
        anim = panel.FindChild("Anim").GetComponent<SkeletonAnimation>();

        anim.timeScale = 0;
        label = panel.FindChild("Label").GetComponent<UILabel>();

    }

    public void init(string txt)
    {
        labelTxt = txt;
        StartCoroutine(delayShowText());
    }

    IEnumerator delayShowText()
    {
        // Without the animation nothing is shown and the object stays out of the pool.
        if (anim != null)
        {
            anim.state.SetAnimation(0, "78", false);
            anim.timeScale = 1f;
            yield return new WaitForSeconds(0.3f);
            anim.timeScale = 0f;

            label.text = labelTxt;

            yield return new WaitForSeconds(2.5f);

            CommonPool.returnToPool(gameObject);
        }
    }
}
