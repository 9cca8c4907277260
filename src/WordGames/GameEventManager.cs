/*
 * Static events that the game panels raise and hear. Each Trigger method calls its event only when
 * it has a listener, so raising an event with no listeners does nothing. Listeners run in the
 * order they subscribed, and each gets the arguments passed to the trigger.
 */
using UnityEngine;

namespace WordGames
{
	/// <summary>
	/// Game wide events. The panels subscribe in Awake and unsubscribe in CleanUp; ClearEvents drops
	/// every listener when a scene is left.
	/// </summary>
	public static class GameEventManager
	{
		public delegate void GameEvent();
		public delegate void OrientationEvent(bool isLandscape);
		public delegate void KeyboardEvent(LetterTile tile);
		public delegate void SearchBoardEvent(string word);
		public delegate void GameOverEvent(bool showDefineWord, bool didWin, float time);
		public delegate void QuickHelpEvent(string miniGame);

		public static event GameEvent ExitSettings;
		public static event GameEvent GameStart;
		public static event OrientationEvent OrientationChange;
		public static event KeyboardEvent KeyboardRelease;
		public static event SearchBoardEvent SearchBoardRelease;
		public static event GameOverEvent GameOver;
		public static event QuickHelpEvent QuickHelp;

		/// <summary>
		/// A null event means nothing is subscribed, and invoking it unchecked would throw.
		/// </summary>
		public static void TriggerExitSettings()
		{
			if(ExitSettings != null)
			{
				ExitSettings();
			}
		}

		public static void TriggerOrientationChange(bool isLandscape)
		{
			if(OrientationChange != null)
			{
				OrientationChange(isLandscape);
			}
		}

		public static void TriggerKeyboardRelease(LetterTile tile)
		{
			if(KeyboardRelease != null)
			{
				KeyboardRelease(tile);
			}
		}

		public static void TriggerSearchBoardRelease(string word)
		{
			if(SearchBoardRelease != null)
			{
				SearchBoardRelease(word);
			}
		}

		/// <summary>
		/// The three values reach every listener unchanged.
		/// </summary>
		public static void TriggerGameOver(bool showDefineWord, bool didWin, float time)
		{
			if(GameOver != null)
			{
				GameOver(showDefineWord, didWin, time);
			}
		}

		public static void TriggerQuickHelp(string miniGame)
		{
			if(QuickHelp != null)
			{
				QuickHelp(miniGame);
			}
		}

		/// <summary>
		/// Setting each event to null drops all its listeners at once. After this, a trigger does
		/// nothing until panels subscribe again.
		/// </summary>
		public static void ClearEvents()
		{
			ExitSettings = null;
			GameStart = null;
			OrientationChange = null;
			KeyboardRelease = null;
			SearchBoardRelease = null;
			GameOver = null;
			QuickHelp = null;
		}
	}
}
