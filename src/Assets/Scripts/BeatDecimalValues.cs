using UnityEngine;

// helper struct to pick beat values to compare
public struct BeatDecimalValues {
	/// <summary>
	/// Indexed by (int)BeatValue. Each entry scales bpm into beats of that length.
	/// </summary>
	static public float[] values = {0.0f, 1.0f, 0.5f, 0.25f};
}
