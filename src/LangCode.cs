/// <summary>
/// Language codes compared with ServerData.lang.
/// </summary>
public static class LangCode
{
	public const int FR = (int)LanguageType.France;
}
