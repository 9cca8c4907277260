namespace WordGames
{
	/// <summary>
	/// Word search game states.
	/// </summary>
	public enum STATE
	{
		MENU,
		GAME,
		PAUSED,
		END
	}
}
