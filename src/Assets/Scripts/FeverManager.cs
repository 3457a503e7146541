/*
 * Tracks a combo of completed shapes and escalates the scene with it: each CallHit raises the
 * counter and picks a tier (weak, on-a-roll at rollMode, fever at feverMode) that sets the DJ
 * dance, the music layers and the tile and prop materials, while CallMiss drops everything back to
 * the weak tier. In fever, Update swaps the two tile groups' colours whenever the BeatObserver
 * reports a beat.
 */
using UnityEngine;

[RequireComponent(typeof(BeatObserver))]
public class FeverManager : MonoBehaviour 
{
	public MusicSynchronizer musicSynchronizer;
	public GameObject[] tileTypeOne;
	public GameObject[] tileTypeTwo;
	public GameObject[] parallelObjects;
	public Material[] parallelMaterials;
	public Material[] prevParallelMaterials;
	public Material tileGreen;
	public Material tileYellow;
	public Material tileNormal;
	public Material tileNormal2;
	public DJAnimation DJAnim;
	private BeatObserver observer;
	private int counter = 0;
	public int rollMode = 2;
	public int feverMode = 3;
	private bool isDiscoTiles = false;
	private bool discoSwap = false;

	// Use this for initialization
	void Start () 
	{
		observer = GetComponent<BeatObserver>();
		// Sized to parallelObjects, so parallelMaterials needs at least as many entries; slots
		// stay null until the first fever, which lets RevertMiscMaterial skip them.
		prevParallelMaterials = new Material[parallelObjects.Length];
	}
	
	void ChangeToOnARollTiles()
	{
		foreach (GameObject tile in tileTypeOne) 
		{
			tile.GetComponent<Renderer>().material = tileGreen;
		}
		
		foreach (GameObject tile in tileTypeTwo) 
		{
			tile.GetComponent<Renderer>().material = tileYellow;
		}
	}

	void ChangeToNormalTiles()
	{
		foreach (GameObject tile in tileTypeOne) 
		{
			tile.GetComponent<Renderer>().material = tileNormal;
		}
		
		foreach (GameObject tile in tileTypeTwo) 
		{
			tile.GetComponent<Renderer>().material = tileNormal2;
		}
	}

	void playDiscoTiles()
	{
		if ((observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat) 
		{
			if(discoSwap)
			{
				foreach(GameObject tile in tileTypeOne)
				{
					tile.GetComponent<Renderer>().material = tileYellow;
				}
				
				foreach(GameObject tile in tileTypeTwo)
				{
					tile.GetComponent<Renderer>().material = tileGreen;
				}
			}
			else
			{
				foreach (GameObject tile in tileTypeOne) 
				{
					tile.GetComponent<Renderer>().material = tileGreen;
				}
				
				foreach (GameObject tile in tileTypeTwo) 
				{
					tile.GetComponent<Renderer>().material = tileYellow;
				}
			}

			// Flipping here makes the next beat use the other assignment, so fever tiles alternate
			// between green/yellow and yellow/green.
			discoSwap = !discoSwap;
		}
	}

	void DiscoMiscMaterial()
	{
		for(int i = 0; i < parallelObjects.Length; i++)
		{
			// Originals are saved only on entering fever; on later hits isDiscoTiles is already
			// true, so the saved materials are not overwritten by the fever ones.
			if(!isDiscoTiles)
				prevParallelMaterials[i] = parallelObjects[i].GetComponent<Renderer>().material;
			parallelObjects[i].GetComponent<Renderer>().material = parallelMaterials[i];
		}
	}

	void RevertMiscMaterial()
	{
		for(int i = 0; i < parallelObjects.Length; i++)
		{
			if(prevParallelMaterials[i] != null)
				parallelObjects[i].GetComponent<Renderer>().material = prevParallelMaterials[i];
		}
	}

	public void CallHit()
	{
		MiscSounds.instance.PlayPrismComplete ();
		counter++;
		// With the defaults the second hit in a row reaches the roll tier, and the third and every
		// later one stays in fever until CallMiss resets the counter to zero.
		if (counter >= feverMode) 
		{
			DJAnim.SetDJDiscoDance();
			DiscoMiscMaterial();
			isDiscoTiles = true;
			musicSynchronizer.SetMusicLevel(MusicSynchronizer.MusicLevel.Strong);
		}
		else if(counter >= rollMode)
		{
			DJAnim.SetDJMediumDance();
			musicSynchronizer.SetMusicLevel(MusicSynchronizer.MusicLevel.Intermediate);
			RevertMiscMaterial();
			ChangeToOnARollTiles();
		}else
		{

			DJAnim.SetDJWeakDance();
			RevertMiscMaterial();
			musicSynchronizer.SetMusicLevel(MusicSynchronizer.MusicLevel.Weak);
			ChangeToNormalTiles();
		}
		
	}	

	public void CallMiss()
	{
		isDiscoTiles = false;
		print("Miss!");
		ChangeToNormalTiles ();
		DJAnim.SetDJWeakDance ();
		RevertMiscMaterial();
		counter = 0;
		MiscSounds.instance.PlayFail ();
		musicSynchronizer.SetMusicLevel(MusicSynchronizer.MusicLevel.Weak);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isDiscoTiles)
		{
			playDiscoTiles();
		}
	}
}
