using UnityEngine;

public class Rotate : MonoBehaviour {
	public GameObject arrow;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// 1500 degrees per second about the local z axis.
		transform.Rotate (Vector3.forward, Time.deltaTime * 1500);
	}

	void OnDisable()
	{
		// Destroys the linked arrow object whenever this object is disabled, including when its
		// scene unloads.
		Destroy (arrow);
	}
}
