using Newtonsoft.Json.Linq;

/// <summary>
/// One chat line as Chat builds it from the server's chat list: who wrote it, when, its kind and
/// the text to show; a system line about a unit or an item also keeps what it is about.
/// </summary>
public class ChatModel
{
	public enum TYPE
	{
		NORMAL,
		ADMIN,
		WHISPER,
		SYSTEM,
		GUILD,
	}

	/// <summary>What a system line tells of: nothing, a unit that was obtained or an item that was obtained.</summary>
	public enum FUNC_TYPE
	{
		NONE,
		GET_UNIT,
		GET_EQUIPMENT,
	}

	public TYPE chatType;
	public FUNC_TYPE funcType = FUNC_TYPE.NONE;
	public string content;
	public string sender;
	public long serverid;
	/// <summary>Milliseconds of the server's write time ("indate").</summary>
	public long writeMils;
	/// <summary>"toast", "both" or null for an admin line.</summary>
	public string showType;
	public string unitid;
	public int grade;
	public JToken accInfo;
}
