// Stand-in for the Unity engine: screen, input, time, application, prefs, resources, random,
// logging, cameras, audio, the Java bridge and web requests. The device's parts (the browser,
// the speaker) print what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenuAttribute : Attribute
	{
		public ContextMenuAttribute(string itemName) { }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		/// <summary>
		/// A fixed 160 in this stub, whereas Unity reports the device's own dpi, or 0 when it is
		/// not known.
		/// </summary>
		public static float dpi { get { return 160f; } }
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;

		public static ScreenOrientation orientation
		{
			// Unity reports the device's orientation and lets the game set it. Here it only
			// follows the size, so a wider screen reads as LandscapeLeft and a square or taller
			// one as Portrait, never LandscapeRight or PortraitUpsideDown.
			get { return width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
		}
	}

	public static class Input
	{
		internal static bool s_button0;

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>
		/// Only button 0 can read as held here, whereas Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_button0; }
	}

	public static class Time
	{
		/// <summary>
		/// Always 0.02 here, whereas Unity gives the time the last frame took.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return Engine.time; } }
		public static float realtimeSinceStartup { get { return Engine.time; } }
	}

	public static class Application
	{
		static string s_dataPath;

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

		/// <summary>The folder that UNITY_PERSISTENT_DATA_PATH names, else one under the home folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					s_dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(s_dataPath))
						s_dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordgames");
					Directory.CreateDirectory(s_dataPath);
				}
				return s_dataPath;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("open url " + url); }

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_prefs == null)
					s_prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return s_prefs;
			}
		}

		public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		/// <summary>
		/// Any stored string that parses as a number reads back as an int here, whereas Unity keeps
		/// ints and strings apart and gives the default for a key stored as a string.
		/// </summary>
		public static int GetInt(string key) { return int.TryParse(GetString(key), out int v) ? v : 0; }
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		/// <summary>Resources/PATH.txt beside the program, or null when there is none.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (systemTypeInstance != typeof(TextAsset) || !File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public bool isOrthoGraphic;
		public float orthographicSize = 5f;

		public static Camera[] allCameras
		{
			get { return ((Camera[])FindObjectsOfType(typeof(Camera))).Where(c => c.enabled).ToArray(); }
		}

		Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		/// <summary>For an orthographic camera: through its rect, from its position along its forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect px = PixelRect;
			float vx = (position.x - px.x) / px.width * 2f - 1f;
			float vy = (position.y - px.y) / px.height * 2f - 1f;
			Vector3 offset = new Vector3(vx * orthographicSize * px.width / px.height, vy * orthographicSize, 0);
			return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
		}

		/// <summary>
		/// Neither this method nor ScreenPointToRay reads isOrthoGraphic, so both always use the
		/// orthographic mapping, whereas Unity projects in perspective when the camera is not
		/// orthographic.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect px = PixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(px.x + (local.x / (orthographicSize * px.width / px.height) + 1f) * 0.5f * px.width,
			                   px.y + (local.y / orthographicSize + 1f) * 0.5f * px.height, local.z);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		public void Play() { Console.WriteLine("music play " + clip?.name); }
		public void Pause() { Console.WriteLine("music pause " + clip?.name); }
		public void UnPause() { Console.WriteLine("music unpause " + clip?.name); }
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>Fetched with HttpClient on a background task; HttpClient honours http_proxy.</summary>
	public sealed class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> m_task;

		public WWW(string url) { m_task = Task.Run(() => s_client.GetStringAsync(url)); }

		public bool isDone { get { return m_task.IsCompleted; } }
		public string text { get { return m_task.IsCompletedSuccessfully ? m_task.Result : ""; } }
		public string error { get { return m_task.IsFaulted ? m_task.Exception.InnerException.Message : null; } }

		internal void WaitUntilDone()
		{
			try { m_task.Wait(TimeSpan.FromSeconds(15)); }
			catch (AggregateException) { }
		}
	}

	/// <summary>A Java object or class, resolved to the C# class whose full name is the Java class's name.</summary>
	public class AndroidJavaObject
	{
		readonly Type m_type;

		internal AndroidJavaObject(Type type) { m_type = type; }

		protected AndroidJavaObject(string className)
		{
			m_type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (m_type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		MethodInfo Method(string name, object[] args)
		{
			MethodInfo m = m_type.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + name);
			return m;
		}

		public void CallStatic(string methodName, params object[] args) { Method(methodName, args).Invoke(null, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return (T)Method(methodName, args).Invoke(null, args); }

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = m_type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			object value = f != null ? f.GetValue(null) : m_type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
