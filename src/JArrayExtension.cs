using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// The list calls the screens make on a server reply's JSON array: an item by index, and the first item that
/// matches (null where none does).
/// </summary>
public static class JArrayExtension
{
	public static JToken GetItem(this JArray array, int index)
	{
		return array[index];
	}

	public static JToken Find(this JArray array, Predicate<JToken> match)
	{
		foreach (JToken item in array) {
			if (match(item)) {
				return item;
			}
		}
		return null;
	}
}
