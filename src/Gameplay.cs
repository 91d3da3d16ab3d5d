/*
 * Runs one level of the gameplay scene, chosen by the static Menu.Levelno. Awake sets up the level
 * before play: the skybox, the enemy count in TotalEnemy, the level object, an intro camera and
 * the player's spawn pose. MissionStart then hands control to the player, and Update watches
 * TotalEnemy and the player's static energy to end the level once, through Complete or Fail.
 * Pause, Resume, Next, Restart and Home are button handlers that move between these states by
 * toggling panels and Time.timeScale or by reloading a scene. Completing a level writes a
 * PlayerPrefs key that the menu reads to unlock it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Gameplay : MonoBehaviour {

	private AudioSource source;
	public Material[] Skyboxes;
	public GameObject rootUI;
	public GameObject[] Cameras;
	/// <summary>
	/// Set once the level has ended either way, so Update starts Fail or calls Complete at most
	/// once per scene load; Start clears it.
	/// </summary>
	bool isComplete;
	public GameObject PausePanel;
	public GameObject CompletePanel;
	public GameObject FailPanel;
	public GameObject ComingSoon;
	/// <summary>
	/// HUD objects shown and hidden together by ShowGui and HideGui; every entry must be assigned,
	/// since both loops call SetActive on each one.
	/// </summary>
	public GameObject[] Gui;
	public Text ECount;

	/// <summary>
	/// Enemies still to kill; Awake sets the starting count per level and Update mirrors it into
	/// ECount each frame, ending the level at zero or below. Being static, it keeps its value
	/// across scene reloads, so a Levelno with no case in Awake inherits the previous scene's
	/// count.
	/// </summary>
	public static int TotalEnemy=0;

	/// <summary>
	/// Indexed by Levelno - 1, like LevelNo and Cameras, so all three arrays need at least ten
	/// entries for levels 1 to 10.
	/// </summary>
	public Transform[] PlayerSPawns;
	public GameObject[] LevelNo;

	public GameObject Player;
	Transform PlayerSpawnpts;
	Transform PlayerSpawn;

	int enemyCount;
	/// <summary>
	/// False until MissionStart runs, which keeps the energy check in Update from failing the level
	/// during the intro.
	/// </summary>
	private bool isGameStart;

	/// <summary>
	/// Swaps the native ad placements and requests an interstitial each time this object is
	/// enabled; OnDisable removes the small top-left ad shown here.
	/// </summary>
	void OnEnable()
	{
		AdsManager.Instance.DestroyNativeLargeTopLeft ();
		AdsManager.Instance.DestroyNativeSmallBottomLeft ();
		AdsManager.Instance.ShownativeaddsmallTopLeft ();
		AdsManager.Instance.ShowInterstitial ();
	}

	void OnDisable()
	{
		AdsManager.Instance.DestroyNativeSmallTopLeft ();
	}

	/// <summary>
	/// Ends the intro for the current level: turns off the camera Awake turned on, activates the
	/// player and spawns a copy of rootUI. Level 1 skips LevelNo[0] because Awake already activated
	/// it; the other cases repeat Awake's activation. A Levelno outside 1 to 10 matches no case but
	/// still resets energy and starts the game.
	/// </summary>
	public void MissionStart()
	{
		switch (Menu.Levelno) 
		{
		case 1:
			ECount.text = TotalEnemy.ToString ();
			Player.SetActive (true);
			print ("mission start!!");
			Cameras[0].SetActive (false);
			Instantiate (rootUI);
			break;
		case 2:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [1].SetActive (true);
			Player.SetActive (true);
			Cameras[1].SetActive (false);
			Instantiate (rootUI);
			break;
		case 3:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [2].SetActive (true);
			Player.SetActive (true);
			Cameras[2].SetActive (false);
			Instantiate (rootUI);
			break;
		case 4:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [3].SetActive (true);
			Player.SetActive (true);
			Cameras[3].SetActive (false);
			Instantiate (rootUI);
			break;
		case 5:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [4].SetActive (true);
			Player.SetActive (true);
			Cameras[4].SetActive (false);
			Instantiate (rootUI);
			break;
		case 6:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [5].SetActive (true);
			Player.SetActive (true);
			Cameras[5].SetActive (false);
			Instantiate (rootUI);
			break;
		case 7:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [6].SetActive (true);
			Player.SetActive (true);
			Cameras[6].SetActive (false);
			Instantiate (rootUI);
			break;
		case 8:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [7].SetActive (true);
			Player.SetActive (true);
			Cameras[7].SetActive (false);
			Instantiate (rootUI);
			break;
		case 9:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [8].SetActive (true);
			Player.SetActive (true);
			Cameras[8].SetActive (false);
			Instantiate (rootUI);
			break;
		case 10:
			ECount.text = TotalEnemy.ToString ();
			LevelNo [9].SetActive (true);
			Player.SetActive (true);
			Cameras[9].SetActive (false);
			Instantiate (rootUI);
			break;
		}
		// energy is static and may still be zero from a failed run; resetting it before
		// isGameStart turns true keeps Update from failing the new run at once.
		vp_FPPlayerDamageHandler.energy = 1;
		ShowGui ();
		isGameStart = true;
	}

	/// <summary>
	/// Runs before Start and before MissionStart, so the level object, camera and spawn pose are in
	/// place from the first frame. Levels 1, 2, 5, 6 and 7 use Skyboxes[1], the rest Skyboxes[0];
	/// enemy counts rise from 6 for levels 1 and 2 to 18 for level 10.
	/// </summary>
	void Awake()
	{
		// A missing "sound" key counts as on, so a mute left by Fail does not last.
		if (PlayerPrefs.GetString ("sound", "on").Equals ("on")) 
		{
			AudioListener.volume = 1;
		} 
		else if (PlayerPrefs.GetString ("sound").Equals ("off")) 
		{
			AudioListener.volume = 0;
		}
		// The HUD stays hidden through the intro until MissionStart calls ShowGui.
		HideGui ();
		switch (Menu.Levelno) {
		case 1:
			RenderSettings.skybox=Skyboxes[1];
			TotalEnemy=6;
			LevelNo [0].SetActive (true);
			Cameras[0].SetActive(true);
			// Example: Levelno 3 uses PlayerSPawns[2], LevelNo[2] and Cameras[2].
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 2:
			RenderSettings.skybox=Skyboxes[1];
			TotalEnemy=6;
			LevelNo [1].SetActive (true);
			Cameras[1].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 3:
			RenderSettings.skybox=Skyboxes[0];
			TotalEnemy=8;
			LevelNo [2].SetActive (true);
			Cameras[2].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 4:
			RenderSettings.skybox=Skyboxes[0];
			TotalEnemy=11;
			LevelNo [3].SetActive (true);
			Cameras[3].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 5:
			RenderSettings.skybox=Skyboxes[1];
			TotalEnemy=12;
			LevelNo [4].SetActive (true);
			Cameras[4].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 6:
			RenderSettings.skybox=Skyboxes[1];
			TotalEnemy=13;
			LevelNo [5].SetActive (true);
			Cameras[5].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 7:
			RenderSettings.skybox=Skyboxes[1];
			TotalEnemy=14;
			LevelNo [6].SetActive (true);
			Cameras[6].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 8:
			RenderSettings.skybox=Skyboxes[0];
			TotalEnemy=15;
			LevelNo [7].SetActive (true);
			Cameras[7].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 9:
			RenderSettings.skybox=Skyboxes[0];
			TotalEnemy=16;
			LevelNo [8].SetActive (true);
			Cameras[8].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		case 10:
			RenderSettings.skybox=Skyboxes[0];
			TotalEnemy=18;
			LevelNo [9].SetActive (true);
			Cameras[9].SetActive(true);
			Player.transform.position = PlayerSPawns [Menu.Levelno - 1].position;
			Player.transform.rotation = PlayerSPawns [Menu.Levelno - 1].rotation;
			break;
		}
	}
	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource>();
		print ("Level no: "+Menu.Levelno);
		isComplete = false;
		// Time.timeScale is global and survives scene loads, so without this a reload from a
		// frozen Complete or Fail screen would start paused.
		Time.timeScale = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		ECount.text = TotalEnemy.ToString ();
		// Failure is checked before completion, so if energy hits zero on the frame the last enemy
		// dies, isComplete is already true and the level counts as failed.
		if (vp_FPPlayerDamageHandler.energy <= 0 && !isComplete && isGameStart) {
			isComplete = true;
			StartCoroutine (Fail ());
		}
		// This check does not wait for isGameStart; if TotalEnemy is already at or below zero on
		// load, Complete runs during the intro.
		if (TotalEnemy <= 0&&!isComplete) {
			print ("Complete");
			isComplete = true;
			Complete ();
		}
	}

	/// <summary>
	/// Freezing Time.timeScale halts scaled-time motion; Resume restores the panel, HUD, crosshair
	/// and time scale. source is the click sound fetched in Start.
	/// </summary>
	public void Pause()
	{
		source.Play ();
		HideGui ();
		HideCrossHair ();
		Time.timeScale = 0;
		PausePanel.SetActive (true);
		AdsManager.Instance.ShowUnityHeyzappApplovinAdmob ();
	}

	void HideGui ()
	{
		foreach (GameObject gui in Gui) 
		{
			gui.SetActive (false);
		}

	}

	void HideCrossHair ()
	{
		Player.GetComponent<vp_SimpleCrosshair> ().enabled = false;

	}

	void ShowGui()
	{
		foreach (GameObject gui in Gui) 
		{
			gui.SetActive (true);

		}
		Player.GetComponent<vp_SimpleCrosshair> ().enabled = true;
	}

	/// <summary>
	/// Freezes the game and stores progress as key "LevelN" holding N + 1; for example, finishing
	/// level 4 stores Level4 = 5, and Menu.Start hides LockImages[3] only for that exact value. A
	/// Levelno outside 1 to 10 shows ComingSoon instead and saves nothing.
	/// </summary>
	void Complete()
	{
		HideGui ();
		HideCrossHair ();
		Time.timeScale = 0;
		if (Menu.Levelno == 1) 
		{
			PlayerPrefs.SetInt ("Level1",2);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 2)
		{
			PlayerPrefs.SetInt ("Level2",3);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 3)
		{
			PlayerPrefs.SetInt ("Level3",4);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 4)
		{
			PlayerPrefs.SetInt ("Level4",5);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 5)
		{
			PlayerPrefs.SetInt ("Level5",6);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 6)
		{
			PlayerPrefs.SetInt ("Level6",7);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 7)
		{
			PlayerPrefs.SetInt ("Level7",8);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 8)
		{
			PlayerPrefs.SetInt ("Level8",9);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 9)
		{
			PlayerPrefs.SetInt ("Level9",10);
			CompletePanel.SetActive (true);
		}
		else if(Menu.Levelno == 10)
		{
			PlayerPrefs.SetInt ("Level10",11);
			CompletePanel.SetActive (true);
		}
		else
		{
			ComingSoon.SetActive (true);
		}
		AdsManager.Instance.ShowUnityAdmobApplovin ();
	}

	/// <summary>
	/// Hides the HUD at once but waits three seconds of scaled time before freezing the game and
	/// showing FailPanel, so the scene keeps running behind the death; Update set isComplete before
	/// starting it, so it runs once.
	/// </summary>
	IEnumerator Fail()
	{
		HideGui ();
		HideCrossHair ();
		yield return new WaitForSeconds (3.0f);
		// Mutes everything for the fail screen; the next scene applies the saved sound setting again,
		// a missing key counting as on.
		AudioListener.volume=0;
		Time.timeScale = 0;
		FailPanel.SetActive (true);
		AdsManager.Instance.ShowHeyzapAdmobUnityApplovin ();
	}

	public void Resume()
	{
		source.Play ();
		ShowGui ();
		PausePanel.SetActive (false);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Reloads the same scene with Levelno raised by one, so Awake sets up the next level, and the
	/// new scene's Start sets Time.timeScale back to 1. After level 10 the raised value matches no
	/// case in Awake or MissionStart.
	/// </summary>
	public void Next()
	{
		source.Play ();
		Menu.Levelno = Menu.Levelno + 1;
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// Levelno is unchanged, so the same level is set up again.
	/// </summary>
	public void Restart()
	{
		source.Play ();
		Application.LoadLevel (Application.loadedLevel);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Levelno keeps its value after returning to scene 0 until the menu sets a new one.
	/// </summary>
	public void Home()
	{
		source.Play ();
		print ("Menu Clicked");
		Application.LoadLevel (0);
		Time.timeScale = 1;
	}
}
