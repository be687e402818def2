/*
 * Animates a copy of an accessory slot flying to a target point during an upgrade. init runs right
 * after the object is added and sets childObj and targetGlobalPos, which Start then reads. Start
 * scales the inner child, moves the root to the target over one second and bobs the child
 * vertically. When the move ends, moveComplete plays a sound, swaps the child for the level-up
 * effect, sends tweenCompleteCallback to the source object and destroys itself 0.2 seconds later.
 */
using UnityEngine;
using System;
using System.Collections;
using EVNEREN;

public class InvenAcceItemTweenItem : MonoBehaviour {
    private GameObject callbackTarget;
    private GameObject childObj;
    private GameObject effectObj;
    private UISprite frameImg;
    private Vector3 targetGlobalPos;

    public void init(GameObject callbackObj, String level, int grade, string ImageName, Vector3 targetGlobalPos) {
        this.callbackTarget = callbackObj;
        this.targetGlobalPos = targetGlobalPos;
        Transform t = this.transform;
        // Child 0 is the part that bobs and is hidden at the end; the frame is tinted with the
        // grade's outline colour.
        childObj = t.GetChild(0).gameObject;
        Transform container = t.FindChild("container");
        container.FindChild("Level").GetComponent<UILabel>().text = level;
        container.FindChild("Sprite").GetComponent<UISprite>().atlas = ServerData.changeStringToAtlas(ImageName);
        container.FindChild("Sprite").GetComponent<UISprite>().spriteName = ImageName;

        Color c = ServerData.getUnitOutLineColor(grade);
        container.FindChild("frame").GetComponent<UISprite>().color = c;
        effectObj = t.FindChild("Levelupeffect").gameObject;
        effectObj.SetActive(false);
    }

    private void Start() {
        // Bob height is 100 to 169 local units, since the integer Range excludes its maximum, and
        // is negated half the time, so 130 becomes -130.
        int randomFloat = UnityEngine.Random.Range(100, 170);
        if (UnityEngine.Random.value > 0.5f) {
            randomFloat *= -1;
        }

        iTween.ScaleTo(childObj, iTween.Hash("x", 0.7f, "y", 0.7f, "islcoal", true, "time", 1f, "easetype",
            iTween.EaseType.easeOutBack));

        iTween.MoveTo(gameObject, iTween.Hash("x", targetGlobalPos.x, "y", targetGlobalPos.y, "time", 1f,
            "easetype", iTween.EaseType.easeInBack, "oncompletetarget", gameObject, "oncomplete", "moveComplete"));

        iTween.MoveTo(childObj, iTween.Hash("y", (float)randomFloat, "islocal", true, "time", 0.45f, "looptype",
            iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeOutSine));
    }
    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void moveComplete() {
        ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/enhance_item_get") as AudioClip, 1.0f);
        effectObj.SetActive(true);
        childObj.SetActive(false);
        StartCoroutine(delayDestroy());
        // DontRequireReceiver lets a target without that method be skipped without an error.
        callbackTarget.SendMessage("tweenCompleteCallback", SendMessageOptions.DontRequireReceiver);
    }
    private IEnumerator delayDestroy() {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }
}
