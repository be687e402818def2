using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// Opens one MissionCompleteToastManager toast under "PopUp" for each family mission that a server
/// reply reports as completed ("familycomple"). The toasts slide in one after another.
/// </summary>
public class MissionCompleteToastFactory
{
	public static string TOAST_PREFAB = "prefabs/ConfirmDialog/missionCompleteToast";
	/// <summary>Seconds between two toasts: the time one needs to slide in and stay.</summary>
	public static float TOAST_INTERVAL = 3.3f;

	public static void showFamillyMissionToast(JArray missions, float appearDelay = 0f)
	{
		if (missions == null) {
			return;
		}
		GameObject popUp = GameObject.Find("PopUp");
		GameObject prefab = ResourceFactory.Load(TOAST_PREFAB) as GameObject;
		for (int i = 0; i < missions.Count; i++) {
			FamilyMissionModel model = new FamilyMissionModel();
			model.setModel(missions[i]);
			GameObject toast = NGUITools.AddChild(popUp, prefab);
			toast.GetComponent<MissionCompleteToastManager>().init(model.title, appearDelay + i * TOAST_INTERVAL, 0);
		}
	}
}
