/*
 * Turns left clicks on objects tagged STEREO into shape-building moves judged against the beat: a
 * click counts if the BeatObserver reports OnBeat or if it falls within afterBeatTimer of a frame
 * that did. An accepted click on a fresh object adds it to RaveTriangles, clicking an already
 * chosen one completes a shape when isTriangleComplete agrees, and full storage or an off-beat
 * click flushes the selection and reports a miss to FeverManager.
 */
using UnityEngine;

[RequireComponent(typeof(BeatObserver))]
public class InputController : MonoBehaviour 
{
	public Camera camera;
    public LineManager lm;
	public RaveTriangles raveTri;
	public FeverManager fever;

	private BeatObserver observer;
	private int curindex = 0;
	private float[] storedindex = new float[3];
	private Vector3[] storedcoor = new Vector3[3];
	private SelectedGameObject selectedGameObject;
	private bool isBeat;
	public float missTime = 0.0f;
	private bool isHit;

	//time counter for grace
	public float beforeBeatTimer = 0.125f;
	public float resetTimer = 0.125f;
	public float afterBeatTimer = 0.125f;

	// 	Use this for initialization
	void Start () 
	{
		observer = GetComponent<BeatObserver>();
		selectedGameObject = GetComponent<SelectedGameObject>();
		beforeBeatTimer = resetTimer;
		afterBeatTimer = resetTimer;
	}
	
	// Update is called once per frame
	void Update () 
	{   
		// Both grace timers run down every frame; afterBeatTimer is refilled to resetTimer on each
		// non-click frame with OnBeat set, so with 0.125 a click up to 0.125 s after the beat
		// still counts.
		afterBeatTimer -= Time.deltaTime;
		beforeBeatTimer -= Time.deltaTime;

		// Generate ray on mouse click
		if(Input.GetMouseButtonDown(0)){
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag == "STEREO"){
				if ((observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat || afterBeatTimer > 0.0f || (beforeBeatTimer > 0.0f && (observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat)) {
					if (raveTri.isGameObjectSelectedBefore(hit.collider.gameObject)) {
						if(raveTri.isTriangleComplete(hit.collider.gameObject))
						{
							raveTri.addTriangles ();
							selectedGameObject.ResetTrailEffect();
							fever.CallHit();
						}
					}
					else if(!raveTri.isStorageFull())
					{
						raveTri.addSelectedGameObject(hit.collider.gameObject);
						MiscSounds.instance.PlayTransition();
						selectedGameObject.SetSelectedGameObject(hit.collider.gameObject);
						if(!hit.collider.gameObject.transform.GetComponentInChildren<ParticleSystem >().isPlaying){
							hit.collider.gameObject.transform.GetComponentInChildren<ParticleSystem >().Play();
						}
					}
					else
					{
						// A fresh object clicked while storage is full ends the attempt as a miss.
						raveTri.flushStorage();
						selectedGameObject.ResetTrailEffect();
						fever.CallMiss();
					}
				} else {
					beforeBeatTimer = resetTimer;
					if(afterBeatTimer < 0.0f)
					{	
						raveTri.flushStorage();
						selectedGameObject.ResetTrailEffect();
						fever.CallMiss();
					}
				}
			}
		} else if((observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat) {
			afterBeatTimer = resetTimer;
		}

		if (Input.GetMouseButtonDown(1)) {
			Debug.Log("Pressed right click.");
		}
		
		if (Input.GetMouseButtonDown(2)) {
			Debug.Log("Pressed middle click.");
		}

	}
}
