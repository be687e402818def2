/// <summary>
/// The client's version: the host file lists the server address under
/// versionNum + "_" + androidServerUrlAttribute.
/// </summary>
public class Version
{
	public static string versionNum = "296";
	public static string versionDate = "2017.01.01";
	public static string androidServerUrlAttribute = "android";
}
