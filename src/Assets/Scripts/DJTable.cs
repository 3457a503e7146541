/*
 * Pulses the object to the beat: while the BeatObserver's mask holds OnBeat the scale jumps to
 * scaleTo and a child particle system is restarted, and between beats the scale shrinks linearly.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BeatObserver))]
public class DJTable : MonoBehaviour {
	private Animator animator;
	private BeatObserver observer;
	
	private Color[] colors = { Color.cyan, Color.blue, Color.gray, Color.green, Color.magenta, Color.red, Color.white, Color.yellow};
	public Vector3 scaleTo = new Vector3(1.5f, 1.5f, 1.5f);
	private Vector3 scaleCurrent = new Vector3(1.0f, 1.0f, 1.0f);
	private Vector3 scaleDifference;
	private int index;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		observer = GetComponent<BeatObserver> ();
		// With the defaults this is (0.5, 0.5, 0.5), so the scale falls from 1.5 to 1.0 over one
		// second of frames.
		scaleDifference = scaleTo - scaleCurrent;
	}
	
	// Update is called once per frame
	void Update () {
		scaleCurrent -= Time.deltaTime * scaleDifference;
		transform.localScale = scaleCurrent;
		if ((observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat) {
			// Stop, rewind and Simulate reset the particles so each beat starts the effect from
			// its beginning.
			if(transform.childCount > 0)
			{
				transform.GetComponentInChildren<ParticleSystem>().Stop();
				transform.GetComponentInChildren<ParticleSystem>().time = 0;
				transform.GetComponentInChildren<ParticleSystem>().Simulate(0, true, true);
				if(!transform.GetComponentInChildren<ParticleSystem>().isPlaying)
					transform.GetComponentInChildren<ParticleSystem>().Play();
			}
			scaleCurrent = scaleTo;
		} 
	}

	void UpdateIndex() {
		index++;
		if(index >= colors.Length) {
			index = 0;
		}
	}
}
