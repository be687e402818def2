/*
 * Plays a one-shot flight animation for a rune icon and then removes itself. init fills the icon
 * from a RuneModel and starts three iTween animations; when the move finishes, moveComplete turns
 * on the level-up effect and destroys the object 0.2 seconds later. Awake caches the child
 * widgets, so init has to run after Awake.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class RuneTweenItem : MonoBehaviour {
    private UISprite itemSprite;                                   //아이템 스프라이트.
    private UISprite bgSprite;                                     //배경스프라이트.
    
    private UILabel upgradeLabel;                                  //강화 라벨.

    private GameObject levelupeffect;

    private GameObject container;

    private void Awake()
    {
        itemSprite = transform.FindChild("container/Sprite").GetComponent<UISprite>();
        bgSprite = transform.FindChild("container/itembg").GetComponent<UISprite>();
        upgradeLabel = transform.FindChild("container/Level").GetComponent<UILabel>();

        levelupeffect = transform.FindChild("Levelupeffect").gameObject;
        container = transform.FindChild("container").gameObject;
    }

    /// <summary>
    /// Both sprites take their atlas from the rune id; the background uses the grade sprite, so
    /// grade 3 gives "grade3", and the level label shows "+N" only for levels above 0.
    /// </summary>
    public void init(RuneModel model)                               
    {
        itemSprite.atlas = ServerData.changeStringToAtlas(model.runeId);
        bgSprite.atlas = ServerData.changeStringToAtlas(model.runeId);
        itemSprite.spriteName = model.runeId;
        bgSprite.spriteName = "grade" + model.grade;
        if (model.runeLevel > 0)
        {
            upgradeLabel.text = "+" + model.runeLevel;
        }
        else
        {
            upgradeLabel.text = string.Empty;
        }

        // The integer Random.Range excludes its maximum, so the offset is 100 to 169, and about
        // half the time it is negated so the icon bobs downward instead.
        int dist = Random.Range(100, 170);              //올라가는 거리.
        if (Random.value > 0.5f)
        {
            dist *= -1;                                                     // 내려갈 때는 *-1로 주면 된다.
        }
        // Shrinks the container to 0.7 scale over one second while the whole object flies.
        iTween.ScaleTo(container,
            iTween.Hash("x", 0.7f, "y", 0.7f, "islcoal", true,
            "time", 1f, "easetype", iTween.EaseType.easeOutBack));

        // Moves the whole object to local (-830, 115) in one second and calls moveComplete on
        // itself when done; this is the only route to destroying the object.
        iTween.MoveTo(gameObject, iTween.Hash("x", -830f, "y", 115f, "time", 1f,
            "easetype",  iTween.EaseType.easeInBack, "islocal", true, "oncompletetarget",
            gameObject, "oncomplete", "moveComplete"));

        // The container keeps ping-ponging on y for the whole flight, stopping only when the
        // object is destroyed.
        iTween.MoveTo(container, iTween.Hash("y", (float)dist, "islocal", true, "time", 0.55f,"looptype",iTween.LoopType.pingPong ,
            "easetype", iTween.EaseType.easeOutSine));
    }

    /// <summary>
    /// Shows the level-up effect and starts the delayed destroy, so the effect stays visible for
    /// 0.2 seconds.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void moveComplete()
    {
        levelupeffect.SetActive(true);
        StartCoroutine(delayDestroy());
    }

    /// <summary>
    /// Waits 0.2 seconds of scaled time, then destroys this object along with its children and the
    /// effect.
    /// </summary>
    IEnumerator delayDestroy()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }
}
