/*
 * Plays the home menu through the Game harness and checks its console output, screen dumps and
 * saved prefs. Each test makes its own Game and disposes it with using. Commands such as "tap X",
 * "wait n" and "show" go through Run, which returns the lines printed. Line finds a screen line by
 * node path, and Text, Color and Position read fields from it. Pref reads a saved setting. The
 * tests cover the start screen, pref defaults, the settings cycles, the help layout, the sound
 * toggle, game-centre reporting, the store and each game's launch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsTheHomeScreenWritesThePrefDefaultsAndPlaysTheMenuMusic()
	{
		using Game game = new Game();
		List<string> screen = game.Show();
		Assert.Contains("music play menu_music", game.Output);
		// The screen line gives scene name then width x height.
		Assert.Equal("screen hangman_menu 1024x768", screen.First(l => l.StartsWith("screen")));
		Assert.Equal("Word Games", Game.Text(Game.Line(screen, "HomeScreen/Title")));
		Assert.NotNull(Game.Line(screen, "HomeScreen/Hangman"));
		Assert.Null(Game.Line(screen, "Settings/Background"));
		Assert.Null(Game.Line(screen, "DebugPanel"));
		Assert.Equal(("On", "On", "On"), (game.Pref("settingsSound"), game.Pref("settingsMusic"), game.Pref("settingsSFX")));
		Assert.Equal(("Alpha", "Normal", "On"), (game.Pref("settingsKeyboardLayout"), game.Pref("settingsHangmanDifficulty"), game.Pref("settingsHangmanTutorial")));
	}

	[Fact]
	public void ThePrefDefaultsKeepTheValuesAlreadySaved()
	{
		using Game game = new Game(prepareData: path => File.WriteAllText(Path.Combine(path, "prefs.json"), "{\"settingsSound\":\"Off\",\"settingsMusic\":\"Off\"}"));
		List<string> lines = game.Run("tap Settings", "show");
		// Music saved as Off must stop the menu music from starting, and SFX, not saved, gets its
		// default On.
		Assert.DoesNotContain("music play menu_music", lines);
		Assert.Equal(("Off", "Off", "On"), (game.Pref("settingsSound"), game.Pref("settingsMusic"), game.Pref("settingsSFX")));
		Assert.Equal("Off", Game.Text(Game.Line(lines, "Settings/Sound/Label")));
	}

	[Fact]
	public void SettingsButtonsCycleTheirPrefsAndLabelsAndSoundOffGreysMusicAndSfx()
	{
		using Game game = new Game();
		// One tap moves Keyboard from Alpha to Qwerty and Difficulty from Normal to Hard. Two more
		// Difficulty taps go Easy, then Normal: a three-step cycle. Keyboard has two values.
		List<string> screen = game.Run("tap Settings", "tap Keyboard", "tap Difficulty", "show");
		Assert.Equal("Qwerty", Game.Text(Game.Line(screen, "Settings/Keyboard/Label")));
		Assert.Equal("Hard", Game.Text(Game.Line(screen, "Settings/Difficulty/Label")));
		Assert.Null(Game.Line(screen, "Settings/WordMixDifficulty"));
		Assert.Null(Game.Line(screen, "Settings/Word Match Label"));
		game.Run("tap Difficulty");
		Assert.Equal("Easy", game.Pref("settingsHangmanDifficulty"));
		game.Run("tap Difficulty", "tap Keyboard");
		Assert.Equal(("Normal", "Alpha"), (game.Pref("settingsHangmanDifficulty"), game.Pref("settingsKeyboardLayout")));

		// Turning Music off pauses the menu music and leaves Sound On.
		Assert.Contains("music pause menu_music", game.Run("tap Music", "tap SFX"));
		Assert.Equal(("Off", "Off", "On"), (game.Pref("settingsMusic"), game.Pref("settingsSFX"), game.Pref("settingsSound")));
		game.Run("tap Music", "tap SFX", "tap Sound");
		// Music and SFX are turned back on and Sound off. Then one more tap each of Music and SFX
		// must leave all three Off.
		screen = game.Run("tap Music", "tap SFX", "show");
		Assert.Equal(("Off", "Off", "Off"), (game.Pref("settingsSound"), game.Pref("settingsMusic"), game.Pref("settingsSFX")));
		Assert.Equal("Off", Game.Text(Game.Line(screen, "Settings/Music/Label")));
		// Colours read as r,g,b,a with two decimals; alpha 0.50 greys the Music and SFX labels
		// while Sound stays fully opaque.
		Assert.Equal("1.00,1.00,1.00,0.50", Game.Color(Game.Line(screen, "Settings/Music/Label")));
		Assert.Equal("1.00,1.00,1.00,0.50", Game.Color(Game.Line(screen, "Settings/SFX/Label")));
		Assert.Equal("1.00,1.00,1.00,1.00", Game.Color(Game.Line(screen, "Settings/Sound/Label")));

		screen = game.Run("tap Exit", "show");
		Assert.NotNull(Game.Line(screen, "HomeScreen/Title"));
		Assert.Null(Game.Line(screen, "Settings/Exit"));
	}

	[Fact]
	public void HelpLaysOutItsLabelsHidesTheOtherPartsAndBackGoesHome()
	{
		using Game game = new Game();
		// Help is dumped a tenth of a second after it opens.
		List<string> screen = game.Run("tap Help", "wait 0.1", "show");
		// Of Help0 to Help11 only these four appear, and their y values must fall in this order,
		// so each sits below the one before.
		int[] shown = { 2, 3, 10, 11 };
		for (int i = 0; i < 12; i++)
			Assert.Equal(shown.Contains(i), Game.Line(screen, "Help/Scroll/Labels/Help" + i) != null);
		int[] ys = shown.Select(i => Game.Position(Game.Line(screen, "Help/Scroll/Labels/Help" + i)).y).ToArray();
		Assert.True(ys[0] > ys[1] && ys[1] > ys[2] && ys[2] > ys[3]);
		screen = game.Run("tap Back", "show");
		Assert.NotNull(Game.Line(screen, "HomeScreen/Title"));
	}

	[Fact]
	public void TheHomeSoundToggleTurnsAllSoundOffAndOn()
	{
		using Game game = new Game();
		List<string> lines = game.Run("tap SoundToggle", "show");
		Assert.Contains("music pause menu_music", lines);
		// The toggle reads true while sound is off, and all three prefs go Off together.
		Assert.Contains("UIToggle UI Root/HomeScreen/SoundToggle value=true", lines);
		Assert.Equal(("Off", "Off", "Off"), (game.Pref("settingsSound"), game.Pref("settingsMusic"), game.Pref("settingsSFX")));
		lines = game.Run("tap SoundToggle");
		Assert.Contains("music play menu_music", lines);
		Assert.Equal(("On", "On", "On"), (game.Pref("settingsSound"), game.Pref("settingsMusic"), game.Pref("settingsSFX")));
	}

	[Fact]
	public void GameCenterListsWhatAFinishedGameReported()
	{
		using Game game = new Game();
		game.StartHangman();
		game.Lose();
		// After losing a Hangman game, the test goes back to the menu and waits 2 seconds before
		// opening the game centre.
		game.Run("tap Menu", "wait 2");
		List<string> lines = game.Run("tap GameCenter");
		Assert.Contains("achievement 2 2", lines);
	}

	[Fact]
	public void TheStoreRefusesTheRemoveAdsPurchase()
	{
		using Game game = new Game();
		List<string> lines = game.Run("tap RemoveAds");
		Assert.Contains(lines, l => l.StartsWith("alert \"Purchase Failed\""));
		// A refused purchase leaves the RemoveAds button on the home screen.
		Assert.NotNull(Game.Line(game.Show(), "HomeScreen/RemoveAds"));
	}

	[Fact]
	public void EachGameLaunchesAndReturnsToTheMenu()
	{
		using Game game = new Game();
		Assert.Contains("screen hangman 1024x768", game.Run("tap Hangman", "show"));
		// Each game returns to the menu by Close, Pause, then MainMenu.
		Assert.Contains("screen hangman_menu 1024x768", game.Run("tap Close", "tap Pause", "tap MainMenu", "show"));
		Assert.Contains("screen wordsearch 1024x768", game.Run("tap WordSearch", "show"));
		List<string> screen = game.Run("tap Close", "tap Pause", "tap MainMenu", "show");
		Assert.Contains("screen hangman_menu 1024x768", screen);
		Assert.NotNull(Game.Line(screen, "HomeScreen/Title"));
		// WordMix only prints a launch line; the menu scene stays loaded.
		Assert.Contains("Launch WordMix", game.Run("tap WordMix"));
		Assert.Equal("screen hangman_menu 1024x768", game.Show().First(l => l.StartsWith("screen")));
	}
}
