// Stand-in of the Unity engine (UnityEngine): Runtime, the frame loop and scene registry the host drives (stand-in only, not Unity's); AsyncOperation, YieldInstruction, WaitForSeconds, Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Runtime
	{
		public static float frameTime = 1f / 30f;     // seconds per simulated frame
		public static List<Drawn> drawn = new List<Drawn>();   // what the last frame showed
		public static string resourcesPath;           // folder read by Resources.Load / LoadAll

		internal static int frame;
		internal static List<GameObject> objects = new List<GameObject>();          // scene objects, in creation order
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // in creation order
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<PendingDestroy> destroys = new List<PendingDestroy>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string level;                          // pending Application.LoadLevel
		static List<AsyncOperation> additive = new List<AsyncOperation>();

		const double Epsilon = 1e-5;                  // slack for sums of frame times

		internal class Routine
		{
			public string name;
			public IEnumerator body;
			public bool stopped;
			public object wait;
			public int frame;
			public double until;
		}

		internal class Invocation
		{
			public MonoBehaviour target;
			public string name;
			public double time;
			public int frame;
		}

		internal class PendingDestroy
		{
			public Object obj;
			public double time;
		}

		// build() creates the scene's GameObjects.
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Forgets every object, scene, pending load and timer, the PlayerPrefs cache, input and time.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				go.DestroyNow();
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			destroys.Clear();
			scenes.Clear();
			level = null;
			additive.Clear();
			drawn = new List<Drawn>();
			frame = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			TouchScreenKeyboard.current = null;
		}

		// One frame: Start/Update, coroutines, Invoke timers, OnGUI (Repaint), then destroys and scene loads.
		public static void Step()
		{
			frame++;
			Time.Advance(frameTime);
			Input.NextFrame();

			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.started && b.enabled && Active(b))
				{
					b.started = true;
					b.Send("Start");
				}
			}
			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
				if (behaviours[i].started && behaviours[i].enabled && Active(behaviours[i]))
					behaviours[i].Send("Update");

			n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.destroyed)
					continue;
				if (!b.gameObject.activeInHierarchy)
				{
					StopAll(b);
					continue;
				}
				foreach (Routine r in b.routines.ToArray())
					if (!r.stopped && Ready(r))
						Advance(b, r);
			}

			for (int i = 0; i < invokes.Count; i++)
			{
				Invocation inv = invokes[i];
				if (inv.target.destroyed)
					invokes.RemoveAt(i--);
				else if (inv.frame < frame && Time.now >= inv.time - Epsilon)
				{
					invokes.RemoveAt(i--);
					if (!inv.target.Send(inv.name))
						Console.Error.WriteLine("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.name + " couldn't be called.");
				}
			}

			drawn = new List<Drawn>();
			RecordObjects();
			Event.current.type = EventType.Repaint;
			n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.started && b.enabled && Active(b))
				{
					GUI.matrix = Matrix4x4.identity;
					GUI.color = Color.white;
					b.Send("OnGUI");
				}
			}

			for (int i = 0; i < destroys.Count; i++)
				if (destroys[i].time <= Time.now + Epsilon)
				{
					Object obj = destroys[i].obj;
					destroys.RemoveAt(i--);
					obj.DestroyNow();
				}

			if (level != null)
			{
				string name = level;
				level = null;
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
						go.DestroyNow();
				Time.levelStart = Time.now;
				Build(name);
			}
			foreach (AsyncOperation op in additive.ToArray())
			{
				additive.Remove(op);
				Build(op.level);
				op.isDone = true;
			}
		}

		internal static void LoadLevel(string name)
		{
			level = name;
		}

		internal static AsyncOperation LoadLevelAdditive(string name)
		{
			AsyncOperation op = new AsyncOperation { level = name };
			additive.Add(op);
			return op;
		}

		static void Build(string name)
		{
			Action build;
			if (scenes.TryGetValue(name, out build))
				build();
			else
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded.");
		}

		static bool Active(MonoBehaviour b)
		{
			return !b.destroyed && b.gameObject.activeInHierarchy;
		}

		// Awake for the behaviours of an active hierarchy that have not had it yet.
		internal static void Awaken(GameObject go)
		{
			if (go.asset || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awoken)
				{
					b.awoken = true;
					b.Send("Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				Awaken(child.gameObject);
		}

		internal static void StopInactive(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour)
					StopAll((MonoBehaviour)c);
			foreach (Transform child in go.transform.children)
				StopInactive(child.gameObject);
		}

		static void StopAll(MonoBehaviour b)
		{
			foreach (Routine r in b.routines)
				r.stopped = true;
			b.routines.Clear();
		}

		static bool Ready(Routine r)
		{
			if (r.frame >= frame)
				return false;     // never twice in one frame
			if (r.wait is WaitForSeconds)
				return Time.now >= r.until - Epsilon;
			if (r.wait is AsyncOperation)
				return ((AsyncOperation)r.wait).isDone;
			return true;          // null, 0: the next frame
		}

		// Runs a coroutine to its next yield and notes what it waits for.
		internal static void Advance(MonoBehaviour b, Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Log(e);
				more = false;
			}
			if (!more || r.stopped)
			{
				r.stopped = true;
				b.routines.Remove(r);
				return;
			}
			r.frame = frame;
			r.wait = r.body.Current;
			if (r.wait is WaitForSeconds)
				r.until = Time.now + ((WaitForSeconds)r.wait).seconds;
		}

		// What Unity writes to its log when a script throws: the frame goes on.
		internal static void Log(Exception e)
		{
			Console.Error.WriteLine(e);
		}

		// A Drawn "object" for each active renderer in view of each enabled, active camera whose cullingMask has its layer.
		static void RecordObjects()
		{
			foreach (GameObject cgo in objects.ToArray())
			{
				Camera cam = cgo.GetComponent<Camera>();
				if (cam == null || !cam.enabled || !cgo.activeInHierarchy)
					continue;
				foreach (GameObject go in objects)
				{
					Renderer r = go.renderer;
					if (r == null || !go.activeInHierarchy || (cam.cullingMask & (1 << go.layer)) == 0)
						continue;
					Rect rect;
					if (!cam.InView(r, out rect))
						continue;
					Material m = r.current;
					string content = m != null && m.mainTexture != null ? m.mainTexture.name : go.name;
					drawn.Add(new Drawn { kind = "object", content = content, rect = rect });
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal string level;

		public bool isDone { get; internal set; }
	}
}
