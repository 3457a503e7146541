using UnityEngine;
using System.Collections;

// beat object that notifies detected beats

public class BeatObserver : MonoBehaviour {
	public BeatType beatMask;						// stores currently detected beat
	public float beatWindow = 10.0f;

	void Start () {
	
	}
	/// <summary>
	/// Sets the beat bit, which WaitOnBeat clears after beatWindow milliseconds (10 gives 0.01 s).
	/// </summary>
	public void BeatNotify(BeatType beatType) {
		beatMask |= beatType;
		StartCoroutine (WaitOnBeat (beatType));	
	}

	IEnumerator WaitOnBeat(BeatType beatType) {
		yield return new WaitForSeconds (beatWindow / 1000.0f);
		// XOR flips the bit, so it ends cleared only if it is still set at this point.
		beatMask ^= beatType;
	}

}
