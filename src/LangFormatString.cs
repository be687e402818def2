/// <summary>
/// Fills the numbered placeholders of a language-table text: "{0}" takes the first value, "{1}" the
/// second, and so on. A placeholder without a value stays as it is.
/// </summary>
public class LangFormatString
{
	public static string formatString(string text, params string[] values)
	{
		if (text == null || values == null) {
			return text;
		}
		for (int i = 0; i < values.Length; i++) {
			text = text.Replace("{" + i + "}", values[i]);
		}
		return text;
	}

	/// <summary>
	/// Skill and buff descriptions of the data tables use the same placeholders.
	/// </summary>
	public static string buffFormatString(string text, params string[] values)
	{
		return formatString(text, values);
	}
}
