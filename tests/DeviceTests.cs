/*
 * Drives the built game through Game and checks what turning the screen, ads and a word report do.
 * Layout checks read the x and y that "show" prints for named widgets and compare them, and each
 * "rotate" swaps the screen between 1024x768 and 768x1024. The last test points the game's proxy
 * at a separate listener process and reads the report back from that process's output.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class DeviceTests
{
	/// <summary>
	/// Parses the x and y of a widget's show line. When the widget is not on screen, Line gives
	/// null and parsing throws, which fails the test.
	/// </summary>
	static (int x, int y) At(List<string> screen, string path) { return Game.Position(Game.Line(screen, path)); }

	[Fact]
	public void RotatingReLaysOutHangmanWithTheKeyboardsPortraitLayoutAndBack()
	{
		using Game game = new Game();
		game.StartHangman();
		List<string> screen = game.Run("rotate", "show");
		Assert.Contains("screen hangman 768x1024", screen);
		Assert.Equal(At(screen, "Hangman/Keyboard/Tile_0").y, At(screen, "Hangman/Keyboard/Tile_8").y);
		Assert.True(At(screen, "Hangman/Keyboard/Tile_9").y < At(screen, "Hangman/Keyboard/Tile_0").y);
		// 384 is half the portrait width of 768.
		Assert.Equal(384, At(screen, "Hangman/Gallows/AnswerBox").x);

		screen = game.Run("rotate", "show");
		Assert.Contains("screen hangman 1024x768", screen);
		Assert.Equal(At(screen, "Hangman/Keyboard/Tile_0").y, At(screen, "Hangman/Keyboard/Tile_3").y);
		// In landscape, Tile_0 and Tile_3 share a row and Tile_4 shares Tile_0's column, so the
		// rows hold four keys.
		Assert.Equal(At(screen, "Hangman/Keyboard/Tile_0").x, At(screen, "Hangman/Keyboard/Tile_4").x);
		Assert.True(At(screen, "Hangman/Gallows/AnswerBox").x < 400);

		screen = game.Run("tap Pause", "tap Settings", "tap Keyboard", "tap Exit", "tap Resume", "rotate", "show");
		(int x, int y) q = At(screen, "Hangman/Keyboard/Tile_16"), w = At(screen, "Hangman/Keyboard/Tile_22"), p = At(screen, "Hangman/Keyboard/Tile_15");
		(int x, int y) a = At(screen, "Hangman/Keyboard/Tile_0"), z = At(screen, "Hangman/Keyboard/Tile_25");
		// Tile_n holds the letter a plus n, so 16, 22 and 15 are q, w and p. After the Keyboard
		// setting they lie on one row in typewriter order, with the a row and then z at smaller y
		// and a set right of q.
		Assert.True(q.y == w.y && w.y == p.y && q.x < w.x && w.x < p.x);
		Assert.True(z.y < a.y && a.y < q.y && a.x > q.x);
	}

	[Fact]
	public void RotatingReLaysOutTheWordSearchBoardAndListsAndThePortraitListScrolls()
	{
		using Game game = new Game();
		List<string> screen = game.Run("tap WordSearch", "tap Close", "show");
		int spacing = At(screen, "WordSearch/BoardHolder/Board/Tile_1").x - At(screen, "WordSearch/BoardHolder/Board/Tile_0").x;

		screen = game.Run("rotate", "show");
		Assert.True(At(screen, "WordSearch/BoardHolder/Board/Tile_1").x - At(screen, "WordSearch/BoardHolder/Board/Tile_0").x < spacing);
		Assert.Null(Game.Line(screen, "WordSearch/LandscapeList/Word0"));
		(int x, int y) word0 = At(screen, "WordSearch/PortraitList/Scroll/Word0");
		Assert.InRange(word0.y, 0, 1024);
		screen = game.Run("tap Right", "show");
		// Right shifts the list's words to smaller x, and Left brings Word0 back to exactly where
		// it was.
		Assert.True(At(screen, "WordSearch/PortraitList/Scroll/Word0").x < word0.x);
		screen = game.Run("tap Left", "show");
		Assert.Equal(word0, At(screen, "WordSearch/PortraitList/Scroll/Word0"));

		screen = game.Run("rotate", "show");
		Assert.NotNull(Game.Line(screen, "WordSearch/LandscapeList/Word0"));
		Assert.True(At(screen, "WordSearch/PortraitList/Scroll/Word0").y < 0);
		// With 11 tiles to a row, Tile_0 and Tile_10 are the two ends of the first row.
		Assert.Equal(At(screen, "WordSearch/BoardHolder/Board/Tile_0").y, At(screen, "WordSearch/BoardHolder/Board/Tile_10").y);
	}

	[Fact]
	public void BannersShowByPriorityAreRebuiltAfterATurnAndAnInterstitialBlocksTapsForAWhile()
	{
		using Game game = new Game();
		game.Run("wait 1");
		// AdMob's banner is shown and Amazon's is only hidden, never shown.
		Assert.Contains("ad banner shown AdMob", game.Output);
		Assert.Contains("ad banner hidden Amazon", game.Output);
		Assert.DoesNotContain("ad banner shown Amazon", game.Output);

		Assert.Contains("ad banner hidden AdMob", game.Run("rotate"));
		List<string> lines = game.Run("wait 3");
		// A rotate hides the banner, and within three seconds it is built again and shown.
		Assert.Contains("Recreating the banner view!", lines);
		Assert.Contains("ad banner shown AdMob", lines);

		game.Run("rotate");
		game.StartHangman();
		game.Run("wait 6");
		lines = game.Run("tap Pause", "tap NewGame", "tap Resume");
		Assert.Contains("ad interstitial shown AdMob", lines);
		// While the interstitial is up, tapping Resume finds no button. Two seconds later the tap
		// works and the game's own pause button is back.
		Assert.Contains("no button Resume", lines);
		lines = game.Run("wait 2", "tap Resume", "show");
		Assert.DoesNotContain("no button Resume", lines);
		Assert.NotNull(Game.Line(lines, "Hangman/Pause"));
	}

	[Fact]
	public void ConfirmingAnExclusionReportsTheWordToTheDictionaryListener()
	{
		// Binding port 0 makes the system pick a free port, which is then released so the listener
		// can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "DictionaryListener.dll") + " " + port)
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		using Process listener = Process.Start(start);
		try
		{
			Assert.StartsWith("listening", listener.StandardOutput.ReadLine());
			using Game game = new Game(proxy: "http://127.0.0.1:" + port);
			game.StartHangman();
			string word = game.LastWord();
			game.Lose();
			List<string> lines = game.Run("tap Remove", "tap Confirm", "wait 1");
			Assert.Contains("Got LogRemoveWord result: OK", lines);
			Assert.Equal("excluded " + word + " (app YOUR_APP_ID)", listener.StandardOutput.ReadLine());
		}
		finally
		{
			listener.Kill();
		}
	}
}
