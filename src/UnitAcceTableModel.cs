/*
 * Holds the accessory cost and experience tables that init parses from a server JSON result. The
 * tables come in two families. The plain tables serve accessory types above 3 and the "real"
 * tables serve types 3 and below, and getGradeExp and getMaxExp pick the family by that rule.
 * Table sizes come from ServerData.ACCESSORYMAXGRADE and ACCESSORYMAXLEVEL, and JSON keys are
 * strings such as "2_4" (grade 2, level 4) or "2". init must run before any lookup, and calling it
 * again rebuilds every table and list.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using EVNEREN;

public class UnitAcceTableModel
{
	/// <summary>
	/// The per-grade gem lists for non-accessory upgrades have ACCESSORYMAXGRADE + 1 entries.
	/// </summary>
	public BetterList<int> upgradeNormalGemList;

	public BetterList<int> upgradeEliteGemList;

	public BetterList<int> upgradeDiscipleGemList;

	public BetterList<int> upgradeMultiGemList;

	/// <summary>
	/// The accessory gem lists have ACCESSORYMAXGRADE entries, one fewer than the lists above.
	/// </summary>
	public BetterList<int> upgradeAcceNormalGemList;

	public BetterList<int> upgradeAcceEliteGemList;

	public BetterList<int> upgradeAcceDiscipleGemList;

	/// <summary>
	/// Maps a gem id string to its count, rebuilt from "upgeminven" on each init.
	/// </summary>
	public Hashtable upgradeGemInven;

	public int acceUpStoneExp;

	public int[,] upgGoldTable
	{
		get;
		set;
	}

	/// <summary>
	/// Both exp tables are fixed at 7 by 6, so init's loops stay in range only while
	/// ACCESSORYMAXGRADE is at most 6 and ACCESSORYMAXLEVEL is at most 5.
	/// </summary>
	public int[,] acceExpTable = new int[7, 6];

	public int[,] realAccUpgGoldTable
	{
		get;
		set;
	}

	public int[,] realAcceExpTable = new int[7, 6];

	public int[] tradeGoldTable
	{
		get;
		set;
	}

	public int[] realAccTradeGoldTable
	{
		get;
		set;
	}

	public int[] evolveGoldTable
	{
		get;
		set;
	}

	public int[] realAccEvolveGoldTable
	{
		get;
		set;
	}

	public int[] gradeExpTable
	{
		get;
		set;
	}

	public int[] realAccGradeExpTable
	{
		get;
		set;
	}

	public int[] releaseCashTable
	{
		get;
		set;
	}

	public int[] expansionCashTable
	{
		get;
		set;
	}

	/// <summary>
	/// Every loop bound below is either inclusive (grade 0 through max) or exclusive (0 through max
	/// - 1) and matches the array size chosen here. For example, with a max grade of 5 the trade
	/// and evolve tables read keys "0" to "4", while the grade exp and release tables read "0" to
	/// "5".
	/// </summary>
	public void init(JToken result)
	{
		int maxExpansion = result.Value<int>("maxexpansion");
		int baseExpansion = result.Value<int>("baseexpansion");
		int maxLevel = ServerData.ACCESSORYMAXLEVEL;
		int maxGrade = ServerData.ACCESSORYMAXGRADE;
		this.upgGoldTable = new int[maxGrade + 1, maxLevel + 1];
		this.realAccUpgGoldTable = new int[maxGrade + 1, maxLevel + 1];
		this.tradeGoldTable = new int[maxGrade];
		this.realAccTradeGoldTable = new int[maxGrade];
		this.evolveGoldTable = new int[maxGrade];
		this.realAccEvolveGoldTable = new int[maxGrade];
		this.gradeExpTable = new int[maxGrade + 1];
		this.realAccGradeExpTable = new int[maxGrade + 1];
		this.releaseCashTable = new int[maxGrade + 1];
		JToken value = result.Value<JToken>("acceExpTable");
		// Grade-by-level tables are keyed "grade_level", so grade 1, level 3 reads "1_3".
		for (int i = 0; i <= maxGrade; i++)
		{
			for (int j = 0; j <= maxLevel; j++)
			{
				this.acceExpTable[i, j] = value.Value<int>(i + "_" + j);
			}
		}
		value = result.Value<JToken>("realAcceExpTable");
		for (int k = 0; k <= maxGrade; k++)
		{
			for (int l = 0; l <= maxLevel; l++)
			{
				this.realAcceExpTable[k, l] = value.Value<int>(k + "_" + l);
			}
		}
		value = result.Value<JToken>("upg_goldtable");
		for (int m = 0; m <= maxGrade; m++)
		{
			for (int n = 0; n <= maxLevel; n++)
			{
				this.upgGoldTable[m, n] = value.Value<int>(m + "_" + n);
			}
		}
		value = result.Value<JToken>("realacc_upg_goldtable");
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			for (int level = 0; level <= maxLevel; level++)
			{
				this.realAccUpgGoldTable[grade, level] = value.Value<int>(grade + "_" + level);
			}
		}
		value = result.Value<JToken>("releaseCashTable");
		for (int grade = 0; grade < maxGrade + 1; grade++)
		{
			this.releaseCashTable[grade] = value.Value<int>(grade.ToString());
		}
		value = result.Value<JToken>("com_goldtable");
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.tradeGoldTable[grade] = value.Value<int>(grade + string.Empty);
		}
		value = result.Value<JToken>("realAccComGoldTableObj");
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.realAccTradeGoldTable[grade] = value.Value<int>(grade + string.Empty);
		}
		value = result.Value<JToken>("evolveGoldTableObj");
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.evolveGoldTable[grade] = value.Value<int>(grade + string.Empty);
		}
		value = result.Value<JToken>("realAccEvolveGoldTableObj");
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.realAccEvolveGoldTable[grade] = value.Value<int>(grade + string.Empty);
		}
		value = result.Value<JToken>("gradeExpTable");
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			this.gradeExpTable[grade] = value.Value<int>(grade + string.Empty);
		}
		value = result.Value<JToken>("realAccGradeExpTable");
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			this.realAccGradeExpTable[grade] = value.Value<int>(grade + string.Empty);
		}
		// Each expansion step covers 5 slots, so a max of 100 and a base of 50 give 10 entries
		// keyed "0" to "9". Integer division drops any remainder.
		int expansionCount = (maxExpansion - baseExpansion) / 5;
		this.expansionCashTable = new int[expansionCount];
		value = result.Value<JToken>("expansionCashTable");
		for (int slot = 0; slot < expansionCount; slot++)
		{
			this.expansionCashTable[slot] = value.Value<int>(slot + string.Empty);
		}
		value = result.Value<JToken>("upgemnormaltable");
		// The old list is cleared before it is replaced, and this same pattern repeats for every
		// gem list below.
		if (this.upgradeNormalGemList != null)
		{
			this.upgradeNormalGemList.Clear();
			this.upgradeNormalGemList = null;
		}
		this.upgradeNormalGemList = new BetterList<int>();
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			this.upgradeNormalGemList.Add(value.Value<int>(grade.ToString()));
		}
		value = result.Value<JToken>("upgemelitetable");
		if (this.upgradeEliteGemList != null)
		{
			this.upgradeEliteGemList.Clear();
			this.upgradeEliteGemList = null;
		}
		this.upgradeEliteGemList = new BetterList<int>();
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			this.upgradeEliteGemList.Add(value.Value<int>(grade.ToString()));
		}
		value = result.Value<JToken>("upgemdiscipletable");
		if (this.upgradeDiscipleGemList != null)
		{
			this.upgradeDiscipleGemList.Clear();
			this.upgradeDiscipleGemList = null;
		}
		this.upgradeDiscipleGemList = new BetterList<int>();
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			this.upgradeDiscipleGemList.Add(value.Value<int>(grade.ToString()));
		}
		value = result.Value<JToken>("upgemmultitable");
		if (this.upgradeMultiGemList != null)
		{
			this.upgradeMultiGemList.Clear();
			this.upgradeMultiGemList = null;
		}
		this.upgradeMultiGemList = new BetterList<int>();
		for (int grade = 0; grade <= maxGrade; grade++)
		{
			this.upgradeMultiGemList.Add(value.Value<int>(grade.ToString()));
		}
		if (this.upgradeGemInven != null)
		{
			this.upgradeGemInven.Clear();
			this.upgradeGemInven = null;
		}
		value = result.Value<JToken>("acceupgemnormaltable");
		if (this.upgradeAcceNormalGemList != null)
		{
			this.upgradeAcceNormalGemList.Clear();
			this.upgradeAcceNormalGemList = null;
		}
		this.upgradeAcceNormalGemList = new BetterList<int>();
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.upgradeAcceNormalGemList.Add(value.Value<int>(grade.ToString()));
		}
		value = result.Value<JToken>("acceupgemelitetable");
		if (this.upgradeAcceEliteGemList != null)
		{
			this.upgradeAcceEliteGemList.Clear();
			this.upgradeAcceEliteGemList = null;
		}
		this.upgradeAcceEliteGemList = new BetterList<int>();
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.upgradeAcceEliteGemList.Add(value.Value<int>(grade.ToString()));
		}
		value = result.Value<JToken>("acceupgemdiscipletable");
		if (this.upgradeAcceDiscipleGemList != null)
		{
			this.upgradeAcceDiscipleGemList.Clear();
			this.upgradeAcceDiscipleGemList = null;
		}
		this.upgradeAcceDiscipleGemList = new BetterList<int>();
		for (int grade = 0; grade < maxGrade; grade++)
		{
			this.upgradeAcceDiscipleGemList.Add(value.Value<int>(grade.ToString()));
		}
		// The table is rebuilt here after being cleared above, before the accessory gem lists were
		// read.
		this.upgradeGemInven = new Hashtable();
		value = result.Value<JToken>("upgeminven");
		int index = 0;
		// Reads entries "0", "1", … until the first missing index, so a gap ends the scan. An
		// empty token yields an empty table, and a repeated id makes Hashtable.Add throw.
		while (value.HasValues && value.Value<JToken>(index.ToString()) != null)
		{
			JToken jToken = value.Value<JToken>(index.ToString());
			this.upgradeGemInven.Add(jToken.Value<string>("id"), jToken.Value<int>("cnt"));
			index++;
		}
		this.acceUpStoneExp = result.Value<int>("upgemacceexp");
	}

	/// <summary>
	/// Returns the experience an accessory gives up as material, indexed by its grade, which must
	/// lie between 0 and ACCESSORYMAXGRADE.
	/// </summary>
	public int getGradeExp(InvenAccessoryModel accModel)
	{
		if (accModel.type > 3)
		{
			return this.gradeExpTable[accModel.grade];
		}
		return this.realAccGradeExpTable[accModel.grade];
	}

	/// <summary>
	/// Returns the experience needed to clear one level at a given grade. UnitAcceUpDialog sums
	/// these values to get cumulative totals.
	/// </summary>
	public int getMaxExp(int accType, int grade, int level)
	{
		if (accType > 3)
		{
			return this.acceExpTable[grade, level];
		}
		return this.realAcceExpTable[grade, level];
	}
}
