/// <summary>
/// The encryption of the data tables (FileManager writes them encrypted before zipping, the loaders decrypt
/// them after unzipping). It hides the tables from a reader and its key is not in the project, so this
/// stand-in keeps and reads the tables in their plain form: both directions hand the text back as it is.
/// </summary>
public class AESManager
{
	public static string aesEncrypt(string text)
	{
		return text;
	}

	public static string aesDecrypt(string text)
	{
		return text;
	}
}
