/*
 * Exercises the value guard, the placeholder filler and two table parsers by their results. The
 * buff test empties the shared static hash before and after parsing; the language tests empty
 * Lang's table and set ServerData.lang first, since which table is accepted depends on it.
 */
using EVNEREN;
using Xunit;

// The core: the models' value guard, the language placeholders, and the data tables parsed the way
// the game loads them (FileDecryptManager) into ServerData's hashes and Lang's table.
[Collection("Engine")]
public class CoreTests
{
	[Fact]
	public void XorOperateFunc_GuardsAValueAndGivesItBackOnTheSecondPass()
	{
		// One value of each kind: each must change, keep its type, and come back on a second pass.
		object[] values = { 1234, 9876543210L, 1.5f, "L003" };
		foreach (object value in values) {
			object guarded = ServerData.xorOperateFunc(value);
			Assert.NotEqual(value, guarded);
			Assert.IsType(value.GetType(), guarded);
			Assert.Equal(value, ServerData.xorOperateFunc(guarded));
		}
		Assert.Null(ServerData.xorOperateFunc(null));

		MarkItemModel model = new MarkItemModel();
		model.atkSpeed = 1.25f;
		Assert.Equal(1.25f, model.atkSpeed);
	}

	[Fact]
	public void FormatString_FillsNumberedPlaceholdersFromTheArray()
	{
		Assert.Equal("Floor 3 of 10", LangFormatString.formatString("Floor {0} of {1}", new string[] { "3", "10" }));
		// With one argument, {1} has nothing to fill it and stays as written.
		Assert.Equal("x 5 {1}", LangFormatString.formatString("x {0} {1}", "5"));
	}

	[Fact]
	public void BufTable_ParsesRowsIntoTheHashByTheirKey()
	{
		ServerData.bufid2BufComponentDataHash.Clear();
		// The short row is dropped, so two of the three rows land in the hash, keyed by the first
		// column, with isbuf 0 or 1 read as isBuf.
		string csv = "key,unique,bufid,isbuf,value1,valueup1,value2,valueup2,value3,value4,duration,durationup,successrate,successrateup,name,debuftype,invoke,maxstack,desc,dotdelaytick,is_apobuf,cooltime\n"
			+ "stun1,stun1,stun,0,0,0,0,0,0,0,1.5,0.1,0.3,0.01,BUF_STUN,1,0,1,BUFDESC_STUN,1,,0\n"
			+ "broken,row\n"
			+ "atkup1,atkup1,atkup,1,0.1,0.01,0,0,0,0,10,0.5,1,0,BUF_ATKUP,0,0,1,BUFDESC_ATKUP,1,,0\n";

		try {
			new FileDecryptManager().parseToBufCompnentData(csv);

			Assert.Equal(2, ServerData.bufid2BufComponentDataHash.Count);
			BufCompnentData stun = (BufCompnentData)ServerData.bufid2BufComponentDataHash["stun1"];
			Assert.Equal("stun", stun.bufId);
			Assert.False(stun.isBuf);
			Assert.Equal("BUFDESC_STUN", stun.desc);
			Assert.True(((BufCompnentData)ServerData.bufid2BufComponentDataHash["atkup1"]).isBuf);
		} finally {
			// The table is the game's one static copy, which the sign-in of a later test fills.
			ServerData.bufid2BufComponentDataHash.Clear();
		}
	}

	[Fact]
	public void Lang_ShowsTheLoadedTextOrTheKeyItself()
	{
		Lang.koreanHashGen.Clear();
		ServerData.lang = (int)LanguageType.English;
		string csv = "key,text\nversion,1\nlang,86\nCL00001,Hello;world\n";

		Assert.True(new FileDecryptManager().parseToClientString(csv, 0));

		// The semicolon in the stored text comes back as a comma, with or without the second
		// argument.
		Assert.Equal("Hello,world", Lang.getString("CL00001"));
		Assert.Equal("Hello,world", Lang.getString("CL00001", false));
		Assert.Equal("CL99999", Lang.getString("CL99999"));
	}

	[Fact]
	public void Lang_RefusesATextTableOfAnotherLanguage()
	{
		Lang.koreanHashGen.Clear();
		ServerData.lang = (int)LanguageType.English;
		string csv = "key,text\nversion,1\nlang,7\nCL00001,Annyeong\n";

		// A lang row unlike the one accepted above makes parsing return false and store nothing.
		Assert.False(new FileDecryptManager().parseToClientString(csv, 0));

		Assert.Equal("CL00001", Lang.getString("CL00001"));
	}
}
