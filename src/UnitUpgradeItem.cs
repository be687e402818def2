/*
 * Plays the flight of one material unit into a unit being upgraded. init builds the unit's battle
 * model from its id and grade, turns it around and sets it standing; moveObj reuses that
 * animation, so init must run first. moveObj flies the panel to the target while a marble effect
 * bounces up and back down. On arrival, moveComplete plays the hit effect and sound, and three
 * seconds later Update fades the model out over one second.
 */
using System.Collections;
using UnityEngine;
using EVNEREN;

/**
* @description 유닛 자석
* @see
*/
[Beebyte.Obfuscator.Skip]
public class UnitUpgradeItem : MonoBehaviour
{
    private GameObject childObj;
    private GameObject effectPanel;
    private GameObject levelupEffectObj;
    public UnitUpgradeDialog unitUpParent{ get; set; }
    private Newtonsoft.Json.Linq.JToken token;

    private SkeletonAnimation anim;

    private bool isDisappearing = false;
    /// <summary>
    /// Fade timer in seconds; it starts at 1 and also serves as the skeleton alpha, so the fade
    /// lasts one second once isDisappearing is set.
    /// </summary>
    private float deltaTime = 1f;

    void Awake()
    {
        childObj = transform.FindChild ("ChildPanel").gameObject;
        effectPanel = transform.FindChild ("effectPanel").gameObject;
    }

    private void clicked()
    {
    }

    public void moveObj(Vector3 targetPosition)
    {
        levelupEffectObj = NGUITools.AddChild(effectPanel, ResourceFactory.Load ("prefabs/UnitDialog/UnitLevelupMarbleEffect") as GameObject);
        anim.state.SetAnimation (0, "winer", true);
        // Bounce height in local units, drawn between 150 and 250 on each call.
        int randomRange = ServerData.randomRange(150, 250);
        // The panel travels for 1.5 seconds and then calls moveComplete. The marble rises for 0.65
        // seconds and downBall drops it for 0.85 seconds, so the bounce also ends at 1.5 seconds.
        iTween.MoveTo(effectPanel, iTween.Hash("x", targetPosition.x, "y", targetPosition.y, "z", targetPosition.z-ServerData.WorldScale, "time", 1.5f, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "moveComplete"));
        iTween.MoveTo(levelupEffectObj, iTween.Hash("y", (float)randomRange, "islocal", true, "time", 0.65f, "easetype", iTween.EaseType.easeOutCirc, "oncompletetarget", gameObject, "oncomplete", "downBall"));
    }

    private void downBall()
    {
        iTween.MoveTo(levelupEffectObj, iTween.Hash("y",0, "islocal", true,  "time", 0.85f, "easetype", iTween.EaseType.easeInCirc));
    }

    void Update()
    {
        if (isDisappearing)
        {
            // For example, 0.25 seconds into the fade the alpha is 0.75. Once the timer reaches
            // zero it is clamped, so fading stops with alpha 0.
            deltaTime -= Time.deltaTime;
            if (deltaTime <= 0)
            {
                isDisappearing = false;
                deltaTime = 0;
            }

            if(deltaTime <= 1)
                anim.skeleton.A = deltaTime;
            
        }
    }

    void moveComplete()
    {
        NGUITools.AddChild(effectPanel.gameObject, ResourceFactory.Load ("prefabs/InvenItem/InvenAcceUpgradeEffect1") as GameObject);
        StartCoroutine (delayClose());
        ServerData.playEffectSound (ResourceFactory.Load ("sound/Effect/equip_enhance") as AudioClip);
    }

    IEnumerator delayClose()
    {
        // Hides the marble as soon as the panel lands; the fade starts only after three more
        // seconds.
        levelupEffectObj.SetActive(false);
        yield return new WaitForSeconds(3f);
        isDisappearing = true;
    }

    // Initialize the object
    public void init(UnitUpgradeDialog unitUpParent, Newtonsoft.Json.Linq.JToken token)
    {
        this.unitUpParent = unitUpParent;
        this.token = token;

        // 내부 객체 생성
        string unitid = token.Value<string>("unitid");
        int grade = token.Value<int>("grade");
        // The stat table key is the unit id followed by the grade; for example, grade 3 appends
        // "3".
        string unitSerId = unitid+grade;
        UnitBaseStatModel model = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [unitSerId];
        if (model != null)
        {
            GameObject childPrefab = ResourceFactory.Load ("prefabs/battle/UNIT/" + model.prefabs) as GameObject;
            if (childPrefab != null)
            {
                GameObject childObj2 = NGUITools.AddChild(childObj,childPrefab);
                // Removes the UnitManager component from the copy, keeping only its visuals and
                // animation.
                Destroy (childObj2.GetComponent <UnitManager>());
                childObj2.GetComponentInChildren<MeshRenderer> ().sortingOrder = 5;
                childObj2.transform.localPosition = new Vector3(0, 85, 0);
                anim = childObj2.transform.FindChild("animMon").FindChild ("anim").GetComponent<SkeletonAnimation>();
            }
            // Turned 180 degrees about y so the model faces the opposite way from the prefab
            // default.
            anim.transform.localRotation = Quaternion.Euler (new Vector3(0,180,0));
            anim.state.SetAnimation (0, "stand", true);
        }

    }
}
