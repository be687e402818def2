/*
 * Fills a rune description popup from ServerData.runeModelData. Awake caches the child widgets,
 * and init sets the icon, the grade background, the localized description, the name and the rarity
 * text. Start shrinks the object to a tenth and hands it to DialogPopUpAnimation to grow.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class RuneDescItemManager : MonoBehaviour 
{
    private UISprite itemSprite;
    private UISprite runeBgSprite;
    private UILabel descLabel;
    private UILabel nameLabel;
    private UILabel gradeLabel;

	void Awake () 
    {
        itemSprite = transform.FindChild("ItemSprite").GetComponent<UISprite>();
        runeBgSprite = transform.FindChild("itembg").GetComponent<UISprite>();
        descLabel = transform.FindChild("DescLabel").GetComponent<UILabel>();
        nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
        gradeLabel = transform.FindChild("GradeLabel").GetComponent<UILabel>();
	}

    public void init(string runeId)
    {
        // When no RuneModel is found, the widgets keep their prefab contents.
        RuneModel model = ServerData.runeModelData[runeId] as RuneModel;
        if(model != null)
        {
            itemSprite.spriteName = model.runeId;
            // The background sprite follows the grade, so grade 3 uses "grade3".
            runeBgSprite.spriteName = "grade" + model.grade;
            descLabel.text = Lang.getString(model.descCode);
            nameLabel.text = model.runeName;
            gradeLabel.text = getRareLang(model);
        }
    }

    /// <summary>
    /// Destroys the whole popup object, not just this component.
    /// </summary>
    void close()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        // Only x and y are shrunk, and z stays at 1 for the scale-up animation.
        transform.localScale = new Vector3(0.1f, 0.1f, 1);
        DialogPopUpAnimation.scaleUpDialog(gameObject);
    }

    string getRareLang(RuneModel model)
    {
        // Rarity values 1 to 5 map to fixed text codes. Any other value, including 0, leaves the
        // grade label empty.
        switch(model.rare)
        {
            case 1:
                return Lang.getString("CL01033");
            case 2:
                return Lang.getString("CL01034");
            case 3:
                return Lang.getString("CL01035");
            case 4:
                return Lang.getString("CL01037");
            case 5:
                return Lang.getString("CL01038");
            default:
                return string.Empty;
        }
    }
}
