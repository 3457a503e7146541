/*
 * Starts three looping music layers at the same scheduled DSP time and lets gameplay fade layers
 * in or out; OnAudioStart passes that start time on so beat counting shares the music's clock.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class MusicSynchronizer : MonoBehaviour {
	
	public float bpm = 120.0f;
	public float startDelay = 1.0f;
	public delegate void AudioStartAction(double syncTime);
	public AudioSource[] audioSources;
	public static event AudioStartAction OnAudioStart;

	//0 - audioSources[0]
	//1 - audioSources[0]&[1]
	//2 - audioSources[0]&[1]&[2]

	public enum MusicLevel
	{
		Weak,
		Intermediate,
		Strong,
	}

	public static MusicSynchronizer instance;

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		double startTime = AudioSettings.dspTime;
		// Exactly three sources are scheduled, so audioSources needs at least three entries; the
		// shared start time keeps the layers in step.
		for(int i = 0; i < 3; i++)
		{
			audioSources[i].loop = true;
			audioSources[i].PlayScheduled(startTime + startDelay);
		}
		if(OnAudioStart != null)
			OnAudioStart(startTime+startDelay);

		SetMusicLevel (MusicLevel.Weak);
	}

	public void SetMusicLevel(MusicLevel musicLevel)
	{
		if (musicLevel == MusicLevel.Weak) 
		{
			audioSources[0].volume = 1.0f;
			audioSources[1].volume = 0.0f;
			audioSources[2].volume = 0.0f;
		}
		// Layer 0 is left as is here, relying on Start having set Weak first.
		if (musicLevel == MusicLevel.Intermediate)
		{
			audioSources[1].volume = 1.0f;
			audioSources[2].volume = 0.0f;
		}
		if (musicLevel == MusicLevel.Strong)
		{
			audioSources[1].volume = 1.0f;
			audioSources[2].volume = 1.0f;
		}
	}
}
