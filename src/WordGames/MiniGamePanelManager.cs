/*
 * Manages the panels of a mini-game scene: the game panel plus pause, settings, help, game-over
 * and word-exclusion overlays. Awake makes sure the global object exists, hooks the settings-exit,
 * game-over and quick-help events, broadcasts the orientation and shows the game. Most panel
 * switches go through HideAllPanels; quick help and the exclusion dialog are layered on top
 * instead. Leaving for the menu shows an interstitial when ads are on, then CleanUp detaches
 * handlers before the menu scene loads.
 */
using System;
using UnityEngine;

namespace WordGames
{
	public class MiniGamePanelManager : MonoBehaviour
	{	
		public GamePanel m_gamePanel;
		public PausePanel m_pausePanel;
		public SettingsPanel m_settingsPanel;
		public QuickHelpPanel m_quickHelpPanel;
		public GameOverPanel m_gameOverPanel;
		public MainHelpPanel m_mainHelpPanel;
		public ExcludeConfirmPanel m_excludePanel;

		void Awake() {
			Debug.Log("MiniGamePanelManager Awake");
			
			GameGlobal.CreateGlobalGameObject(null);
			GameEventManager.ExitSettings += ExitSettingsPanel;
			GameEventManager.GameOver += ShowGameOverPanel;
			GameEventManager.QuickHelp += ShowQuickHelpPanel;

			GameEventManager.TriggerOrientationChange(Screen.width > Screen.height);
			ShowGameScreen();
		}

		void Start() {
			if (PlayerPrefs.GetString("settingsMusic").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On")) {
				AudioManager.PlayMusic(1f);
			}
		}
		
		/// <summary>
		/// Keeps the game panel active under the results overlay, then rebroadcasts orientation so
		/// the panels just activated can lay themselves out.
		/// </summary>
		public void ShowGameOverPanel(bool showDefineWord, bool didWin, float time) {
			HideAllPanels();
			NGUITools.SetActive(m_gamePanel.gameObject, true);
			NGUITools.SetActive(m_gameOverPanel.gameObject, true);
			m_gameOverPanel.SetResults(showDefineWord, didWin, time);
			GameEventManager.TriggerOrientationChange(Screen.width > Screen.height);
		}
		
		public void ShowDefinition() {
			if (m_gamePanel) {
				string word = m_gamePanel.GetWordForDefinition();
				Application.OpenURL("http://www.thefreedictionary.com/" + word);
			}
		}

		public void ShowExcludeConfirmDialog() {
			m_excludePanel.gameObject.SetActive(true);
		}

		public void HideExcludeConfirmDialog() {
			m_excludePanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Marks the current word excluded locally, then reports it: the word and a fixed suffix
		/// joined by ';' are XORed with a key, hex-encoded and sent as the 'a' query parameter, and
		/// the reply only reaches LogRemoveWordResult. The remove button on the results panel is
		/// hidden afterwards.
		/// </summary>
		public void LogRemoveWord() {
			m_excludePanel.gameObject.SetActive(false);
			if (m_gamePanel) {
				string word = m_gamePanel.GetWordForDefinition();
				Debug.Log("word: " + word);
				WGDictionary.AddExcludedWord(word);
				string queryString = word + ";YOUR_APP_ID";
				queryString = PBInfo.BytesToHexString(PBInfo.XorStringWithKey(queryString, "YOUR_XOR_KEY"));
				string requestString = "http://dictionary.example/dictionary_listener.php?a=" + queryString;
				PBInfo.GetStringFromURL(requestString, LogRemoveWordResult, string.Empty);
				Debug.Log("sending remove word : " + requestString);

				// Now delete the button.
				if (m_gameOverPanel) {
					m_gameOverPanel.m_removeButton.gameObject.SetActive(false);
				}
			}
		}

		private void LogRemoveWordResult(String result) {
			Debug.Log("Got LogRemoveWord result: " + result);
		}
		
		public void ExitPausePanel() {
			m_gamePanel.ResumeGame();
			ShowGameScreen();
		}
		
		public void ExitSettingsPanel() {
			ShowPauseScreen();
		}
		
		/// <summary>
		/// Only hides this overlay; panels beneath stay as they were, and keyboard input is given
		/// back to the game.
		/// </summary>
		public void ExitQuickHelp() {
			m_gamePanel.DisableKeyboard(false);
			NGUITools.SetActive(m_quickHelpPanel.gameObject, false);
		}
		
		public void ExitMainHelpPanel() {
			ShowPauseScreen();
		}
		
		public void ShowQuickHelpPanel(string minigame) {
			m_gamePanel.DisableKeyboard(true);
			NGUITools.SetActive(m_quickHelpPanel.gameObject, true);
			m_quickHelpPanel.SetQuickHelp(minigame);
			
			Debug.Log("showing tutorial");
		}

		/// <summary>
		/// Pauses the game before swapping panels; ExitPausePanel resumes it.
		/// </summary>
		public void ShowPauseScreen() {
			m_gamePanel.PauseGame();
			HideAllPanels();
			NGUITools.SetActive(m_pausePanel.gameObject, true);
		}
		
		public void ShowSettingsScreen() {
			HideAllPanels();
			NGUITools.SetActive(m_settingsPanel.gameObject, true);
			m_settingsPanel.UpdateButtonLabels();
		}

		public void ShowGameScreen() {
			HideAllPanels();
			NGUITools.SetActive(m_gamePanel.gameObject, true);
		}

		public void ShowMainHelpScreen() {
			HideAllPanels();
			NGUITools.SetActive(m_mainHelpPanel.gameObject, true);
		}
		
		public void RestartGame() {
			ShowGameScreen();
			m_gamePanel.StartNewGame();
			
			// Check for interstitial?
			if (GameGlobal.hasAds) {
				// When this returns true, the freshly started game is left paused behind the pause
				// screen.
				if (AdManager.showInterstitial()) {
					ShowPauseScreen();
				}
			}
		}
		
		public void ReturnToMainMenu() {
			// Check for interstitial?
			if (GameGlobal.hasAds) {
				// The result is not used here, since the scene changes right after.
				AdManager.showInterstitial();
			}

			CleanUp();
			Application.LoadLevel("hangman_menu");
		}
		
		void HideAllPanels() {
			NGUITools.SetActive(m_gamePanel.gameObject, false);
			NGUITools.SetActive(m_pausePanel.gameObject, false);
			NGUITools.SetActive(m_settingsPanel.gameObject, false);
			NGUITools.SetActive(m_quickHelpPanel.gameObject, false);
			NGUITools.SetActive(m_gameOverPanel.gameObject, false);
			NGUITools.SetActive(m_mainHelpPanel.gameObject, false);
		}
		
		/// <summary>
		/// Unsubscribes this manager's three handlers and those of the game, settings and pause
		/// panels, then clears the remaining event lists.
		/// </summary>
		void CleanUp() {
			GameEventManager.ExitSettings -= ExitSettingsPanel;
			GameEventManager.GameOver -= ShowGameOverPanel;
			GameEventManager.QuickHelp -= ShowQuickHelpPanel;
			
			m_gamePanel.CleanUp();
			m_settingsPanel.CleanUp();
			m_pausePanel.CleanUp();
			
			GameEventManager.ClearEvents();
		}
	}
}
