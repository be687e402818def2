/*
 * Plays the object's AudioSource once when it starts, if one is attached.
 */
using UnityEngine;

public class HittedSoundPlay : MonoBehaviour {

	private AudioSource Sound;
	
	void Awake ()
	{
		Sound = this.GetComponent<AudioSource>();
	}
	
	void Start ()
	{
		if(Sound != null)
			Sound.Play();
	}
	
	void Update ()
	{
	
	}
}
