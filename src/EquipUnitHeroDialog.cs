/*
 * Looks up, once at wake-up, the hero info panel's labels, sprites and five position markers from
 * fixed child paths, and keeps them in fields for the rest of the class to fill.
 */
using UnityEngine;
using Beebyte.Obfuscator;

[Skip]
public class EquipUnitHeroDialog : MonoBehaviour {

	Transform heroInfoPanel;
	Transform animPanel;

	//장비강화 이펙트
	GameObject enchentEffectObj;
	GameObject enchentEffectObj2;
    GameObject sellButton;

    UILabel nameLabel;
    UILabel unitTypeLabel;
    UILabel skillTypeLabel;
    UILabel unitClassLabel;

    UISprite unitTypeSprite;
    UISprite skillTypeSprite;
    UISprite starSprite;

    GameObject type_tank;
    GameObject type_long;
    GameObject type_support;
    GameObject type_short;
    GameObject type_mage;

    // Use this for initialization
    void Awake () {
        // Every path below is resolved from this HeroInfo child, so it must exist before Awake
        // runs; FindChild gives null for a missing name, and the chained GetComponent or
        // gameObject access then throws.
        heroInfoPanel = transform.FindChild("HeroInfo");
        nameLabel = heroInfoPanel.FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
        unitTypeLabel = heroInfoPanel.FindChild("labelPanel").FindChild("battleType").GetComponent<UILabel>();
        skillTypeLabel = heroInfoPanel.FindChild("labelPanel").FindChild("skillType").GetComponent<UILabel>();
        unitTypeSprite = heroInfoPanel.FindChild("spritePanel").FindChild("SpriteBG/unitTypeSprite").GetComponent<UISprite>();
        skillTypeSprite = heroInfoPanel.FindChild("spritePanel").FindChild("SpriteBG/skillTypeSprite").GetComponent<UISprite>();
        starSprite = heroInfoPanel.FindChild("spritePanel").FindChild("starSprite").GetComponent<UISprite>();

        // The five markers sit under spritePanel/Position, named Tanker, Long, Support, Short and
        // Mage, and are kept as GameObjects rather than components.
        type_tank = heroInfoPanel.FindChild("spritePanel/Position/Tanker").gameObject;
        type_long = heroInfoPanel.FindChild("spritePanel/Position/Long").gameObject;
        type_support = heroInfoPanel.FindChild("spritePanel/Position/Support").gameObject;
        type_short = heroInfoPanel.FindChild("spritePanel/Position/Short").gameObject;
        type_mage = heroInfoPanel.FindChild("spritePanel/Position/Mage").gameObject;
    }

}
