/*
 * Shows a skill's icon, name and description. Awake caches the sprite and two labels, init fills
 * them, and close destroys the object; init must follow Awake.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

[SkipAttribute]
public class SkillDescDialog : MonoBehaviour
{
    UISprite skillSprite;
    UILabel nameLabel;
    UILabel descLabel;

    public void init(string skillname, string name, string desc)
    {
        // The icon is set by sprite name within the sprite's current atlas.
        skillSprite.spriteName = skillname;
        nameLabel.text = name;
        descLabel.text = desc;
    }
    
    void Awake()
    {
        skillSprite = transform.FindChild("SkillSprite").GetComponent<UISprite>();
        nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
        descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
    }

    void close()
    {
        Destroy(gameObject);
    }
}
