// The start: does the host's part that Unity would, building the game's three scenes in code and
// passing on the player's input, typed one command a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main reads commands from standard input, while the tests call Begin and Command directly, so
/// both paths share Engine's static state.
/// </summary>
public static class Program
{
	/// <summary>
	/// Stops when standard input ends or once Application.Quit has set Engine.quit, which is
	/// checked before each read.
	/// </summary>
	public static void Main ()
	{
		Begin ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null)
			Command (line);
	}

	/// <summary>Registers the scenes by build index and starts in scene 0.</summary>
	public static void Begin ()
	{
		// The list index is the build index: LoadLevel(1) builds GameplayScene and LoadLevel(2)
		// builds LoadingScene.
		Engine.scenes = new List<Action> { MenuScene, GameplayScene, LoadingScene };
		Engine.Begin (0);
	}

	/// <summary>Carries out one command, then runs one frame.</summary>
	public static void Command (string line)
	{
		// Splits at the first space only, so the argument keeps any later spaces: "Menu.More x"
		// gives ["Menu.More", "x"], and a bare "show" gives one word.
		string[] words = line.Trim ().Split (' ', 2);
		bool known = true;
		try {
			// wait rounds seconds / frameTime to whole frames: "wait 4.9" runs 245 and "wait 0"
			// none, plus the closing frame of Command either way.
			if (words [0] == "wait" && words.Length == 2)
				for (int i = (int)Math.Round (float.Parse (words [1], CultureInfo.InvariantCulture) / Engine.frameTime); i > 0; i--)
					Engine.Frame ();
			else if (words [0] == "key" && words.Length == 2)
				Engine.Press (Enum.Parse<KeyCode> (words [1]));
			else if (line.Trim () == "show")
				Show ();
			else
				known = Call (words);
		} catch (FormatException) {
			// A number that float.Parse or Convert.ChangeType cannot read lands here, and the
			// command is reported as unknown.
			known = false;
		} catch (ArgumentException) {
			// Enum.Parse throws ArgumentException for a key name KeyCode lacks, such as "key
			// Space".
			known = false;
		}
		if (!known)
			Console.WriteLine ("unknown command: " + line);
		// The frame runs after every line, known or not, so each command advances game time by at
		// least 0.02 s.
		Engine.Frame ();
	}

	/// <summary>TYPE.FIELD=VALUE sets a static field; TYPE.METHOD [ARG] calls the first active TYPE.</summary>
	static bool Call (string[] words)
	{
		// "Gameplay.TotalEnemy=0" splits into "Gameplay.TotalEnemy" and "0"; without "=" the whole
		// word names a method.
		string[] set = words [0].Split ('=', 2);
		string[] member = set [0].Split ('.');
		// Types are found by plain name in Gameplay's assembly, so a type inside a namespace is
		// out of reach, and a name without exactly one dot fails.
		Type type = member.Length == 2 ? typeof (Gameplay).Assembly.GetType (member [0]) : null;
		if (type == null)
			return false;
		if (set.Length == 2) {
			FieldInfo field = type.GetField (member [1], BindingFlags.Public | BindingFlags.Static);
			// Only public static fields are set, with the text converted invariantly: "true"
			// becomes a bool and "0" an int.
			field?.SetValue (null, Convert.ChangeType (set [1], field.FieldType, CultureInfo.InvariantCulture));
			return field != null;
		}
		MethodInfo method = type.GetMethod (member [1], BindingFlags.Public | BindingFlags.Instance);
		// Picks the first component, in All's depth-first order, whose exact type is TYPE on an
		// active object; subclasses never match, and a disabled component still does.
		Component target = Engine.All ().Where (g => g.activeInHierarchy).SelectMany (g => g.GetComponents<Component> ()).FirstOrDefault (c => c.GetType () == type);
		if (method == null || target == null)
			return false;
		// Each parameter receives the same single argument converted to its own type, or null when
		// none was given; "Menu.Stage 1" converts "1" to Stage's parameter type, and a
		// parameterless method gets an empty array.
		method.Invoke (target, method.GetParameters ().Select (p => words.Length > 1 ? Convert.ChangeType (words [1], p.ParameterType, CultureInfo.InvariantCulture) : null).ToArray ());
		return true;
	}

	static void Show ()
	{
		Console.WriteLine ("scene {0}, timeScale {1}, volume {2}, skybox {3}", Application.loadedLevel, Time.timeScale, AudioListener.volume, RenderSettings.skybox?.name);
		foreach (GameObject g in Engine.roots.ToArray ())
			Show (g, "");
	}

	static void Show (GameObject g, string indent)
	{
		// An inactive object hides its whole subtree, even children that are active themselves.
		if (!g.activeSelf)
			return;
		string line = indent + g.name;
		// Magnitudes under 0.001 are left out, so an object at the origin prints just its name.
		if (g.transform.position.magnitude > 0.001f)
			line += " at " + g.transform.position;
		if (g.transform.eulerAngles.magnitude > 0.001f)
			line += " turned " + g.transform.eulerAngles;
		if (g.GetComponent<Text> () != null)
			line += " text \"" + g.GetComponent<Text> ().text + "\"";
		if (g.GetComponent<Image> () != null)
			line += " sprite \"" + g.GetComponent<Image> ().sprite?.name + "\"";
		foreach (Behaviour b in g.GetComponents<Behaviour> ().Where (b => !b.enabled))
			line += " (" + b.GetType ().Name + " disabled)";
		Console.WriteLine (line);
		for (int i = 0; i < g.transform.childCount; i++)
			Show (g.transform.GetChild (i).gameObject, indent + "  ");
	}

	static GameObject Obj (string name, GameObject parent = null, bool active = true, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject (name);
		// Position is set before SetParent, which keeps world position, so x, y and z are world
		// coordinates.
		g.transform.position = new Vector3 (x, y, z);
		if (parent != null)
			g.transform.SetParent (parent.transform);
		g.SetActive (active);
		return g;
	}

	static void MenuScene ()
	{
		GameObject ads = Obj ("AdsManager");
		ads.AddComponent<AdsManager> ();
		ads.AddComponent<test> ();
		GameObject holder = Obj ("Menu");
		Menu menu = holder.AddComponent<Menu> ();
		holder.AddComponent<AudioSource> ().clip = new AudioClip { name = "click" };
		menu.source2 = Obj ("Music").AddComponent<AudioSource> ();
		menu.source2.clip = new AudioClip { name = "music" };
		GameObject canvas = Obj ("Canvas");
		menu.loading = Obj ("Loading", canvas);
		menu.MainMenu = Obj ("MainMenu", canvas, false);
		menu.Sound = Obj ("Sound", menu.MainMenu);
		menu.Sound.AddComponent<Image> ();
		menu.SelectionPanel = Obj ("SelectionPanel", canvas, false);
		menu.Stages = new[] { Obj ("Stage1Levels", canvas, false), Obj ("Stage2Levels", canvas, false) };
		// Range(2, 9) yields Lock2 to Lock10; Lock2 to Lock5 go under Stage1Levels and Lock6 to
		// Lock10 under Stage2Levels.
		menu.LockImages = Enumerable.Range (2, 9).Select (n => Obj ("Lock" + n, menu.Stages [n < 6 ? 0 : 1])).ToArray ();
		menu.QuitPanel = Obj ("QuitPanel", canvas, false);
		menu.sprite = new[] { new Sprite { name = "sound on" }, new Sprite { name = "sound off" } };
		LiveMenuCamera camera = Obj ("Main Camera", null, true, 0, 1, -10).AddComponent<LiveMenuCamera> ();
		camera.Stage1Levels = menu.Stages [0];
		camera.Stage2Levels = menu.Stages [1];
		GameObject path = Obj ("CamWaypoints");
		for (int i = 0; i < 9; i++)
			Obj ("Waypoint" + (i + 1), path, true, 2 * i, 3, i % 2);
		Obj ("CenterPt", null, true, 0, 0, 10);
		Obj ("CampSpawnStage2", null, true, 0, 6, -10);
	}

	static void GameplayScene ()
	{
		GameObject holder = Obj ("Gameplay");
		Gameplay game = holder.AddComponent<Gameplay> ();
		holder.AddComponent<AudioSource> ().clip = new AudioClip { name = "click" };
		game.Skyboxes = new[] { new Material { name = "Sky1" }, new Material { name = "Sky2" } };
		// Prefabs is inactive, so rootUI and MuzzleFlash are too; a copy made by Instantiate keeps
		// their own active flag but has no parent, so it comes up active.
		GameObject prefabs = Obj ("Prefabs", null, false);
		game.rootUI = Obj ("rootUI", prefabs);
		GameObject flash = Obj ("MuzzleFlash", prefabs);
		game.Cameras = new GameObject[10];
		game.LevelNo = new GameObject[10];
		game.PlayerSPawns = new Transform[10];
		for (int i = 0; i < 10; i++) {
			game.Cameras [i] = Obj ("IntroCamera" + (i + 1), null, false, 100 * i, 20, -30);
			game.LevelNo [i] = Obj ("Level" + (i + 1), null, false, 100 * i);
			GameObject gun = Obj ("EnemyGun", game.LevelNo [i], true, 100 * i, 1, 20);
			gun.AddComponent<AudioSource> ();
			UsingMuzzleFlsh muzzle = gun.AddComponent<UsingMuzzleFlsh> ();
			muzzle.MuzzleFlash = flash;
			muzzle.MuzzleFlashPosition = Obj ("MuzzlePoint", gun, true, 100 * i, 1.5f, 19);
			game.PlayerSPawns [i] = Obj ("PlayerSpawn" + (i + 1), null, true, 100 * i, 0, -5).transform;
			// Spawn i is turned 30 * i degrees about y, so PlayerSpawn3 (i = 2) faces 60 degrees.
			game.PlayerSPawns [i].rotation = Quaternion.Euler (0, 30 * i, 0);
		}
		game.Player = Obj ("Player", null, false);
		game.Player.AddComponent<vp_SimpleCrosshair> ();
		game.Player.AddComponent<vp_FPPlayerDamageHandler> ();
		GameObject canvas = Obj ("Canvas");
		GameObject count = Obj ("EnemyCount", canvas);
		game.ECount = count.AddComponent<Text> ();
		game.Gui = new[] { Obj ("Controls", canvas), count };
		game.PausePanel = Obj ("PausePanel", canvas, false);
		game.CompletePanel = Obj ("CompletePanel", canvas, false);
		game.FailPanel = Obj ("FailPanel", canvas, false);
		game.ComingSoon = Obj ("ComingSoon", canvas, false);
	}

	static void LoadingScene ()
	{
		Obj ("Loading").AddComponent<MyLoading> ();
		Obj ("Spinner").AddComponent<Rotate> ().arrow = Obj ("Arrow");
	}
}
