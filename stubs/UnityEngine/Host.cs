// The host's driver for the engine stand-in (not Unity's API): runs the frames and the life cycle
// (Awake when added, Start before the first Update, Update, coroutines, OnGUI, OnDestroy), changes
// scenes through the host's scene builder, and takes the host's input, clicks and screen size.
// Unity's rules kept here: a coroutine runs at once up to its first yield, then once a frame after
// the Updates; Destroy, LoadLevel and Quit take effect at the end of the frame; a destroyed object is false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingOn;
		internal float wakeTime;
		internal bool done;
	}

	// A sound that the game played: the source's object, the clip, the volume and the pitch.
	public class Sound
	{
		public string source, clip;
		public float volume, pitch;
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1} volume {2:0.##} pitch {3:0.##}", source, clip, volume, pitch); }
	}

	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pendingLevel;
		internal static Vector2? click;

		// Builds the named scene's objects when Application.LoadLevel asks for it.
		public static Action<string> SceneBuilder;
		internal static List<GUIControl> Controls = new List<GUIControl>();
		public static List<GUIControl> LastControls = new List<GUIControl>();
		public static List<Sound> Sounds = new List<Sound>();
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> Errors = new List<string>();
		// HasQuit: a quit went through (no OnApplicationQuit cancelled it); the game has ended.
		public static bool HasQuit, QuitCancelled;
		internal static bool quitAsked;

		public static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed); }
		public static GameObject Find(string name) { return Live().FirstOrDefault(o => o.name == name); }
		public static bool IsWaiting { get { return coroutines.Any(c => !c.done && c.waitingOn is WWW); } }

		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			pendingLevel = null;
			click = null;
			Controls = new List<GUIControl>();
			LastControls = new List<GUIControl>();
			Sounds.Clear();
			OpenedUrls.Clear();
			Errors.Clear();
			HasQuit = QuitCancelled = quitAsked = false;
			Input.axes.Clear();
			Input.buttons.Clear();
			Input.keys.Clear();
			Input.down.Clear();
			Input.up.Clear();
			Time.time = 0;
			SetScreen(1280, 720);
			GUI.matrix = Matrix4x4.identity;
			GUI.enabled = true;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.loadedLevelName = "";
			PlayerPrefs.Forget();
		}

		// Takes an object out of the scene, to serve as a prefab that the game instantiates.
		public static GameObject Prefab(GameObject o)
		{
			objects.Remove(o);
			foreach (Transform child in o.transform.children) Prefab(child.gameObject);
			return o;
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetButton(string name, bool held) { if (held) Input.buttons.Add(name); else Input.buttons.Remove(name); }

		// A key goes down (or up) for the next frame; "mouse 0" is the mouse's button.
		public static void KeyDown(string name) { Input.keys.Add(name); Input.down.Add(name); }
		public static void KeyUp(string name) { Input.keys.Remove(name); Input.up.Add(name); }

		// The mouse's button goes down at a screen point; the first enabled GUI control there takes it.
		public static void MouseDown(float x, float y) { KeyDown("mouse 0"); click = new Vector2(x, y); }
		public static void Click(float x, float y) { MouseDown(x, y); KeyUp("mouse 0"); }

		// Loads a scene now, as LoadLevel does at the end of a frame.
		public static void Load(string level) { pendingLevel = level; EndFrame(); }

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		// Runs frames until the condition holds, giving the network time between them.
		public static bool RunUntil(Func<bool> condition, double seconds = 10)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > end) return false;
				Frame();
				Thread.Sleep(1);
			}
			return true;
		}

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Controls = new List<GUIControl>();
			List<MonoBehaviour> behaviours = Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours)
				if (!b.started && b.enabled && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.enabled && !b.destroyed) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed || c.owner.gameObject.destroyed) c.done = true;
				else if (Ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.enabled && !b.destroyed)
				{
					GUI.matrix = Matrix4x4.identity;
					GUI.enabled = true;
					GUI.skin = null;
					Call(b, "OnGUI");
				}
			LastControls = Controls;
			click = null;
			Input.down.Clear();
			Input.up.Clear();
			EndFrame();
			if (!quitAsked) return;
			quitAsked = false;
			Quit();
		}

		static void EndFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingLevel == null) return;
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject o in Live().Where(o => (object)o.transform.parent == null).ToList()) DestroyNow(o);
			objects.Clear();
			coroutines.Clear();
			Application.loadedLevelName = level;
			if (SceneBuilder != null) SceneBuilder(level);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component part in g.components.ToArray()) DestroyNow(part);
				if ((object)g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (c is Transform)
			{
				return;
			}
			else if (c != null)
			{
				if (c is MonoBehaviour) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Calls a message method of a script, as Unity does: public or not, with or without its argument.
		// An exception is logged and the game goes on; a Start that is a coroutine is started as one.
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Call(Component target, string method, object argument = null)
		{
			MethodInfo m;
			string key = target.GetType().FullName + "." + method;
			if (!methods.TryGetValue(key, out m))
				methods[key] = m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(x => x.Name == method && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			if (m == null) return;
			try
			{
				object result = m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { argument } : null);
				if (result is IEnumerator) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Log(target, method, e.InnerException);
			}
		}

		static void Log(Component target, string method, Exception e)
		{
			string message = target.GetType().Name + "." + method + ": " + e.GetType().Name + ": " + e.Message;
			Errors.Add(message);
			Console.Error.WriteLine(message);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				c.waitingOn = c.routine.Current;
				if (c.waitingOn is WaitForSeconds) c.wakeTime = Time.time + ((WaitForSeconds)c.waitingOn).seconds;
			}
			catch (Exception e)
			{
				c.done = true;
				Log(c.owner, "coroutine", e);
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitingOn is WaitForSeconds) return Time.time >= c.wakeTime;
			if (c.waitingOn is WWW) return ((WWW)c.waitingOn).isDone;
			if (c.waitingOn is Coroutine) return ((Coroutine)c.waitingOn).done;
			return true;
		}

		internal static void Played(AudioSource source, AudioClip clip, float volume)
		{
			Sounds.Add(new Sound { source = source.name, clip = clip == null ? "" : clip.name, volume = volume, pitch = source.pitch });
		}

		// The ball touches a part at a speed, along the line between them, as the physics engine reports it
		// to both bodies: each gets the other, and the ball gets the normal and the velocity turned round.
		public static void Hit(GameObject ball, GameObject part, float speed)
		{
			Vector3 normal = (part.transform.position - ball.transform.position).normalized;
			Collision toPart = new Collision(ball, normal * speed, new ContactPoint(normal));
			Collision toBall = new Collision(part, -normal * speed, new ContactPoint(-normal));
			foreach (string message in new[] { "OnCollisionEnter", "OnCollisionStay" })
			{
				part.SendMessage(message, toPart);
				ball.SendMessage(message, toBall);
			}
			part.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
		}

		// Sends OnApplicationQuit to every object, as the platform does when the player closes the game or,
		// at the end of the frame, when the game called Application.Quit; the game ends unless one cancels it.
		public static void Quit()
		{
			QuitCancelled = false;
			foreach (GameObject o in Live().ToList()) o.SendMessage("OnApplicationQuit");
			HasQuit = !QuitCancelled;
		}
	}
}
