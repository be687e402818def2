/*
 * Tools that AES-encrypt and decrypt CSV data files in place under the project's csvFIle folder,
 * zip that folder, and write decrypted copies of single files for inspection. setCsvFile runs the
 * full pass over seven named tables. The private click handlers call these steps, and
 * decryptClicked uses the path held in decryptFileName.
 */
using UnityEngine;
using System.IO;

public class FileManager : MonoBehaviour {

	public static string fileBasePath { get { return Application.dataPath + "/csvFIle/"; } }
	public static string fileBasePath2 { get { return Application.persistentDataPath + "/csvUnZip/"; } }
	public static string langBasePath { get { return Application.dataPath + "/langCsvFile/"; } }
	public string decryptFileName = string.Empty;

	/// <summary>
	/// Reads the whole file, replaces it with AESManager.aesEncrypt of the text and writes it back
	/// to the same path as UTF-16 (Encoding.Unicode), so running it twice encrypts twice.
	/// </summary>
	private void csvFileEncrypt(string fileName)
	{
		StreamReader reader = new StreamReader(fileBasePath + "/" + fileName + ".csv");//.Net 4.5 Debug
		
		if(reader != null)
		{
			string _csvString2 = reader.ReadToEnd();
			reader.Close();
			
			_csvString2 = AESManager.aesEncrypt(_csvString2);
			StreamWriter writer = new StreamWriter(fileBasePath + fileName + ".csv", false, System.Text.Encoding.Unicode);//.Net 4.5 Debug
			writer.Write(_csvString2);
			writer.Close();
		}
	}
	
	
	private void csvFileDecrypt(string fileName)
	{
		StreamReader reader = new StreamReader(fileBasePath + "/" + fileName + ".csv");//.Net 4.5 Debug
		
		if(reader != null)
		{
			string _csvString2 = reader.ReadToEnd();
			reader.Close();
			
			_csvString2 = AESManager.aesDecrypt(_csvString2);
			StreamWriter writer = new StreamWriter(fileBasePath + fileName + ".csv", false, System.Text.Encoding.Unicode);//.Net 4.5 Debug
			writer.Write(_csvString2);
			writer.Close();
		}
	}
	
	private void csvZip()
	{
		CompressionManager cMan = new CompressionManager();
		cMan.zip(fileBasePath, "csvFile");
	}

	private void langZip()
	{
		CompressionManager cMan = new CompressionManager();
		cMan.zip(langBasePath, "langCsvFile");
	}
	
	/// <summary>
	/// Decrypts the itemdata asset loaded from Resources and writes the plain text over
	/// itemdata.csv in the csvFIle folder.
	/// </summary>
	public void test()
	{
		TextAsset textAsset = Resources.Load("csvFIle/itemdata", typeof(TextAsset)) as TextAsset;//.Net 4.5 Debug
		if(textAsset != null)
		{
			string _csvString = textAsset.text;
			
			_csvString = AESManager.aesDecrypt(_csvString);
			StreamWriter writer = new StreamWriter(fileBasePath + "itemdata" + ".csv", false, System.Text.Encoding.Unicode);//.Net 4.5 Debug
			writer.Write(_csvString);
			writer.Close();
		}
	}
	
	/// <summary>
	/// Writes the decrypted text next to the source under the same name plus ".decrypt" and leaves
	/// the source unchanged.
	/// </summary>
	public void testDecrypt(string filepathname)
	{
		Debug.LogWarning(fileBasePath);
        StreamReader reader = new StreamReader(filepathname);//.Net 4.5 Debug
		
		if(reader != null)
		{
			string _csvString = reader.ReadToEnd();
            reader.Close();

            _csvString = AESManager.aesDecrypt(_csvString);
			StreamWriter writer = new StreamWriter(filepathname + ".decrypt", false, System.Text.Encoding.Unicode);//.Net 4.5 Debug
			writer.Write(_csvString);
			writer.Close();
		}
	}
	
	private void setCsvFile()
	{
		CCLog.Log("setting Start");
		csvFileEncrypt("atkdata");
		csvFileEncrypt("bufdata");
		csvFileEncrypt("contentdesc");
		csvFileEncrypt("itemdata");
		csvFileEncrypt("unitdata");
		csvFileEncrypt("unitpassive");
		csvFileEncrypt("weaponenchantdata");
		// The folder is zipped while the seven files are encrypted; the decrypt calls after it
		// turn the working files back into plain text.
		csvZip();
		
		
		
		
		csvFileDecrypt("atkdata");
		csvFileDecrypt("bufdata");
		csvFileDecrypt("contentdesc");
		csvFileDecrypt("itemdata");
		csvFileDecrypt("unitdata");
		csvFileDecrypt("unitpassive");
		csvFileDecrypt("weaponenchantdata");
		CCLog.Log("setting End");
	}
	
	
	private void csvClicked() {
		setCsvFile();
	}

	private void decryptClicked() {
		// An empty name skips the call, because StreamReader cannot open an empty path.
		if(decryptFileName.Length > 0)
			testDecrypt(decryptFileName);
	}
	
	private void langClicked() {
	}
}
