/// <summary>
/// The language codes kept in ServerData.lang (the codes the chat channels use too).
/// </summary>
public enum LanguageType
{
	Korean = 7,
	English = 86,
	TaiwanCN = 2,
	TaiwanTW = 15,
	Japanese = 6,
	France = 25,
	Germany = 23,
	Thailand = 16
}
