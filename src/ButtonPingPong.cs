/*
 * On start, moves the object down 5 local units and back in an endless ping-pong, each leg taking
 * 0.5 seconds.
 */
using UnityEngine;

public class ButtonPingPong : MonoBehaviour 
{
    // Use this for initialization
    void Start () {
        float localY = this.transform.localPosition.y;
        iTween.MoveTo(this.gameObject, iTween.Hash("y", localY - 5f, "time", 5f * 0.1f, "islocal", true, "easytype", iTween.EaseType.easeOutExpo, "looptype", iTween.LoopType.pingPong));
    }
}
