/*
 * Static access point for one-shot sound effects; each Play method stops its source before playing
 * so a repeat restarts the clip, and PlayTransition picks one of the transition sources at random.
 */
using UnityEngine;

public class MiscSounds : MonoBehaviour {
	public AudioSource[] transition;
	public AudioSource fail;
	public AudioSource prismComplete;
	public static MiscSounds instance;
	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	public void PlayTransition()
	{
		int randomTransition = Random.Range (0, transition.Length);
		transition[randomTransition].Stop ();
		transition[randomTransition].Play ();
	}

	public void PlayFail()
	{
		fail.Stop ();
		fail.Play ();
	}

	public void PlayPrismComplete()
	{
		prismComplete.Stop ();
		prismComplete.Play ();
	}
}
