using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace WordGames
{
	/// <summary>
	/// Word Search Grid
	/// This grid is composed of a set size of LetterTiles.  You can start from any position,
	/// drag in any straight direction grabbing the letters surrounded.  After the user
	/// releases the mouse, the selected word is sent via the GameEventSystem.
	/// </summary>
	public class SearchBoard : MonoBehaviour
	{
		private const int NO_SELECTED_INDEX = -1;

		public  const int TILE_SIZE 	= 64;
		public  const int TILE_SPACING  = 0;
		public  const int TILE_COLS 	= 11;
		public  const int TILE_ROWS 	= 11;
		public  const int SEARCH_BOARD_SIZE = 121;
		private const float BOARD_WIDTH  = 704;
		private const float BOARD_HEIGHT = 704;

		public LetterTile m_tilePrefab;

		private bool m_isTouching;
		private bool m_isDisabled;
		private List<LetterTile> m_boardTiles;
		private int m_startingIndex;
		private int m_endingIndex;
		private int m_prevIndex;
		private string m_selectedWord;

		private readonly int[,] m_direction = new int[8,2]{{1,0},{0,1},{1,1},{1,-1},{-1,0},{0,-1},{-1,-1},{-1,1}};

		/// <summary>
		/// Initializes a new instance of the <see cref="WordGames.SearchBoard"/> class.
		/// </summary>
		private void Awake()
		{
			m_isDisabled = false;
			m_isTouching = false;
			m_boardTiles = new List<LetterTile>();

			Vector3 origScale = Vector3.one;

			for(int row = 0; row < TILE_ROWS; ++row)
			{
				for(int col = 0; col < TILE_COLS; ++col)
				{
					// Tiles are stored row by row, so index = row * 11 + col. For example, row 2,
					// col 3 is index 25.
					int index = (row * TILE_COLS) + col;

					// Y is negative so that rows go downward on screen. GetTouchPoint flips y to
					// match this layout.
					Vector2 tilePos = new Vector2( col * TILE_SIZE, -row * TILE_SIZE );

					LetterTile tile = (LetterTile)Instantiate(m_tilePrefab);
					NGUITools.SetActive(tile.gameObject, true);
					tile.name = "Tile_" + index;
					tile.SetKeyByLetter('a');
					origScale = tile.transform.localScale;
					tile.transform.parent = this.transform;
					// Shrinking each tile to 93% of its size leaves a visible gap on the 64-unit
					// pitch.
					tile.transform.localScale = origScale * 0.93f;
					tile.transform.localPosition = tilePos;

					m_boardTiles.Add(tile);
				}
			}

			m_selectedWord = string.Empty;
		}


		/// <summary>
		/// Raises the game object fixed update event, this is called at a fixed interval.  Just have one update, then
		/// branch on how or what needs to be done.
		/// </summary>
		public void FixedUpdate()
		{
			// The drag is driven by polling the mouse button. The first held tick starts it, later
			// held ticks extend it, and the first released tick ends it.
			if(Input.GetMouseButton(0))
			{
				if(!m_isTouching)
				{
					// TouchBegin only sets m_isTouching when the press is on the board. A drag
					// that starts off the board keeps retrying TouchBegin each tick until the
					// pointer enters it.
					TouchBegin();
				}
				else
				{
					TouchMove();
				}
			}
			else
			{
				if(m_isTouching)
                {
					TouchEnd();
				}
            }
		}


		/// <summary>
		/// Clears the board to all empty tiles.
		/// </summary>
		public void ClearBoard()
		{
			for(int i = 0; i < SearchBoard.SEARCH_BOARD_SIZE; ++i)
			{
				m_boardTiles[i].SetEmpty();
				// All selection indices go back to NO_SELECTED_INDEX, so HighlightSelectedWord and
				// TouchMove see no prior selection.
				m_boardTiles[i].Reset();
			}

			m_selectedWord 	= string.Empty;
    		m_startingIndex = NO_SELECTED_INDEX;
    		m_endingIndex 	= NO_SELECTED_INDEX;
    		m_prevIndex 	= NO_SELECTED_INDEX;
		}


		/// <summary>
		/// Sets the disabled state.  When disabled the board won't do anything.
		/// </summary>
		/// <param name="isDisabled">If set to <c>true</c> is disabled.</param>
		public void SetDisabled(bool isDisabled)
		{
			m_isDisabled = isDisabled;
		}


		/// <summary>
		/// Fills the empties.  The search board isn't guaranteed to have letters in every spot, so we need to fill the
		/// tiles that were left empty
		/// </summary>
		public void FillEmpties()
		{
			for(int i = 0; i < SearchBoard.SEARCH_BOARD_SIZE; ++i)
			{
				// Only tiles that no placed word touched get random letters, so the hidden words
				// stay intact.
				if(m_boardTiles[i].IsEmpty())
				{
					m_boardTiles[i].SetKeyByIndex(Random.Range(0,26));
				}
			}
		}


		/// <summary>
		/// Places the word in grid.  The method will iterate in random directions and random x, y positions
		/// </summary>
		/// <returns><c>true</c>, if word in grid was placed, <c>false</c> otherwise.</returns>
		/// <param name="word">Word.</param>
		public bool PlaceWordInGrid(string word)
		{
			// The loops below try every direction, row and column from a random starting point,
			// wrapping with modulo. The search is therefore exhaustive whatever the start is, and
			// returns false only when no position fits.
			int startDir 			= Random.Range(0,7);
			int tryDir 				= startDir;

			do
			{
				int startY 			= Random.Range(0,TILE_ROWS);
				int tryY 			= startY;
				do 
				{
					int startX 		= Random.Range(0,TILE_COLS);
					int tryX 		= startX;
					do
					{
						if(TryPlacement(tryX,tryY,tryDir,word) == true)
						{
							return true;
						}
						tryX = (tryX + 1)%TILE_COLS;
					} while (tryX != startX);

					tryY = (tryY + 1)%TILE_ROWS;
				} while(tryY != startY);

				tryDir = (tryDir + 1)%8;
	        } while(tryDir != startDir);

	        return false;
		}


		/// <summary>
		/// Tries the placement, this is the helper function that determins if a certain direction and range from the
		/// start position can fit the word.
		/// </summary>
		/// <returns><c>true</c>, if placement was tryed, <c>false</c> otherwise.</returns>
		/// <param name="xStart">X start.</param>
		/// <param name="yStart">Y start.</param>
		/// <param name="dir">Dir.</param>
		/// <param name="word">Word.</param>
		private bool TryPlacement(int xStart, int yStart, int dir, string word)
		{
			// Bounds check per axis. A forward step needs start + length <= 11, and a backward
			// step needs start >= length - 1. For example, a 5-letter word going right can start
			// at x 0..6.
			if(m_direction[dir,0] == 1 && word.Length + xStart > TILE_COLS)
			{
				return false;
			}

			if(m_direction[dir,0] == -1 && word.Length - 1 > xStart)
			{
				return false;
			}

			if(m_direction[dir,1] == 1 && word.Length + yStart > TILE_ROWS)
			{
				return false;
			}

			if(m_direction[dir,1] == -1 && word.Length - 1 > yStart)
			{
				return false;
			}

			LetterTile tile;
			int tryX = xStart;
			int tryY = yStart;
			for(int j = 0; j < word.Length; j++)
			{
				tile = m_boardTiles[tryX + TILE_COLS * tryY];

				// Words may cross, but only where the tile already holds the same letter.
				if(tile.IsEmpty() == false && tile.GetLetter().ToCharArray()[0] != word.ToCharArray()[j])
				{
					return false;
				}

				tryX += m_direction[dir,0];
				tryY += m_direction[dir,1];
			}

			// The checking pass and the writing pass are separate, so a failed attempt leaves the
			// board unchanged.
			tryX = xStart;
			tryY = yStart;
			for(int j = 0; j < word.Length; j++)
			{
				m_boardTiles[tryX + TILE_COLS * tryY].SetKeyByLetter(word.ToCharArray()[j]);
				tryX += m_direction[dir,0];
				tryY += m_direction[dir,1];
			}
			return true;
		}


		/// <summary>
		/// Gets the touch point.
		/// </summary>
		/// <returns>The touch point.</returns>
		private Vector2 GetTouchPoint()
		{
			Vector3 worldPt  = Vector3.zero;

			Ray ray			 = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
			Plane plane 	 = new Plane(Vector3.forward,this.transform.position);

			float depth;
			if(plane.Raycast(ray, out depth) == true)
			{
				UIRoot root      = NGUITools.FindInParents<UIRoot>(this.gameObject);
				// Scaling by half of UIRoot.manualHeight turns the ray hit from world units back
				// into the board's UI units. The y axis is then flipped so that rows increase
				// downward, matching Awake's layout.
				Vector3 realPt   = ray.GetPoint(depth) * (root.manualHeight * 0.5f);
				worldPt 		 = transform.InverseTransformDirection((realPt - this.transform.localPosition));
				worldPt.y        = -worldPt.y;
			}

			return worldPt;
		}


		/// <summary>
		/// Touchs the begin, this is called when the user starts a drag
		/// </summary>
		private void TouchBegin()
		{
			if(m_isDisabled)
			{
				return;
			}

			Vector2 worldPt  = GetTouchPoint();
			int index 		 = GetBoardIndexFromPoint(worldPt);
			if(index != NO_SELECTED_INDEX)
			{
				m_isTouching 	   = true;
				m_startingIndex    = index;
    			m_endingIndex 	   = m_startingIndex;
    			m_prevIndex 	   = m_startingIndex;
				m_selectedWord 	   = string.Empty;
            }
		}


		/// <summary>
		/// Touchs the move.
		/// </summary>
		private void TouchMove()
		{
			m_selectedWord = string.Empty;

			if(m_isDisabled)
			{
				return;
			}

			if(m_startingIndex > m_boardTiles.Count)
			{
				return;
			}

			Vector2 worldPt = GetTouchPoint();

			int currIndex  = GetBoardIndexFromPoint(worldPt);
			if(currIndex == NO_SELECTED_INDEX)
			{
				return;
			}

			// pull the starting point
			float tileSize  = TILE_SIZE * transform.localScale.x;
			// Centre of the starting tile in board units. The drag direction is measured from this
			// point.
			Vector2 startPt = new Vector2(m_startingIndex % TILE_COLS * tileSize + tileSize * 0.5f, Mathf.FloorToInt(m_startingIndex / TILE_COLS) * tileSize + tileSize * 0.5f);

			// angle
			float atan  	= 90;

			// determine if end point is in a horizontal or vertical line
			float diffX 	= worldPt.x - startPt.x;
			float diffY 	= worldPt.y - startPt.y;

			// we started out tile
			if(Mathf.Abs(diffX) < 10 && Mathf.Abs(diffY) < 10)
			{
				return;
			}

			// When diffX is 0, atan stays at 90 and the drag is treated as vertical. The absolute
			// value folds every direction into 0..90 degrees.
			if(diffX != 0)
			{
				atan   		= (Mathf.Atan(diffY/diffX)*(180/Mathf.PI));
				atan   		= Mathf.Abs(atan);
			}

			// get point of current letter
			Vector2 currPt = new Vector2(currIndex % TILE_COLS * tileSize + tileSize * 0.5f, Mathf.FloorToInt(currIndex / TILE_COLS) * tileSize + tileSize * 0.5f);
			// From here on, diffX and diffY are measured between tile centres, so they are whole
			// multiples of tileSize.
			diffX = currPt.x - startPt.x;
			diffY = currPt.y - startPt.y;

			// unhighlight previously highlighted
			for(int i = 0; i < m_boardTiles.Count; ++i)
			{
				m_boardTiles[i].SetRed(false);
			}
			m_selectedWord = string.Empty;

			// A drag within 27.5 degrees of horizontal snaps to the row. One at 62.5 degrees or
			// more snaps to the column. Anything between is taken as a diagonal.
			if(atan <= 27.5f)
			{
				// Rounds the offset to the nearest tile. For example, with tileSize 64 and diffX
				// 128, floor((128 + 32) / 64) = 2 tiles.
				m_endingIndex = m_startingIndex + Mathf.FloorToInt((diffX + tileSize/2)/tileSize);

				int startCol = Mathf.Min(m_startingIndex % TILE_COLS, m_endingIndex % TILE_COLS);
				int startRow = Mathf.FloorToInt(m_startingIndex / TILE_COLS);
				int length = Mathf.Abs(m_startingIndex % TILE_COLS - m_endingIndex % TILE_COLS);

				LetterTile tile;
				for(int i = 0; i <= length; ++i)
				{
					tile = m_boardTiles[(startRow * TILE_COLS) + (startCol + i)];
					tile.SetRed(true);
					m_selectedWord += tile.GetLetter();
				}
			}
			else if(atan >= 62.5f)
			{
				m_endingIndex = m_startingIndex + Mathf.FloorToInt((diffY + tileSize/2)/tileSize) * TILE_COLS;

				int startCol = m_startingIndex % TILE_COLS;
				int startRow = Mathf.Min(Mathf.FloorToInt(m_startingIndex / TILE_COLS), Mathf.FloorToInt(m_endingIndex / TILE_COLS));
				int length = Mathf.Abs(Mathf.FloorToInt(m_startingIndex / TILE_COLS) - Mathf.FloorToInt(m_endingIndex / TILE_COLS));

				LetterTile tile;
				for(int i = 0; i <= length; ++i)
				{
					tile = m_boardTiles[((startRow + i)*TILE_COLS) + startCol];
					tile.SetRed(true);
					m_selectedWord += tile.GetLetter();
				}
			}
			else if(atan > 27.5f && atan < 62.5f)
			{
				m_endingIndex = currIndex;

				int rowDiff = Mathf.FloorToInt(m_startingIndex / TILE_COLS) - Mathf.FloorToInt(m_endingIndex / TILE_COLS);
				int colDiff = m_startingIndex % TILE_COLS - m_endingIndex % TILE_COLS;
				int i = 0;
				int length = Mathf.Min(Mathf.Abs(rowDiff), Mathf.Abs(colDiff));
				LetterTile tile;

				// When the signs match, the selection moves down-right or up-left, 12 indices per
				// step. Otherwise it moves down-left or up-right, 10 indices per step.
				if(Mathf.Sign(diffX) == Mathf.Sign(diffY))
				{
					for(i = 0; i <= length; ++i)
					{
						int tryIndex = m_startingIndex + (i * (TILE_COLS + 1) * (m_endingIndex < m_startingIndex ? -1 : 1));

						// Stops at either end of the tile list, so the index stays within 0..120.
						if(tryIndex >= SearchBoard.SEARCH_BOARD_SIZE || tryIndex < 0)
						{
							break;
						}

						tile = m_boardTiles[tryIndex];
						tile.SetRed(true);
						m_selectedWord += tile.GetLetter();
					}
				}
				else
				{
					for(i = 0; i <= length; ++i)
					{
						int tryIndex = m_startingIndex + (i * (TILE_COLS - 1) * (m_endingIndex < m_startingIndex ? -1 : 1));

						if(tryIndex >= SearchBoard.SEARCH_BOARD_SIZE || tryIndex < 0)
						{
							break;
						}

						tile = m_boardTiles[tryIndex];
						tile.SetRed(true);
						m_selectedWord += tile.GetLetter();
					}
				}
			}

			// The drag sound plays only when the ending tile changes, not on every tick.
			if(m_endingIndex != m_prevIndex)
			{
				m_prevIndex = m_endingIndex;

				bool bSound = PlayerPrefs.GetString("settingsSFX").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On");
				if(bSound)
				{
					AudioManager.PlaySFX(WordsearchSoundList.SearchTile);
				}
			}
		}


		/// <summary>
		/// Raises the send selection event.
		/// </summary>
		private void TouchEnd()
		{
            // m_isTouching is cleared even while disabled, so a release during a disabled period
            // does not leave a drag open.
            m_isTouching = false;

			if(m_isDisabled)
			{
				return;
			}

			GameEventManager.TriggerSearchBoardRelease( m_selectedWord );
			Debug.Log(m_selectedWord);
		}


		/// <summary>
		/// Highlights the selected word.  Called after we know the word is valid and we can remain highlighted.
		/// </summary>
		public void HighlightSelectedWord()
		{
			int startRow = Mathf.FloorToInt(m_startingIndex / TILE_COLS);
			int startCol = m_startingIndex % TILE_COLS;
			int endRow   = Mathf.FloorToInt(m_endingIndex / TILE_COLS);
			int endCol   = m_endingIndex % TILE_COLS;

			int i;
			int tryIndex;
			LetterTile tile;
			if(startCol == endCol)
			{
				int start = Mathf.Min(m_startingIndex, m_endingIndex);
				for(i = 0; i < m_selectedWord.Length; ++i)
				{
					tryIndex = start + (i * TILE_COLS);
					tile = m_boardTiles[tryIndex];
					tile.SetGreen();
				}
			}
			else if(startRow == endRow)
			{
				int start = Mathf.Min(m_startingIndex, m_endingIndex);
				for(i = 0; i < m_selectedWord.Length; ++i)
				{
					tryIndex = start + i;
					tile = m_boardTiles[tryIndex];
					tile.SetGreen();
				}
			}
			else
			{
				if(startCol < endCol)
				{
					if(startRow < endRow)
					{
						for(i = 0; i < m_selectedWord.Length; ++i)
						{
							tryIndex = startCol + i + (startRow * TILE_COLS) + (i * TILE_COLS);
							tile = m_boardTiles[tryIndex];
							tile.SetGreen();
						}
					}
					else
					{
						for(i = 0; i < m_selectedWord.Length; ++i)
						{
							tryIndex = startCol + i + (startRow * TILE_COLS) - (i * TILE_COLS);
							tile = m_boardTiles[tryIndex];
							tile.SetGreen();
						}
					}
				}
				else
				{
					if(startRow < endRow)
					{
						for(i = 0; i < m_selectedWord.Length; ++i)
						{
							tryIndex = endCol + i + (endRow * TILE_COLS) - (i * TILE_COLS);
							tile = m_boardTiles[tryIndex];
							tile.SetGreen();
						}
					}
					else
					{
						for(i = 0; i < m_selectedWord.Length; ++i)
						{
							tryIndex = endCol + i + (endRow * TILE_COLS) + (i * TILE_COLS);
							tile = m_boardTiles[tryIndex];
							tile.SetGreen();
						}
					}
				}
			}
		}


		/// <summary>
		/// Clears the selected word, u red, set no letters touched.
		/// </summary>
		public void ClearSelectedWord()
		{
			for(int i = 0; i < m_boardTiles.Count; ++i)
			{
				m_boardTiles[i].SetRed(false);
			}

			m_startingIndex = NO_SELECTED_INDEX;
    		m_endingIndex 	= NO_SELECTED_INDEX;
    		m_prevIndex 	= NO_SELECTED_INDEX;
		}


		/// <summary>
		/// Gets the index of the board from point, true if the point is actually inside the space.
		/// </summary>
		/// <returns>The board index from point.</returns>
		/// <param name="pt">Point.</param>
		private int GetBoardIndexFromPoint(Vector2 pt)
		{
			// The board spans 704 units, 11 tiles of 64, times the current scale. Points outside
			// it give NO_SELECTED_INDEX.
			if(pt.x > 0 && pt.x < BOARD_WIDTH * transform.localScale.x)
			{
				if(pt.y > 0 && pt.y < BOARD_HEIGHT * transform.localScale.y)
				{
					int col = Mathf.FloorToInt(pt.x / (TILE_SIZE * transform.localScale.x));
					int row = Mathf.FloorToInt(pt.y / (TILE_SIZE * transform.localScale.y));

					// Clamps a point that lands exactly on the far edge into the last row or
					// column.
					if(row >= TILE_ROWS)
					{
						row = TILE_ROWS - 1;
					}
					if(col >= TILE_COLS)
					{
						col = TILE_COLS - 1;
					}

					return (row * TILE_COLS) + col;
				}
			}
			return NO_SELECTED_INDEX;
		}
	}
}
