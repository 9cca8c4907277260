/*
 * Runs one hangman round on a panel: StartNewGame picks a random word, builds one answer slot per
 * letter and resets the keyboard and body parts. The Keyboard reports each dropped tile through
 * the KeyboardRelease event, KeyboardReleased filters drops by where the tile landed, and
 * CheckForMatch either fills the matching slots or slides in the next body part. EndGame runs once
 * the word is complete or the last body part is placed; it hides the panel's children, updates the
 * saved win streak and achievement progress, and raises the game-over event with the elapsed time.
 * m_gameState gates the clock, and the difficulty, tutorial and sound settings are read from
 * PlayerPrefs strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GAME OVERVIEW:
/// 	• Timed game that displays a word for a definition. Each tile is a letter of the word and they are
/// 	  used to form the word. If you guess incorrectly, a stick figure will progressively be drawn until
/// 	  such time as the man is hanged and you lose.
/// </summary>
namespace WordGames
{
	public class HangmanPanel : GamePanel
	{
		/// <summary>
		/// Members are cast to int and passed as achievement ids to GameCenterManager in EndGame;
		/// count comes last and is never reported.
		/// </summary>
		public enum Achievements
		{
			HangmanHardToHang,
			HangmanQuickDraw,
			HangmanFantastic,
			HangmanPardoned,
			count
		}
	
	// GameState
	
		private const int HM_ANSWER_SLOT_SPACING = 65;
		/// <summary>
		/// Answer slots are laid out 65 units apart along a row 30 units below the answer box's
		/// origin; StartNewGame computes where the row starts.
		/// </summary>
		private const int HM_ANSWER_SLOT_Y_OFFSET = -30;
		/// <summary>
		/// This is the scale the kept-visible group shrinks to during the end-of-game tween.
		/// </summary>
		private const float HM_ENDGAME_SCALE_SIZE = 0.75f;
		
		public HangmanAnswerSlot m_slotPrefab;
		public UISprite m_answerBox;

		public UIWidget m_cutoutContainer;

		/// <summary>
		/// This is an ordered list that m_usedBodyParts indexes, so the first entries are the ones
		/// pre-placed by difficulty and each wrong guess reveals the next one; the game is lost
		/// once every entry is used.
		/// </summary>
		public List<HangmanPiece> m_bodyParts;
		/// <summary>
		/// This object is left out of the show and hide passes in StartNewGame and EndGame, and it
		/// is the object EndGame tweens down and shrinks; StartNewGame puts its position and scale
		/// back.
		/// </summary>
		public GameObject m_keepVisible;

		/// <summary>
		/// These lists hold the single-letter strings already guessed, and together they make a
		/// repeated guess a no-op; an empty m_lettersWrong earns the Pardoned achievement.
		/// </summary>
		private ArrayList m_lettersCorrect;
		private ArrayList m_lettersWrong;
		private List<HangmanAnswerSlot> m_answerSlots;
		
		/// <summary>
		/// States used here: GAME_STATE_ACTIVE is playing and the clock runs, GAME_STATE_PAUSED is
		/// paused, GAME_STATE_ENDED is game over.
		/// </summary>
		private int m_gameState;
		private string m_word;

		private Keyboard m_keyboard;
		private float m_time;

		/// <summary>
		/// This is the number of body parts placed so far, which is also the index of the next one
		/// to slide in.
		/// </summary>
		private int m_usedBodyParts;
		/// <summary>
		/// The difficulty string is captured at game start, and ResumeGame compares it with the
		/// saved setting to decide whether to restart.
		/// </summary>
		private string m_difficulty;

		private UITexture m_background;

		private bool m_adsOff;

#region Main
		
		private void Awake()
		{
			Debug.Log("HangmanPanel Awake");
		
			// Both lookups take the first matching component among the children, so the background
			// is whichever UITexture is found first.
			m_keyboard = GetComponentInChildren<Keyboard>();
			m_background = GetComponentInChildren<UITexture>();
			
			// Init
			m_lettersCorrect = new ArrayList();
			m_lettersWrong = new ArrayList();
			m_answerSlots = new List<HangmanAnswerSlot>();
			
			m_gameState = WGConst.GAME_STATE_INIT;

			// These handlers stay subscribed until CleanUp removes them.
			GameEventManager.GameStart += StartNewGame;
			GameEventManager.KeyboardRelease += KeyboardReleased;
			GameEventManager.OrientationChange += OrientationChange;

			// This lays out the keyboard, root height and scale for the current screen shape
			// before the first round starts.
			OrientationChange(Screen.width > Screen.height);
			
			StartNewGame();

			m_background.width = 1800;
			m_background.height = 768;
			
			m_adsOff = false;
			if(!GameGlobal.hasAds)
			{
				m_adsOff = true;
			}
		}

		private void Start()
		{
			// Quick help opens on start only when the saved tutorial value is exactly On.
			if (PlayerPrefs.GetString("settingsHangmanTutorial").Equals("On"))
			{
				GameEventManager.TriggerQuickHelp("Hangman");
			}
		}
		
		public void RemoveAdsPressed()
		{
			GameGlobal.RemoveAdTapped();
		}
		
		public void FixedUpdate()
		{
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so m_time grows only while the
			// game is active; pausing or ending freezes it for the game-over report and the
			// under-5-second achievement.
			if(m_gameState == WGConst.GAME_STATE_ACTIVE)
			{
				m_time += Time.deltaTime;
			}
			
			if(!GameGlobal.hasAds && !m_adsOff)
			{

			}
		}
		
		public void ShowQuickHelp()
		{
			GameEventManager.TriggerQuickHelp("Hangman");
		}
		
		public void KeyboardReleased(LetterTile tile)
		{
			// The dropped copy's position is in keyboard-local space. In landscape the drop counts
			// only if released at an x of -170 or less, and in portrait only at a y of 145 or
			// more; any other drop is ignored.
			if(Screen.width > Screen.height)
			{
				if(tile.transform.localPosition.x > -170.0f)
				{
					return;
				}
			}
			else
			{
				if(tile.transform.localPosition.y < 145.0f)
				{
					return;
				}
			}
			
			CheckForMatch(tile.GetLetter());
		}
		
		public void OrientationChange(bool isLandscape)
		{
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			
			// Landscape uses a 768-unit root height, a 4-column keyboard, full scale and an
			// unrotated background, and the keyboard is not recentered here.
			if(isLandscape)
			{
				root.manualHeight = 768;
				
				m_keyboard.SetColumnCount(4);

				transform.localScale = Vector3.one;
				
				m_background.transform.rotation = Quaternion.identity;
			}
			else
			{
				// Portrait uses a 1024-unit root height and 9 columns, which SetColumnCount turns
				// into the 10-wide QWERTY layout when that setting is chosen; centering comes last
				// because the keyboard width depends on that layout.
				root.manualHeight = 1024;

				m_keyboard.SetColumnCount(9);

				// Portrait shrinks the panel to 0.92; landscape puts it back to one.
				transform.localScale = Vector3.one * 0.92f;
				
				m_background.transform.rotation = Quaternion.identity;
				m_background.transform.Rotate(Vector3.forward, 90.0f);
				
				CenterKeyboard();
			}
		}

		#endregion
		
#region GamePanel

		public override string GetWordForDefinition()
		{
			return m_word;
		}
		
	// State Events

		public override void PauseGame()
		{
			m_gameState = WGConst.GAME_STATE_PAUSED;
		}

		public override void ResumeGame()
		{
			// Re-applying the portrait layout lets a keyboard layout setting changed while paused
			// take effect.
			if(Screen.width < Screen.height)
			{
				m_keyboard.SetColumnCount(9);
				CenterKeyboard();
			}
			
			// A difficulty changed while paused discards the current round and starts a new one.
			if(!PlayerPrefs.GetString("settingsHangmanDifficulty").Equals(m_difficulty))
			{
				StartNewGame();
			}
			
			m_gameState = WGConst.GAME_STATE_ACTIVE;
		}

		public override void DisableKeyboard(bool doDisable)
		{
			m_keyboard.SetDisabled(doDisable);
		}

		public override void StartNewGame()
		{
			// Show everything
			
			foreach (Transform child in transform)
			{
				// UITexture children and m_keepVisible are skipped, which matches the set EndGame
				// hides.
				if(child.GetComponent<UITexture>() == null && child.gameObject != m_keepVisible)
					NGUITools.SetActive(child.gameObject, true);
			}
			
			if(!GameGlobal.hasAds)
			{
			}
			
			// Repos
			
			m_keepVisible.transform.localPosition = Vector3.zero;
			m_keepVisible.transform.localScale = Vector3.one;
			
			// Show keyboard
			
			NGUITools.SetActive(m_keyboard.gameObject, true);

			// This re-enables and unhighlights every key greyed out in the previous round.
			m_keyboard.ResetKeyboard();
			
			// Put body parts away

			for(int i=0; i<m_bodyParts.Count; i++)
			{
				// Every piece returns to its start pose, and the difficulty step below then snaps
				// the pre-placed ones to their end positions.
				m_bodyParts[i].JumpToStartPosition();
			}

			// Clear arrays
				
			m_lettersCorrect.Clear();
			m_lettersWrong.Clear();
			
			// Get random word
			
			m_word = WGDictionary.GetRandomWord(9, 4);
			Debug.Log("Word: " + m_word + ", length: " + m_word.Length);
			
			// Clear previous answerslots
			
			for(int i=0; i<m_answerSlots.Count; i++)
			{
				NGUITools.SetActive(m_answerSlots[ i ].gameObject, false);
				// Old slots are destroyed before new ones are built because the word length can
				// change.
				Destroy(m_answerSlots[ i ].gameObject);
			}
			
			// The start x below reduces to -(length-1)*65/2, which centers the row on the box: a
			// 5-letter word gives slots at -130, -65, 0, 65 and 130, and a 4-letter word truncates
			// -97.5 to -97.
			m_answerSlots.Clear();
			
			// Display new answer slots
			
			int hm_start_x = (int)((m_answerBox.width - (m_word.Length - 1) * HM_ANSWER_SLOT_SPACING) * 0.5f - m_answerBox.width * 0.5f);
			
			HangmanAnswerSlot slot;
			
			for(int i=0; i<m_word.Length; i++)
			{
				slot = (HangmanAnswerSlot)Instantiate(m_slotPrefab);
				slot.transform.parent = m_answerBox.transform;
				
				slot.InitAtPosition(new Vector2(hm_start_x + i * HM_ANSWER_SLOT_SPACING,  HM_ANSWER_SLOT_Y_OFFSET), string.Empty);
				
				NGUITools.SetActive(slot.gameObject, true);
				
				m_answerSlots.Add(slot);
			}
			
			// Set up body parts
			
			m_usedBodyParts = 0;
			
			m_difficulty = PlayerPrefs.GetString("settingsHangmanDifficulty");

			// Easy pre-places no body parts, while Normal and every other value, including Hard,
			// pre-place the first two, leaving two fewer wrong guesses.
			if(m_difficulty.Equals("Easy"))
			{
				m_usedBodyParts = 0;
			}
			else if(m_difficulty.Equals("Normal"))
			{
				m_usedBodyParts = 2;
			}
			else
			{
				m_usedBodyParts = 2;
			}

			for(int i=0; i<m_bodyParts.Count; i++)
			{
				if(i < m_usedBodyParts)
				{
					m_bodyParts[i].JumpToEndPosition();
				}
			}
			
			// The clock and the keyboard restart last, once the board is ready.
			m_time = 0.0f;

			m_keyboard.SetDisabled(false);
			
			m_gameState = WGConst.GAME_STATE_ACTIVE;
		}

		#endregion
		
// Game Logic

		private void CheckForMatch(string letter)
		{
			// A letter already guessed, right or wrong, returns before any state changes, so a
			// repeated drop costs nothing.
			Debug.Log("correct: " + m_lettersCorrect.Count + ", " + m_lettersWrong.Count);
			
			// Make sure it isn't already there
			
			if(m_lettersWrong.IndexOf(letter) != -1 || m_lettersCorrect.IndexOf(letter) != -1)
			{
				return;
			}
			
			if(m_word.IndexOf(letter) != -1)
			{
				m_lettersCorrect.Add(letter);
				
				bool isFinished = true;
				string currLetter;
				// doSoundLoop counts the matches found so far, and each match plays that many
				// sounds spaced 0.25 s apart; for a letter appearing twice, the first match plays
				// one sound and the second plays two more, at 0 and 0.25 s.
				int doSoundLoop = 0;
				for(int i=0; i<m_word.Length; i++)
				{
					currLetter = m_word.Substring(i, 1);
					if(currLetter.Equals(letter))
					{
						doSoundLoop++;
						m_answerSlots[i].UpdateLetter(letter);

						for(int j=0; j<doSoundLoop; j++)
						{
							if(PlayerPrefs.GetString("settingsSFX").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On"))
							{
								AudioManager.PlaySFX(2, 1.0f, j*0.25f);
							}
						}
					}
					
					// The word counts as finished only when every position's letter is in
					// m_lettersCorrect, so the whole word is scanned and not just the new letter.
					if(m_lettersCorrect.IndexOf(currLetter) == -1)
					{
						isFinished = false;
					}
				}
				
				// A correct letter uses the two-argument overload and a wrong one uses the
				// one-argument overload, and both grey out the key.
				m_keyboard.DisableKey(letter, true);
				
				if(isFinished == true)
				{
					EndGame(true);
				}
			}
			else
			{
				m_keyboard.DisableKey(letter);
				m_lettersWrong.Add(letter);
				
				// This slides in the piece at the current count and then advances the count.
				m_bodyParts[m_usedBodyParts].SlideIntoPlace();
				
				m_usedBodyParts++;
				
				// Special condition #2 only
				
				if(m_usedBodyParts == 4 && m_difficulty.Equals("Hard"))
				{
					// On Hard, the wrong guess that brings the count to 4 also slides in the next
					// piece at once; starting from 2, the second wrong guess ends at 5.
					m_bodyParts[m_usedBodyParts].SlideIntoPlace();
					m_usedBodyParts++;
				}
	
				// The game is lost as soon as the count reaches the list size.
				if(m_usedBodyParts >= m_bodyParts.Count)
				{
					EndGame(false);
				}
			}
		}
		
		private void EndGame(bool didWin)
		{
			// GAME_STATE_ENDED stops the clock in FixedUpdate, so m_time holds the total time played.
			m_gameState = WGConst.GAME_STATE_ENDED;
			
			// Disabling the keyboard also clears its highlights, so no further drops are taken.
			m_keyboard.SetDisabled(true);
			
			foreach (Transform child in transform)
			{
				if(child.GetComponent<UITexture>() == null && child.gameObject != m_keepVisible)
					NGUITools.SetActive(child.gameObject, false);
			}
			
			int streakNumber = 0;
			// The streak persists across rounds in PlayerPrefs: a win adds one, a loss resets it
			// to zero, and a streak of 10 or more earns HardToHang below.
			if(PlayerPrefs.HasKey("hangmanWinStreak"))
			{
				streakNumber = PlayerPrefs.GetInt("hangmanWinStreak");
			}

			if(didWin)
			{
				streakNumber++;
			}
			else
			{
				streakNumber = 0;
				
				// Just so we can see the answer
			
				for(int i=0; i<m_word.Length; i++)
				{
					m_answerSlots[i].UpdateLetter(m_word.Substring(i, 1));
				}
			}
			
			PlayerPrefs.SetInt("hangmanWinStreak", streakNumber);
			PlayerPrefs.Save();

			// Animate
			
			float manualHeight = NGUITools.FindInParents<UIRoot>(gameObject).manualHeight;
			
			// A new GameObject under the panel's parent serves as the tween target; it is lowered
			// by an eighth of the root height (96 units at 768, 128 at 1024) and scaled to 0.75.
			Transform focusPoint = new GameObject().transform;
			
			focusPoint.parent = transform.parent;
			
			focusPoint.localPosition = new Vector3(focusPoint.localPosition.x,
			 									   focusPoint.localPosition.y - manualHeight * 0.5f * 0.25f,
											       focusPoint.localPosition.z);

			focusPoint.localScale = Vector3.one * HM_ENDGAME_SCALE_SIZE;
											       
			TweenTransform tween = TweenTransform.Begin(m_keepVisible, 0.5f, focusPoint);
			tween.method = UITweener.Method.EaseOut;
			
			// Report achievement
			
			float progress1 = GameCenterManager.GetAchievementProgress((int)Achievements.HangmanFantastic);
			Debug.Log("**********************\nprogress1: " + progress1 + "\n***********************");
			
			// Every finished round, won or lost, adds 2 to the Fantastic progress, clamped to 0
			// through 100, so 50 rounds complete it from zero.
			progress1 += 2;
			progress1 = Mathf.Min(100, progress1);
			progress1 = Mathf.Max(0, progress1);
			
			Debug.Log("**********************\nprogress2: " + progress1 + "\n***********************");
			
			GameCenterManager.ReportAchievementsProgress((int)Achievements.HangmanFantastic, progress1, false);
			
			// Quick Draw checks only the frozen play time, which must be under 5 seconds.
			if(m_time < 5.0f)
			{
				GameCenterManager.ReportAchievementsProgress((int)Achievements.HangmanQuickDraw, 100.0f, false);
			}
			
			// Pardoned requires that no wrong guesses were recorded.
			if(m_lettersWrong.Count == 0)
			{
				GameCenterManager.ReportAchievementsProgress((int)Achievements.HangmanPardoned, 100.0f, false);
			}
			
			if(streakNumber >= 10)
			{
				GameCenterManager.ReportAchievementsProgress((int)Achievements.HangmanHardToHang, 100.0f, false);
			}
			
			GameEventManager.TriggerGameOver(true, didWin, m_time);
		}
		
		private void CenterKeyboard()
		{
			// This reduces to minus half the keyboard width, which puts the keyboard's left edge
			// there so the tiles center on the parent's origin; 9 columns give -315 and QWERTY
			// gives -350.
			float center = (Screen.width - m_keyboard.GetKeyboardWidth()) * 0.5f - Screen.width * 0.5f;
			m_keyboard.transform.localPosition = new Vector3(center, m_keyboard.transform.localPosition.y, m_keyboard.transform.localPosition.z);
		}
		
	// Executed when change screen happens

		public override void CleanUp()
		{
			// This removes the handlers added in Awake; without it, the events keep calling into
			// this panel.
			GameEventManager.GameStart -= StartNewGame;
			GameEventManager.KeyboardRelease -= KeyboardReleased;
			GameEventManager.OrientationChange -= OrientationChange;
		}
	}
}
