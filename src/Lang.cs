using System.Collections;

namespace EVNEREN
{
	/// <summary>
	/// The language table that the game loads (FileDecryptManager fills koreanHashGen from the csv,
	/// table and client string files). A key the table lacks shows as the key itself.
	/// </summary>
	public class Lang
	{
		public static Hashtable koreanHashGen = new Hashtable();
		public static Hashtable clientStringHashGen = new Hashtable();

		public static string getString(string key)
		{
			return getString(key, false);
		}

		/// <summary>
		/// force: take the client string (the one the client ships for that key) before the table's.
		/// </summary>
		public static string getString(string key, bool force)
		{
			if (key == null) {
				return null;
			}
			if (force && clientStringHashGen.ContainsKey(key)) {
				return (string)clientStringHashGen[key];
			}
			object text = koreanHashGen[key];
			if (text == null) {
				text = clientStringHashGen[key];
			}
			return text != null ? (string)text : key;
		}

		/// <summary>
		/// The texts the client shows before or without the loaded tables (connection errors, quit):
		/// the client strings, then the language table, then the key.
		/// </summary>
		public static string getFixedString(string key)
		{
			return getString(key, true);
		}
	}
}
