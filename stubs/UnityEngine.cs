// Stand-in for the Unity engine and its UI (UnityEngine, UnityEngine.UI); it is not Unity. It holds only
// the members the game's scripts call, plus Engine, the host's side that the example drives (scenes by
// build index, frames, keys), and does their work by the rules in README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal Object Clone ()
		{
			return (Object)MemberwiseClone ();
		}

		/// <summary>
		/// Only a GameObject can be copied here; any other Object fails the cast, while Unity's
		/// Instantiate also clones single components and assets.
		/// </summary>
		public static Object Instantiate (Object original)
		{
			Transform t = ((GameObject)original).transform;
			return Instantiate (original, t.position, t.rotation);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy ();
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Sync (copy);
			return copy;
		}

		/// <summary>
		/// Anything but a GameObject is ignored in this stub, whereas Unity's Destroy also removes
		/// components and assets.
		/// </summary>
		public static void Destroy (Object obj, float t = 0)
		{
			if (obj is GameObject g)
				Engine.doomed.Add ((g, Engine.now + t));
		}

		public static void DontDestroyOnLoad (Object target)
		{
			((target as Component)?.gameObject ?? (GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		internal bool destroyed, kept;
		readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Engine.roots.Add (this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
			Engine.Sync (this);
		}

		/// <summary>
		/// Unlike Unity, which sends Awake and OnEnable at once when a component is added to an
		/// active object, this sends neither; they come only with a later Sync of the object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> ()
		{
			return components.OfType<T> ().ToArray ();
		}

		/// <summary>
		/// Names match whole here; Unity's Find also reads a name with slashes as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find (string name)
		{
			return Engine.All ().FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// Components are copied by MemberwiseClone, so their fields still point at the original's
		/// objects, whereas Unity's Instantiate redirects references inside the copied hierarchy to
		/// the copies.
		/// </summary>
		internal GameObject Copy ()
		{
			GameObject g = new GameObject (name) { activeSelf = activeSelf };
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			foreach (Component c in components.Skip (1)) {
				Component d = (Component)c.Clone ();
				d.gameObject = g;
				if (d is MonoBehaviour b)
					b.awoken = b.live = b.started = false;
				g.components.Add (d);
			}
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild (i).gameObject.Copy ().transform.SetParent (g.transform);
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set { on = value; Engine.Sync (gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public static void print (object message)
		{
			Console.WriteLine (message);
		}

		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Job job = new Engine.Job { owner = this, routine = routine };
			Engine.jobs.Add (job);
			Engine.Step (job);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Engine.jobs.Add (new Engine.Job { owner = this, method = methodName, due = Engine.now + time, rate = repeatRate, frame = -1 });
		}

		public void CancelInvoke (string methodName)
		{
			Engine.jobs.RemoveAll (j => j.owner == this && j.method == methodName);
		}

		internal void Send (string message)
		{
			GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent { get; private set; }
		readonly List<Transform> children = new List<Transform> ();

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public void SetParent (Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Detach ();
			parent = p;
			if (p == null)
				Engine.roots.Add (gameObject);
			else
				p.children.Add (this);
			position = pos;
			rotation = rot;
			Engine.Sync (gameObject);
		}

		internal void Detach ()
		{
			if (parent == null)
				Engine.roots.Remove (gameObject);
			else
				parent.children.Remove (this);
		}

		public void LookAt (Vector3 target)
		{
			rotation = Quaternion.LookRotation (target - position);
		}

		public void Rotate (Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis (angle, axis);
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		const double Deg = 180 / Math.PI;
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 v = axis.normalized * (float)Math.Sin (angle / Deg / 2);
			return new Quaternion (v.x, v.y, v.z, (float)Math.Cos (angle / Deg / 2));
		}

		/// <summary>Unity's order: z about forward, then x about right, then y about up.</summary>
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		/// <summary>Faces forward with the world's up kept up.</summary>
		public static Quaternion LookRotation (Vector3 forward)
		{
			Vector3 f = forward.normalized;
			return Euler ((float)(-Math.Asin (f.y) * Deg), (float)(Math.Atan2 (f.x, f.z) * Deg), 0);
		}

		public static Quaternion Inverse (Quaternion q)
		{
			return new Quaternion (-q.x, -q.y, -q.z, q.w);
		}

		public Vector3 eulerAngles
		{
			get {
				double pitch = Math.Asin (Math.Clamp (2 * (w * x - y * z), -1, 1));
				double yaw = Math.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double roll = Math.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				Func<double, float> deg = r => (float)((r * Deg % 360 + 360) % 360);
				return new Vector3 (deg (pitch), deg (yaw), deg (roll));
			}
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}
	}

	public class Material : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// playOnAwake starts nothing in this stub; in Unity a source with it set plays its clip
		/// when it wakes.
		/// </summary>
		public bool mute, playOnAwake = true, loop;
		public float volume = 1, spatialBlend, maxDistance = 500;

		/// <summary>
		/// Play only prints the clip's name, and prints nothing when muted or at listener volume 0;
		/// Unity starts playback in those cases too.
		/// </summary>
		public void Play ()
		{
			if (!mute && AudioListener.volume > 0)
				MonoBehaviour.print ("play " + clip?.name);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return key != KeyCode.None && Engine.down == key;
		}
	}

	/// <summary>Kept in a plain text file, a line a key: key=value.</summary>
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.txt";
		static string loadedPath;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get {
				if (loadedPath != path) {
					loadedPath = path;
					values = File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('=', 2)).ToDictionary (p => p [0], p => p [1]) : new Dictionary<string, string> ();
				}
				return values;
			}
		}

		public static string GetString (string key, string defaultValue = "")
		{
			return Values.TryGetValue (key, out string v) ? v : defaultValue;
		}

		public static int GetInt (string key)
		{
			return int.TryParse (GetString (key), out int v) ? v : 0;
		}

		/// <summary>
		/// Every set rewrites the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or the application quits.
		/// </summary>
		public static void SetString (string key, string value)
		{
			Values [key] = value;
			File.WriteAllLines (path, Values.Select (p => p.Key + "=" + p.Value));
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel (int index)
		{
			Engine.pendingLevel = index;
		}

		/// <summary>
		/// The URL is only printed; Unity opens it.
		/// </summary>
		public static void OpenURL (string url)
		{
			MonoBehaviour.print (url);
		}

		/// <summary>
		/// Only raises Engine.quit, which Program's input loop checks; Unity ends the player.
		/// </summary>
		public static void Quit ()
		{
			Engine.quit = true;
		}
	}

	public enum AndroidActivityIndicatorStyle { Large }

	public static class Handheld
	{
		/// <summary>
		/// Empty here; Unity sets the indicator's style on mobile devices.
		/// </summary>
		public static void SetActivityIndicatorStyle (AndroidActivityIndicatorStyle style) { }

		public static void StartActivityIndicator ()
		{
			MonoBehaviour.print ("activity indicator");
		}
	}

	public static class Resources
	{
		/// <summary>An AudioClip when a file path.* stands in Resources beside the build.</summary>
		public static Object Load (string path)
		{
			// Any path with a matching file in a Resources folder beside the build yields an empty
			// AudioClip, whatever asset type was meant; Unity loads assets built from the
			// project's Resources folders.
			string dir = Path.Combine (AppContext.BaseDirectory, "Resources");
			return Directory.Exists (dir) && Directory.GetFiles (dir, path + ".*").Length > 0 ? new AudioClip { name = path } : null;
		}
	}

	/// <summary>The host's side, not a Unity API: scenes by build index, frames of game time, keys.</summary>
	public static class Engine
	{
		public const float frameTime = 0.02f;
		const double Eps = 1e-6;
		public static List<Action> scenes = new List<Action> ();
		public static readonly List<GameObject> roots = new List<GameObject> ();
		public static bool quit;
		internal static bool building;
		internal static double now;
		internal static int frame, pendingLevel = -1;
		internal static KeyCode pressed, down;
		internal static readonly List<Job> jobs = new List<Job> ();
		internal static readonly List<(GameObject obj, double due)> doomed = new List<(GameObject, double)> ();

		/// <summary>A coroutine (routine) or an InvokeRepeating (method).</summary>
		internal class Job
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string method;
			public double due;
			public float rate;
			public int frame;
		}

		/// <summary>Drops everything, kept objects too, and loads the scene at once.</summary>
		public static void Begin (int level)
		{
			foreach (GameObject g in roots.ToArray ())
				Drop (g);
			jobs.Clear ();
			doomed.Clear ();
			Time.timeScale = AudioListener.volume = 1;
			RenderSettings.skybox = null;
			quit = false;
			pendingLevel = -1;
			Load (level);
		}

		public static void Press (KeyCode key)
		{
			pressed = key;
		}

		public static List<GameObject> All ()
		{
			List<GameObject> all = new List<GameObject> ();
			foreach (GameObject g in roots.ToArray ())
				Walk (g, all.Add);
			return all;
		}

		public static void Frame ()
		{
			frame++;
			Time.deltaTime = frameTime * Time.timeScale;
			now += Time.deltaTime;
			down = pressed;
			pressed = KeyCode.None;
			List<MonoBehaviour> behaviours = All ().SelectMany (g => g.GetComponents<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour b in behaviours)
				if (b.live && !b.started) {
					b.started = true;
					b.Send ("Start");
				}
			foreach (MonoBehaviour b in behaviours)
				if (b.live && b.started)
					b.Send ("Update");
			foreach (Job j in jobs.OrderBy (j => j.routine != null).ToArray ()) {
				if (j.owner.gameObject.destroyed)
					jobs.Remove (j);
				else if (j.frame < frame && now >= j.due - Eps && jobs.Contains (j)) {
					if (j.routine != null)
						Step (j);
					else {
						j.due += j.rate;
						j.owner.Send (j.method);
					}
				}
			}
			foreach (var d in doomed.ToArray ())
				if (now >= d.due - Eps) {
					doomed.Remove (d);
					Drop (d.obj);
				}
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				Load (level);
			}
		}

		internal static void Step (Job job)
		{
			if (!job.routine.MoveNext ()) {
				jobs.Remove (job);
				return;
			}
			job.frame = frame;
			job.due = now + ((job.routine.Current as WaitForSeconds)?.seconds ?? 0);
		}

		/// <summary>Brings Awake, OnEnable and OnDisable to the behaviours below g that are due them.</summary>
		internal static void Sync (GameObject g)
		{
			if (building)
				return;
			Walk (g, o => {
				bool active = o.activeInHierarchy;
				foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour> ()) {
					if (active && !b.awoken) {
						b.awoken = true;
						b.Send ("Awake");
					}
					bool on = active && b.enabled;
					if (on != b.live) {
						b.live = on;
						b.Send (on ? "OnEnable" : "OnDisable");
					}
					if (!active)
						jobs.RemoveAll (j => j.owner == b && j.routine != null);
				}
			});
		}

		static void Walk (GameObject g, Action<GameObject> action)
		{
			action (g);
			for (int i = 0; i < g.transform.childCount; i++)
				Walk (g.transform.GetChild (i).gameObject, action);
		}

		/// <summary>
		/// Destroyed behaviours that were live get OnDisable through Sync but never OnDestroy,
		/// which Unity sends them.
		/// </summary>
		static void Drop (GameObject g)
		{
			Walk (g, o => o.destroyed = true);
			Sync (g);
			g.transform.Detach ();
		}

		static void Load (int level)
		{
			foreach (GameObject g in roots.ToArray ())
				if (!g.kept)
					Drop (g);
			Application.loadedLevel = level;
			int old = roots.Count;
			building = true;
			scenes [level] ();
			building = false;
			foreach (GameObject g in roots.Skip (old).ToArray ())
				Sync (g);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
