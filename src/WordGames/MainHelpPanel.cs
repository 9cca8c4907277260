/*
 * Lays out the main help text: each orientation change moves the label container, and a frame
 * countdown then lets Update restack the visible labels once.
 */
using UnityEngine;

namespace WordGames
{
	public class MainHelpPanel : MonoBehaviour
	{
		public UIScrollView m_scrollView;
		public UIWidget m_labelContainer;
		public UILabel[] m_labels;	
		
		UITexture m_background;
		/// <summary>
		/// Set to 1 by OrientationChange; Update restacks when it reads 0 and stops counting at -1,
		/// so the layout runs on the second Update after a change.
		/// </summary>
		int m_orientationChange;

		void Awake() {
			Debug.Log("MainHelpPanel Awake");
			m_background = GetComponentInChildren<UITexture>();
			GameEventManager.OrientationChange += OrientationChange;
			m_orientationChange = 0;
			OrientationChange(Screen.width > Screen.height);
			m_background.width = 1800;
			m_background.height = 768;
		}

		void Update() {
			if (m_orientationChange == 0) {
				// Read from the current screen on each pass: -450 in landscape, -320 in portrait.
				float x = Screen.width > Screen.height ? -450 : -320;
				float y = 0;
				for (int i=0; i<m_labels.Length; ++i) {
					// Indices 0, 1 and 4 to 9 are hidden; the rest stack downward with a 15-unit
					// gap, e.g. label 2 of height 40 at y 0 puts label 3 at y -55.
					if (i < 2 || (i > 3 && i < 10)) {
						NGUITools.SetActive(m_labels[i].gameObject, false);	
					}
					else {
						m_labels[i].transform.localPosition = new Vector2(x, y);
						y -= m_labels[i].height + 15;
					}
				}
			}

			if (m_orientationChange > -1) {
				m_orientationChange--;
			}
		}

		public void OrientationChange(bool isLandscape) {
			UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			
			if (isLandscape) {
				uiRoot.manualHeight = 768;
				m_background.transform.rotation = Quaternion.identity;
				m_labelContainer.transform.localPosition = new Vector2(0, 350);
			}
			else {
				uiRoot.manualHeight = 1024;
				m_background.transform.rotation = Quaternion.identity;
				m_background.transform.Rotate(Vector3.forward, 90);
				m_labelContainer.transform.localPosition = new Vector2(0, 475);
			}
			m_orientationChange = 1;
		}

		public void CleanUp(){
			GameEventManager.OrientationChange -= OrientationChange;
		}
	}
}
