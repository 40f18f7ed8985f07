// Stand-in for the Unity engine: the player loop, scenes and prefabs, and the host API (not Unity's)
// through which the start and the tests build scenes, run frames and give input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building, tearingDown;
		static string nextScene;

		public static string scene { get; private set; }
		public static int frame { get; private set; }
		public static bool quit { get; internal set; }
		public static List<string> log = new List<string>();
		public static List<string> sounds = new List<string>();

		public static void Register(string name, Action build) { scenes[name] = build; }

		public static void Load(string name)
		{
			tearingDown = true;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			tearingDown = false;
			objects.Clear();
			behaviours.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			nextScene = null;
			quit = false;
			building = true;
			scene = name;
			scenes[name]();
			building = false;
			MonoBehaviour[] awake = toAwake.ToArray();
			toAwake.Clear();
			foreach (MonoBehaviour b in awake)
				if (!b.gameObject.prefab)
				{
					Send(b, "Awake");
					pendingStart.Add(b);
				}
		}

		// Makes a built object a prefab: it is not run, found or hit; Instantiate makes running clones of it.
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				behaviours.Remove(c as MonoBehaviour);
				toAwake.Remove(c as MonoBehaviour);
			}
			foreach (Transform child in go.transform)
				Prefab(child.gameObject);
			return go;
		}

		public static void Frame()
		{
			frame++;
			Input.BeginFrame();
			List<MonoBehaviour> later = new List<MonoBehaviour>();
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] starting = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour b in starting)
					if (!b.destroyed && b.gameObject.activeInHierarchy)
						Send(b, "Start");
					else if (!b.destroyed)
						later.Add(b);
			}
			pendingStart.AddRange(later);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b))
					Send(b, "Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (co.frame < frame)
					Step(co);
			GUI.BeginFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b))
				{
					GUI.color = Color.white;
					Send(b, "OnGUI");
				}
			GUI.EndFrame();
			while (destroyQueue.Count > 0)
			{
				Object[] dying = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in dying)
					DestroyNow(o);
			}
			if (quit)
				SendAll("OnApplicationQuit");
			else if (nextScene != null)
				Load(nextScene);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - Time.deltaTime / 2 && !quit; t += Time.deltaTime)
				Frame();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void LoadAtEndOfFrame(string name) { nextScene = name; }

		internal static void Enter(GameObject go)
		{
			objects.Add(go);
			foreach (Component c in go.components)
				Entered(c);
			foreach (Transform child in go.transform)
				Enter(child.gameObject);
		}

		internal static void Entered(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.gameObject.prefab)
				return;
			behaviours.Add(b);
			if (building)
				toAwake.Add(b);
			else
			{
				Send(b, "Awake");
				pendingStart.Add(b);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform)
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				go.destroyed = go.transform.destroyed = true;
				go.transform.Detach();
				if (!tearingDown)
					objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp == null)
				obj.destroyed = true;
			if (comp == null || comp is Transform)
				return;
			if (comp is MonoBehaviour)
				Send((MonoBehaviour)comp, "OnDestroy");
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
			if (!tearingDown)
				behaviours.Remove(comp as MonoBehaviour);
		}

		internal static void SendAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b))
					Send(b, message);
		}

		// Calls a message (private ones too) as Unity does; an exception is printed and the frame goes on.
		internal static void Send(MonoBehaviour b, string message)
		{
			MethodInfo m = Method(b.GetType(), message);
			if (m == null)
				return;
			try
			{
				IEnumerator routine = m.Invoke(b, null) as IEnumerator;
				if (routine != null)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Error(e.InnerException, b.GetType().Name + "." + message);
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				methods[key] = m;
			}
			return m;
		}

		static void Error(Exception e, string where)
		{
			log.Add(e.GetType().Name + ": " + e.Message + " (" + where + ")");
		}

		internal static void Step(Coroutine co)
		{
			coroutines.Remove(co);
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				return;
			try
			{
				if (!co.routine.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Error(e, co.owner.GetType().Name + " coroutine");
				return;
			}
			co.frame = frame;
			coroutines.Add(co);
		}

		// Input from the host: a pressed key is down for one frame and up in the next.
		public static void Press(KeyCode key) { Input.press.Add(key); }
		public static void Hold(KeyCode key) { Input.hold.Add(key); }
		public static void Release(KeyCode key) { Input.release.Add(key); }
		// The mouse in screen points from the top left, as GUI rects are.
		public static void MoveMouse(float x, float y) { Input.mousePosition = new Vector3(x, Screen.height - y, 0); }
		public static void Look(float dx, float dy) { Input.mouseX = dx; Input.mouseY = dy; }
		public static void Scroll(float delta) { Input.scroll = delta; }

		// A click as a player makes it: the mouse is moved there for a frame, then the left button clicks in the next
		// frame, on the button with this text (or, by ClickAt, the button under that point); one more frame shows what
		// it did. True when a button took it.
		public static bool Click(string text)
		{
			foreach (GUI.Widget w in GUI.widgets)
				if (w.kind == "button" && w.text.Trim() == text.Trim())
				{
					MoveMouse(w.rect.x + w.rect.width / 2, w.rect.y + w.rect.height / 2);
					break;
				}
			return ClickWith(text);
		}
		public static bool ClickAt(float x, float y)
		{
			MoveMouse(x, y);
			return ClickWith(null);
		}
		static bool ClickWith(string text)
		{
			Frame();
			GUI.clickText = text;
			GUI.clickPoint = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			Press(KeyCode.Mouse0);
			Frame();
			bool taken = GUI.clickTaken;
			Frame();
			return taken;
		}
		public static void Type(int field, string text) { GUI.typed[field] = text; }
		public static void Slide(int slider, float value) { GUI.slid[slider] = value; }
		public static List<GUI.Widget> Widgets { get { return GUI.widgets; } }
	}

	public static class Time
	{
		/// <summary>
		/// Here deltaTime is fixed at 0.05 s per frame and writable; in Unity it is read-only and
		/// measured each frame.
		/// </summary>
		public static float deltaTime = 0.05f;
		/// <summary>
		/// Here time is computed from the frame count, so changing deltaTime also rescales time
		/// already passed; in Unity, time only advances by each frame's own deltaTime.
		/// </summary>
		public static float time { get { return Host.frame * deltaTime; } }
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static void LoadLevel(string name) { Host.LoadAtEndOfFrame(name); }
		/// <summary>
		/// In this stub Quit only sets the flag that the end of Frame acts on; a built Unity player
		/// closes.
		/// </summary>
		public static void Quit() { Host.quit = true; }
		public static void CaptureScreenshot(string path)
		{
			// Writes the same fixed bytes whatever is shown, where Unity saves a capture of the
			// rendered screen.
			System.IO.File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static Resolution[] resolutions
		{
			get
			{
				// Always these four modes, whatever the display; Unity returns the modes the
				// monitor supports.
				return new Resolution[] {
					new Resolution { width = 800, height = 600 },
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1920, height = 1080 } };
			}
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		static int level;
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}
}
