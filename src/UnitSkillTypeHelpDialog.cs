/*
 * Skill type tip popup that grows from one tenth scale on Start and destroys itself when closed.
 */
using Spine;
using UnityEngine;

/**
* @description 유닛 스킬 도움말
* @see
*/
public class UnitSkillTypeHelpDialog : MonoBehaviour 
{   
    [Beebyte.Obfuscator.SkipRename]
    private void close()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        this.transform.localScale = new Vector3(0.1f,0.1f,1);
        DialogPopUpAnimation.scaleUpDialog (gameObject, true, false);
    }
}
