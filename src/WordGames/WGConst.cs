/*
 * Holds compile-time constants shared by the word games: integer game state codes, a reference
 * screen width for scaling letters, string names for settings and their allowed values, a storage
 * key and the game names.
 */
using UnityEngine;
namespace WordGames 
{
	/// <summary>
	/// WGConst class - holds game wide constants
	/// </summary>
	public static class WGConst {
        /// <summary>
        /// Because this is a const false, any reference is fixed at compile time, so code guarded
        /// by it is decided at build time, not at runtime.
        /// </summary>
        public const bool UseKeyboard = false;

        // common state for all games
        public const int GAME_STATE_INIT = 0;
        /// <summary>
        /// State codes run from 0 to 5 and are all distinct, so a new state needs an unused number.
        /// </summary>
        public const int GAME_STATE_TUTORIAL = 1;
        public const int GAME_STATE_ACTIVE = 2;
        public const int GAME_STATE_PAUSED = 3;
        public const int GAME_STATE_ENDED = 4;
        public const int GAME_STATE_BETWEEN_ROUNDS = 5;

        // for scaling letter sizes
        public const int ANDROID_SCREEN_WIDTH_LANDSCAPE = 1800;	// counted on 1800x1200 resolution.
        /// <summary>
        /// Both reference widths are 1800, so scaling letters against either gives the same ratio.
        /// </summary>
        public const int METRO_SCREEN_WIDTH_PORTRAIT = 1800;		// counted on 1800x1200 resolution.

        // index to bottom image
        public const int SETTINGS_CONINUTE_BUTTON_INDEX = 5;

		/// <summary>
		/// SETTINGS_MUSIC_OFF and VALUE_OFF are both "Off", so comparing a string against either
		/// gives the same result.
		/// </summary>
		public const string SETTINGS_MUSIC_OFF = "Off";
		public const string SETTINGS_MUSIC_GAME = "Game";
		public const string SETTINGS_MUSIC_IPOD = "iPod";
		public const string SETTINGS_SOUND = "settingsSound";
        public const string SETTINGS_SFX = "settingsSFX";
        public const string SETTINGS_MUSIC = "settingsMusic";
        public const string SETTINGS_KEYBOARD_LAYOUT = "settingsKeyboardLayout";
        public const string SETTINGS_HANGMAN_DIFFICULTY = "settingsHangmanDifficulty";
        public const string SETTINGS_WORD_MIX_DIFFICULTY = "settingsWordMixDifficulty";
        public const string SETTINGS_WORD_MATCH_DIFFICULTY = "settingsWordMatchDifficulty";
        public const string SETTINGS_HANGMAN_TUTORIAL = "settingsHangmanTutorial";
        public const string SETTINGS_SEARCH_TUTORIAL = "settingsSearchTutorial";
        public const string SETTINGS_MIX_TUTORIAL = "settingsMixTutorial";
        public const string SETTINGS_MATCH_TUTORIAL = "settingsMatchTutorial";
        public const string SETTINGS_PIMP_WORD_GAMES = "settingsPimpWordGames";
		/// <summary>
		/// The three difficulty values are distinct strings, so any comparison must match their
		/// case exactly.
		/// </summary>
		public const string DIFFICULTY_EASY = "Easy";
		public const string DIFFICULTY_NORMAL = "Normal";
		public const string DIFFICULTY_HARD = "Hard";
        public const string VALUE_ON = "On";
        public const string VALUE_OFF = "Off";
        /// <summary>
        /// Keyboard layout values are "Alpha" and "Qwerty".
        /// </summary>
        public const string KEYBOARD_ALPHA = "Alpha";
        public const string KEYBOARD_QWERTY = "Qwerty";

        // local storage keys!
        public const string HANGMAN_WIN_STREAK = "hangmanWinStreak";

        // game names
        public const string GAME_HANGMAN = "Hangman";
        public const string GAME_WORD_SEARCH = "WordSearch";
        public const string GAME_WORD_MIX = "WordMix";
        public const string GAME_WORD_MATCH = "WordMatch";
        public const string GAME_SCRANAGRAMS = "Scranagrams";
    }
}
