/*
 * Shows the banner for a special dungeon floor. Awake caches the labels, gauge and clear markers
 * and hides the banner. init writes the floor title and spawns the hero's model as a figure. It
 * then moves the figure and fills the gauge over 1.7 seconds, and shows the banner. firstInit
 * instead writes a wave title and shows the banner without a figure. delete destroys the banner
 * after 0.2 seconds.
 */
using System.Collections;
using UnityEngine;
using EVNEREN;

[Beebyte.Obfuscator.SkipAttribute]
public class SpecialDungeonStep : MonoBehaviour
{

    UILabel stepLabel;
    UILabel stepLabel2;
    GameObject anim;

    UISlider gageBar;

    GameObject clear1;
    GameObject clear2;
    GameObject clear3;
    GameObject clear4;

    GameObject clear5;

    // Use this for initialization
    void Awake()
    {
        Transform trans = transform;

        stepLabel = trans.FindChild("stepLabel").GetComponent<UILabel>();
        stepLabel2 = trans.FindChild("stepLabel2").GetComponent<UILabel>();
        gageBar = trans.FindChild("gageBar").GetComponent<UISlider>();
        clear1 = trans.FindChild("clear1").gameObject;
        clear2 = trans.FindChild("clear2").gameObject;
        clear3 = trans.FindChild("clear3").gameObject;
        clear4 = trans.FindChild("clear4").gameObject;
        clear5 = trans.FindChild("clear5").gameObject;

        // A duration of 0 sets alpha to 0 at once, so the banner stays invisible until init or
        // firstInit sets it back to 1.
        TweenAlpha.Begin(gameObject, 0, 0);
    }

    public void init(string titleCode, int floor)
    {
        string temp = Lang.getString(titleCode);
        // Floors 1 to 3 get a localized suffix. Any other floor gets its number, so floor 4 gives
        // the title followed by " 4".
        switch (floor)
        {
            case 1:
                temp += " " + Lang.getString("TP20242");
                break;
            case 2:
                temp += " " + Lang.getString("TP20243");
                break;
            case 3:
                temp += " " + Lang.getString("TP20244");
                break;
            default:
                temp += " " + floor;
                break;
        }
        stepLabel.text = temp;


        string unitPath = null;


        // A costume id takes precedence; otherwise the prefab path comes from the hero's base stat
        // model.
        if (!string.IsNullOrEmpty(ServerData.heroCostumeid))
        {
            unitPath = ServerData.heroCostumeid;
        }
        else
        {
            UnitBaseStatModel model = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[ServerData.heroid];
            if (model != null)
            {
                unitPath = model.prefabs;
            }
        }

        anim = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battle/UNIT/" + unitPath) as GameObject);
        // The UnitManager is stripped from the spawned copy, and a UnitClickedEvent is added in
        // its place for the stageInit call below.
        Destroy(anim.GetComponent<UnitManager>());

        var uce = anim.AddComponent<UnitClickedEvent>();

        float startX = 0;
        float endX = 0;
        float gageBarStart = 0;
        float gageBarEnd = 0;

        // Each floor covers a third of the track: x -273 to -84 with gauge 0 to 0.33, then -84 to
        // 95 with 0.33 to 0.66, then 95 to 272 with 0.66 to 1. Earlier floors show their clear
        // markers. Any other floor leaves every value at 0, so the figure stays at x 0 and the
        // markers keep their state.
        switch (floor)
        {
            case 1:
                startX = -273;
                endX = -84;
                gageBarStart = 0;
                gageBarEnd = 0.33f;

                gageBar.value = 0;

                clear1.SetActive(false);
                clear2.SetActive(false);
                clear3.SetActive(false);
                clear4.SetActive(false);
                clear5.SetActive(false);

                break;

            case 2:

                startX = -84;
                endX = 95;
                gageBarStart = 0.33f;
                gageBarEnd = 0.66f;

                gageBar.value = (float)1 / 5;

                clear1.SetActive(true);
                clear2.SetActive(false);
                clear3.SetActive(false);
                clear4.SetActive(false);
                clear5.SetActive(false);
                break;

            case 3:
                startX = 95;
                endX = 272;
                gageBarStart = 0.66f;
                gageBarEnd = 1;

                gageBar.value = (float)1 / 5 * 2;

                clear1.SetActive(true);
                clear2.SetActive(true);
                clear3.SetActive(false);
                clear4.SetActive(false);
                clear5.SetActive(false);
                break;
        }

        anim.transform.localPosition = new Vector3(startX, -110, -20);
        anim.transform.localScale = new Vector3(1, 1, 1);
        ServerData.SetLayerRecursively(anim, 11);

        uce.stageInit();

        iTween.MoveTo(anim,
            iTween.Hash("x", endX,
                "islocal", true,
                "easeType", "linear",
                "time", 1.7f
            ));

        // Tweens a plain number, and every update hands the current value to gageBarFunc. That
        // function writes it to the slider, so the gauge fills in step with the figure's 1.7
        // second move.
        iTween.ValueTo(gameObject, iTween.Hash("from", gageBarStart,
            "to", gageBarEnd,
            "time", 1.7f,
            "easeType", "linear",
            "onupdatetarget", gameObject,
            "onupdate", "gageBarFunc"));


        // A duration of 0 shows the banner at full opacity at once while the movement tweens run.
        TweenAlpha.Begin(gameObject, 0, 1);

        ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/go_today_dungeon") as AudioClip, 1);
    }

    void gageBarFunc(float temp)
    {
        gageBar.value = temp;
    }

    public void firstInit(int wave)
    {
        // Puts the wave number into the CL00236 template. The second label gets CL00292.
        stepLabel.text = LangFormatString.formatString(Lang.getString("CL00236"), new string[] { wave + "" });
        stepLabel2.text = Lang.getString("CL00292");
        TweenAlpha.Begin(gameObject, 0, 1);
    }

    public void delete()
    {
        // Destroys the banner after a 0.2 second delay rather than at once.
        StartCoroutine(delayTween());
    }
    IEnumerator delayTween()
    {
        yield return new WaitForSeconds(0.2f);
        UnityEngine.Object.Destroy(gameObject);
    }
}
