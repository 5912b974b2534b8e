/*
 * Plays the wing clip at this object's position at full volume.
 */
using UnityEngine;

public class Wing : MonoBehaviour {

    public AudioClip wingSound;

	void Start () {
		
	}
	void Update () {
		
	}
	public void WingA(){
		AudioSource.PlayClipAtPoint (wingSound, transform.position, 1f); 
	}
}
