/*
 * Gives a tile its letter and its colour. SetKeyByIndex maps 0 to 25 to a to z and anything else
 * to empty. The label shows the letter in upper case, while GetLetter returns it in lower case.
 * Each setter stores a flag and calls UpdateColor, which picks one colour from all the flags by
 * fixed precedence.
 */
using UnityEngine;

namespace WordGames
{
	/// <summary>
	/// A letter key of the keyboard or a cell of the search board: a sprite with a letter label
	/// child. Each look (plain, highlighted, used, selected, found) is a colour of the sprite.
	/// </summary>
	public class LetterTile : MonoBehaviour
	{
		/// <summary>
		/// One past z. SetEmpty uses it to clear the letter.
		/// </summary>
		private const int BLANK_INDEX = 26;

		private static readonly Color COLOR_NORMAL = Color.white;
		private static readonly Color COLOR_HIGHLIGHT = new Color(1.0f, 0.8f, 0.2f);

		private UISprite m_sprite;
		private UILabel m_label;

		private string m_letter = string.Empty;
		private bool m_isHighlighted;
		private bool m_isDisabled;
		private bool m_isCorrect;
		private bool m_isRed;
		private bool m_isGreen;

		void Awake()
		{
			m_sprite = GetComponent<UISprite>();
			m_label = GetComponentInChildren<UILabel>();
		}

		public void SetKeyByIndex(int index)
		{
			// 0 gives a and 25 gives z, shown as A and Z. 26 or -1 gives an empty letter and an
			// empty label.
			m_letter = (index >= 0 && index < BLANK_INDEX) ? ((char)('a' + index)).ToString() : string.Empty;
			m_label.text = m_letter.ToUpper();
		}

		public void SetKeyByLetter(char letter)
		{
			// 'c' - 'a' is 2. Upper case gives a negative index, e.g. 'A' - 'a' is -32, so the
			// tile ends up empty.
			SetKeyByIndex(letter - 'a');
		}

		public string GetLetter()
		{
			return m_letter;
		}

		public void SetEmpty()
		{
			SetKeyByIndex(BLANK_INDEX);
		}

		public bool IsEmpty()
		{
			return m_letter.Equals(string.Empty);
		}

		public void SetHighlighted(bool isHighlighted)
		{
			m_isHighlighted = isHighlighted;
			UpdateColor();
		}

		public void SetDisabled(bool isDisabled)
		{
			SetDisabled(isDisabled, false);
		}

		public void SetDisabled(bool isDisabled, bool isHighlight)
		{
			m_isDisabled = isDisabled;
			// The highlight counts only while the tile is disabled. Enabling the tile clears it.
			m_isCorrect = isDisabled && isHighlight;
			UpdateColor();
		}

		public bool isDisabled()
		{
			return m_isDisabled;
		}

		public void SetRed(bool isRed)
		{
			m_isRed = isRed;
			UpdateColor();
		}

		public void SetGreen()
		{
			// Green would otherwise lose to an earlier red.
			m_isRed = false;
			m_isGreen = true;
			UpdateColor();
		}

		public void Reset()
		{
			m_isHighlighted = false;
			m_isDisabled = false;
			m_isCorrect = false;
			m_isRed = false;
			m_isGreen = false;
			UpdateColor();
		}

		void UpdateColor()
		{
			// Red beats green, green beats highlighted or correct, those beat disabled, and white
			// is the fallback. So SetRed(false) after SetGreen shows green.
			if(m_isRed)
				m_sprite.color = Color.red;
			else if(m_isGreen)
				m_sprite.color = Color.green;
			else if(m_isHighlighted || m_isCorrect)
				m_sprite.color = COLOR_HIGHLIGHT;
			else if(m_isDisabled)
				m_sprite.color = Color.gray;
			else
				m_sprite.color = COLOR_NORMAL;
		}
	}
}
