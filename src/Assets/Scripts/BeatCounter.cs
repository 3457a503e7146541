/*
 * Turns the audio DSP clock into beat events: the tempo from the MusicSynchronizer on the same
 * object sets a beat length in samples, OnAudioStart supplies the scheduled start, and a polling
 * coroutine notifies every BeatObserver in the scene as each beat sample passes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class BeatCounter : MonoBehaviour {
	public BeatValue beatValue = BeatValue.QuarterBeat;   // QuarterBeat is default
	public BeatType beatType = BeatType.OnBeat;            // OnBeat is default

	public float bpm = 120.0f;				// Beats per min in song
	public float loopTime = 30.0f;
	public BeatValue beatOffset;

	float sampleOffset;
	float samplePeriod;				// # of samples per beat

	float nextBeatSample;			// sample at which the next beat falls
	float currentSample;

	void Awake() {
		float bpm = this.GetComponent<MusicSynchronizer>().bpm;
		// For 120 bpm, a multiplier of 1 and a 44100 Hz clip this gives 60/120*44100 = 22050
		// samples per beat; the local bpm shadows the public field.
		samplePeriod = (60.0f/(bpm*BeatDecimalValues.values[(int)beatValue]))*GetComponent<AudioSource>().clip.frequency;
		if (beatOffset != BeatValue.None ) {
			sampleOffset = (60.0f/(bpm*BeatDecimalValues.values[(int)beatOffset]))*GetComponent<AudioSource>().clip.frequency;
		}
	}

	void StartBeatCheck(double syncTime) {
		nextBeatSample = (float)syncTime * GetComponent<AudioSource>().clip.frequency;
		StartCoroutine(BeatCheck());
	}

	void OnEnable() {
		MusicSynchronizer.OnAudioStart += StartBeatCheck;
	}

	void OnDisable() {
		MusicSynchronizer.OnAudioStart -= StartBeatCheck;
	}

	IEnumerator BeatCheck() {
		while(GetComponent<AudioSource>().isPlaying) {
			currentSample = (float)AudioSettings.dspTime * GetComponent<AudioSource>().clip.frequency;
			// A late poll fires one beat and advances nextBeatSample by only one period, so
			// catching up after a stall takes several polls.
			if(currentSample >= nextBeatSample+ sampleOffset) {
				BeatObserver[] observers = FindObjectsOfType (typeof(BeatObserver)) as BeatObserver[];
				foreach (BeatObserver observer in observers) {
					observer.BeatNotify(beatType);	
				}
				nextBeatSample += samplePeriod;
			}
			yield return new WaitForSeconds(loopTime/1000.0f);
		}
	}
}
