/*
 * Measures frame rate by counting frames up to 10 and back down. It samples
 * Time.timeSinceLevelLoad each time the count reaches 0 or 10, so fps is 10 divided by the seconds
 * those ten frames took.
 */
using UnityEngine;

public class FrameChecker : MonoBehaviour
{
    private float current;
    private float previous1;
    private int count;
    private float fps;
    private bool isIncrement = true;

    // 스크립트 기본 제공 함수 ---
    void Start()
    {
		// Deactivating the parent also stops this child's Update until the parent is activated
		// again.
		this.transform.parent.gameObject.SetActive(false);
    }
    //--------------------------

    void Update()
    {
        if (isIncrement)
        {
            count++;
            if (count == 10)
            {
                isIncrement = false;
            }
        }
        else
        {
            count--;

            if (count == 0)
            {
                isIncrement = true;
            }
        }

        string str = string.Empty;

        for (int i = 0; i < count; i++)
        {
            str += "0";
        }

        if (count == 0 || count == 10)
        {
            previous1 = current;
            current = Time.timeSinceLevelLoad;

            // Example: ten frames spanning 0.2 s give 10 / 0.2 = 50.
            fps = 10 / (current - previous1);
        }
    }
}
