/*
 * Shows disk figures for the app's persistent data folder and the i_disk API version on screen,
 * and quits on Escape.
 */
using UnityEngine;

public class example : MonoBehaviour {
   
	private int availableMB;
	private int freeMB;
	private int totalMB;
	private string path;
	
    void Start () {

				path = Application.persistentDataPath;
        // Selectors 0, 1 and 2 pick the available, free and total figure; they are read once at
        // Start, so the labels never refresh.
        availableMB = i_disk.info (path, 0);
        freeMB = i_disk.info (path, 1);
        totalMB = i_disk.info (path, 2);
    }
   
    void OnGUI() {
				 
				GUI.Label (new Rect (50, 100, 300, 40), "available: " + availableMB.ToString());
        GUI.Label (new Rect (50, 150, 300, 40), "free: " + freeMB.ToString());
        GUI.Label (new Rect (50, 200, 300, 40), "total: " + totalMB.ToString());
	
				GUI.Label (new Rect (10, 260, Screen.width-10 , 40), path);
				GUI.Label (new Rect (10, 300, Screen.width-10 , 40), "Api: " + i_disk.API_VERSION.ToString());
    }

    void Update () {
	
				if (Input.GetKeyDown (KeyCode.Escape)) {
		
						Application.Quit ();
				}
	 		
    }
}
