/*
 * Draws a chain of blue line segments: each CreateTransmissionLine call spawns a new object tagged
 * LINE whose LineRenderer runs from the previous endpoint to the given x and z at height 0.25,
 * then remembers that point.
 */
using UnityEngine;

public class LineManager: MonoBehaviour 
{
	private Vector3[] tricoor = new Vector3[3];
	private float lastSavedX;
	private float lastSavedZ;
	private int curIndex;
		
	// Use this for initialization
	void Start ()
	{
		// The first segment starts from x 0.5, z 0.
		lastSavedX = 0.5f;
		lastSavedZ = 0.0f;
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public Vector3[] getTriCoor()
	{
		return tricoor;
	}

	public void CreateTransmissionLine(float newPosX, float newPosZ) 
	{
		GameObject myLine = new GameObject();
		myLine.tag = "LINE";
		myLine.AddComponent<LineRenderer>();
		myLine.GetComponent<LineRenderer>().material = new Material(Shader.Find("Particles/Multiply"));
		myLine.GetComponent<LineRenderer>().SetWidth(0.1f,0.1f);
		myLine.GetComponent<LineRenderer>().SetColors(Color.blue, Color.blue);
		myLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3 (lastSavedX, 0.25f, lastSavedZ));	
		myLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3 (newPosX, 0.25f, newPosZ));
		lastSavedX = newPosX;
		lastSavedZ = newPosZ;
	}

}
