/*
 * Flies an enemy upward with rising speed and spin, then destroys it at world height destroyAtY.
 */
using UnityEngine;

public class HighwayToHell : MonoBehaviour {
	private float spinAmount = 90;
	private float spinIncrease = 480;
	private float flyYAmount = 3;
	private float flyYIncrease = 5;
	private float destroyAtY = 15;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		flyYAmount += flyYIncrease * Time.deltaTime;
		transform.Translate (new Vector3 (0, flyYAmount, 0) * Time.deltaTime);

		// Spin grows from 90 by 480 degrees per second each second until it passes 480, which
		// takes about 0.8 s.
		if (spinAmount < spinIncrease) {
			spinAmount += spinIncrease * Time.deltaTime;
		}

		transform.Rotate (new Vector3(0f , spinAmount, 0f) * Time.deltaTime);

		if (transform.position.y >= destroyAtY) {
			Destroy(gameObject);
		}
	}
}
