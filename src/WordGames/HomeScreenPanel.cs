/*
 * Runs the home screen panel: it fits its background to the orientation, hides the remove-ads
 * button when ads are off, and keeps the sound toggle in step with the saved preference. It
 * subscribes to the shared orientation event in Awake and also applies the current orientation
 * itself, so it does not depend on when the manager broadcasts; CleanUp must detach it before the
 * scene changes.
 */
using UnityEngine;
using System;

namespace WordGames
{
	public class HomeScreenPanel : MonoBehaviour
	{
		public UISprite m_removeAdsButton;
		public UIToggle m_soundButton;

		UITexture m_background;
		/// <summary>
		/// Set when Awake already hid the button, so Update only hides it when ads are switched off
		/// later.
		/// </summary>
		bool m_adsOff;


		void Awake() {
			Debug.Log("HomeScreenPanel Awake");
			m_background = GetComponentInChildren<UITexture>();
			GameEventManager.OrientationChange += OrientationChange;
			OrientationChange(Screen.width > Screen.height);
			m_background.width = 1800;
			m_background.height = 768;
			m_adsOff = false;

			if (!GameGlobal.hasAds) {
				NGUITools.SetActive(m_removeAdsButton.gameObject, false);
				m_adsOff = true;
			}
		}

		void Start() {
			// Unset keys read as an empty string, so music starts only when both prefs were saved
			// as On.
			if (PlayerPrefs.GetString("settingsMusic").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On")) {
				AudioManager.PlayMusic(1f);
			}
		}

	    public void Update () {
			if (!GameGlobal.hasAds && !m_adsOff) {
				NGUITools.SetActive (m_removeAdsButton.gameObject, false);
			}
		}

		public void Refresh() {
			if (!GameGlobal.hasAds) {
				NGUITools.SetActive(m_removeAdsButton.gameObject, false);
			}
			// The toggle is checked when sound is Off, so it shows the muted state.
			m_soundButton.value = PlayerPrefs.GetString("settingsSound").Equals("Off");
		}

		public void OrientationChange(bool isLandscape) {
			UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			
			// Landscape uses a 768-unit tall UI root; portrait uses 1024 and turns the 1800x768
			// background 90 degrees.
			if (isLandscape) {
				uiRoot.manualHeight = 768;
				m_background.transform.rotation = Quaternion.identity;
			}
			else {
				uiRoot.manualHeight = 1024;
				// Reset to identity first so repeated portrait calls do not stack into 180
				// degrees.
				m_background.transform.rotation = Quaternion.identity;
				m_background.transform.Rotate(Vector3.forward, 90);
			}
		}

		public void OpenGameCenter() {
			GameCenterManager.ShowAchievementUI();
		}

		public void ToggleSound() {
			Debug.Log("Toggle Sound");
			// One switch sets all three audio prefs together, the same way as the master switch in
			// SettingsPanel.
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
			AudioManager.UpdateAudioPrefs();
		}

		public void CleanUp(){
			GameEventManager.OrientationChange -= OrientationChange;
		}
	}
}
