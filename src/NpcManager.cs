using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// Places the town's NPCs from the townload data (npcid, posx, posy) and keeps them in npcList, where
/// the quest refresh finds them by baseid.
/// </summary>
public class NpcManager : MonoBehaviour
{
	public static BetterList<NpcInfo> npcList = new BetterList<NpcInfo>();

	private Transform npcPanel;

	void Awake()
	{
		npcPanel = transform.FindChild("NpcPanel");
	}

	public void init(JArray data, TownManager town)
	{
		npcList.Clear();
		while(npcPanel.childCount > 0) {
			Transform child = npcPanel.GetChild(0);
			child.parent = null;
			Destroy(child.gameObject);
		}
		if(data == null) {
			return;
		}
		GameObject npcPrefab = ResourceFactory.Load("prefabs/TOWN/town_npc/NpcInfo") as GameObject;
		for(int i = 0; i < data.Count; i++) {
			GameObject npcObj = NGUITools.AddChild(npcPanel.gameObject, npcPrefab);
			// NpcInfo opens its dialog when the tapped object's name is its own, so each NPC is
			// named by its unique npcid.
			npcObj.name = data[i].Value<string>("npcid");
			float y = data[i].Value<float>("posy");
			npcObj.transform.localPosition = new Vector3(data[i].Value<float>("posx"), y, y * 0.1f);
			NpcInfo npc = npcObj.GetComponent<NpcInfo>();
			npc.init(data[i], true, town);
			npcList.Add(npc);
		}
	}
}
