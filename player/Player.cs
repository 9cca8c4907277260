// The start: plays the engine's and the device's part. It builds and registers the scenes, sets a
// 1024x768 landscape screen on Android, loads the menu, and then takes typed commands from
// standard input (shared/scenes.md lists them).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
	/// <summary>
	/// Frames stepped once after the menu loads and after every command that changes state. Show,
	/// quit, blank lines, # lines and unknown commands step none.
	/// </summary>
	const int FramesPerCommand = 5;
	/// <summary>
	/// Last pointer position from press or move. Release reuses it, so a release lands where the
	/// latest press or move was.
	/// </summary>
	static float s_mouseX, s_mouseY;

	static void Main()
	{
		Start();
		string line;
		// Reads until standard input ends or quit returns false.
		while ((line = Console.ReadLine()) != null && Execute(line)) { }
	}

	public static void Start()
	{
		Scenes.Register();
		Engine.SetScreen(1024, 768);
		Engine.SetPlatform(RuntimePlatform.Android);
		Engine.LoadScene("hangman_menu");
		Engine.RunFrames(FramesPerCommand);
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Everything after the first word, trimmed. Tap uses all of it, so a name with spaces
		// still matches; wait parses it as seconds with a dot decimal, e.g. "wait 1.5".
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "quit": return false;
			case "show": Show(); return true;
			case "tap": Tap(rest); break;
			case "press": Mouse(true, words); break;
			case "move": Mouse(true, words); break;
			case "release": Engine.SetMouse(false, s_mouseX, s_mouseY); break;
			case "wait": Engine.RunFor(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			// Swaps the sides, so 1024x768 becomes 768x1024 and back.
			case "rotate": Engine.SetScreen(Screen.height, Screen.width); break;
			case "pause": Engine.SetPaused(true); break;
			case "resume": Engine.SetPaused(false); break;
			default: Console.WriteLine("unknown command: " + line); return true;
		}
		Engine.RunFrames(FramesPerCommand);
		return true;
	}

	static void Mouse(bool down, string[] words)
	{
		// Needs x and y as the second and third words, with a dot decimal.
		s_mouseX = float.Parse(words[1], CultureInfo.InvariantCulture);
		s_mouseY = float.Parse(words[2], CultureInfo.InvariantCulture);
		Engine.SetMouse(down, s_mouseX, s_mouseY);
	}

	static void Tap(string name)
	{
		Camera camera = UICamera.mainCamera;
		// With no UI camera the mask is 0, no object passes the layer test, and the tap prints no
		// button. An object on layer 5 needs bit 32 set.
		int mask = camera ? (int)camera.GetComponent<UICamera>().eventReceiverMask : 0;
		// When several active objects share the name, the first in AllObjects order wins.
		GameObject target = Engine.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy
			&& (go.GetComponent<UIButton>() || go.GetComponent<UIToggle>()) && (mask & (1 << go.layer)) != 0);
		if (!target)
		{
			Console.WriteLine("no button " + name);
			return;
		}
		// An object with both components gets only the button click.
		if (target.GetComponent<UIButton>()) target.GetComponent<UIButton>().OnClick();
		else target.GetComponent<UIToggle>().OnClick();
	}

	static void Show()
	{
		Console.WriteLine("screen " + Engine.sceneName + " " + Screen.width + "x" + Screen.height);
		Camera camera = UICamera.mainCamera;
		foreach (GameObject go in Engine.AllObjects().Where(go => go.activeInHierarchy))
		{
			UIWidget widget = go.GetComponent<UIWidget>();
			if (widget)
			{
				// Screen pixels when a UI camera exists, otherwise the raw world position.
				Vector3 p = camera ? camera.WorldToScreenPoint(go.transform.position) : go.transform.position;
				UILabel label = widget as UILabel;
				string text = label ? " \"" + label.text.Replace("\n", "\\n") + "\"" : "";
				Color c = widget.color;
				Console.WriteLine(widget.GetType().Name + " " + PathOf(go) + " " + Round(p.x) + "," + Round(p.y) + " "
					+ widget.width + "x" + widget.height + text + " " + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a));
			}
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle) Console.WriteLine("UIToggle " + PathOf(go) + " value=" + (toggle.value ? "true" : "false"));
		}
	}

	static string PathOf(GameObject go)
	{
		// Walks up the parents recursively, giving names from the root down joined by slashes,
		// e.g. Root/Panel/Label.
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>
	/// Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
	/// </summary>
	static long Round(float f) { return (long)Math.Round(f, MidpointRounding.AwayFromZero); }

	/// <summary>
	/// Two decimals with a dot, so 0.8 prints as 0.80.
	/// </summary>
	static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
}
