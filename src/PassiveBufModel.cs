using EVNEREN;

/// <summary>
/// The skills of one unit at one grade, one row of the passive table keyed "unitId_grade" (column
/// 2). It names the icons and names shown for the active skill and the three passives, the six buff
/// ids (columns of the buff table) that the unit runs, and which of them belong to the active skill
/// and to each passive, so that the buff takes the level of the skill it belongs to.
/// </summary>
public class PassiveBufModel
{
	public string skillIcon1;
	public string passiveIcon1;
	public string passiveIcon2;
	public string passiveIcon3;
	public string linkPassiveIcon1;
	public string linkPassiveIcon2;
	public string linkPassiveIcon3;
	public string passiveName1;
	public string passiveName2;
	public string passiveName3;

	private int _passive1Id;
	public int passive1Id { get { return (int)ServerData.xorOperateFunc(_passive1Id); } set { _passive1Id = (int)ServerData.xorOperateFunc(value); } }
	private int _passive2Id;
	public int passive2Id { get { return (int)ServerData.xorOperateFunc(_passive2Id); } set { _passive2Id = (int)ServerData.xorOperateFunc(value); } }
	private int _passive3Id;
	public int passive3Id { get { return (int)ServerData.xorOperateFunc(_passive3Id); } set { _passive3Id = (int)ServerData.xorOperateFunc(value); } }
	private int _passive4Id;
	public int passive4Id { get { return (int)ServerData.xorOperateFunc(_passive4Id); } set { _passive4Id = (int)ServerData.xorOperateFunc(value); } }
	private int _passive5Id;
	public int passive5Id { get { return (int)ServerData.xorOperateFunc(_passive5Id); } set { _passive5Id = (int)ServerData.xorOperateFunc(value); } }
	private int _passive6Id;
	public int passive6Id { get { return (int)ServerData.xorOperateFunc(_passive6Id); } set { _passive6Id = (int)ServerData.xorOperateFunc(value); } }

	/// <summary>Buff ids raised with the active skill level.</summary>
	public BetterList<int> activeBufList = new BetterList<int>();
	/// <summary>Buff ids raised with the level of passive 1, 2 and 3.</summary>
	public BetterList<int> bufList1 = new BetterList<int>();
	public BetterList<int> bufList2 = new BetterList<int>();
	public BetterList<int> bufList3 = new BetterList<int>();

	public PassiveBufModel()
	{
		passive1Id = 0;
		passive2Id = 0;
		passive3Id = 0;
		passive4Id = 0;
		passive5Id = 0;
		passive6Id = 0;
	}

	/// <summary>
	/// Columns: 0 unit id, 1 grade, 2 key, 3 active skill icon, 4-6 passive icons, 7-9 linked
	/// passive icons, 10-12 passive name keys, 13-18 buff ids, 19 buff ids of the active skill and
	/// 20-22 buff ids of each passive, separated by ';'. A name keeps the markup of the attack table:
	/// "|" is a line break, "@" a comma, "&lt;" and "&gt;" brackets.
	/// </summary>
	public void parseData(string[] token)
	{
		int i;
		int idx = 3;
		skillIcon1 = token[idx++];
		passiveIcon1 = token[idx++];
		passiveIcon2 = token[idx++];
		passiveIcon3 = token[idx++];
		linkPassiveIcon1 = token[idx++];
		linkPassiveIcon2 = token[idx++];
		linkPassiveIcon3 = token[idx++];
		passiveName1 = getName(token[idx++]);
		passiveName2 = getName(token[idx++]);
		passiveName3 = getName(token[idx++]);
		int.TryParse(token[idx++], out i); passive1Id = i;
		int.TryParse(token[idx++], out i); passive2Id = i;
		int.TryParse(token[idx++], out i); passive3Id = i;
		int.TryParse(token[idx++], out i); passive4Id = i;
		int.TryParse(token[idx++], out i); passive5Id = i;
		int.TryParse(token[idx++], out i); passive6Id = i;
		activeBufList = parseIdList(token[idx++]);
		bufList1 = parseIdList(token[idx++]);
		bufList2 = parseIdList(token[idx++]);
		bufList3 = parseIdList(token[idx++]);
	}

	private static string getName(string key)
	{
		if (string.IsNullOrEmpty(key)) {
			return string.Empty;
		}
		string name = Lang.getString(key, false);
		return name.Replace("<", "[").Replace(">", "]").Replace("|", "\n").Replace("@", ",");
	}

	private static BetterList<int> parseIdList(string cell)
	{
		BetterList<int> list = new BetterList<int>();
		string[] ids = cell.Split(';');
		for (int i = 0; i < ids.Length; i++) {
			int id;
			if (int.TryParse(ids[i], out id)) {
				list.Add(id);
			}
		}
		return list;
	}
}
