/*
 * Stacks word labels in a column and shows a word list in them, greying entries by index. Awake
 * places label i at y 220 - 40·i, e.g. the third at 140.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WordGames
{
	public class WSLandscapeList : MonoBehaviour
	{
		private const float LABEL_Y_OFFSET  = 220.0f;
		private const float LABEL_Y_SPACING = 40.0f;

		public List<UILabel> m_labels;

		void Awake()
		{
			for(int i = 0; i < m_labels.Count; ++i)
			{
				m_labels[i].transform.localPosition = new Vector2(-125, LABEL_Y_OFFSET - LABEL_Y_SPACING * i);
				m_labels[i].text = string.Empty;
			}
		}


		public void SetWordList(List<string> words)
		{
			// Loops over words, so words must not outnumber labels.
			for(int i = 0; i < words.Count; ++i)
			{
				m_labels[i].text = words[i].ToUpper();
				m_labels[i].color = Color.black;
			}
		}


		public void SetGreyed(int index, bool isGrey)
		{
			if(!m_labels[index])
			{
				return;
			}

			m_labels[index].color = Color.black;

			if(isGrey)
			{
				m_labels[index].color = Color.gray;
			}
		}
	}
}
