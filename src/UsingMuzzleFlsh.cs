/*
 * Turns a static trigger flag into a repeating flash: the next Update clears it and spawns, every
 * 0.3 s, a brief flash at a marker object while playing the gunshot clip Start assigns.
 */
using UnityEngine;
using System.Collections;

public class UsingMuzzleFlsh : MonoBehaviour {

	public GameObject MuzzleFlash;
	public GameObject MuzzleFlashPosition;
	/// <summary>
	/// Static, so every instance shares one flag; whichever Update runs first clears it and only
	/// that instance reacts.
	/// </summary>
	public static bool isMuzzleFlash = false;

	AudioClip gunshot;
	AudioSource source;

	void Start () 
	{
		gunshot = Resources.Load ("GunFireSound") as AudioClip;
		source = GetComponent<AudioSource> ();
		source.clip = gunshot;
		source.volume = 1;
		source.playOnAwake = false;
		source.loop = false;
		source.spatialBlend = 1;
		source.maxDistance = 50;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (isMuzzleFlash == true) {
			isMuzzleFlash = false;
			print ("muzzle flash effect");
			// Repeats every 0.3 s with no first delay; a new trigger restarts the schedule
			// instead of adding another.
			CancelInvoke ("RunningMuzzle");
			InvokeRepeating ("RunningMuzzle", 0.0f, 0.3f);
		}
	}

	IEnumerator EnemySound()
	{
		yield return new WaitForSeconds (2);
		StartCoroutine (EnemySound ());
	}


	void RunningMuzzle()
	{
		print ("instantiate muzzle");
		GameObject SingleMuzzle = (GameObject)Instantiate (MuzzleFlash, MuzzleFlashPosition.transform.position, MuzzleFlashPosition.transform.rotation);
		SingleMuzzle.transform.SetParent(transform);
		// Lives 0.05 s, gone well before the next spawn.
		Destroy (SingleMuzzle, 0.05f);
		source.Play ();

	}
}
