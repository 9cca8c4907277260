// Stand-in for the Unity engine: the loop that builds scenes, wakes components and runs frames,
// and the small public API through which the player (and the tests) play the engine's and the
// device's part: scenes, frames, screen, mouse, pausing and the Java side's messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<string[]> s_messages = new List<string[]>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static string s_pendingScene;
		static bool s_building;

		public static string sceneName { get; private set; }
		public static int frameCount { get; private set; }
		public static float time { get; private set; }

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void SetMouse(bool buttonDown, float x, float y)
		{
			Input.s_button0 = buttonDown;
			Input.mousePosition = new Vector3(x, y, 0);
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void SetPaused(bool paused)
		{
			foreach (Component c in AllComponents().Where(c => c.gameObject.activeInHierarchy))
			{
				MethodInfo m = FindMethod(c.GetType(), "OnApplicationPause");
				if (m != null) Call(c, m, new object[] { paused });
			}
		}

		/// <summary>The Java side's UnitySendMessage: delivered at the start of the next frame.</summary>
		public static void SendMessageNextFrame(string objectName, string method, string message)
		{
			s_messages.Add(new[] { objectName, method, message });
		}

		public static void LoadScene(string name)
		{
			s_pendingScene = name;
			LoadPendingScene();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		public static void RunFor(float seconds)
		{
			float end = time + seconds - 0.001f;
			while (time < end) Frame();
		}

		static void Frame()
		{
			frameCount++;
			time += Time.deltaTime;

			List<string[]> messages = s_messages.ToList();
			s_messages.Clear();
			foreach (string[] msg in messages)
			{
				GameObject go = GameObject.Find(msg[0]);
				if (go) go.SendMessage(msg[1], msg[2]);
			}

			List<Behaviour> live = AllComponents().OfType<Behaviour>().ToList();
			foreach (Behaviour b in live)
			{
				if (IsRunning(b) && !b.m_started && b.m_wakeFrame < frameCount)
				{
					b.m_started = true;
					Invoke(b, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame, just before Update; Unity runs it on its
			// own fixed timestep, which can be zero or several times in one frame.
			foreach (Behaviour b in live) if (IsRunning(b) && b.m_started) Invoke(b, "FixedUpdate");
			foreach (Behaviour b in live) if (IsRunning(b) && b.m_started) Invoke(b, "Update");

			foreach (Coroutine co in s_coroutines.ToList())
			{
				// Only a destroyed owner drops a coroutine here; in Unity, deactivating the
				// owner's GameObject also stops its coroutines.
				if (!co.m_owner) { s_coroutines.Remove(co); continue; }
				if (frameCount < co.m_resumeFrame || time + 0.0001f < co.m_resumeTime) continue;
				if (co.m_www != null) co.m_www.WaitUntilDone();
				s_coroutines.Remove(co);
				StepCoroutine(co);
			}

			List<Object> destroys = s_destroyQueue.ToList();
			s_destroyQueue.Clear();
			foreach (Object o in destroys) DestroyNow(o);

			LoadPendingScene();
		}

		static bool IsRunning(Behaviour b) { return !b.m_destroyed && b.m_awoken && b.enabled && b.gameObject.activeInHierarchy; }

		static void LoadPendingScene()
		{
			if (s_pendingScene == null) return;
			string name = s_pendingScene;
			s_pendingScene = null;
			if (!s_scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered");
				return;
			}
			foreach (GameObject go in s_roots.Where(r => !r.m_keep).ToList()) DestroyNow(go);
			int firstNew = s_roots.Count;
			sceneName = name;
			s_building = true;
			try { build(); }
			finally { s_building = false; }
			foreach (GameObject go in s_roots.Skip(firstNew).ToList()) if (go.activeInHierarchy) Wake(go);
		}

		internal static void LoadLevel(string name) { s_pendingScene = name; }

		internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }

		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

		/// <summary>Every object, in hierarchy order.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in s_roots.ToList())
				foreach (GameObject go in Walk(root)) yield return go;
		}

		static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.m_children.ToList())
				foreach (GameObject g in Walk(child.gameObject)) yield return g;
		}

		static IEnumerable<Component> AllComponents()
		{
			return AllObjects().SelectMany(go => go.m_components.ToList()).Where(c => !c.m_destroyed);
		}

		/// <summary>Wakes a hierarchy that became active: children before parents.</summary>
		internal static void Wake(GameObject go)
		{
			if (s_building) return;
			foreach (Transform child in go.transform.m_children.ToList())
				if (child.gameObject.activeInHierarchy) Wake(child.gameObject);
			foreach (Component c in go.m_components.ToList()) WakeComponent(c);
		}

		internal static void WakeComponent(Component c)
		{
			if (s_building || c.m_awoken || c.m_destroyed || !c.gameObject.activeInHierarchy) return;
			c.m_awoken = true;
			c.m_wakeFrame = frameCount;
			// Awake is the only call when a component wakes; Unity follows Awake with OnEnable for
			// an enabled component and calls OnDisable before OnDestroy, and neither call is made
			// here or in DestroyNow.
			Invoke(c, "Awake");
		}

		internal static void QueueDestroy(Object o) { if (!ReferenceEquals(o, null)) s_destroyQueue.Add(o); }

		static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				if (c.m_awoken) Invoke(c, "OnDestroy");
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				return;
			}
			List<GameObject> all = Walk(go).ToList();
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToList())
					if (c.m_awoken && !c.m_destroyed) Invoke(c, "OnDestroy");
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components) c.m_destroyed = true;
			}
			if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			else s_roots.Remove(go);
		}

		internal static void StepCoroutine(Coroutine co)
		{
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { PrintException(e); return; }
			if (!more) return;
			object current = co.m_routine.Current;
			co.m_www = current as WWW;
			co.m_resumeFrame = frameCount + 1;
			// Any other yielded value, a Coroutine included, resumes on the next frame; Unity
			// waits for a yielded Coroutine to finish.
			co.m_resumeTime = current is WaitForSeconds wait ? time + wait.m_seconds : 0;
			s_coroutines.Add(co);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name);
			s_methods[key] = found;
			return found;
		}

		static void Invoke(Component c, string method)
		{
			MethodInfo m = FindMethod(c.GetType(), method);
			// A method with parameters is skipped and the return value is dropped, so an
			// IEnumerator Start never runs its body; Unity runs such a Start as a coroutine.
			if (m != null && m.GetParameters().Length == 0) Call(c, m, new object[0]);
		}

		/// <summary>An exception thrown in a message is printed and the frame goes on, as Unity does.</summary>
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(m.IsStatic ? null : target, args); }
			catch (TargetInvocationException e) { PrintException(e.InnerException); }
			return null;
		}

		static void PrintException(Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
