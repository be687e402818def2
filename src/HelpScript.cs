/*
 * Opens a help popup for the nearest ancestor whose name contains Dialog or guildRaidPrefab, then
 * ignores further clicks for one second. A Dialog ancestor is sent pointerClose first. A match
 * named exactly DialogPane opens nothing.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class HelpScript : MonoBehaviour {

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void clicked(){
		if (isClicked) {

			Transform parent = transform.parent;
			string parentName = string.Empty;
			// The loop ends only when it reaches a matching ancestor.
			while(true){
				parentName = parent.name;

				if(parentName.Contains("Dialog")){
					// Removing (Clone) lets instantiated prefabs use their prefab name as the help
					// key.
					parentName = parentName.Replace("(Clone)", string.Empty);
					if(parent != null)
						parent.gameObject.SendMessage("pointerClose", SendMessageOptions.RequireReceiver);
					
					break;
				}

				if(parentName.Contains("guildRaidPrefab")){
					parentName = parentName.Replace("(Clone)", string.Empty);
					break;
				}
					

				parent = parent.parent;
			}
			
			if(parentName.CompareTo("DialogPane") != 0){

				if (TutorialManager.tutorialmanager != null) {
					if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET){
						ServerData.nextTutorial(gameObject.name);
					}else if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DAILY){
						ServerData.nextTutorial(gameObject.name);
					}
				}

				// Cleared before helpDialogCall and restored by delayRecovery, so repeated clicks
				// within a second are ignored.
				isClicked = false;
				ServerData.helpDialogCall(parent.gameObject, parentName);

				StartCoroutine (delayRecovery ());
			}
		}
	}

	private IEnumerator delayRecovery(){
		yield return new WaitForSeconds (1f);
		isClicked = true;
	}

	bool isClicked = true;
}
