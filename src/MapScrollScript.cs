/*
 * Scrolls five named child layers sideways every frame, each at its own rate, while a flag is set.
 * Awake looks up the children Grade1 to Grade5 and Boss by name, hides Boss, and fixes each
 * layer's rate factor. Update moves the layers only when isMove is 1, and isFront picks the
 * direction. Layers with a factor of 0 stay still, and negative factors move against layers with
 * positive factors.
 */
using UnityEngine;

public class MapScrollScript : MonoBehaviour
{
    /// <summary>
    /// Only the value 1 enables scrolling. Any other value leaves every layer where it is.
    /// </summary>
    public int isMove = 0;
    /// <summary>
    /// When this is 1, layers with positive factors move toward negative x. Any other value
    /// reverses every layer.
    /// </summary>
    public int isFront = 0;
    public Transform Grade1;
    public Transform Grade2;
    public Transform Grade3;
    public Transform Grade4;
    public Transform Grade5;
    public Transform BossBG;
    public float Grade1_Speed;
    public float Grade2_Speed;
    public float Grade3_Speed;
    public float Grade4_Speed;
    public float Grade5_Speed;
    /// <summary>
    /// Update overwrites these from localPosition before each use, so the world positions stored in
    /// Awake are never read back.
    /// </summary>
    public Vector3 Grade1Vector3;
    public Vector3 Grade2Vector3;
    public Vector3 Grade3Vector3;
    public Vector3 Grade4Vector3;
    public Vector3 Grade5Vector3;

    /// <summary>
    /// Base rate in local units per second, scaled by each layer's factor.
    /// </summary>
    public float speed;

    void Awake()
    {
        // All six children must exist under these exact names, or the accesses below throw a
        // NullReferenceException.
        Grade1 = transform.FindChild("Grade1");
        Grade2 = transform.FindChild("Grade2");
        Grade3 = transform.FindChild("Grade3");
        Grade4 = transform.FindChild("Grade4");
        Grade5 = transform.FindChild("Grade5");
        BossBG = transform.FindChild("Boss");

        BossBG.gameObject.SetActive(false);
        Grade1Vector3 = this.Grade1.position;
        Grade2Vector3 = this.Grade2.position;
        Grade3Vector3 = this.Grade3.position;
        Grade4Vector3 = this.Grade4.position;
        Grade5Vector3 = this.Grade5.position;

        // With speed 250, Grade1 moves 609.25 units per second, about 10.15 per frame at 60 fps.
        // Grade3 moves 50 units per second the opposite way.
        Grade1_Speed = 2.437f;
        Grade2_Speed = 0;
        Grade3_Speed = -0.2f;
        Grade4_Speed = -0.5f;
        Grade5_Speed = 0f;

        speed = 250;
    }

    void Start()
    {
    }

    void Update()
    {
        if (isMove == 1)
        {
            if (isFront == 1)
            {
                // localPosition returns a struct copy, so x is changed on the copy and then
                // assigned back.
                Grade1Vector3 = this.Grade1.localPosition;
                // Scaling by deltaTime keeps the distance per second the same at any frame rate.
                Grade1Vector3.x = Grade1.localPosition.x - (Time.deltaTime * (speed * Grade1_Speed));
                this.Grade1.localPosition = Grade1Vector3;

                Grade2Vector3 = this.Grade2.localPosition;
                Grade2Vector3.x = Grade2.localPosition.x - (Time.deltaTime * (speed * Grade2_Speed));
                this.Grade2.localPosition = Grade2Vector3;

                Grade3Vector3 = this.Grade3.localPosition;
                Grade3Vector3.x = Grade3.localPosition.x - (Time.deltaTime * (speed * Grade3_Speed));
                this.Grade3.localPosition = Grade3Vector3;

                Grade4Vector3 = this.Grade4.localPosition;
                Grade4Vector3.x = Grade4.localPosition.x - (Time.deltaTime * (speed * Grade4_Speed));
                this.Grade4.localPosition = Grade4Vector3;

                Grade5Vector3 = this.Grade5.localPosition;
                Grade5Vector3.x = Grade5.localPosition.x - (Time.deltaTime * (speed * Grade5_Speed));
                this.Grade5.localPosition = Grade5Vector3;
            }
            else
            {
                // This mirrors the branch above with + instead of -, giving the same rates in the
                // opposite direction.
                Grade1Vector3 = this.Grade1.localPosition;
                Grade1Vector3.x = Grade1.localPosition.x + (Time.deltaTime * (speed * Grade1_Speed));
                this.Grade1.localPosition = Grade1Vector3;

                Grade2Vector3 = this.Grade2.localPosition;
                Grade2Vector3.x = Grade2.localPosition.x + (Time.deltaTime * (speed * Grade2_Speed));
                this.Grade2.localPosition = Grade2Vector3;

                Grade3Vector3 = this.Grade3.localPosition;
                Grade3Vector3.x = Grade3.localPosition.x + (Time.deltaTime * (speed * Grade3_Speed));
                this.Grade3.localPosition = Grade3Vector3;

                Grade4Vector3 = this.Grade4.localPosition;
                Grade4Vector3.x = Grade4.localPosition.x + (Time.deltaTime * (speed * Grade4_Speed));
                this.Grade4.localPosition = Grade4Vector3;

                Grade5Vector3 = this.Grade5.localPosition;
                Grade5Vector3.x = Grade5.localPosition.x + (Time.deltaTime * (speed * Grade5_Speed));
                this.Grade5.localPosition = Grade5Vector3;
            }
        }
    }
}
