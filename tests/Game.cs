using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the player's built program as a user does: a fresh data folder, commands on standard
/// input, and what it prints read back a command batch at a time.
/// </summary>
sealed class Game : IDisposable
{
	readonly Process m_process;
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "wg-tests-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> Output = new List<string>();

	public Game(string proxy = null, Action<string> prepareData = null)
	{
		Directory.CreateDirectory(DataPath);
		prepareData?.Invoke(DataPath);
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
		// without a listener, web requests go to a closed port of this machine, never outside
		start.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:9";
		m_process = Process.Start(start);
	}

	/// <summary>Sends the commands and returns what they printed.</summary>
	public List<string> Run(params string[] commands)
	{
		foreach (string c in commands) m_process.StandardInput.WriteLine(c);
		m_process.StandardInput.WriteLine("sync");
		m_process.StandardInput.Flush();
		List<string> lines = new List<string>();
		string line;
		while ((line = m_process.StandardOutput.ReadLine()) != null && line != "unknown command: sync") lines.Add(line);
		Output.AddRange(lines);
		return lines;
	}

	public List<string> Show() { return Run("show"); }

	public string Pref(string key)
	{
		string text = File.ReadAllText(Path.Combine(DataPath, "prefs.json"));
		Match m = Regex.Match(text, "\"" + key + "\":\"([^\"]*)\"");
		return m.Success ? m.Groups[1].Value : null;
	}

	static readonly Regex ShowLine = new Regex(@"^\S+ UI Root/(.+?) (-?\d+),(-?\d+) \d+x\d+( ""(.*)"")? (\S+)$");

	/// <summary>The show line of the widget at PATH (under UI Root).</summary>
	public static string Line(List<string> screen, string path)
	{
		return screen.FirstOrDefault(l => ShowLine.Match(l) is Match m && m.Success && m.Groups[1].Value == path);
	}

	public static (int x, int y) Position(string showLine)
	{
		Match m = ShowLine.Match(showLine);
		return (int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value));
	}

	public static string Text(string showLine) { return ShowLine.Match(showLine).Groups[5].Value; }

	public static string Color(string showLine) { return ShowLine.Match(showLine).Groups[6].Value; }

	public string LastWord() { return Output.Last(l => l.StartsWith("Word: ")).Split(' ')[1].TrimEnd(','); }

	public void StartHangman()
	{
		Run("tap Hangman", "tap Close");
	}

	/// <summary>Drags a letter's key (Tile_0 to Tile_25 hold a to z) to a screen point.</summary>
	public List<string> Drag(char letter, int toX = 300, int toY = 400)
	{
		return DragTile("Hangman/Keyboard/Tile_" + (letter - 'a'), toX, toY);
	}

	/// <summary>
	/// Drags the keyboard tile at the path given to the screen point given (the gallows by default),
	/// after a user's pause that lets the keyboard's last drop animation end.
	/// </summary>
	public List<string> DragTile(string path, int toX = 300, int toY = 400)
	{
		(int x, int y) = Position(Line(Run("wait 0.3", "show"), path));
		return Run("press " + (x + 20) + " " + (y - 20), "move " + toX + " " + toY, "release", "wait 0.5");
	}

	public void Win()
	{
		foreach (char c in LastWord().Distinct()) Drag(c);
	}

	public void Lose()
	{
		string word = LastWord();
		foreach (char c in "abcdefghijklmnopqrstuvwxyz".Where(c => !word.Contains(c)))
			if (Drag(c).Any(l => l.StartsWith("Moving from"))) return;
	}

	/// <summary>The word search board: the letter grid, the tiles' screen points and the listed words.</summary>
	public (char[,] grid, (int x, int y)[] tiles, List<string> words) Board()
	{
		List<string> screen = Show();
		char[,] grid = new char[11, 11];
		(int, int)[] tiles = new (int, int)[121];
		for (int i = 0; i < 121; i++)
		{
			tiles[i] = Position(Line(screen, "WordSearch/BoardHolder/Board/Tile_" + i));
			grid[i / 11, i % 11] = char.ToLower(Text(Line(screen, "WordSearch/BoardHolder/Board/Tile_" + i + "/Letter"))[0]);
		}
		List<string> words = Enumerable.Range(0, 12).Select(i => Text(Line(screen, "WordSearch/LandscapeList/Word" + i)).ToLower()).ToList();
		return (grid, tiles, words);
	}

	/// <summary>Where a word lies: its first and last tile, and the step between.</summary>
	public static (int first, int last, int dr, int dc) Find(char[,] grid, string word)
	{
		int[,] dirs = { { 0, 1 }, { 1, 0 }, { 1, 1 }, { -1, 1 }, { 0, -1 }, { -1, 0 }, { -1, -1 }, { 1, -1 } };
		for (int r = 0; r < 11; r++)
			for (int c = 0; c < 11; c++)
				for (int d = 0; d < 8; d++)
				{
					int dr = dirs[d, 0], dc = dirs[d, 1], er = r + dr * (word.Length - 1), ec = c + dc * (word.Length - 1);
					if (er < 0 || er > 10 || ec < 0 || ec > 10) continue;
					if (Enumerable.Range(0, word.Length).All(i => grid[r + dr * i, c + dc * i] == word[i]))
						return (r * 11 + c, er * 11 + ec, dr, dc);
				}
		throw new Exception("not on the board: " + word);
	}

	public List<string> DragBoard((int x, int y)[] tiles, int from, int to)
	{
		(int x, int y) a = tiles[from], b = tiles[to];
		return Run("press " + (a.x + 20) + " " + (a.y - 20), "move " + ((a.x + b.x) / 2 + 20) + " " + ((a.y + b.y) / 2 - 20),
		           "move " + (b.x + 20) + " " + (b.y - 20), "release");
	}

	public void Dispose()
	{
		try
		{
			m_process.StandardInput.WriteLine("quit");
			m_process.StandardInput.Flush();
			if (!m_process.WaitForExit(10000)) m_process.Kill();
		}
		catch (Exception) { }
		try { Directory.Delete(DataPath, true); } catch (Exception) { }
	}
}
