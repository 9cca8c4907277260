/*
 * Keeps a pause panel's background and UI root scale matched to screen orientation, once on wake
 * and again on each orientation event until CleanUp detaches the handler.
 */
using UnityEngine;

namespace WordGames
{
	public class PausePanel : MonoBehaviour
	{
		#region private members
		
		UITexture m_background;
		
		#endregion
		
		void Awake()
		{
			Debug.Log("PausePanel Awake");
			m_background = GetComponentInChildren<UITexture>();
			
			GameEventManager.OrientationChange += OrientationChange;
			OrientationChange( Screen.width > Screen.height );
			// Size is set after the orientation step, so in portrait the 90° rotation turns this
			// 1800-wide texture upright.
			m_background.width = 1800;
			m_background.height = 768;
		}
		
		public void OrientationChange(bool isLandscape)
		{
			UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
			
			if(isLandscape)
			{
				root.manualHeight = 768;
				m_background.transform.rotation = Quaternion.identity;
			}
			
			else
			{
				root.manualHeight = 1024;
				m_background.transform.rotation = Quaternion.identity;
				m_background.transform.Rotate(Vector3.forward, 90f);
			}
		}
		
		public void CleanUp()
		{
			GameEventManager.OrientationChange -= OrientationChange;
		}
	}
}
