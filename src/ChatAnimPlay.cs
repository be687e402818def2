/// <summary>
/// The motion a hero in town plays for a chat line: a laugh cheers ("winer"), a cry falls down
/// ("down"), a shout attacks ("att"); other lines play none (null).
/// </summary>
public static class ChatAnimPlay {
	private static readonly string[][] table = {
		new string[] { "winer", "^^", "ㅋㅋ", "ㅎㅎ", ":)" },
		new string[] { "down", "ㅠㅠ", "ㅜㅜ", "T_T", ":(" },
		new string[] { "att", "!!" }
	};

	public static string setAnim(string content) {
		if (content == null) {
			return null;
		}
		for (int i = 0; i < table.Length; i++) {
			for (int j = 1; j < table[i].Length; j++) {
				if (content.Contains(table[i][j])) {
					return table[i][0];
				}
			}
		}
		return null;
	}
}
