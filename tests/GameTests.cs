/*
 * Drives the example's own scene builders and command parser, then checks the results through
 * Engine.All, PlayerPrefs and printed console lines. Each test instance points PlayerPrefs at a
 * fresh temporary file and captures Console output in its own writer, so lines such as "ads: NAME"
 * or "play CLIP" can be counted. Because the engine, time scale, listener volume and game flags
 * are static, tests cannot run in parallel, and each test begins with Program.Begin to rebuild
 * scene 0 from nothing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>The jobs, driven by the example's own scenes and commands.</summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new class instance per test, so each test gets an empty writer and its own
	/// counts.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public GameTests ()
	{
		// A new path makes PlayerPrefs reload, since it rereads whenever the path differs from the
		// one loaded, so no saved key leaks in from an earlier test.
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".txt");
		Console.SetOut (output);
	}

	/// <summary>Starts the game in scene 0, then carries out the commands.</summary>
	static void Start (params string[] commands)
	{
		Program.Begin ();
		Run (commands);
	}

	static void Run (params string[] commands)
	{
		foreach (string command in commands)
			Program.Command (command);
	}

	/// <summary>
	/// Searches inactive and nested objects too, unlike GameObject.Find, and throws when no object
	/// has the name.
	/// </summary>
	static GameObject Obj (string name)
	{
		return Engine.All ().First (g => g.name == name);
	}

	static bool Shown (string name)
	{
		return Obj (name).activeInHierarchy;
	}

	int Count (string line)
	{
		// Splitting on the whole line gives one more piece than there are matches: "a-b-a" split
		// on "a" gives 3 pieces, so 2.
		return output.ToString ().Split (line).Length - 1;
	}

	[Fact]
	public void MenuStartAppliesSoundAndUnlocksThenShowsTheMainMenuAfterFiveSeconds ()
	{
		PlayerPrefs.SetString ("sound", "off");
		PlayerPrefs.SetInt ("Level1", 2);
		// "wait 4.9" is 245 frames plus the closing frame of Command, so 246 frames or 4.92 s; the
		// "wait 0.1" below adds 6 more to reach 5.04 s, so the two checks fall either side of five
		// seconds.
		Start ("wait 4.9");
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal ("sound off", Obj ("Sound").GetComponent<Image> ().sprite.name);
		Assert.False (Obj ("Lock2").activeSelf);
		Assert.True (Obj ("Lock3").activeSelf);
		Assert.True (Shown ("Loading"));
		Run ("wait 0.1");
		Assert.False (Shown ("Loading"));
		Assert.True (Shown ("MainMenu"));
	}

	[Fact]
	public void MenuLockHidesOnlyOnTheExactSavedValue ()
	{
		PlayerPrefs.SetInt ("Level1", 3);
		PlayerPrefs.SetInt ("Level9", 10);
		// "wait 0" runs exactly one frame, which is enough for every live behaviour's Start.
		Start ("wait 0");
		Assert.True (Obj ("Lock2").activeSelf);
		Assert.False (Obj ("Lock10").activeSelf);
	}

	[Fact]
	public void MusicTogglesTheSoundAndTheNextScenesApplyIt ()
	{
		Start ("wait 6", "Menu.Music", "Menu.Music");
		Assert.Equal ("on", PlayerPrefs.GetString ("sound"));
		Assert.Equal (1, AudioListener.volume);
		Run ("Menu.Music");
		Assert.Equal ("off", PlayerPrefs.GetString ("sound"));
		Assert.Equal (0, AudioListener.volume);
		Assert.True (Obj ("Music").GetComponent<AudioSource> ().mute);
		Assert.Equal ("sound off", Obj ("Sound").GetComponent<Image> ().sprite.name);
		// The volume is reset by hand before each scene change, so the later asserts show the new
		// scene setting it from the saved key rather than keeping the old value.
		AudioListener.volume = 1;
		Run ("Menu.Level1", "wait 0");
		Assert.Equal (0, AudioListener.volume);
		AudioListener.volume = 1;
		// "wait 10" is 501 frames, or 10.02 s, just past the loading scene's delay.
		Run ("wait 10");
		Assert.Equal (1, Application.loadedLevel);
		Assert.Equal (0, AudioListener.volume);
	}

	[Fact]
	public void MenuNavigation ()
	{
		Start ("wait 6", "key Escape");
		Assert.True (Shown ("QuitPanel"));
		Run ("Menu.DontQuit", "Menu.Play");
		Assert.False (Shown ("QuitPanel"));
		Assert.True (Shown ("SelectionPanel"));
		Assert.False (Shown ("MainMenu"));
		Run ("Menu.Back");
		Assert.True (Shown ("MainMenu"));
		Run ("Menu.Play", "key Escape");
		Assert.True (Shown ("MainMenu"));
		Assert.False (Shown ("SelectionPanel"));
		Run ("Menu.Play", "Menu.Stage 1", "key Escape");
		Assert.True (Shown ("Stage2Levels"));
		Assert.False (Shown ("SelectionPanel") || Shown ("MainMenu") || Shown ("QuitPanel"));
		Run ("Menu.More x", "Menu.Quit");
		Assert.Contains ("https://play.google.com/store/apps/dev?id=DEVELOPER_ID&hl=en", output.ToString ());
		Assert.True (Engine.quit);
	}

	[Fact]
	public void LevelButtonsGoThroughTheLoadingScreenAndLevelPressedGoesStraightIn ()
	{
		Start ("wait 0", "Menu.Level4");
		Assert.Equal (2, Application.loadedLevel);
		Assert.Equal (4, Menu.Levelno);
		Start ("wait 0", "Menu.LevelPressed 7");
		Assert.Equal (1, Application.loadedLevel);
		Assert.Equal (7, Menu.Levelno);
	}

	[Fact]
	public void LoadingScreenShowsAdsThenAfterTenSecondsAnInterstitialAndTheLevel ()
	{
		Start ("wait 0", "Menu.Level2", "wait 9.9");
		Assert.Equal (2, Application.loadedLevel);
		Assert.Equal (1, Count ("ads: ShownativeaddLargeTopRight"));
		Assert.Equal (0, Count ("ads: ShowInterstitial"));
		Run ("wait 0.1");
		Assert.Equal (1, Application.loadedLevel);
		// Carriage returns are dropped so the two consecutive lines match whatever newline
		// Console.WriteLine uses.
		Assert.Contains ("ads: ShownativeaddsmallTopRight\nads: ShowInterstitial", output.ToString ().Replace ("\r", ""));
	}

	[Fact]
	public void LevelSetupPicksSkyboxEnemiesLevelIntroCameraAndSpawn ()
	{
		Start ("wait 0", "Menu.LevelPressed 3");
		Assert.Equal ("Sky1", RenderSettings.skybox.name);
		Assert.Equal (8, Gameplay.TotalEnemy);
		Assert.True (Shown ("Level3") && Shown ("IntroCamera3"));
		Assert.False (Shown ("Level2") || Shown ("Controls"));
		Assert.Equal (Obj ("PlayerSpawn3").transform.position, Obj ("Player").transform.position);
		// GameplayScene turns PlayerSpawn3 60 degrees about y; the last argument compares to 3
		// decimal places.
		Assert.Equal (60, Obj ("Player").transform.eulerAngles.y, 3);
	}

	[Fact]
	public void MissionStartHandsOverFromTheIntroCameraToThePlayer ()
	{
		Start ("wait 0", "Menu.LevelPressed 3", "Gameplay.MissionStart");
		Assert.False (Shown ("IntroCamera3"));
		Assert.True (Shown ("Player") && Shown ("rootUI(Clone)") && Shown ("Controls"));
		Assert.Equal ("8", Obj ("EnemyCount").GetComponent<Text> ().text);
	}

	[Fact]
	public void WinSavesProgressAndShowsTheCompletePanel ()
	{
		// Only the frame that closes this command follows the set, so the win must be taken within
		// one frame.
		Start ("wait 0", "Menu.LevelPressed 3", "Gameplay.TotalEnemy=0");
		Assert.Equal (4, PlayerPrefs.GetInt ("Level3"));
		Assert.True (Shown ("CompletePanel"));
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void PastLevelTenEndsOnComingSoonAndSavesNothing ()
	{
		Start ("wait 0", "Menu.LevelPressed 10", "Gameplay.TotalEnemy=0", "Gameplay.Next", "wait 0");
		Assert.Equal (11, Menu.Levelno);
		Assert.True (Shown ("ComingSoon"));
		Assert.False (Shown ("CompletePanel"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Level11"));
	}

	[Fact]
	public void LoseMutesFreezesAndShowsTheFailPanelThreeSecondsAfterEnergyRunsOut ()
	{
		// Counting the closing frame of Command, "wait 2.9" runs 146 frames (2.92 s) and the later
		// "wait 0.1" 6 more, so the checks fall either side of three seconds.
		Start ("wait 0", "Menu.LevelPressed 1", "Gameplay.MissionStart", "vp_FPPlayerDamageHandler.energy=0", "wait 2.9");
		Assert.False (Shown ("FailPanel") || Shown ("Controls"));
		Assert.Equal (1, AudioListener.volume);
		Run ("wait 0.1");
		Assert.True (Shown ("FailPanel"));
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void LossNeedsTheMissionStartedAndWinsATie ()
	{
		Start ("wait 0", "Menu.LevelPressed 1", "vp_FPPlayerDamageHandler.energy=0", "wait 4");
		Assert.False (Shown ("FailPanel"));
		Run ("Gameplay.MissionStart");
		// These are set directly, not by command, so neither change gets a frame to itself, and
		// loss and win arrive in the same frame.
		vp_FPPlayerDamageHandler.energy = 0;
		Gameplay.TotalEnemy = 0;
		Run ("wait 4");
		Assert.True (Shown ("FailPanel"));
		Assert.False (Shown ("CompletePanel"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Level1"));
	}

	[Fact]
	public void PauseFreezesAndResumeRestores ()
	{
		Start ("wait 0", "Menu.LevelPressed 2", "Gameplay.MissionStart", "Gameplay.Pause");
		vp_SimpleCrosshair crosshair = Obj ("Player").GetComponent<vp_SimpleCrosshair> ();
		Assert.True (Shown ("PausePanel"));
		Assert.False (Shown ("Controls") || crosshair.enabled);
		Assert.Equal (0, Time.timeScale);
		Run ("Gameplay.Resume");
		Assert.False (Shown ("PausePanel"));
		Assert.True (Shown ("Controls") && crosshair.enabled);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void NextAndRestartLoadTheLevelWithTimeRunning ()
	{
		Start ("wait 0", "Menu.LevelPressed 2", "Gameplay.TotalEnemy=0", "Gameplay.Next", "wait 0");
		Assert.Equal (3, Menu.Levelno);
		Assert.True (Shown ("Level3"));
		Assert.Equal (1, Time.timeScale);
		Run ("Gameplay.MissionStart", "Gameplay.Pause", "Gameplay.Restart");
		Assert.True (Shown ("IntroCamera3"));
		Assert.False (Shown ("PausePanel"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void HomeReturnsToAMenuWhereTimeRuns ()
	{
		// Pause freezes time, and while the time scale is 0, deltaTime and Engine.now stop; "wait
		// 5.1" (256 frames) can only reach the main menu if time runs again after Home.
		Start ("wait 0", "Menu.LevelPressed 2", "wait 0", "Gameplay.Pause", "Gameplay.Home", "wait 5.1");
		Assert.Equal (0, Application.loadedLevel);
		Assert.True (Shown ("MainMenu"));
		Run ("Menu.Level2", "wait 10.1");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void AFailDoesNotMuteAPlayerWithNoSoundKeyForGood ()
	{
		Start ("wait 0", "Menu.LevelPressed 1", "Gameplay.MissionStart", "vp_FPPlayerDamageHandler.energy=0", "wait 3.1");
		Assert.Equal (0, AudioListener.volume);
		Run ("Gameplay.Restart", "wait 0");
		Assert.Equal (1, AudioListener.volume);
		// Zeroed by hand so that the next scene must set the volume itself; with no sound key
		// saved it comes back at 1.
		AudioListener.volume = 0;
		Run ("Gameplay.Home", "wait 0");
		Assert.Equal (1, AudioListener.volume);
		Assert.Equal ("sound on", Obj ("Sound").GetComponent<Image> ().sprite.name);
		AudioListener.volume = 0;
		Run ("Menu.Level1", "wait 0");
		Assert.Equal (1, AudioListener.volume);
	}

	[Fact]
	public void MenuCameraFliesToAndFroAlongTheWaypointsAndCirclesCenterPt ()
	{
		Start ("wait 6", "Menu.Play", "Menu.Stage 0", "wait 25");
		string text = output.ToString ();
		// A "current point: 7" after the first "current point: 8" shows the camera turning back;
		// IndexOf gives -1 when 8 never appears, and Substring then throws, which fails the test.
		Assert.Contains ("current point: 7", text.Substring (text.IndexOf ("current point: 8")));
		Start ("wait 6", "Menu.Play", "Menu.Stage 1", "wait 9");
		Transform camera = Obj ("Main Camera").transform;
		Assert.InRange (camera.position.x, 19.9f, 20.1f);
		Assert.InRange (camera.position.z, 9.5f, 10.5f);
		Assert.InRange (camera.eulerAngles.y, 179, 181);
	}

	[Fact]
	public void RaisedMuzzleFlagFlashesAndSoundsEveryPointThreeSeconds ()
	{
		// "wait 1" is 51 frames, or 1.02 s of game time.
		Start ("wait 0", "Menu.LevelPressed 1", "wait 0", "UsingMuzzleFlsh.isMuzzleFlash=true", "wait 1");
		Assert.Equal (4, Count ("instantiate muzzle"));
		Assert.Equal (4, Count ("play GunFireSound"));
		Assert.DoesNotContain (Engine.All (), g => g.name == "MuzzleFlash(Clone)");
		Run ("UsingMuzzleFlsh.isMuzzleFlash=true", "wait 1");
		Assert.Equal (8, Count ("instantiate muzzle"));
	}

	[Fact]
	public void SpinnerTurnsAndItsArrowGoesWhenItIsDisabled ()
	{
		Start ("wait 0", "Menu.Level1", "wait 0");
		Transform spinner = Obj ("Spinner").transform;
		float before = spinner.eulerAngles.z;
		Run ("wait 0");
		// Adding 360 before the modulo keeps the difference right when z wraps past 360 between
		// the two reads.
		Assert.Equal (30, (spinner.eulerAngles.z - before + 360) % 360, 2);
		spinner.gameObject.SetActive (false);
		Run ("wait 0");
		Assert.DoesNotContain (Engine.All (), g => g.name == "Arrow");
	}

	[Fact]
	public void KeptObjectSurvivesSceneLoads ()
	{
		Start ("wait 0");
		GameObject kept = GameObject.Find ("AdsManager");
		Run ("Menu.LevelPressed 1");
		Assert.Equal (1, Application.loadedLevel);
		// Assert.Same demands the very object found before the load, not a new one with the same
		// name.
		Assert.Same (kept, GameObject.Find ("AdsManager"));
	}
}
