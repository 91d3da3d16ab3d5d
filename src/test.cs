using UnityEngine;

public class test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Keeps this object alive across all scene loads.
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
