/*
 * Shows a temporary zone that fades in, fades out and destroys itself after raveStartTimer
 * seconds, calling ActivateDeathDance on each object entering its convex trigger collider;
 * entering objects are expected to carry an Enemy component.
 */
using UnityEngine;

public class RaveTime : MonoBehaviour {
	public float fadeInStartTimer = 0.75f;
	public float raveStartTimer = 4;
	public float opacity = 0.8f;
	private float raveCurrentTimer = 0;
	private float fadeInCurrentTimer = 0;
	private MeshRenderer mr;
	private bool fadeIn = true;
	// Use this for initialization
	void Start () {
		mr = GetComponent<MeshRenderer>();
		mr.material.color = new Vector4(mr.material.color.r, mr.material.color.g, mr.material.color.b, 0.0f);
		raveCurrentTimer = raveStartTimer;
		gameObject.AddComponent<MeshCollider> ();
		gameObject.GetComponent<MeshCollider> ().convex = true;
		gameObject.GetComponent<MeshCollider> ().isTrigger = true;
	}

	void OnTriggerEnter(Collider other)
	{
		other.gameObject.GetComponent<Enemy> ().ActivateDeathDance ();
	}
	
	// Update is called once per frame
	void Update () {

		if(raveCurrentTimer > 0)
		{
			raveCurrentTimer -= Time.deltaTime;
			float currentOpacity = 0;
			if(fadeIn)
			{
				currentOpacity = fadeInCurrentTimer/fadeInStartTimer;
				fadeInCurrentTimer += Time.deltaTime;
				if(fadeInCurrentTimer >= fadeInStartTimer)
				{
					fadeIn = false;
				}
			}
			else
			{
				// With the defaults fade-in ends when about 3.25 s remain, so 3.25/(4-0.75) gives
				// full opacity and the alpha then falls linearly to 0 as the timer runs out.
				currentOpacity = raveCurrentTimer/(raveStartTimer-fadeInStartTimer);
			}

			mr.material.color = new Vector4(mr.material.color.r, mr.material.color.g, mr.material.color.b, currentOpacity);
			if(raveCurrentTimer <= 0)
			{
				GameObject.DestroyObject(this.gameObject);
			}

		 }
	}
}
