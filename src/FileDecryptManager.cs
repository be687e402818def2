/*
 * Turns CSV text into lookup tables held in ServerData and in the Lang string table. Each parseTo
 * method splits the text on '\n' and takes the field count of the first line as the header width.
 * It passes each later non-empty row with that same count of ',' fields to a make method, which
 * builds one model from the row and adds it under a key taken from a fixed column. Rows of another
 * width are logged and skipped. The three string loaders also check a language code on the third
 * line against ServerData.lang and stop with false when it differs.
 */
using EVNEREN;


/// <summary>
/// csv파일들 decrypt및 parse를 수행하는 클래스
/// </summary>
public class FileDecryptManager  {
	public FileDecryptManager(){}

	#region ######### ATK DATA#########
	/// <summary>
	/// The first line only sets the expected width: with header "a,b,c", a row "1,2,3" is built and
	/// "1,2" is logged and skipped. Only '\n' splits rows, so a '\r' before it stays on the last
	/// field, and no field can hold a comma. Empty text gives one empty header and no rows. The
	/// method ends with true no matter how many rows were skipped.
	/// </summary>
	public bool parseToAttackModel (string text, string serverversion) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			// Empty lines, such as the one after a trailing newline, are skipped without an error.
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makeAttackModel(tokens);
				}
				else
				{
                    CCLog.LogError("atkdata parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
		return true;
	}
    
    private void makeAttackModel(string[] token)
	{
        // Attack models take their key from column 3, while AttackModel.parseData receives the
        // whole row.
        string strUniqueID = token[3];
        AttackModel atk = new AttackModel();
        atk.parseData(token);
        ServerData.unitidAtkNum2AttackModelHash.Add(strUniqueID, atk);
	}
	#endregion

	#region ########## UNIT STAT ########
	/// <summary>
	/// Row handling is the same as in parseToAttackModel, but nothing is returned.
	/// </summary>
	public void parseToBaseStatModel (string text) {
		char[] rowSeperator = {'\n'};
		string[] lines = text.Split(rowSeperator);

		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makeBaseStatModel(tokens);
				}
				else
				{
					CCLog.LogError("unitdata parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
	}

	private void makeBaseStatModel(string[] token)
	{
		// EquipUnitItemButton reads this table with the unit id followed by the grade, so column 2
		// must hold that combined value for its rows to be found.
		string unitId = token[2];//key 값은 무조건 2로 지정한다.
		UnitBaseStatModel model = new UnitBaseStatModel();
		model.parseData(token);
		ServerData.unitidGrade2UnitBaseStatModelHash.Add(unitId, model);
	}
	#endregion

	#region ########## Mark item DATA ########
	/// <summary>
	/// Each row goes to makeMarkItemModel and is keyed by its column 2.
	/// </summary>
	public void parseToMarkItemModel (string text) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makeMarkItemModel(tokens);
				}
				else
				{
					CCLog.LogError("mark parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
	}
	#endregion


	#region ########## CONTENT DESCRIPTION DATA ########
	/// <summary>
	/// Each row maps column 0 to a display string.
	/// </summary>
	public void parseToContentDesc(string text)
	{
		 		char[] newlineSpliter = {'\n'};
		 		string[] lines        = text.Split(newlineSpliter);
		 		
		 		char[] spliter      = {','};
		 		int headerLength = lines[0].Split(spliter).Length;
		 		for (int i = 1; i < lines.Length; i += 1) {
		 			if (lines[i].Length > 0) {
		 				string[] tokens = lines[i].Split(spliter);
		 				if (headerLength == tokens.Length)
		 				{
		 					makeContentDesc(tokens);
		 				}
		 				else
		 				{
		 					CCLog.LogError("content desc parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
		 				}
		 			}
		 		}
	}

	private void makeContentDesc(string[] token)
	{
		// The stored value is what Lang.getString returns for column 1, not the raw text of that
		// column.
		ServerData.contentDescDataHasg.Add(token[0], EVNEREN.Lang.getString(token[1]));
	}
	
	#endregion

	#region ########## CLIENT DATA ########

	/// <summary>
	/// client 데이터와 비교해서 값을 갱신해준다.
         /// </summary>
	public bool parseToClientString (string text, int langVersion) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					if(i==1) continue;
					if(i==2) 
					{
						if(int.Parse(tokens[1])!=ServerData.lang)
						{
							ServerData.ServerLoadingDelete();
							ServerData.showToast("ClientString contry does not match : currentContry("+ServerData.lang+") / downloadContry("+tokens[1]+")",false);
							CCLog.LogError("ClientString contry does not match : currentContry("+ServerData.lang+") / downloadContry("+tokens[1]+")");
							return false;
						}
						continue;
					}
					makeClientString(tokens);
				}
				else
				{
					ServerData.ServerLoadingDelete();
					ServerData.showToast("weapon parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i], false);
                    CCLog.LogError("weapon parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}

		return true;
	}

	private void makeClientString(string[] token)
	{
		// A comma would split the field, so the text stores ';' in its place and this restores it:
		// "a;b" is stored as "a,b".
		EVNEREN.Lang.koreanHashGen.Add(token [0], token [1].Replace(";", ","));
	}
	#endregion

	#region ########## TABLE ########

	/// <summary>
	/// client 데이터와 비교해서 값을 갱신해준다.
	/// </summary>
	public bool parseToTableString (string text, int langVersion) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					if(i==1) continue;
					if(i==2) 
					{
						if(int.Parse(tokens[1])!=ServerData.lang)
						{
							ServerData.ServerLoadingDelete();
							ServerData.showToast("TableString contry does not match : currentContry("+ServerData.lang+") / downloadContry("+tokens[1]+")",false);
							CCLog.LogError("TableString contry does not match : currentContry("+ServerData.lang+") / downloadContry("+tokens[1]+")");
							return false;
						}
						continue;
					}
					makeTableString(tokens);
				}
				else
				{
					ServerData.ServerLoadingDelete();
					ServerData.showToast("parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i], false);
					CCLog.LogError("parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
		
		return true;
	}
	
	private void makeTableString(string[] token)
	{
		EVNEREN.Lang.koreanHashGen.Add(token [0], token [1].Replace(";", ","));
	}
	#endregion

	#region ########## CSV ########
	
	/// <summary>
	/// client 데이터와 비교해서 값을 갱신해준다.
	/// </summary>
	public bool parseToCsvString (string text, int langVersion) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					if(i==1) continue;
					if(i==2) 
					{
						if(int.Parse(tokens[1])!=ServerData.lang)
						{
							ServerData.ServerLoadingDelete();
							ServerData.showToast("CsvString contry does not match : currentContry("+ServerData.lang+") / downloadContry("+tokens[1]+")",false);
							CCLog.LogError("CsvString contry does not match : currentContry("+ServerData.lang+") / downloadContry("+tokens[1]+")");
							return false;
						}
						continue;
					}
					makeCsvString(tokens);
				}
				else
				{
					ServerData.ServerLoadingDelete();
					ServerData.showToast("parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i], false);
					CCLog.LogError("parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
		
		return true;
	}
	
	private void makeCsvString(string[] token)
	{
		EVNEREN.Lang.koreanHashGen.Add(token [0], token [1].Replace(";", ","));
	}
	#endregion

	#region ########## Mark item DATA ########
	private void makeMarkItemModel(string[] token)
	{
        string strUniqueID = token[2];
        MarkItemModel markmodel = new MarkItemModel();
        markmodel.parseData(token);
        ServerData.unitidEnchantLevel2MarkItemModelHash.Add(strUniqueID, markmodel);
	}

        /// <summary>
        /// Armor rows are parsed as MarkItemModel too, keyed by column 2, but stored in their own
        /// table.
        /// </summary>
        public void parseToArmorEquipItemModel (string text) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makeArmorEquipItemModel(tokens);
				}
				else
				{
					CCLog.LogError("parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
	}

	private void makeArmorEquipItemModel(string[] token)
	{
        string strUniqueID = token[2];
        MarkItemModel markmodel = new MarkItemModel();
        markmodel.parseData(token);
        ServerData.unitidEnchantLevel2ArmorEquipItemModelHash.Add(strUniqueID, markmodel);
	}
	#endregion

	#region ########## Base item DATA ########
	public void parseToBaseItemModel (string text) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makeBaseItemModel(tokens);
				}
				else
				{
					CCLog.LogError("baseitem parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
	}

	private void makeBaseItemModel(string[] token)
	{
        // Base items take their key from column 0, as buff data and content descriptions do.
        string strUniqueID = token[0];
        BaseItemModel itemmodel = new BaseItemModel();
        itemmodel.parseData(token);
        ServerData.itemId2BaseItemModelHash.Add(strUniqueID, itemmodel);
	}
	#endregion

	#region ########## buf compnent DATA ########
	/// <summary>
	/// Row handling is the same, and each row becomes a BufCompnentData.
	/// </summary>
	public void parseToBufCompnentData (string text) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makeBufComponentData(tokens);
				}
				else
				{
                    CCLog.LogError("bufdata parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
	}

	private void makeBufComponentData(string[] token)
	{
        string strUniqueID = token[0];
        BufCompnentData buf = new BufCompnentData();
        buf.parseData(token);
        ServerData.bufid2BufComponentDataHash.Add(strUniqueID, buf);
	}
	#endregion

	#region ########## passiveList DATA ########
	/// <summary>
	/// Row handling is the same, and each row becomes a PassiveBufModel in
	/// ServerData.unitid2PassiveBufModelHash.
	/// </summary>
	public void parseToPassiveBufModel (string text) {
		char[] newlineSpliter = {'\n'};
		string[] lines        = text.Split(newlineSpliter);
		
		char[] spliter      = {','};
		int headerLength = lines[0].Split(spliter).Length;
		for (int i = 1; i < lines.Length; i += 1) {
			if (lines[i].Length > 0) {
				string[] tokens = lines[i].Split(spliter);
				if (headerLength == tokens.Length)
				{
					makePassiveBufModel(tokens);
				}
				else
				{
					CCLog.LogError("passive parsing Error. count is not matched. " + headerLength + "expected. but " + tokens.Length + " \n" + lines[i]);
				}
			}
		}
	}

	private void makePassiveBufModel(string[] token)
	{
		string unitId = token[2];//key 값은 무조건 2로 지정한다.
		PassiveBufModel model = new PassiveBufModel();
        model.parseData(token);
        ServerData.unitid2PassiveBufModelHash.Add(unitId, model);
	}
	#endregion
}
