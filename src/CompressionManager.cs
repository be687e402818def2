using System.Collections;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// Zips the data-table folders (FileManager) and unzips the downloaded archives for the cut scene,
/// handing each table's text to the CutSceneManager: the data tables decrypted (they are stored
/// encrypted, see AESManager), the language tables as they are.
/// </summary>
public class CompressionManager : MonoBehaviour
{
	/// <summary>
	/// Writes every file of folderPath into the archive name, beside the folder.
	/// </summary>
	public void zip(string folderPath, string name)
	{
		string folder = folderPath.TrimEnd('/', '\\');
		string target = Path.Combine(Path.GetDirectoryName(folder), name);
		new FastZip().CreateZip(target, folder, false, null);
	}

	/// <summary>
	/// Unzips the data-table archive into destPath, one table a frame, and hands each to the cut
	/// scene (atkdata goes to setatkdataString, and so on), then asks it to check whether all are in.
	/// </summary>
	public IEnumerator unZipStepCutScene(string zipPath, string destPath, CutSceneManager target)
	{
		foreach (string file in unZip(zipPath, destPath)) {
			string text = AESManager.aesDecrypt(readText(file));
			switch (Path.GetFileNameWithoutExtension(file)) {
			case "atkdata": target.setatkdataString(text); break;
			case "itemdata": target.setitemdataString(text); break;
			case "unitdata": target.setunitdataString(text); break;
			case "weaponenchantdata": target.setweaponenchantdataString(text); break;
			case "bufdata": target.setbufdataString(text); break;
			case "unitpassive": target.setunitpassiveString(text); break;
			case "contentdesc": target.setcontentdescString(text); break;
			}
			yield return null;
		}
		target.checkDownloadComplete();
	}

	/// <summary>
	/// Unzips the language archive into destPath and hands its three tables to the cut scene.
	/// </summary>
	public IEnumerator unZipLangCutScene(string zipPath, string destPath, CutSceneManager target)
	{
		foreach (string file in unZip(zipPath, destPath)) {
			string text = readText(file);
			switch (Path.GetFileNameWithoutExtension(file)) {
			case "csvstring": target.setCsvString(text); break;
			case "tablestring": target.setTableString(text); break;
			case "clientstring": target.setClientString(text); break;
			}
			yield return null;
		}
		target.checkDownloadLang();
	}

	/// <summary>
	/// Extracts the files of the archive into destPath and returns their paths in archive order.
	/// </summary>
	private string[] unZip(string zipPath, string destPath)
	{
		ArrayList files = new ArrayList();
		using (ZipFile archive = new ZipFile(zipPath)) {
			foreach (ZipEntry entry in archive) {
				if (!entry.IsFile) {
					continue;
				}
				string path = Path.Combine(destPath, Path.GetFileName(entry.Name));
				using (Stream input = archive.GetInputStream(entry))
				using (FileStream output = File.Create(path)) {
					input.CopyTo(output);
				}
				files.Add(path);
			}
		}
		return (string[])files.ToArray(typeof(string));
	}

	private static string readText(string path)
	{
		using (StreamReader reader = new StreamReader(path, Encoding.UTF8, true)) {
			return reader.ReadToEnd();
		}
	}
}
