using UnityEngine;

/// <summary>
/// The accessory info popup of a chat line or a dropped item: the accessory description (name and
/// six options) filled from the accessory's own JSON entry.
/// </summary>
public class ChatItemInfoPopUpManager : SummonAccessoryDesc {
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close() {
		Destroy(gameObject);
	}
}
