/*
 * Shows a word list in labels split across two horizontal rows and scrolls them with arrow
 * buttons. SetWordList fills the labels first and sums their widths, then places labels left to
 * right on the top row until it holds half the total width, sending the rest to the lower row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WordGames
{
	public class WSPortraitList : MonoBehaviour
	{
		private const float LABEL_X_OFFSET = -245;
		private const float LABEL_Y_OFFSET  = 15.0f;
		private const float LABEL_Y_SPACING = 38.0f;

		public List<UILabel> m_labels;

		private void Awake()
		{
			for(int i = 0; i < m_labels.Count; ++i)
			{
				m_labels[i].text = string.Empty;
			}
		}


		public void SetWordList(List<string> words)
		{

			float sumWidth = 0;
			for (int i = 0; i < words.Count; ++i) 
			{
				m_labels [i].text = words [i].ToUpper ();
				m_labels [i].color = Color.black;
				sumWidth += m_labels [i].width;
			}

			// Each label advances its row by its width plus LABEL_Y_OFFSET (15) as a gap; widths
			// 100 and 80 put the second label at x -245 + 115 = -130.
			float rowTotalWidthTop = 0;
			float rowTotalWidthBot = 0;

			for (int j = 0; j < m_labels.Count; j++) 
			{
				if (rowTotalWidthTop < sumWidth * 0.5f) 
				{
					m_labels [j].transform.localPosition = new Vector2 (LABEL_X_OFFSET + rowTotalWidthTop, LABEL_Y_OFFSET);
					rowTotalWidthTop += m_labels [j].width + LABEL_Y_OFFSET;
				} 
				else 
				{
					m_labels [j].transform.localPosition = new Vector2 (LABEL_X_OFFSET + rowTotalWidthBot, -23);
					rowTotalWidthBot += m_labels [j].width + LABEL_Y_OFFSET;
				}
			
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

		public void RightArrowClick()
		{
			UIScrollView myView = GetComponentInChildren (typeof(UIScrollView)) as UIScrollView;
			// Shifts the scroll view's content 100 units left; LeftArrowClick shifts it the same
			// amount right.
			myView.MoveRelative (new Vector3 (-100.0f, 0.0f, 0.0f));
		}

		public void LeftArrowClick()
		{
			UIScrollView myView = GetComponentInChildren (typeof(UIScrollView)) as UIScrollView;
			myView.MoveRelative (new Vector3 (100.0f, 0.0f, 0.0f));
		}
	}

}
