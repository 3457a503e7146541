/*
 * Moves a spawned enemy toward its endPoint in hops timed by the BeatObserver, then dances for
 * deathDanceTimer seconds and hands the object to HighwayToHell, which flies it off and destroys
 * it; OnDestroy balances the EnemyManager.NUM_ENEMIES increment made at spawn.
 */
using UnityEngine;

[RequireComponent(typeof(BeatObserver))]
public class Enemy : MonoBehaviour {

	Animator myAnim;
	int beatNum;
	int moveAtBeatNum = 4;
	int crouchAtBeatNum;
	bool stopMovement;

	private int health = 1;
	public float stepSize = 0.5f;
	private BeatObserver observer;
	public Vector3 endPoint;
	private Vector3 lerpTo;
	private bool enemyDeathDance;
	private float deathDanceTimer = 4f;
	
	// Use this for initialization
	void Awake () {
		myAnim = GetComponentInChildren<Animator> ();
	}

	void Start () {
		// With moveAtBeatNum 4 the hop animation starts on count 3 and the step on count 4; after
		// the reset beatNum is incremented to 1, so later steps come every fourth frame seen with
		// OnBeat set.
		crouchAtBeatNum = moveAtBeatNum - 1;
		observer = GetComponent<BeatObserver>();
		transform.LookAt(endPoint);
		lerpTo = new Vector3 (transform.position.x + transform.forward.x * stepSize, 0.0f, transform.position.z + transform.forward.z * stepSize);
	}

	public void ActivateDeathDance()
	{
		myAnim.GetComponentInChildren<Animator> ().SetBool ("toHop", false);
		myAnim.gameObject.GetComponentInChildren<Animator> ().SetBool ("toDance", true);
		stopMovement = true;
		enemyDeathDance = true;
	}

	public void ActivateWinDance()
	{
		myAnim.GetComponentInChildren<Animator> ().SetBool ("toHop", false);
		myAnim.gameObject.GetComponentInChildren<Animator> ().SetBool ("toDance", true);
		stopMovement = true;
		enemyDeathDance = true;
	}
	
	void OnDestroy()
	{
		EnemyManager.NUM_ENEMIES--;
	}

	void Update () {
		if (!stopMovement) {
			if ((observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat) {
				if (beatNum == crouchAtBeatNum) {
					myAnim.SetBool ("toHop", true);
				}

				if (beatNum >= moveAtBeatNum) {
					myAnim.SetBool ("toHop", false);
					beatNum = 0;

					lerpTo = new Vector3 (transform.position.x + transform.forward.x * stepSize, 0.0f, transform.position.z + transform.forward.z * stepSize);
				}
				beatNum++;
			}
			// Each frame closes 5% of the remaining gap to lerpTo, so a step eases in rather than
			// jumping; lerpTo keeps y at 0.
			transform.position = Vector3.Lerp (transform.position, lerpTo, 0.05f);

			if (Vector3.Distance (transform.position, endPoint) < 0.2f) {
				ActivateWinDance ();
			}
		} else {
			if(enemyDeathDance)
			{
				deathDanceTimer -=Time.deltaTime;
				if(deathDanceTimer <= 0.0f)
				{
					gameObject.AddComponent<HighwayToHell>();
					enemyDeathDance = false;
				}
			}
		}
	}
}
