/*
 * Moves a menu camera while one of two stage objects is visible. For Stage1Levels it travels back
 * and forth along waypoints taken from the children of "CamWaypoints"; for Stage2Levels it circles
 * "CenterPt". Start finds these objects by name, so they must exist when the scene starts.
 */
using UnityEngine;


public class LiveMenuCamera : MonoBehaviour {

	public GameObject[] waypoints;
	public GameObject[] tempWaypoints;
	public GameObject Stage1Levels;
	public GameObject Stage2Levels;

	int currPt;

	/// <summary>
	/// Static and shared by both branches: only the first branch to run after Start snaps the
	/// camera to its starting pose.
	/// </summary>
	public static bool isPositioned;
	bool pathEnd;
	GameObject centrePt;
	GameObject CamSpawnPt;

	GameObject WaypointContainer;
	// Use this for initialization
	void Start () 
	{
		centrePt = GameObject.Find ("CenterPt");
		CamSpawnPt = GameObject.Find ("CampSpawnStage2");
		pathEnd = false;
		isPositioned = false;
		currPt = 0;
		WaypointContainer = GameObject.Find ("CamWaypoints");
		waypoints=new GameObject[WaypointContainer.transform.childCount];
		tempWaypoints=new GameObject[waypoints.Length];
		for (int i = 0; i < WaypointContainer.transform.childCount; i++) {
			waypoints [i] = WaypointContainer.transform.GetChild (i).gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Stage1Levels.activeSelf) 
		{
			if(!isPositioned)
			{
				isPositioned=true;
				transform.position=waypoints[0].transform.position;
				transform.rotation=waypoints[0].transform.rotation;
			}
			// Within 0.5 units the target advances 0, 1 … 8, then pathEnd sends it back 7, 6 … 0,
			// where it turns forward again; the fixed 8 means CamWaypoints needs at least nine
			// children.
			if (Vector3.Distance (transform.position, waypoints [currPt].transform.position) < 0.5f) 
			{
				if (currPt >= 8) 
				{
					pathEnd = true;
					currPt--;
				}
				else if (!pathEnd||currPt==0) 
				{
					pathEnd = false;
					currPt++;

				} 
				else if (pathEnd) 
				{
					currPt--;
				}
				// With Time.deltaTime as the step, the camera moves one unit per second of scaled
				// time.
				transform.position=Vector3.MoveTowards(transform.position,waypoints [currPt].transform.position,Time.deltaTime);
				transform.LookAt (waypoints [currPt].transform.position);
				print ("current point: "+currPt);
			} 
			else 
			{
				transform.position=Vector3.MoveTowards(transform.position,waypoints [currPt].transform.position,Time.deltaTime);
			}
		}
		else if(Stage2Levels.activeSelf)
		{
			if(!isPositioned)
			{
				isPositioned=true;
				transform.position=CamSpawnPt.transform.position;
				transform.eulerAngles=new Vector3(transform.eulerAngles.x,270,transform.eulerAngles.z);
			}

			// Orbits centrePt at 10 degrees per second about the vertical axis.
			transform.RotateAround(centrePt.transform.position,-Vector3.up,Time.deltaTime*10);
		}
	}
}
