using UnityEngine;

namespace WordGames
{
	/// <summary>
	/// One letter place of the hangman answer: a line with a letter label above it.
	/// </summary>
	public class HangmanAnswerSlot : MonoBehaviour
	{
		private UILabel m_letter;

		void Awake()
		{
			m_letter = GetComponentInChildren<UILabel>();
		}

		public void InitAtPosition(Vector2 position, string letter)
		{
			// Just parented: the scale is put back to one.
			transform.localPosition = position;
			transform.localScale = Vector3.one;
			UpdateLetter(letter);
		}

		public void UpdateLetter(string letter)
		{
			m_letter.text = letter.ToUpper();
		}
	}
}
