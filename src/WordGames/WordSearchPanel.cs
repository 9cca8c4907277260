using UnityEngine;
using System.Collections.Generic;

namespace WordGames
{
	/// <summary>
	/// Word Search Panel
	/// This is the main class that connects each component together into a game.  The
	/// list of words and grid is created in here, and the controller components are called
	/// based on user input and event reactions.
	/// </summary>
	public class WordSearchPanel : GamePanel
	{
		public enum Achievements
		{
			WordSearchEagleEyes = 0, 
			WordSearchFantastic,
			count
		};
		
		public const float GRID_X_OFFSET = 0.0f;
		public const float GRID_Y_OFFSET = 0.0f;
		
		public const int SEARCH_HIDDEN_WORD_COUNT = 12;
		private const float WS_ENDGAME_SCALE_SIZE = 0.65f;
		private const float PORTRAIT_LIST_Y_OFFSET = -415.0f;
		
		public SearchBoard m_searchBoard;
	
		public UISprite m_removeAdsButton;
		public WSLandscapeList m_landscapeList;
		public WSPortraitList m_portraitList;
		
		public GameObject m_keepVisible;

		private int m_gameState;
		private UITexture m_background;
		private bool m_adsOff;
		private float m_time;
		// List of words used in generating the game
		private List<string> m_wordList;
		// List of words the user has found
		private List<string> m_foundList;

		/// <summary>
		/// Awake this instance.  Load in components, register for events
		/// </summary>
		private void Awake()
		{
			Debug.Log ("WordSearchPanel Awake");
			m_background 				  = this.GetComponentInChildren<UITexture>();
			
			m_gameState 				  = (int)STATE.MENU;
			
			// Each handler subscribed here must be removed in CleanUp, or the event keeps a
			// reference to this panel.
			GameEventManager.GameStart 			   += StartNewGame;
			GameEventManager.OrientationChange		   += OrientationChange;
			GameEventManager.SearchBoardRelease		   += CheckForMatch;

			m_wordList 					  = new List<string>();
            m_foundList 				  = new List<string>();

			// The background is sized for the landscape root height of 768. Portrait rotates it
			// rather than resizing it.
			m_background.width = 1800;
			m_background.height = 768;
			
			m_adsOff = false;
			if(!GameGlobal.hasAds)
			{
				NGUITools.SetActive(m_removeAdsButton.gameObject, false);
				m_adsOff = true;
			}
			
			


			// cause a fake orientation  change to get the rotation corrected
			OrientationChange(Screen.width > Screen.height);

			StartNewGame();

			
		}


		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			if(PlayerPrefs.GetString("settingsSearchTutorial").Equals("On"))
			{
				GameEventManager.TriggerQuickHelp("WordSearch");
			}
		}

		public void ShowQuickHelp()
		{
			GameEventManager.TriggerQuickHelp("WordSearch");
		}
	
		public void RemoveAdsPressed()
		{
			GameGlobal.RemoveAdTapped();
		}
		
		
		/// <summary>
		/// Called when the user changes the device orientation
		/// </summary>
		/// <param name="isLandscape">If set to <c>true</c> is landscape.</param>
		public void OrientationChange(bool isLandscape)
		{
			UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);

			// The landscape layout keeps the portrait list active but parks it at y -1015, below
			// the visible area.
			if(isLandscape)
			{
				root.manualHeight = 768;

				m_background.transform.rotation = Quaternion.identity;
				m_searchBoard.transform.localScale = new Vector2(1.0f,1.0f);
				
				m_landscapeList.gameObject.SetActive(true);
				m_portraitList.gameObject.SetActive(true);				
				m_portraitList.transform.localPosition = new Vector2(0,-1015);
				
			}
			else
			{
				root.manualHeight = 1024;

				m_background.transform.rotation = Quaternion.identity;
				m_background.transform.Rotate(Vector3.forward, 90);

				// The portrait scale is not uniform, so SearchBoard reads localScale.x and .y
				// separately for hit testing.
				m_searchBoard.transform.localScale = new Vector2(0.82f,0.85f);
				m_searchBoard.transform.localPosition = new Vector2(-290,350);
				
				
				m_landscapeList.gameObject.SetActive(false);
				m_portraitList.gameObject.SetActive(true);
				m_portraitList.transform.localPosition = new Vector2(0,PORTRAIT_LIST_Y_OFFSET);
			}
		}
		
		
		/// <summary>
		/// Raises the game object fixed update event.
		/// </summary>
		public void FixedUpdate()
		{
			if(m_gameState == (int)STATE.GAME)
			{
				// Time only accumulates in the GAME state, so pausing and the end screen stop the
				// clock.
				m_time += Time.deltaTime;
			}
			
			// Hides the button if ads are turned off during play. m_adsOff only records the state
			// at Awake.
			if(!GameGlobal.hasAds && !m_adsOff)
			{
				NGUITools.SetActive(m_removeAdsButton.gameObject, false);
			}
		}


		/// <summary>
		/// Disables the keyboard.  If set to true the user won't be able to click on any of the game buttons
		/// </summary>
		/// <param name="doDisable">If set to <c>true</c> do disable.</param>
		public override void DisableKeyboard(bool doDisable)
		{
			m_searchBoard.SetDisabled(doDisable);
		}


		/// <summary>
		/// Starts the new game, call from main menu, or when a completed game is dimissed
		/// </summary>
		public override void StartNewGame()
		{
			// Reactivates everything EndGame hid. UITexture children and m_keepVisible are
			// skipped, as they were there.
			foreach (Transform child in transform)
            {
                if(!child.GetComponent<UITexture>() && child.gameObject != m_keepVisible)
                {
                    NGUITools.SetActive(child.gameObject, true);
                }
            }
			
			if(!GameGlobal.hasAds)
			{
				NGUITools.SetActive(m_removeAdsButton.gameObject, false);
			}
			
			
			// Undoes the scale-and-move tween that EndGame applies to m_keepVisible.
			m_keepVisible.transform.localPosition = Vector3.zero;
			m_keepVisible.transform.localScale = Vector3.one;
			
			m_wordList.Clear();
			m_foundList.Clear();
			
			
			// The board is cleared before placing, and FillEmpties runs only after all twelve
			// words are in. Random letters placed earlier would block placements, because
			// TryPlacement only crosses matching letters.
			m_searchBoard.ClearBoard();
			
			int index = 0;
			while(index < SEARCH_HIDDEN_WORD_COUNT)
			{
				int maxLength = Mathf.Min(SearchBoard.TILE_COLS, SearchBoard.TILE_ROWS);
				// With an 11x11 board the limit is 11 - 2 = 9 letters.
				string retWord = WGDictionary.GetRandomWord( maxLength - 2 );
	
				// Duplicate words are skipped. A word that cannot be placed is dropped and another
				// is drawn, so the loop only advances on a successful placement.
				if(!m_wordList.Contains(retWord))
				{
					if(m_searchBoard.PlaceWordInGrid(retWord))
                    {
						m_wordList.Add(retWord);
						++index;
                    }
				}
			}
			
			
			m_landscapeList.SetWordList( m_wordList );	
			m_portraitList.SetWordList( m_wordList );
			
			m_searchBoard.FillEmpties();
			
			m_time = 0;
			m_searchBoard.SetDisabled(false);

			m_gameState = (int)STATE.GAME;
		}


		/// <summary>
		/// Checks for match, this is the game event reaction that comes from the word search board
		/// </summary>
		/// <param name="word">Word.</param>
		public void CheckForMatch(string word)
		{
			bool foundWord = false;
			if(m_wordList.Contains(word) && !m_foundList.Contains(word))
			{
				m_foundList.Add(word);
				// Labels were filled in m_wordList order, so IndexOf gives the matching label.
				m_landscapeList.SetGreyed( m_wordList.IndexOf(word), true );
				m_portraitList.SetGreyed( m_wordList.IndexOf(word), true );
				foundWord = true;
			}
			else // try another direction
			{
				// A drag made from the last letter to the first arrives reversed, so the reversed
				// string is checked too.
				word = WGDictionary.ReverseString(word);

				if(m_wordList.Contains(word) && !m_foundList.Contains(word))
				{
					m_foundList.Add(word);
					m_landscapeList.SetGreyed( m_wordList.IndexOf(word), true );
					m_portraitList.SetGreyed( m_wordList.IndexOf(word), true );

					foundWord = true;
				}
			}

			if(foundWord)
			{
				m_searchBoard.HighlightSelectedWord();
				
				bool bSound = PlayerPrefs.GetString("settingsSFX").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On");
				if(bSound)
				{
					AudioManager.PlaySFX(WordsearchSoundList.HiddenWord, 0.8f);
				}
            }
            else
            {
                m_searchBoard.ClearSelectedWord();
            }


			// The game ends once every hidden word has been found.
			if(m_foundList.Count == m_wordList.Count)
			{
				EndGame();
			}
		}



		/// <summary>
		/// Ends the game, this will center up the board and hide everything else leaving only the final score
		/// </summary>
		private void EndGame()
		{
			m_gameState = (int)STATE.END;

			m_searchBoard.SetDisabled(true);

			foreach (Transform child in transform)
            {
                if(!child.GetComponent<UITexture>() && child.gameObject != m_keepVisible)
                {
                    NGUITools.SetActive(child.gameObject, false);
                }
            }

            float height = NGUITools.FindInParents<UIRoot>(this.gameObject).manualHeight;
            
			Transform target =  new GameObject().transform;
			target.parent = transform.parent;
			// Lowers the target by half the root height times the shrink. For example, 768 * 0.5 *
			// 0.35 = 134.4 units in landscape, and 179.2 at 1024 in portrait.
			target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y - (height * 0.5f * (1.0f - WS_ENDGAME_SCALE_SIZE)), target.localPosition.z);
			target.localScale = Vector3.one * WS_ENDGAME_SCALE_SIZE;
			
			TweenTransform tween = TweenTransform.Begin(m_keepVisible, 0.5f, target);
			tween.method = UITweener.Method.EaseOut;
			
			GameEventManager.TriggerGameOver(false, true, m_time);
		}


		/// <summary>
		/// Pauses the game.
		/// </summary>
		public override void PauseGame()
		{
			m_gameState = (int)STATE.PAUSED;
		}


		/// <summary>
		/// Resumes the game.
		/// </summary>
		public override void ResumeGame()
		{
			if( Screen.width < Screen.height)
			{
			}
			
			m_gameState = (int)STATE.GAME;
		}
		
		public override void CleanUp()
		{
			GameEventManager.GameStart		-= StartNewGame;
			GameEventManager.OrientationChange		-= OrientationChange;
			GameEventManager.SearchBoardRelease		-= CheckForMatch;
		}
	}
}
