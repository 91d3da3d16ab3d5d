/*
 * Drives the main menu scene: it applies the saved sound setting, hides the lock image of each
 * level whose completion key Gameplay has written, and shows the main menu after a five-second
 * loading screen. Button handlers switch between the main, selection and stage panels and toggle
 * sound. They start a level by setting the static Levelno and loading a scene; Gameplay reads
 * Levelno in Awake to build that level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Menu : MonoBehaviour {

	/// <summary>
	/// Shared with Gameplay across scene loads; it must be 1 to 10 for Gameplay to set up a level.
	/// </summary>
	public static int Levelno;

	public GameObject[] Stages;
	public GameObject[] LockImages;

	AudioSource source;
	public AudioSource source2;

	public GameObject SelectionPanel;
	public GameObject MainMenu;
	public GameObject Sound;
	public GameObject loading;
	public GameObject QuitPanel;
	public AudioClip[] clips;
	public Sprite[] sprite;

	/// <summary>
	/// True while sound is off; Music flips it and saves the matching "sound" value.
	/// </summary>
	bool toggle;

	void OnDisable()
	{
	}

	// Use this for initialization
	void Start () 
	{
		// A missing key counts as "on"; any other stored value than "on" or "off" leaves the
		// volume unchanged and toggle false.
		if (PlayerPrefs.GetString ("sound", "on").Equals ("on")) 
		{
			print ("sound On");
			Sound.GetComponent<Image> ().sprite=sprite[0];
			AudioListener.volume = 1;
			toggle = false;
		} 
		else if (PlayerPrefs.GetString ("sound").Equals ("off")) 
		{
			print ("sound Off");
			Sound.GetComponent<Image> ().sprite=sprite[1];
			AudioListener.volume = 0;
			toggle = true;
		}
		// Each check wants the exact value Gameplay.Complete writes; for example, Level1 = 2 hides
		// LockImages[0]. A missing key reads as 0 and keeps the lock shown. Only LockImages[0] to
		// [8] are checked.
		if (PlayerPrefs.GetInt ("Level1") == 2) 
		{
			LockImages [0].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level2") == 3) 
		{
			LockImages [1].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level3") == 4) 
		{
			LockImages [2].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level4") == 5) 
		{
			LockImages [3].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level5") == 6) 
		{
			LockImages [4].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level6") == 7) 
		{
			LockImages [5].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level7") == 8) 
		{
			LockImages [6].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level8") == 9) 
		{
			LockImages [7].SetActive(false);
		}
		if (PlayerPrefs.GetInt ("Level9") == 10) 
		{
			LockImages [8].SetActive(false);
		}

		source = GetComponent<AudioSource> ();
		StartCoroutine (Loading ());
	}

	/// <summary>
	/// Keeps the loading panel up for five seconds; Update's Escape handling reacts only once
	/// MainMenu or SelectionPanel is active.
	/// </summary>
	IEnumerator Loading()
	{
		yield return new WaitForSeconds (5f);
		loading.SetActive (false);
		MainMenu.SetActive (true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Escape on the main menu opens the quit prompt; on the selection panel it returns to the
		// main menu.
		if (Input.GetKeyDown (KeyCode.Escape) && MainMenu.activeSelf) 
		{
			AdsManager.Instance.ShowApLovinRewardedVideo ();
			QuitPanel.SetActive (true);
			AdsManager.Instance.DestroyNativeLargeTopLeft ();
		}
		else if (Input.GetKeyDown (KeyCode.Escape) && SelectionPanel.activeSelf) 
		{
			SelectionPanel.SetActive (false);
			MainMenu.SetActive (true);
			AdsManager.Instance.ShowAppLovinStartapp ();
		}
	}

	public void Play()
	{
		source.Play ();
		SelectionPanel.SetActive (true);
		MainMenu.SetActive (false);
		AdsManager.Instance.DestroyNativeSmallTopRight ();
		AdsManager.Instance.ShownativeaddsmallBottomLeft ();
	}

	/// <summary>
	/// x is a zero-based index into Stages, passed by the stage button.
	/// </summary>
	public void Stage(int x)
	{
		SelectionPanel.SetActive (false);
		Stages [x].SetActive (true);
	}

	/// <summary>
	/// Level1 to Level10 differ only in the number stored; each loads scene 2, whose Gameplay.Awake
	/// reads Levelno.
	/// </summary>
	public void Level1()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 1;
	}

	public void Level2()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 2;
	}

	public void Level3()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 3;
	}

	public void Level4()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 4;
	}

	public void Level5()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 5;
	}

	public void Level6()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 6;
	}

	public void Level7()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 7;
	}

	public void Level8()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 8;
	}

	public void Level9()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 9;
	}

	public void Level10()
	{
		source.Play ();
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (2);
		Levelno = 10;
	}

	public void Back()
	{
		source.Play ();
		SelectionPanel.SetActive (false);
		MainMenu.SetActive (true);
		AdsManager.Instance.DestroyNativeSmallBottomLeft ();
	}

	/// <summary>
	/// Unlike the LevelN handlers, this sets Levelno before loading, and it loads scene 1.
	/// </summary>
	public void LevelPressed(int x)
	{
		Levelno = x;
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		Application.LoadLevel (1);
	}

	/// <summary>
	/// The choice persists under "sound", which Gameplay.Awake and MyLoading.Start read back;
	/// source2 is muted on top of the global listener volume.
	/// </summary>
	public void Music()
	{
		toggle = !toggle;

		if (toggle) 
		{
			Sound.GetComponent<Image> ().sprite=sprite[1];
			source2.mute = true;
			AudioListener.volume = 0;
			PlayerPrefs.SetString ("sound","off");
		} 
		else 
		{
			Sound.GetComponent<Image> ().sprite=sprite[0];
			source2.mute = false;
			AudioListener.volume = 1;
			print ("music on");
			PlayerPrefs.SetString ("sound","on");
			print (PlayerPrefs.GetString ("sound"));
		}
	}

	public void More(string url)
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID&hl=en");
	}
	public void Quit()
	{
		source.Play ();
		Application.Quit ();
	}

	public void DontQuit()
	{
		source.Play ();
		QuitPanel.SetActive (false);
	}
}
