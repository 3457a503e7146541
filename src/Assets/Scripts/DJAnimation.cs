using UnityEngine;

/// <summary>
/// Drives the Animator's ComboNum parameter: 1 for weak, 2 for medium, 3 for disco.
/// </summary>
public class DJAnimation : MonoBehaviour {

	Animator anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
	}

	public void SetDJWeakDance()
	{
		anim.SetInteger ("ComboNum",1);
	}

	public void SetDJMediumDance()
	{
		anim.SetInteger ("ComboNum",2);
	}

	public void SetDJDiscoDance()
	{
		anim.SetInteger ("ComboNum",3);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
