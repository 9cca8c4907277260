/*
 * Sets a tutorial dialog's title and body labels from strings that callers pass in.
 */
using UnityEngine;

namespace WordGames
{
	public class TutorialDialog : MonoBehaviour
	{
		public UILabel m_title;
		public UILabel m_body;
		
		void Awake()
		{
			
		}
		
		public void SetTitle(string title)
		{
			m_title.text = title;
		}
		
		public void SetBody(string body)
		{
			m_body.text = body;
		}
	}
}
