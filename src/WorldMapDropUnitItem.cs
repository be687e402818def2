/*
 * Shows one unit entry in a world map reward preview. Awake caches the child sprites and label by
 * name, and init then fills them from a token holding "unitid" and "dropvalue". init finds the
 * unit's base stats by unitid, builds a UnitCommonModel from that id and sets the portrait, frame,
 * type, skill-type, star sprites and name from the two. If no stats are found, the entry destroys
 * its own GameObject.
 */
using UnityEngine;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

//////////////////////////////////////////////////////////////////////
/// 월드맵 보상보기에서 보여지는 정보.
//////////////////////////////////////////////////////////////////////
[Skip]
public class WorldMapDropUnitItem : MonoBehaviour {
    // 유닛 스탯.
    public UnitBaseStatModel stat;

    // 유닛 유니크값.
    public string unitid;

    // 강화석 지급량.
    public int dropValue;

    // 유닛 스프라이트.
    private UISprite unitSprite;

    // 유닛 프레임 스프라이트.
    private UISprite frameSprite;

    // 유닛 타입 스프라이트.
    private UISprite typeSprite;

    // 스킬 타입 스프라이트.
    private UISprite skillTypeSprite;

    // 스타 스프라이트.
    private UISprite starSprite;

    // 유닛 이름.
    private UILabel nameLabel;

    // 초기화
    public void init(JToken result) {
        // Both fields stay public after init, so the unit id and drop amount remain readable by
        // other code.
        unitid = result.Value<string>("unitid");
        dropValue = result.Value<int>("dropvalue");

        // 리소스에서 당겨옴.
        stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitid] as UnitBaseStatModel;

        // The as cast leaves stat null when the entry is missing or is not a UnitBaseStatModel,
        // which sends control to the destroy branch.
        if (stat != null) {
            UnitCommonModel ucm = new UnitCommonModel();
            // Splits the id into everything except its last character and that last character, so
            // "unit12" passes "unit1" and "2".
            ucm.setEnemyInfo(unitid.Substring(0, unitid.Length - 1), unitid.Substring(unitid.Length - 1, 1), 1);

            // 매니저에서 리소스 데이터 뽑아옴.
            string attackId = unitid;
            AttackModelManager attackManager = new AttackModelManager(attackId);

            string passiveId = unitid + "_" + stat.maxGrade;
            string commonPassiveId = unitid + "_" + ucm.grade;

            PassiveBufModel passiveModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[passiveId];

            // 유닛 스프라이트 이미지 갱신.
            unitSprite.atlas = ServerData.changeStringToAtlas(stat.prefabs);
            unitSprite.spriteName = stat.prefabs;

            // 유닛 프레임 스프라이트 이미지 갱신.
            frameSprite.spriteName = "unitcard" + ucm.grade.ToString();

            // 유닛 타입 스프라이트 이미지 갱신.
            typeSprite.spriteName = stat.type;

            // 스킬 타입 스프라이트 이미지 갱신.
            if (ucm.isToggleControlUnit || ucm.isSkillToggleControlUnit) {
                skillTypeSprite.spriteName = "toggle";
            }else if (ucm.isAimControlUnit) {
                skillTypeSprite.spriteName = "aim";
            }else if (ucm.isChargingUnit) {
                skillTypeSprite.spriteName = "charge";
            }else {
                skillTypeSprite.gameObject.SetActive(false);
            }

            // 스타 스프라이트 이미지 갱신.
            starSprite.spriteName = stat.maxGrade + "Star" + ucm.grade;

            // 이름 갱신.
            nameLabel.text = ServerData.getUnitNameColor(ucm.grade) + stat.unitName; 
        } else {
            CCLog.Log("stat null : destroy gameobject");
            // Destroying the entry keeps a unit with no stats out of the preview list.
            Destroy(gameObject);
        }
    }

    // 유니티 Awake.
    private void Awake() {
        // Children are found by their direct names, and init relies on these cached references.
        unitSprite = transform.FindChild("unitSprite").GetComponent<UISprite>();
        frameSprite = transform.FindChild("frameSprite").GetComponent<UISprite>();
        typeSprite = transform.FindChild("typeSprite").GetComponent<UISprite>();
        skillTypeSprite = transform.FindChild("skillTypeSprite").GetComponent<UISprite>();
        starSprite = transform.FindChild("starSprite").GetComponent<UISprite>();
        nameLabel = transform.FindChild("nameLabel").GetComponent<UILabel>();
    }
}
