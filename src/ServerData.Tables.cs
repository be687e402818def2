using System.Collections;
using UnityEngine;

namespace EVNEREN
{
	/// <summary>
	/// The data tables: FileDecryptManager fills the hashes from the csv files (keys as its parsers
	/// give them), the screens read them; and the names, colours and sprites derived from them.
	/// </summary>
	public partial class ServerData
	{
		/// <summary>atkdata: unit id + attack number -> AttackModel.</summary>
		public static Hashtable unitidAtkNum2AttackModelHash = new Hashtable();
		/// <summary>unitdata: unit id + grade -> UnitBaseStatModel.</summary>
		public static Hashtable unitidGrade2UnitBaseStatModelHash = new Hashtable();
		/// <summary>itemdata: item id -> BaseItemModel.</summary>
		public static Hashtable itemId2BaseItemModelHash = new Hashtable();
		/// <summary>bufdata: buff id -> BufCompnentData.</summary>
		public static Hashtable bufid2BufComponentDataHash = new Hashtable();
		/// <summary>unitpassive: unit id + grade -> PassiveBufModel.</summary>
		public static Hashtable unitid2PassiveBufModelHash = new Hashtable();
		/// <summary>weaponenchantdata: unit id + enchant level -> MarkItemModel.</summary>
		public static Hashtable unitidEnchantLevel2MarkItemModelHash = new Hashtable();
		public static Hashtable unitidEnchantLevel2ArmorEquipItemModelHash = new Hashtable();
		/// <summary>contentdesc: help key -> text.</summary>
		public static Hashtable contentDescDataHasg = new Hashtable();

		/// <summary>The player's items: item id -> InvenItemModel.</summary>
		public static Hashtable myInvenHash = new Hashtable();
		/// <summary>The player's accessories: accessory id -> InvenAccessoryModel.</summary>
		public static Hashtable myInvenAcceHash = new Hashtable();
		/// <summary>Rune id -> RuneModel.</summary>
		public static Hashtable runeModelData = new Hashtable();

		/// <summary>Unit experience by [grade - 1, level].</summary>
		public static long[,] expTable = new long[0, 0];
		/// <summary>Rune experience by [grade - 1, rarity - 1, level].</summary>
		public static int[,,] runeExpTable = makeRuneExpTable(6, 3, 15);
		/// <summary>Equipment experience by grade.</summary>
		public static int[] equipitemExpTable = makeTable(8, 100, 2f);
		/// <summary>Equipment level-up gold by level, one table per equipment grade.</summary>
		public static int[] equipitemLevelupGoldTable = makeTable(31, 100, 1.1f);
		public static int[] equipitemLevelupGoldTable2 = makeTable(31, 200, 1.1f);
		public static int[] equipitemLevelupGoldTable3 = makeTable(31, 400, 1.1f);
		public static int[] equipitemLevelupGoldTable4 = makeTable(31, 800, 1.1f);
		public static int[] equipitemLevelupGoldTable5 = makeTable(31, 1600, 1.1f);
		public static int[] equipitemLevelupGoldTable6 = makeTable(31, 3200, 1.1f);

		/// <summary>
		/// A growing table: first, then each entry rate times the one before.
		/// </summary>
		private static int[] makeTable(int length, int first, float rate)
		{
			int[] table = new int[length];
			float value = first;
			for (int i = 0; i < length; i++) {
				table[i] = (int)value;
				value *= rate;
			}
			return table;
		}

		private static int[,,] makeRuneExpTable(int grades, int rarities, int levels)
		{
			int[,,] table = new int[grades, rarities, levels];
			for (int g = 0; g < grades; g++) {
				for (int r = 0; r < rarities; r++) {
					for (int l = 0; l < levels; l++) {
						table[g, r, l] = (g + 1) * (r + 1) * (l + 1) * 10;
					}
				}
			}
			return table;
		}

		#region stats
		/// <summary>
		/// Stats shown as a percentage (rates, resistances, speed).
		/// </summary>
		public static bool statePercent(string state)
		{
			switch (state) {
			case "cri":
			case "cri_dam":
			case "ignore_rate":
			case "weak":
			case "vamp":
			case "atk_speed":
			case "dot_reg":
			case "stun_reg":
			case "debuf_reg":
			case "reg_ignore":
			case "pierce_reg":
			case "cancel_reg":
			case "skilldamage":
			case "skillcooltime_down":
			case "need_mana_down":
				return true;
			}
			return false;
		}

		/// <summary>
		/// The stat's name in the language table (its key there is the stat id).
		/// </summary>
		public static string changeStateName(string state)
		{
			return Lang.getString(state);
		}

		/// <summary>
		/// The shown value of a stat: percentage stats are stored as fractions (0.05 shows 5).
		/// </summary>
		public static float changeStateValue(string state, float value)
		{
			return statePercent(state) ? value * 100f : value;
		}

		/// <summary>
		/// The shown increase of a stat; hit and evade are stored as fractions of a hundred points.
		/// </summary>
		public static float changeStateIncValue(string state, float value)
		{
			if (state == "hit" || state == "evade") {
				return value * 100f;
			}
			return changeStateValue(state, value);
		}
		#endregion

		#region names, colours and sprites
		/// <summary>
		/// The atlas an icon id is drawn from: unit ids (L..., C0001 to C0020 in Unit1, C0021 to
		/// C0045 in Unit2, the rest in Unit3), table items in StuffItemIcon, anything else (gold,
		/// ruby, tickets) in DialogIcon.
		/// </summary>
		public static UIAtlas changeStringToAtlas(string id)
		{
			string path = "prefabs/atlas/DialogIcon";
			if (!string.IsNullOrEmpty(id)) {
				if (id[0] == 'L') {
					path = "prefabs/atlas/Unit1";
				}
				else if (id.Length > 1 && id[0] == 'C' && char.IsDigit(id[1])) {
					if (id.CompareTo("C0021") < 0) {
						path = "prefabs/atlas/Unit1";
					}
					else if (id.CompareTo("C0046") < 0) {
						path = "prefabs/atlas/Unit2";
					}
					else {
						path = "prefabs/atlas/Unit3";
					}
				}
				else if (itemId2BaseItemModelHash.ContainsKey(id)) {
					path = "prefabs/atlas/StuffItemIcon";
				}
			}
			GameObject atlas = ResourceFactory.Load(path) as GameObject;
			return atlas != null ? atlas.GetComponent<UIAtlas>() : null;
		}

		/// <summary>
		/// An item's grade: the table's, else the id's last digit.
		/// </summary>
		private static int getItemGrade(string itemId)
		{
			BaseItemModel model = itemId != null ? itemId2BaseItemModelHash[itemId] as BaseItemModel : null;
			if (model != null) {
				return model.grade;
			}
			if (!string.IsNullOrEmpty(itemId) && char.IsDigit(itemId[itemId.Length - 1])) {
				return itemId[itemId.Length - 1] - '0';
			}
			return 1;
		}

		public static string getItemGradeFrame(string itemId)
		{
			return "itemFrame" + getItemGrade(itemId);
		}

		public static string getItemGradeName(string itemId)
		{
			return getItemGradeName(getItemGrade(itemId));
		}

		public static string getItemGradeName(int grade)
		{
			return Lang.getString("GRADE_" + grade);
		}

		private static readonly string[] gradeColors = { "ffffff", "ffffff", "6fd46f", "5ab4ff", "c77dff", "ffb14a", "ff5a5a", "ffe65a" };

		private static string gradeColor(int grade)
		{
			return gradeColors[Mathf.Clamp(grade, 0, gradeColors.Length - 1)];
		}

		/// <summary>
		/// The NGUI colour code that starts a name in its grade's colour.
		/// </summary>
		public static string getUnitGradeColor(int grade)
		{
			return "[" + gradeColor(grade) + "]";
		}

		public static string getUnitNameColor(int grade)
		{
			return getUnitGradeColor(grade);
		}

		public static string getUnitNicknameColor(int grade)
		{
			return getUnitGradeColor(grade);
		}

		public static Color getUnitOutLineColor(int grade)
		{
			string hex = gradeColor(grade);
			return new Color(System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f,
				System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f,
				System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f, 1f);
		}

		/// <summary>
		/// Colours an item frame by grade; the sprite's atlas must be set first.
		/// </summary>
		public static void setOutLineCol(UISprite sprite, int grade)
		{
			sprite.color = getUnitOutLineColor(grade);
		}

		/// <summary>
		/// The position type's name (1 front, 2 middle, 3 back, ...).
		/// </summary>
		public static string getUnitTypeName(string type)
		{
			return Lang.getString("UNITTYPE_" + type);
		}

		public static string getUnitClassName(int sex)
		{
			return Lang.getString("UNITCLASS_" + sex);
		}

		public static string getUnitClassSpriteName(int sex)
		{
			return "class_" + sex;
		}

		public static string getRuneSlotBgSpriteName(string slot)
		{
			return "runeSlotBg" + slot;
		}

		public static string getRuneSlotStarSpriteName(string slot)
		{
			return "runeSlotStar" + slot;
		}

		/// <summary>
		/// The PvP tier's name; tier 0 is the lowest.
		/// </summary>
		public static string getPvpName(int tier)
		{
			return Lang.getString("PVPTIER_" + tier);
		}

		public static string getPvpTierNameForTapjoy(int tier)
		{
			return "TIER" + tier;
		}

		/// <summary>
		/// The text of a unit's passive (1 to 3): its name, then its buff's description with the
		/// values at the unit's passive level.
		/// </summary>
		public static string makePassiveDesc(PassiveBufModel passive, UnitBaseStatModel stat, UnitCommonModel common, int index)
		{
			string name;
			int bufId;
			int level;
			switch (index) {
			case 1: name = passive.passiveName1; bufId = passive.passive1Id; level = common.passiveLevel1; break;
			case 2: name = passive.passiveName2; bufId = passive.passive2Id; level = common.passiveLevel2; break;
			default: name = passive.passiveName3; bufId = passive.passive3Id; level = common.passiveLevel3; break;
			}
			string text = Lang.getString(name);
			BufCompnentData buf = bufid2BufComponentDataHash[bufId.ToString()] as BufCompnentData;
			if (buf != null) {
				int up = Mathf.Max(level - 1, 0);
				float value = buf.value1 + buf.valueUp1 * up;
				float duration = buf.duration + buf.durationUp * up;
				float rate = buf.successRate + buf.successRateUp * up;
				text += "\n\n" + LangFormatString.buffFormatString(Lang.getString(buf.desc),
					(value * 100f).ToString(), duration.ToString(), (rate * 100f).ToString());
			}
			return text;
		}
		#endregion
	}
}
