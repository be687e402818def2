/*
 * Shows a short text toast and then destroys itself. With immediatly set, the toast appears at
 * full size and Update removes it after one real second; otherwise a coroutine tweens it open and
 * closed over about 2.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class ToastManager : MonoBehaviour 
{
    UILabel label;
    UISprite bg;

    bool immediatly = false;
    float lastTime;

    void Awake()
    {
        label = GetComponentInChildren<UILabel>();
        bg = GetComponentInChildren<UISprite>();
    }

    void Update()
    {
        // Real time is used because a timeScale of 0 stalls WaitForSeconds; while the game is
        // paused, even an animated toast is removed after one second.
        if (immediatly || Time.timeScale == 0f)
        {
            float dTime = Time.realtimeSinceStartup - lastTime;

            if (1f <= dTime)
            {
                Destroy(gameObject);
            }
        }
    }
        
    public void init(string desc, bool immediatly)
    {
        this.immediatly = immediatly;
        // Turns literal backslash-n sequences into line breaks and semicolons into commas.
        desc = desc.Replace("\\n", "\n");
        desc = desc.Replace(";", ",");

        if (immediatly)
        {
            label.alpha = 1f;
            bg.height = 80;
            label.text = desc;
            lastTime = Time.realtimeSinceStartup;
        }
        else
        {
			label.alpha = 0f;
			bg.height = 1;
			label.text = desc;
            lastTime = Time.realtimeSinceStartup;
            StartCoroutine(delayDestroy());
        }
    }

    IEnumerator delayDestroy()   //toasy 없에는 코루틴
    {
        TweenHeight.Begin(bg, 0.3f, 80);

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(label.gameObject, 0.2f, 1f);

        yield return new WaitForSeconds(1.4f);

        TweenAlpha.Begin(label.gameObject, 0.3f, 0f);

        yield return new WaitForSeconds(0.2f);

        TweenHeight.Begin(bg, 0.2f, 1);

        yield return new WaitForSeconds(0.2f);

        Destroy(gameObject);
    }



}
