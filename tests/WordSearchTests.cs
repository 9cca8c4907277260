/*
 * Plays word search boards through the Game harness. StartWordSearch opens the game and taps
 * Close. Board returns the letter grid, tile positions and word list. Find gives a word's first
 * and last tile index and its row and column step. DragBoard drags between two tiles. Tile indexes
 * run row by row across an 11-wide grid of 121 tiles.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class WordSearchTests
{
	/// <summary>
	/// Colours as the screen dump prints them: a found tile turns green, a found word's list label
	/// turns grey.
	/// </summary>
	const string Green = "0.00,1.00,0.00,1.00";
	const string Grey = "0.50,0.50,0.50,1.00";

	static Game StartWordSearch()
	{
		Game game = new Game();
		game.Run("tap WordSearch", "tap Close");
		return game;
	}

	[Fact]
	public void ANewBoardHoldsTwelveDifferentWordsThatBothListsShow()
	{
		using Game game = StartWordSearch();
		(char[,] grid, _, List<string> words) = game.Board();
		Assert.Equal(12, words.Distinct().Count());
		Assert.All(words, w => Assert.InRange(w.Length, 3, 9));
		Assert.All(words, w => Game.Find(grid, w));
		List<string> screen = game.Show();
		// Portrait list labels Word0 to Word11 must match the board's word list in order, compared
		// lower-cased.
		Assert.Equal(words, Enumerable.Range(0, 12).Select(i => Game.Text(Game.Line(screen, "WordSearch/PortraitList/Scroll/Word" + i)).ToLower()));
	}

	[Fact]
	public void AWordDraggedForwardsBackwardsOrDiagonallyIsFoundAndAWrongDragClears()
	{
		using Game game = StartWordSearch();
		(char[,] grid, (int x, int y)[] tiles, List<string> words) = game.Board();
		// Up to five new games are dealt until some word lies on a diagonal, that is, both steps
		// are non-zero. If none is found, First below throws.
		for (int tries = 0; tries < 5 && words.All(w => Game.Find(grid, w) is var f && (f.dr == 0 || f.dc == 0)); tries++)
		{
			game.Run("tap Pause", "tap NewGame", "wait 2", "tap Resume");
			(grid, tiles, words) = game.Board();
		}
		string diagonal = words.First(w => Game.Find(grid, w) is var f && f.dr != 0 && f.dc != 0);
		string forwards = words.First(w => w != diagonal);
		string backwards = words.First(w => w != diagonal && w != forwards);

		var at = Game.Find(grid, forwards);
		Assert.Contains("sound hidden_word 0.8", game.DragBoard(tiles, at.first, at.last));
		at = Game.Find(grid, backwards);
		game.DragBoard(tiles, at.last, at.first);
		at = Game.Find(grid, diagonal);
		game.DragBoard(tiles, at.first, at.last);

		List<string> screen = game.Show();
		foreach (string word in new[] { forwards, backwards, diagonal })
		{
			Assert.Equal(Grey, Game.Color(Game.Line(screen, "WordSearch/LandscapeList/Word" + words.IndexOf(word))));
			at = Game.Find(grid, word);
			for (int i = 0; i < word.Length; i++)
				Assert.Equal(Green, Game.Color(Game.Line(screen, "WordSearch/BoardHolder/Board/Tile_" + (at.first + i * (at.dr * 11 + at.dc)))));
		}
		int found = screen.Count(l => l.EndsWith(Green));
		// The other 9 of the 12 landscape labels stay black.
		Assert.Equal(9, screen.Count(l => l.Contains("/LandscapeList/Word") && l.EndsWith("0.00,0.00,0.00,1.00")));

		// i % 11 < 8 keeps four tiles in one row (column 7 + 3 = 10). The four letters must not
		// spell a listed word either way.
		int from = Enumerable.Range(0, 121).First(i => i % 11 < 8 && Enumerable.Range(i, 4).Select(t => grid[t / 11, t % 11]) is var row
			&& !words.Contains(string.Concat(row)) && !words.Contains(string.Concat(row.Reverse())));
		game.DragBoard(tiles, from, from + 3);
		screen = game.Show();
		// A wrong drag must add no green tile, leave no red tile and change no list label.
		Assert.Equal(found, screen.Count(l => l.EndsWith(Green)));
		Assert.DoesNotContain(screen, l => l.EndsWith("1.00,0.00,0.00,1.00"));
		Assert.Equal(9, screen.Count(l => l.Contains("/LandscapeList/Word") && l.EndsWith("0.00,0.00,0.00,1.00")));
	}

	[Fact]
	public void FindingAllTwelveEndsTheGameWithNoDefineOrRemove()
	{
		using Game game = StartWordSearch();
		(char[,] grid, (int x, int y)[] tiles, List<string> words) = game.Board();
		foreach (string word in words)
		{
			var at = Game.Find(grid, word);
			game.DragBoard(tiles, at.first, at.last);
		}
		// A second passes before the dump so the game-over panel is up.
		List<string> screen = game.Run("wait 1", "show");
		Assert.Equal("You Won!", Game.Text(Game.Line(screen, "GameOver/Container/Title")));
		Assert.Null(Game.Line(screen, "GameOver/Container/Define"));
		Assert.Null(Game.Line(screen, "GameOver/Container/Remove"));
		Assert.NotNull(Game.Line(screen, "GameOver/Container/PlayAgain"));
	}
}
