/*
 * Fills a quick-help panel for one mini-game and ties its checkbox to that game's stored tutorial
 * setting. SetQuickHelp must run first: it loads the text and reads the setting into the checkbox,
 * and the game name it stores picks which key ToggleShowOnStart writes.
 */
using UnityEngine;

namespace WordGames
{
	public class QuickHelpPanel : MonoBehaviour
	{
		#region public members
		
		public UILabel m_titleLabel;
		public UILabel m_bodyLabel;
		public UIToggle m_check;
		
		#endregion
		
		#region private members

		/// <summary>
		/// Empty until SetQuickHelp runs; any non-empty value, even an unrecognised name, blocks
		/// later loads.
		/// </summary>
		string m_activeGame;
		
		#endregion
		
		void Awake()
		{
			Debug.Log("QuickHelpPanel Awake");
			m_activeGame = string.Empty;
		}
		
		public void SetQuickHelp(string miniGame)
		{
			// If this is already loaded, do nothing.
			if(!m_activeGame.Equals(string.Empty))
			{
				return;
			}
			
			if(miniGame.Equals("Hangman"))
			{
				InitHangmanHelp();
				
			}
			
			if(miniGame.Equals("WordSearch"))
			{
				InitWordSearchHelp();
			}
			
			// Recorded after loading so ToggleShowOnStart writes the key of the same game.
			m_activeGame = miniGame;
			
		}
		
		/// <summary>
		/// Names other than Hangman or WordSearch write nothing.
		/// </summary>
		public void ToggleShowOnStart()
		{
			if(m_activeGame.Equals("Hangman"))
			{
				if(m_check.value)
				{
					PlayerPrefs.SetString("settingsHangmanTutorial", "On");
				}
				
				else
				{
					PlayerPrefs.SetString("settingsHangmanTutorial", "Off");
				}
				
				PlayerPrefs.Save();
			}
			
			else if(m_activeGame.Equals("WordSearch"))
			{
				if(m_check.value)
				{
					PlayerPrefs.SetString("settingsSearchTutorial", "On");
				}
				
				else
				{
					PlayerPrefs.SetString("settingsSearchTutorial", "Off");
				}
				
				PlayerPrefs.Save();
			}
		}
		
		void InitHangmanHelp()
		{
			m_titleLabel.text = "Hangman Quick Help";
			m_bodyLabel.text = "Try and guess the secret word by dragging letters from the keybord onto the hangman area. " +
				"\n\nCorrect letters will be revealed in the secret word, incorrect letters will add a piece to the hangman.";
			
			// GetString returns an empty string for a missing key, so an unset setting leaves the
			// box unchecked.
			m_check.value = PlayerPrefs.GetString("settingsHangmanTutorial").Equals("On");
		}
		
		void InitWordSearchHelp()
		{
			m_titleLabel.text = "WordSearch Quick Help";
			m_bodyLabel.text = "Find the list of words in the grid of letters. " +
				"\n\nHighlight a word in the grid by dragging from the first to last letter in the word.";
			
			m_check.value = PlayerPrefs.GetString("settingsSearchTutorial").Equals("On");
		}
	}
}
