using EVNEREN;
using Newtonsoft.Json.Linq;
using Xunit;

// The unit model's stat calculation from the data tables, and the parse of a unit and a passive row.
[Collection("Engine")]
public class ModelTests : System.IDisposable
{
	// The game's tables as a sign-in left them: each test works on tables of its own and puts these back.
	readonly System.Collections.Hashtable stats = ServerData.unitidGrade2UnitBaseStatModelHash,
		marks = ServerData.unitidEnchantLevel2MarkItemModelHash, items = ServerData.itemId2BaseItemModelHash;
	readonly long[,] exp = ServerData.expTable;

	public void Dispose()
	{
		ServerData.unitidGrade2UnitBaseStatModelHash = stats;
		ServerData.unitidEnchantLevel2MarkItemModelHash = marks;
		ServerData.itemId2BaseItemModelHash = items;
		ServerData.expTable = exp;
	}

	public ModelTests()
	{
		ServerData.unitidGrade2UnitBaseStatModelHash = new System.Collections.Hashtable();
		ServerData.unitidEnchantLevel2MarkItemModelHash = new System.Collections.Hashtable();
		ServerData.itemId2BaseItemModelHash = new System.Collections.Hashtable();
		ServerData.expTable = new long[,] { { 0, 100, 200, 300 }, { 0, 150, 300, 450 }, { 0, 200, 400, 600 } };

		// Stat row of unit T0001 at grade 3: hp 1000 (+50 a level), atk 100 (+10), p.def 40 (+4),
		// m.def 30 (+3), mana 200, max/min attack +20/-20, type "short".
		string[] stat = row(61);
		stat[2] = "T00013"; stat[7] = "1000"; stat[8] = "100"; stat[9] = "40"; stat[10] = "30";
		stat[12] = "50"; stat[13] = "10"; stat[14] = "4"; stat[15] = "3"; stat[17] = "200";
		stat[30] = "1"; stat[31] = "20"; stat[32] = "-20"; stat[42] = "short"; stat[44] = "1"; stat[45] = "5";
		UnitBaseStatModel model = new UnitBaseStatModel();
		model.parseData(stat);
		ServerData.unitidGrade2UnitBaseStatModelHash.Add("T00013", model);

		// Weapon item W1: hp 70, atk 7. Weapon row of T0001 at enchant 0: hp 30, atk 5, holding W1.
		string[] item = row(71);
		item[0] = "W1"; item[3] = "70"; item[4] = "7";
		BaseItemModel baseItem = new BaseItemModel();
		baseItem.parseData(item);
		ServerData.itemId2BaseItemModelHash.Add("W1", baseItem);
		string[] mark = row(36);
		mark[0] = "T0001"; mark[4] = "30"; mark[5] = "5"; mark[30] = "W1";
		MarkItemModel markModel = new MarkItemModel();
		markModel.parseData(mark);
		ServerData.unitidEnchantLevel2MarkItemModelHash.Add("T00010", markModel);
	}

	static string[] row(int length)
	{
		string[] token = new string[length];
		for (int i = 0; i < length; i++) {
			token[i] = "0";
		}
		return token;
	}

	static UnitCommonModel unit(string json, int statPenalty = 0)
	{
		UnitCommonModel common = new UnitCommonModel();
		common.setUnitInfo(JToken.Parse(json), false, statPenalty);
		common.calculateUnitStat((UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade], null);
		return common;
	}

	[Fact]
	public void StatsGrowWithLevelFromTheGradeRow()
	{
		UnitCommonModel low = unit("{id:1, unitid:'T0001', grade:3, level:1}");
		UnitCommonModel high = unit("{id:1, unitid:'T0001', grade:3, level:11}");

		// Level 1: the row plus the weapon row (hp 30, atk 5); level 11 adds ten steps of growth.
		Assert.Equal(1030, low.calculatedUnitMaxHp);
		Assert.Equal(1530, high.calculatedUnitMaxHp);
		Assert.Equal(205, high.calculatedUnitAtk);
		Assert.Equal(225, high.calculatedMaxAtk);
		Assert.Equal(185, high.calculatedMinAtk);
		Assert.Equal(80, high.calculatedUnitPDef);
		Assert.Equal(60, high.calculatedUnitMDef);
		Assert.Equal(200, high.calculatedMaxMana);
		Assert.Equal(1530, high.currentHp);
		Assert.Equal("short", high.type);
		Assert.True(high.battlePoint > low.battlePoint);
	}

	[Fact]
	public void MaxHpAddsWornWeaponItemAccessoryAndRunes()
	{
		UnitCommonModel common = unit("{id:1, unitid:'T0001', grade:3, level:1, item1:1,"
			+ " accessory2:{id:77, itemid:'A1', level:1, oid1:'hp', ov1:100},"
			+ " runelist:[{serverid:5, slotNum:3, runeId:'R1', optionId:'hp', optionValue:40}],"
			+ " runeset:[{rsid1:5, rsid2:-1, rsid3:-1, optionId:'hp', optionValue:10}]}");

		// The worn item counts in the unit's own hp (base 1030 + item 70), the accessory and the
		// runes (rune 40, set 10) on top.
		Assert.Equal(1100, common.unitOnlyMaxHp);
		Assert.Equal(70, common.mark_itemUnitMaxHp);
		Assert.Equal(100, common.accessory_itemUnitMaxHp);
		Assert.Equal(50, common.rune_itemUnitMaxHp);
		Assert.Equal(1250, common.calculatedUnitMaxHp);
		Assert.Equal(112, common.unitOnlyAtk);
		Assert.Equal(77, common.accessory_id2);
		Assert.Equal("R1", common.runeModel3.runeId);
		// An item slot of the weapon that is free and within the unit's level is reported.
		Assert.False(unit("{id:1, unitid:'T0001', grade:3, level:1, item1:1}").equipCheck());
		Assert.True(unit("{id:1, unitid:'T0001', grade:3, level:1}").equipCheck());
	}

	[Fact]
	public void GuildWarDebuffLowersStats()
	{
		UnitCommonModel common = unit("{id:1, unitid:'T0001', grade:3, level:11}", 20);

		Assert.Equal(0.8f, common.getGuildwarStatPenalty());
		Assert.Equal(1224, common.calculatedUnitMaxHp);
		Assert.Equal(164, common.calculatedUnitAtk);
	}

	[Fact]
	public void UnitEntryIsReadFromServerJson()
	{
		UnitCommonModel common = new UnitCommonModel();
		common.setUnitInfo(JToken.Parse("{id:'9001', unitid:'T0001', grade:'3', level:'2', exp:'250', weaponenlev:'0',"
			+ " transcendance:'2', islock:'true', contents:'TRAINING', limit:2, role:'boss', appearx:300}"), true);

		Assert.Equal(9001L, common.serverId);
		Assert.Equal(3, common.grade);
		Assert.Equal(2, common.transcendance);
		Assert.Equal(400L, common.maxExp);
		Assert.True(common.isLock);
		Assert.Equal("TRAINING", common.currentTeam);
		Assert.True(common.isAccOpen2);
		Assert.False(common.isAccOpen3);
		Assert.Equal("boss", common.enemyRole);
		Assert.Equal(300f, common.appearX);
		Assert.Equal("T0001", common.enemyAttackModelUnitId);
	}

	[Fact]
	public void PassiveRowSortsBuffIdsBySkill()
	{
		string[] token = row(23);
		token[2] = "T0001_3"; token[3] = "skill"; token[10] = "P1"; token[13] = "1001"; token[14] = "1002";
		token[19] = "1001"; token[20] = "1002;1003"; token[21] = ""; token[22] = "";
		PassiveBufModel model = new PassiveBufModel();
		model.parseData(token);

		Assert.Equal(1002, model.passive2Id);
		Assert.Equal(1, model.activeBufList.size);
		Assert.Equal(2, model.bufList1.size);
		Assert.Equal(1003, model.bufList1[1]);
		Assert.Equal(0, model.bufList2.size);
	}
}
