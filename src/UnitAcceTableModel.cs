using Newtonsoft.Json.Linq;
using System.Collections;
using EVNEREN;

/// <summary>
/// Cost and experience tables for accessory growth, filled from the server payload in init.
/// </summary>
public class UnitAcceTableModel
{
	public BetterList<int> upgradeNormalGemList;

	public BetterList<int> upgradeEliteGemList;

	public BetterList<int> upgradeDiscipleGemList;

	public BetterList<int> upgradeMultiGemList;

	public BetterList<int> upgradeAcceNormalGemList;

	public BetterList<int> upgradeAcceEliteGemList;

	public BetterList<int> upgradeAcceDiscipleGemList;

	public Hashtable upgradeGemInven;

	public int acceUpStoneExp;

	public int[,] upgGoldTable
	{
		get;
		set;
	}

	/// <summary>
	/// Fixed at 7 by 6. The loops in init write indices up to ACCESSORYMAXGRADE and
	/// ACCESSORYMAXLEVEL inclusive, so those values must stay at or below 6 and 5.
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
	/// Rebuilds every table from one server response. Every key read below must be present, or the
	/// Value calls fail.
	/// </summary>
	public void init(JToken result)
	{
		int num = result.Value<int>("maxexpansion");
		int num2 = result.Value<int>("baseexpansion");
		int aCCESSORYMAXLEVEL = ServerData.ACCESSORYMAXLEVEL;
		int aCCESSORYMAXGRADE = ServerData.ACCESSORYMAXGRADE;
		// Sized max + 1 in both dimensions, because grade and level are both looked up from 0 up
		// to their maximum inclusive.
		this.upgGoldTable = new int[aCCESSORYMAXGRADE + 1, aCCESSORYMAXLEVEL + 1];
		this.realAccUpgGoldTable = new int[aCCESSORYMAXGRADE + 1, aCCESSORYMAXLEVEL + 1];
		// Only ACCESSORYMAXGRADE entries. Valid grades for these tables run 0 to max - 1, since a
		// top-grade item has no next step.
		this.tradeGoldTable = new int[aCCESSORYMAXGRADE];
		this.realAccTradeGoldTable = new int[aCCESSORYMAXGRADE];
		this.evolveGoldTable = new int[aCCESSORYMAXGRADE];
		this.realAccEvolveGoldTable = new int[aCCESSORYMAXGRADE];
		this.gradeExpTable = new int[aCCESSORYMAXGRADE + 1];
		this.realAccGradeExpTable = new int[aCCESSORYMAXGRADE + 1];
		this.releaseCashTable = new int[aCCESSORYMAXGRADE + 1];
		JToken value = result.Value<JToken>("acceExpTable");
		for (int i = 0; i <= aCCESSORYMAXGRADE; i++)
		{
			for (int j = 0; j <= aCCESSORYMAXLEVEL; j++)
			{
				// Cell keys are "grade_level". For example, grade 2 at level 3 reads key "2_3".
				this.acceExpTable[i, j] = value.Value<int>(i + "_" + j);
			}
		}
		value = result.Value<JToken>("realAcceExpTable");
		for (int k = 0; k <= aCCESSORYMAXGRADE; k++)
		{
			for (int l = 0; l <= aCCESSORYMAXLEVEL; l++)
			{
				this.realAcceExpTable[k, l] = value.Value<int>(k + "_" + l);
			}
		}
		value = result.Value<JToken>("upg_goldtable");
		for (int m = 0; m <= aCCESSORYMAXGRADE; m++)
		{
			for (int n = 0; n <= aCCESSORYMAXLEVEL; n++)
			{
				this.upgGoldTable[m, n] = value.Value<int>(m + "_" + n);
			}
		}
		value = result.Value<JToken>("realacc_upg_goldtable");
		for (int num3 = 0; num3 <= aCCESSORYMAXGRADE; num3++)
		{
			for (int num4 = 0; num4 <= aCCESSORYMAXLEVEL; num4++)
			{
				this.realAccUpgGoldTable[num3, num4] = value.Value<int>(num3 + "_" + num4);
			}
		}
		value = result.Value<JToken>("releaseCashTable");
		for (int num5 = 0; num5 < aCCESSORYMAXGRADE + 1; num5++)
		{
			this.releaseCashTable[num5] = value.Value<int>(num5.ToString());
		}
		value = result.Value<JToken>("com_goldtable");
		for (int num6 = 0; num6 < aCCESSORYMAXGRADE; num6++)
		{
			this.tradeGoldTable[num6] = value.Value<int>(num6 + string.Empty);
		}
		value = result.Value<JToken>("realAccComGoldTableObj");
		for (int num7 = 0; num7 < aCCESSORYMAXGRADE; num7++)
		{
			this.realAccTradeGoldTable[num7] = value.Value<int>(num7 + string.Empty);
		}
		value = result.Value<JToken>("evolveGoldTableObj");
		for (int num8 = 0; num8 < aCCESSORYMAXGRADE; num8++)
		{
			this.evolveGoldTable[num8] = value.Value<int>(num8 + string.Empty);
		}
		value = result.Value<JToken>("realAccEvolveGoldTableObj");
		for (int num9 = 0; num9 < aCCESSORYMAXGRADE; num9++)
		{
			this.realAccEvolveGoldTable[num9] = value.Value<int>(num9 + string.Empty);
		}
		value = result.Value<JToken>("gradeExpTable");
		for (int num10 = 0; num10 <= aCCESSORYMAXGRADE; num10++)
		{
			this.gradeExpTable[num10] = value.Value<int>(num10 + string.Empty);
		}
		value = result.Value<JToken>("realAccGradeExpTable");
		for (int num11 = 0; num11 <= aCCESSORYMAXGRADE; num11++)
		{
			this.realAccGradeExpTable[num11] = value.Value<int>(num11 + string.Empty);
		}
		// There is one cash entry per five slots between the base and max capacity. For example,
		// max 100 and base 50 gives 10 entries, keys "0" to "9". If max is below base, the length
		// is negative and the array allocation throws.
		int num12 = (num - num2) / 5;
		this.expansionCashTable = new int[num12];
		value = result.Value<JToken>("expansionCashTable");
		for (int num13 = 0; num13 < num12; num13++)
		{
			this.expansionCashTable[num13] = value.Value<int>(num13 + string.Empty);
		}
		value = result.Value<JToken>("upgemnormaltable");
		if (this.upgradeNormalGemList != null)
		{
			this.upgradeNormalGemList.Clear();
			this.upgradeNormalGemList = null;
		}
		this.upgradeNormalGemList = new BetterList<int>();
		for (int num14 = 0; num14 <= aCCESSORYMAXGRADE; num14++)
		{
			this.upgradeNormalGemList.Add(value.Value<int>(num14.ToString()));
		}
		value = result.Value<JToken>("upgemelitetable");
		if (this.upgradeEliteGemList != null)
		{
			this.upgradeEliteGemList.Clear();
			this.upgradeEliteGemList = null;
		}
		this.upgradeEliteGemList = new BetterList<int>();
		for (int num15 = 0; num15 <= aCCESSORYMAXGRADE; num15++)
		{
			this.upgradeEliteGemList.Add(value.Value<int>(num15.ToString()));
		}
		value = result.Value<JToken>("upgemdiscipletable");
		if (this.upgradeDiscipleGemList != null)
		{
			this.upgradeDiscipleGemList.Clear();
			this.upgradeDiscipleGemList = null;
		}
		this.upgradeDiscipleGemList = new BetterList<int>();
		for (int num16 = 0; num16 <= aCCESSORYMAXGRADE; num16++)
		{
			this.upgradeDiscipleGemList.Add(value.Value<int>(num16.ToString()));
		}
		value = result.Value<JToken>("upgemmultitable");
		if (this.upgradeMultiGemList != null)
		{
			this.upgradeMultiGemList.Clear();
			this.upgradeMultiGemList = null;
		}
		this.upgradeMultiGemList = new BetterList<int>();
		for (int num17 = 0; num17 <= aCCESSORYMAXGRADE; num17++)
		{
			this.upgradeMultiGemList.Add(value.Value<int>(num17.ToString()));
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
		// The accessory gem lists stop one short of the other gem lists, matching the per-grade
		// step tables.
		for (int num18 = 0; num18 < aCCESSORYMAXGRADE; num18++)
		{
			this.upgradeAcceNormalGemList.Add(value.Value<int>(num18.ToString()));
		}
		value = result.Value<JToken>("acceupgemelitetable");
		if (this.upgradeAcceEliteGemList != null)
		{
			this.upgradeAcceEliteGemList.Clear();
			this.upgradeAcceEliteGemList = null;
		}
		this.upgradeAcceEliteGemList = new BetterList<int>();
		for (int num19 = 0; num19 < aCCESSORYMAXGRADE; num19++)
		{
			this.upgradeAcceEliteGemList.Add(value.Value<int>(num19.ToString()));
		}
		value = result.Value<JToken>("acceupgemdiscipletable");
		if (this.upgradeAcceDiscipleGemList != null)
		{
			this.upgradeAcceDiscipleGemList.Clear();
			this.upgradeAcceDiscipleGemList = null;
		}
		this.upgradeAcceDiscipleGemList = new BetterList<int>();
		for (int num20 = 0; num20 < aCCESSORYMAXGRADE; num20++)
		{
			this.upgradeAcceDiscipleGemList.Add(value.Value<int>(num20.ToString()));
		}
		this.upgradeGemInven = new Hashtable();
		value = result.Value<JToken>("upgeminven");
		int num21 = 0;
		// Reads entries "0", "1", and so on until the first missing key. A gap in the numbering
		// ends the read early. A repeated id makes Hashtable.Add throw.
		while (value.HasValues && value.Value<JToken>(num21.ToString()) != null)
		{
			JToken jToken = value.Value<JToken>(num21.ToString());
			this.upgradeGemInven.Add(jToken.Value<string>("id"), jToken.Value<int>("cnt"));
			num21++;
		}
		this.acceUpStoneExp = result.Value<int>("upgemacceexp");
	}

	/// <summary>
	/// Experience this accessory gives when used as material. Types above 3 use gradeExpTable;
	/// types 0 to 3 use the realAcc table.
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
	/// Experience needed to finish the given level. Types above 3 read acceExpTable, the rest read
	/// realAcceExpTable.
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
