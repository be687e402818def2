using UnityEngine;

/// <summary>
/// The scrolling list under a dialog's hero list: a panel with a table that the items are added to,
/// and the draggable camera that scrolls it. Setting hooks the dialog's scroll area to the camera.
/// </summary>
public class CameraDragSet : MonoBehaviour
{
	public UIDraggableCamera myDragCamera;
	public UITable ui_table;
	public GameObject panelObj;

	void Awake()
	{
		myDragCamera = transform.FindChild("Camera").GetComponent<UIDraggableCamera>();
		panelObj = transform.FindChild("Panel").gameObject;
		ui_table = panelObj.GetComponent<UITable>();
	}

	public void Setting(Transform scrollCameraTrans)
	{
		scrollCameraTrans.GetComponent<UIDragCamera>().draggableCamera = myDragCamera;
	}
}
