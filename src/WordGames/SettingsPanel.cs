/*
 * Runs the settings panel used by both the menu and mini-game managers. Each button handler flips
 * a string preference in PlayerPrefs, saves it and refreshes the button labels; the audio ones
 * also pause or start music and have AudioManager reload its prefs. Sound is a master switch:
 * turning it off forces music and effects off, and while it is off the music and effects buttons
 * do nothing. Exit only raises the ExitSettings event, so the subscribed manager picks the next
 * screen.
 */
using UnityEngine;
using System;

namespace WordGames
{
	public class SettingsPanel : MonoBehaviour
	{
		public UIButton m_soundButton;
		public UIButton m_musicButton;
		public UIButton m_sfxButton;

		public UIButton m_keyboardButton;
		public UIButton m_hangmanButton;
		public UIButton m_wordMixButton;
		public UIButton m_wordMatchButton;
		
		UITexture m_background;

		void Awake() {
			Debug.Log("SettingsPanel Awake");
			m_background = GetComponentInChildren<UITexture>();
			GameEventManager.OrientationChange += OrientationChange;
			OrientationChange(Screen.width > Screen.height);
			UpdateButtonLabels();
			// hide word mix and word match
			NGUITools.SetActive(m_wordMatchButton.gameObject, false);
			NGUITools.SetActive(m_wordMixButton.gameObject, false);
			// The two labels are found by their object names; renaming them in the scene would
			// leave them visible.
			UILabel[] labels = GetComponentsInChildren<UILabel>();
			
			for(int i = 0; i < labels.Length; i++) {
				if (labels[i].name.Equals("Word Mix Label") || labels[i].name.Equals("Word Match Label")) {
					NGUITools.SetActive(labels[i].gameObject, false);
				}
			}

			m_background.width = 1800;
			m_background.height = 768;
		}
		
		/// <summary>
		/// Turning sound back on also sets music and effects On, so any earlier separate choice for
		/// them is overwritten.
		/// </summary>
		public void SoundButtonPressed() {
			// audio
			if (PlayerPrefs.GetString("settingsSound").Equals("On")) {
				PlayerPrefs.SetString("settingsSound", "Off");
				PlayerPrefs.SetString("settingsMusic", "Off");
				PlayerPrefs.SetString("settingsSFX", "Off");
				AudioManager.PauseMusic(true);
			}
			else {
				PlayerPrefs.SetString("settingsSound", "On");
				PlayerPrefs.SetString("settingsMusic", "On");
				PlayerPrefs.SetString("settingsSFX", "On");
				AudioManager.PlayMusic(1f);
			}
			PlayerPrefs.Save();
			UpdateButtonLabels();
			AudioManager.UpdateAudioPrefs();
		}
		
		public void MusicButtonPressed() {
			// audio
			if (PlayerPrefs.GetString("settingsSound").Equals("Off")) {
				return;
			}

			if (PlayerPrefs.GetString("settingsMusic").Equals("On")) {
				PlayerPrefs.SetString("settingsMusic", "Off");
				AudioManager.PauseMusic(true);
			}
			else {
				PlayerPrefs.SetString("settingsMusic", "On");
				AudioManager.PlayMusic(1f);
			}
			PlayerPrefs.Save();
			UpdateButtonLabels();
			AudioManager.UpdateAudioPrefs();
		}
		
		public void SFXButtonPressed() {
			if (PlayerPrefs.GetString("settingsSound").Equals("Off")) {
				return;
			}
			// audio
			if (PlayerPrefs.GetString("settingsSFX").Equals("On")) {
				PlayerPrefs.SetString("settingsSFX", "Off");
			} else {
				PlayerPrefs.SetString("settingsSFX", "On");
			}
			// Unlike music, nothing is paused or started here; only the label refresh, save and
			// prefs reload follow.
			UpdateButtonLabels();
			PlayerPrefs.Save();
			AudioManager.UpdateAudioPrefs();
		}
		
		public void KeyboardButtonPressed() {
			// Any value other than Alpha, including an unset key, becomes Alpha; Alpha becomes
			// Qwerty.
			if (PlayerPrefs.GetString("settingsKeyboardLayout").Equals("Alpha")) {
				PlayerPrefs.SetString("settingsKeyboardLayout", "Qwerty");
			}
			else {
				PlayerPrefs.SetString("settingsKeyboardLayout", "Alpha");
			}
			PlayerPrefs.Save();
			UpdateButtonLabels();
		}
		
		public void HangmanButtonPressed() {
			// Cycles Easy to Normal to Hard and back to Easy; an unset or unknown value matches no
			// branch and stays as it is, though Save still runs.
			if (PlayerPrefs.GetString("settingsHangmanDifficulty").Equals("Easy")) {
				PlayerPrefs.SetString("settingsHangmanDifficulty", "Normal");
			}
			else if (PlayerPrefs.GetString("settingsHangmanDifficulty").Equals("Normal")) {
				PlayerPrefs.SetString("settingsHangmanDifficulty", "Hard");
			}
			else if (PlayerPrefs.GetString("settingsHangmanDifficulty").Equals("Hard")) {
				PlayerPrefs.SetString("settingsHangmanDifficulty", "Easy");
			}
			PlayerPrefs.Save();
			
			UpdateButtonLabels();
		}
		
		public void WordMixButtonPressed() {
			if (PlayerPrefs.GetString("settingsWordMixDifficulty").Equals("Easy")) {
				PlayerPrefs.SetString("settingsWordMixDifficulty", "Normal");
			}
			else if (PlayerPrefs.GetString("settingsWordMixDifficulty").Equals("Normal")) {
				PlayerPrefs.SetString("settingsWordMixDifficulty", "Hard");
			}
			else if (PlayerPrefs.GetString("settingsWordMixDifficulty").Equals("Hard")) {
				PlayerPrefs.SetString("settingsWordMixDifficulty", "Easy");
			}
			PlayerPrefs.Save();
			
			UpdateButtonLabels();
		}
		
		public void WordMatchButtonPressed() {
			if (PlayerPrefs.GetString("settingsWordMatchDifficulty").Equals("Easy")) {
				PlayerPrefs.SetString("settingsWordMatchDifficulty", "Normal");
			}
			else if (PlayerPrefs.GetString("settingsWordMatchDifficulty").Equals("Normal")) {
				PlayerPrefs.SetString("settingsWordMatchDifficulty", "Hard");
			}
			else if (PlayerPrefs.GetString("settingsWordMatchDifficulty").Equals("Hard")) {
				PlayerPrefs.SetString("settingsWordMatchDifficulty", "Easy");
			}
			PlayerPrefs.Save();
			
			UpdateButtonLabels();
		}
		
		/// <summary>
		/// Labels show the raw pref strings, so an unset key leaves the label blank. The music and
		/// effects labels drop to half opacity while sound is Off, e.g. after the master switch is
		/// turned off both read a faded 'Off'.
		/// </summary>
		public void UpdateButtonLabels() {
			UILabel label = m_soundButton.GetComponentInChildren<UILabel>();
			label.text = PlayerPrefs.GetString("settingsSound");

			label = m_musicButton.GetComponentInChildren<UILabel>();
			label.text = PlayerPrefs.GetString("settingsMusic");
			if (PlayerPrefs.GetString("settingsSound").Equals("Off")) {
				label.alpha = .5f;
			}
			else {
				label.alpha = 1f;
			}

			label = m_sfxButton.GetComponentInChildren<UILabel>();
			label.text = PlayerPrefs.GetString("settingsSFX");
			if (PlayerPrefs.GetString("settingsSound").Equals("Off")) {
				label.alpha = .5f;
			}
			else {
				label.alpha = 1f;
			}

			label = m_keyboardButton.GetComponentInChildren<UILabel>();
			label.text = PlayerPrefs.GetString("settingsKeyboardLayout");
			
			label = m_hangmanButton.GetComponentInChildren<UILabel>();
			label.text = PlayerPrefs.GetString("settingsHangmanDifficulty");
			
			label = m_hangmanButton.GetComponentInChildren<UILabel>();
			label.text = PlayerPrefs.GetString("settingsHangmanDifficulty");
		}
		
		/// <summary>
		/// The subscribed manager decides where to go: the menu returns to its home panel, a
		/// mini-game to its pause screen.
		/// </summary>
		public void ExitButtonPressed() {
			GameEventManager.TriggerExitSettings();
		}
		
		/// <summary>
		/// Same scaling as the other panels: a 768 or 1024 UI height, with the background reset and
		/// then turned 90 degrees for portrait.
		/// </summary>
		public void OrientationChange(bool isLandscape) {
			UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			
			if (isLandscape) {
				uiRoot.manualHeight = 768;
				m_background.transform.rotation = Quaternion.identity;
			}
			else {
				uiRoot.manualHeight = 1024;
				m_background.transform.rotation = Quaternion.identity;
				m_background.transform.Rotate(Vector3.forward, 90);
			}
		}

		/// <summary>
		/// Must run before the scene unloads, because the orientation event is static and would
		/// keep a handler for this destroyed panel.
		/// </summary>
		public void CleanUp(){
			GameEventManager.OrientationChange -= OrientationChange;
		}
	}
}
