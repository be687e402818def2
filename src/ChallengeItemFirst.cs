/*
 * Forwards a release on this challenge item to leftPanelSpringPosition on the dialog passed to
 * init.
 */
using UnityEngine;

using Beebyte.Obfuscator;

using EVNEREN;

[Skip]
public class ChallengeItemFirst : MonoBehaviour{
	
	private ChallengeDialog challParent;
	
	public void init(ChallengeDialog challParent){
		this.challParent = challParent;
	}

	private void onRelease(){
		challParent.leftPanelSpringPosition();
	}
}
