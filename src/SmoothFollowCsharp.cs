/*
 * Moves the camera to the target's local x and y each LateUpdate, clamped between two x limits.
 * isCameraMove is 1 while the camera follows freely and 0 while it is held at a limit. When
 * orthographicSize is exactly 1, y is forced to 0.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow CSharp")]
public class SmoothFollowCsharp : MonoBehaviour
{
    public int isCameraMove;
    public Transform target;
    public int isFollow = 0;
    public Camera followCamera;
    public float Left_limitX;
    public float Right_limitX;

    void Awake()
    {
        followCamera = transform.GetComponent<Camera>();
    }

    public void setTarget(Transform target)
    {
        this.target = target;
        isFollow = 1;
    }

    public void realeseTarget()
    {
        isFollow = 0;
        target = null;

    }

    public void limitInit(float x, float y)
    {
        // Pulls both bounds 350 units inward, e.g. limitInit(0, 2000) gives 350 to 1650.
        Left_limitX = x + 350;
        Right_limitX = y - 350;
    }

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        isCameraMove = 1;
        Vector3 pos = target.localPosition;
        if (followCamera.orthographicSize == 1)
        {
            pos.y = 0;
        }

        transform.localPosition = new Vector3(pos.x, pos.y, 0);
        if (transform.localPosition.x < Left_limitX)
        {
            isCameraMove = 0;
            transform.localPosition = new Vector3(Left_limitX, pos.y, 0);
        }
        if (transform.localPosition.x > Right_limitX)
        {
            isCameraMove = 0;
            transform.localPosition = new Vector3(Right_limitX, pos.y, 0);
        }

    }
}
