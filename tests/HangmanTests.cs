/*
 * Plays hangman through Game by dragging letter keys onto the gallows, then checks the answer
 * slots, gallows pieces, key colours, prefs and printed lines. Right and wrong letters are picked
 * from the word the game printed on its "Word: " line, so the checks hold for whichever word is
 * drawn. Prefs are read back from prefs.json after taps on the settings panels.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class HangmanTests
{
	/// <summary>
	/// Texts of the answer-box letters in screen order. An unfilled slot gives an empty string, so
	/// a fresh five-letter word reads as five empty strings.
	/// </summary>
	static List<string> Slots(List<string> screen)
	{
		return screen.Where(l => l.Contains("Gallows/AnswerBox/Slot(Clone)/Letter")).Select(Game.Text).ToList();
	}

	/// <summary>
	/// Counts those of Piece0 to Piece7 whose y is under 768, the landscape screen height. A piece
	/// not yet drawn sits at 768 or lower, off the screen.
	/// </summary>
	static int PiecesDrawn(List<string> screen)
	{
		return Enumerable.Range(0, 8).Count(i => Game.Position(Game.Line(screen, "Hangman/Gallows/Piece" + i)).y < 768);
	}

	[Fact]
	public void ANewGameHasAWordOfFourToNineLettersItsSlotsAndThePartsDrawnForTheDifficulty()
	{
		using Game game = new Game();
		game.StartHangman();
		string word = game.LastWord();
		Assert.InRange(word.Length, 4, 9);
		List<string> screen = game.Show();
		Assert.Equal(Enumerable.Repeat("", word.Length), Slots(screen));
		// The default difficulty starts a game with two pieces already drawn.
		Assert.Equal(2, PiecesDrawn(screen));

		// Two taps on Difficulty reach Easy. A changed difficulty makes Resume start a new game,
		// and on Easy that game starts with no pieces.
		game.Run("tap Pause", "tap Settings", "tap Difficulty", "tap Difficulty", "tap Exit", "tap Resume", "wait 2");
		Assert.Equal("Easy", game.Pref("settingsHangmanDifficulty"));
		Assert.Equal(0, PiecesDrawn(game.Show()));
	}

	[Fact]
	public void HardDrawsTwoPartsForTheWrongLetterThatReachesTheFourth()
	{
		using Game game = new Game();
		// One tap on Difficulty from the default gives Hard, the setting this test is named for.
		game.Run("tap Settings", "tap Difficulty", "tap Exit");
		game.StartHangman();
		string word = game.LastWord();
		char[] wrong = "abcdefghijklmnopqrstuvwxyz".Where(c => !word.Contains(c)).ToArray();
		game.Drag(wrong[0]);
		Assert.Equal(3, PiecesDrawn(game.Show()));
		game.Drag(wrong[1]);
		// The count reaches 3 after the first wrong letter and 5 after the second, so the second
		// adds two pieces.
		Assert.Equal(5, PiecesDrawn(game.Show()));
	}

	[Fact]
	public void ARightLetterFillsItsSlotsAWrongOneSlidesAPieceInAndADropOnTheKeyboardDoesNotCount()
	{
		using Game game = new Game();
		game.StartHangman();
		string word = game.LastWord();
		char right = word[0];
		char[] wrong = "abcdefghijklmnopqrstuvwxyz".Where(c => !word.Contains(c)).ToArray();

		Assert.Contains("sound letter_correct 1", game.Drag(right));
		List<string> screen = game.Show();
		// Every slot holding the right letter shows it in upper case and the rest stay empty, so a
		// letter that appears twice fills both slots.
		Assert.Equal(word.Select(c => c == right ? char.ToUpper(c).ToString() : ""), Slots(screen));
		// Colours read as r,g,b,a with two decimals: a right key turns 1.00,0.80,0.20, and a wrong
		// one turns grey.
		Assert.Equal("1.00,0.80,0.20,1.00", Game.Color(Game.Line(screen, "Hangman/Keyboard/Tile_" + (right - 'a'))));

		List<string> lines = game.Drag(wrong[0]);
		Assert.Contains("sound piece_slide 1", lines);
		Assert.Contains("sound piece_land 1", lines);
		screen = game.Show();
		Assert.Equal(3, PiecesDrawn(screen));
		Assert.Equal("0.50,0.50,0.50,1.00", Game.Color(Game.Line(screen, "Hangman/Keyboard/Tile_" + (wrong[0] - 'a'))));

		// A drop at 800,400 lands on the keyboard side rather than the gallows, so no piece slides
		// in and the key stays white.
		Assert.DoesNotContain("sound piece_slide 1", game.Drag(wrong[1], 800, 400));
		screen = game.Show();
		Assert.Equal(3, PiecesDrawn(screen));
		Assert.Equal("1.00,1.00,1.00,1.00", Game.Color(Game.Line(screen, "Hangman/Keyboard/Tile_" + (wrong[1] - 'a'))));

		// Neither a greyed key nor a blank tile picks up the last letter dragged.
		Assert.DoesNotContain(game.Drag(wrong[0]), l => l.StartsWith("correct:"));
		Assert.DoesNotContain(game.DragTile("Hangman/Keyboard/Tile_26"), l => l.StartsWith("correct:"));
	}

	[Fact]
	public void WinningAndLosingEndOnGameOverWithTheTimeTheStreakAndTheAchievements()
	{
		using Game game = new Game();
		game.StartHangman();
		// Win drags each distinct letter of the word once, which fills every slot.
		game.Win();
		List<string> screen = game.Run("wait 1", "show");
		Assert.Equal("You Won!", Game.Text(Game.Line(screen, "GameOver/Container/Title")));
		Assert.Equal("0.00,1.00,0.00,1.00", Game.Color(Game.Line(screen, "GameOver/Container/Title")));
		Assert.Matches(@"^Game Completed in 0:\d\d$", Game.Text(Game.Line(screen, "GameOver/Container/Time")));
		Assert.Equal("1", game.Pref("hangmanWinStreak"));
		Assert.Contains("achievement 2 2", game.Output);
		Assert.Contains("achievement 3 100", game.Output);

		game.Run("tap PlayAgain", "wait 2", "tap Resume");
		string word = game.LastWord();
		game.Lose();
		screen = game.Run("wait 1", "show");
		Assert.Equal("You Lost!", Game.Text(Game.Line(screen, "GameOver/Container/Title")));
		Assert.Equal("1.00,0.00,0.00,1.00", Game.Color(Game.Line(screen, "GameOver/Container/Title")));
		// A loss reveals the whole word in upper case in the slots, and the win streak falls back
		// to 0.
		Assert.Equal(word.ToUpper().Select(c => c.ToString()), Slots(screen));
		Assert.Equal("0", game.Pref("hangmanWinStreak"));
		Assert.Contains("achievement 2 4", game.Output);
	}

	[Fact]
	public void QuickHelpShowsAtTheStartWhileItsPrefIsOnAndCloseFreesTheKeyboard()
	{
		using Game game = new Game();
		List<string> screen = game.Run("tap Hangman", "show");
		Assert.Equal("Hangman Quick Help", Game.Text(Game.Line(screen, "QuickHelp/Title")));
		Assert.Contains("UIToggle UI Root/QuickHelp/ShowOnStart value=true", screen);
		string word = game.LastWord();
		// While the quick help is open, a drag of a right letter prints no "correct:" line, so the
		// keyboard takes no drops.
		Assert.DoesNotContain(game.Drag(word[0]), l => l.StartsWith("correct:"));

		game.Run("tap ShowOnStart");
		// Turning the toggle off writes Off to the pref at once, before Close is tapped.
		Assert.Equal("Off", game.Pref("settingsHangmanTutorial"));
		screen = game.Run("tap Close", "show");
		Assert.Null(Game.Line(screen, "QuickHelp/Title"));
		Assert.Contains("sound letter_correct 1", game.Drag(word[0]));

		screen = game.Run("tap Pause", "tap MainMenu", "tap Hangman", "show");
		// With the pref off, coming back to Hangman opens no help, and the QuickHelp button shows
		// the toggle as off.
		Assert.Null(Game.Line(screen, "QuickHelp/Title"));
		screen = game.Run("tap QuickHelp", "show");
		Assert.Contains("UIToggle UI Root/QuickHelp/ShowOnStart value=false", screen);
	}

	[Fact]
	public void PauseShowsItsPanelAndResumeStartsANewGameOnlyWhenTheDifficultyChanged()
	{
		using Game game = new Game();
		game.StartHangman();
		List<string> screen = game.Run("tap Pause", "show");
		Assert.NotNull(Game.Line(screen, "Pause/Resume"));
		Assert.Null(Game.Line(screen, "Hangman/Pause"));
		screen = game.Run("tap Help", "tap Back", "show");
		Assert.NotNull(Game.Line(screen, "Pause/Resume"));
		// Resume with nothing changed prints no "Word: " line, so the same game goes on.
		Assert.DoesNotContain(game.Run("tap Resume"), l => l.StartsWith("Word: "));
		Assert.NotNull(Game.Line(game.Show(), "Hangman/Pause"));

		screen = game.Run("tap Pause", "tap Settings", "tap Difficulty", "tap Exit", "show");
		Assert.NotNull(Game.Line(screen, "Pause/Resume"));
		Assert.Contains(game.Run("tap Resume"), l => l.StartsWith("Word: "));
	}

	[Fact]
	public void DefineOpensTheDictionaryPageOfTheWord()
	{
		using Game game = new Game();
		game.StartHangman();
		string word = game.LastWord();
		game.Lose();
		Assert.Contains("open url http://www.thefreedictionary.com/" + word, game.Run("tap Define"));
	}

	[Fact]
	public void ConfirmWritesTheWordToTheExcludeListAndCancelDoesNot()
	{
		using Game game = new Game();
		game.StartHangman();
		string word = game.LastWord();
		game.Lose();
		string exclude = Path.Combine(game.DataPath, "exclude.txt");
		List<string> screen = game.Run("tap Remove", "show");
		Assert.Equal("Exclude Word", Game.Text(Game.Line(screen, "Exclude/Title")));
		game.Run("tap Cancel");
		// Cancel writes no exclude file at all.
		Assert.False(File.Exists(exclude));
		screen = game.Run("tap Remove", "tap Confirm", "show");
		// Confirm writes the word as the file's only line, and both the Remove button and the
		// dialog are gone.
		Assert.Equal(new[] { word }, File.ReadAllLines(exclude));
		Assert.Null(Game.Line(screen, "GameOver/Container/Remove"));
		Assert.Null(Game.Line(screen, "Exclude/Title"));
	}

	[Fact]
	public void TheNextGamesLeaveExcludedWordsOut()
	{
		string[] words = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources/Dictionary/dict_en_final.txt"));
		using Game game = new Game(prepareData: path => File.WriteAllLines(Path.Combine(path, "exclude.txt"), words.Where(w => w != "apple")));
		game.StartHangman();
		Assert.Equal("apple", game.LastWord());
	}

	[Fact]
	public void PlayAgainStartsANewGame()
	{
		using Game game = new Game();
		game.StartHangman();
		game.Lose();
		List<string> lines = game.Run("tap PlayAgain", "wait 2", "tap Resume", "show");
		string word = game.LastWord();
		// PlayAgain prints a new "Word: " line, and the new game shows empty slots and the default
		// two pieces.
		Assert.Contains(lines, l => l.StartsWith("Word: "));
		Assert.Null(Game.Line(lines, "GameOver/Container/Title"));
		Assert.Equal(Enumerable.Repeat("", word.Length), Slots(lines));
		Assert.Equal(2, PiecesDrawn(lines));
	}
}
