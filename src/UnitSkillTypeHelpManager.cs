/*
 * Makes a skill type icon clickable and opens the tip matching its sprite. Awake wires an OnClick
 * message to clicked on the same object. clicked maps the sprite names "toggle", "aim" and
 * "charge" to tip prefabs and adds the chosen prefab under the object named "PopUp".
 */
using System;
using Spine;
using UnityEngine;

/**
* @description 유닛 스킬 도움말
* @see
*/
public class UnitSkillTypeHelpManager : MonoBehaviour 
{
    private UISprite typeSprite;
    void Awake()
    {
        typeSprite = GetComponent<UISprite>();
        UIButtonMessage tButtonMessage = gameObject.AddComponent<UIButtonMessage>();
        tButtonMessage.target = gameObject;
        tButtonMessage.functionName  = "clicked";
        tButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
    }

    [Beebyte.Obfuscator.SkipRename]
    public void clicked()
    {
        if(typeSprite != null)
        {
            string str = typeSprite.spriteName;
            // Stays empty when the sprite name matches none of the three types.
            string prefabPath = string.Empty;

            if (str.CompareTo("toggle") == 0)
                prefabPath = "prefabs/HelpDialog/toggleSkillTip";
            else if (str.CompareTo("aim") == 0)
                prefabPath = "prefabs/HelpDialog/aimSkillTip";
            else if (str.CompareTo("charge") == 0)
                prefabPath = "prefabs/HelpDialog/chargeSkillTip";

            NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load(prefabPath) as GameObject); 
        }
    }
}
