/*
 * A tooltip popup that fills its title and description from ServerData.guideModel when it wakes.
 * Closing it clears ServerData.isGuideTooltip and destroys the popup.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

public class GuideMessagePopUp : MonoBehaviour {

	private UILabel titleLabel = null;
	private UILabel descLabel = null;

	void Awake(){
		titleLabel = transform.FindChild("LabelPanel").FindChild("titleLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("LabelPanel").FindChild("descLabel").GetComponent<UILabel>();
		setCurrentInfo ();
	}

	public void setCurrentInfo(){

		if (ServerData.guideModel != null) {
			titleLabel.text = ServerData.guideModel.title;
			
			// With progress 3 and clearcount 3 the first key is used. With progress 2 the second
			// is used.
			if(ServerData.guideModel.progress >= ServerData.guideModel.clearcount){
				descLabel.text = Lang.getString("CL01739", false);
			}
			else{
				descLabel.text = Lang.getString("CL01738", false);
			}
		}
	}

	[SkipRename]
	private void close(){
		ServerData.isGuideTooltip = false;
		Destroy (gameObject);
	}
}
