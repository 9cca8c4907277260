/*
 * Sets the fixed title and confirmation text of the word-exclusion prompt on Awake, and starts
 * with no active game recorded.
 */
using UnityEngine;

namespace WordGames
{
	public class ExcludeConfirmPanel : MonoBehaviour {
		
		public UILabel m_titleLabel;
		public UILabel m_bodyLabel;
		
		string m_activeGame;

		void Awake() {
            Debug.Log("ExcludeConfirmPanel Awake");

			m_activeGame = string.Empty;

            m_titleLabel.text = "Exclude Word";
            m_bodyLabel.text = "Are you sure? Hitting confirm will remove this word from the dictionary and you will not see it again.";

		}
	}
}
