namespace WordGames
{
	/// <summary>
	/// Places of the word search scene's sounds in its AudioManager list.
	/// </summary>
	public static class WordsearchSoundList
	{
		public const int SearchTile = 0;
		public const int HiddenWord = 1;
	}

}
