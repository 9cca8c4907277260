/*
 * Builds an on-screen letter keyboard of tiles, lays them out as an alphabetical grid or as
 * QWERTY, and turns a press, drag and release into an event. FixedUpdate polls the primary mouse
 * button and drives TouchBegin, TouchMove and TouchEnd in turn. TouchBegin hit-tests the press
 * against the laid-out tiles and, for an enabled letter, shows a double-size copy that follows the
 * finger. TouchEnd raises KeyboardRelease with that copy so the listener can judge where it was
 * dropped. A tile's index equals its letter's position in the alphabet, which DisableKey and the
 * QWERTY table both rely on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WordGames
{
	public class Keyboard : MonoBehaviour
	{
		public const int TILE_SIZE = 70;
	
		/// <summary>
		/// Of the 31 tiles, 26 are letters and the extras all take index 26; the 4- and 9-column
		/// grids place 28 and 27 tiles, and only indices below 26 are ever selectable.
		/// </summary>
		private const int KEY_COUNT = 31;
		private const int NO_SELECTED_INDEX = -1;
		private const int KEYBOARD_COLUMNS = 9;
		private const int KEYBOARD_ROWS = 3;
	
		public LetterTile m_keyPrefab;
		
		private List<LetterTile> m_keys;
		
		/// <summary>
		/// The letters form three QWERTY rows of 10, 9 and 7, and both SetColumnCount and
		/// GetKeyboardIndexFromPoint slice the table at indices 10 and 19.
		/// </summary>
		private char[] QWERTY_LAYOUT = {'q','w','e','r','t','y','u','i','o','p',
										'a','s','d','f','g','h','j','k','l',
										'z','x','c','v','b','n','m'};
		
		private LetterTile m_selectedKey;
		private int m_selectedIndex;
		
		private bool m_isDisabled;
		/// <summary>
		/// Drag mode, the default, moves the copy with the finger; otherwise the copy is hidden
		/// once the finger strays more than 25 units.
		/// </summary>
		private bool m_isDragMode;
		
		private int m_columnCount;
		private int m_rowCount;

		private bool m_isQwerty;

		private bool m_isTouching;

		private void Awake()
		{
			m_keys = new List<LetterTile>();
			
			int index = 0;
			int x = 0;
			int y = 0;
			
			LetterTile tile;
			Vector3 origScale;
			
			// Load keyboard buttons

			for(int i=0; i<KEY_COUNT; i++)
			{
				index = i;
				
				// Indices above 26 are clamped, so every extra tile gets the same index-26 face.
				if(index > 26)
				{
					index = 26;
				}
				
				// This 9-column placement is provisional, because SetColumnCount(4) at the end of
				// Awake lays every tile out again.
				x = index % KEYBOARD_COLUMNS * TILE_SIZE;
				y = -Mathf.FloorToInt(index / KEYBOARD_COLUMNS) * TILE_SIZE;
			
				Vector2 pos = new Vector2(x, y);
				
				tile = (LetterTile)Instantiate(m_keyPrefab);
				NGUITools.SetActive(tile.gameObject, true);
				tile.name = "Tile_" + i;
				tile.SetKeyByIndex(index);
				origScale = tile.transform.localScale;
				tile.transform.parent = transform;
				tile.transform.localScale = origScale;
				tile.transform.localPosition = pos;
				
				m_keys.Add(tile);
			}
			
		// Copy of letter key used when dragging to identify what letter is being held/
		
			m_selectedKey = (LetterTile)Instantiate(m_keyPrefab);
			NGUITools.SetActive(m_selectedKey.gameObject, true);
			origScale = m_selectedKey.transform.localScale;
			m_selectedKey.transform.parent = transform;
			// The copy is drawn at twice the tile scale and above other widgets at depth 500, then
			// hidden until a key is selected.
			m_selectedKey.transform.localScale = origScale * 2.0f;
			m_selectedKey.enabled = false;
			m_selectedKey.GetComponent<UIWidget>().depth = 500;
			NGUITools.SetActive(m_selectedKey.gameObject, false);
			
			// Enable/disable states.
			
			m_isDisabled = false;
			m_isDragMode = true;
			m_isQwerty = false;
			m_isTouching = false;
			m_selectedIndex = NO_SELECTED_INDEX;
			
			SetColumnCount(4);
			
			// With multi-touch off, a single finger drives the mouse-button state polled in
			// FixedUpdate.
			Input.multiTouchEnabled = false;
		}
		
		public void Update()
		{
		}
		
		public void FixedUpdate()
		{
			// A newly pressed button starts a touch, a held button moves it, and a newly released
			// button ends it; m_isTouching records which of these applies.
			if(Input.GetMouseButton(0))
			{
				if(!m_isTouching)
				{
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
		
		public float GetKeyboardWidth()
		{
			if(m_isQwerty)
			{
				// QWERTY is always 10 tiles wide, or 700 units; the grid is the column count times
				// 70, so 4 columns give 280.
				return TILE_SIZE * 10;
			}
			
			return TILE_SIZE * m_columnCount;
		}
		
		private Vector2 GetTouchPoint()
		{
			Vector3 pt = Vector3.zero;

			if(UICamera.mainCamera == null)
				return pt;
			
			// Cast a ray into the scene.
			Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
			// This intersects the pointer ray with a z-facing plane through the keyboard, scales
			// the hit by half the root's manual height into UI units, and makes it local to the
			// keyboard with y flipped so rows grow downward like the tile layout.
			Plane plane = new Plane(Vector3.forward, transform.position);
			
			float dist;
			
			if(plane.Raycast(ray, out dist))
			{
				// Get it's distance/intersection.
				UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
				Vector3 point = ray.GetPoint(dist) * (root.manualHeight * 0.5f);
				
				// Convert world to local.
				pt = transform.InverseTransformDirection(point - transform.localPosition);
				pt.y = -pt.y;
			}
			
			return pt;
		}
		
		private void TouchBegin()
		{
			if(m_isDisabled)
				return;
			
			// Get closest cell.
			
			Vector2 pt = GetTouchPoint();
			// A press outside the keyboard rect leaves m_isTouching false, so the next frame
			// treats a still-held button as a new press and tries again.
			int key = GetKeyboardIndexFromPoint(pt);

			if(key != NO_SELECTED_INDEX)
			{
				Debug.Log("key: " + key);
				SelectKey(pt);
				
				// A disabled key or a blank tile selects nothing, so the touch is not taken.
				m_isTouching = m_selectedIndex != NO_SELECTED_INDEX;
			}
		}
		
		private void TouchMove()
		{
			if(m_isDisabled)
				return;
			
			// Get closest cell.
			
			Vector2 pt = GetTouchPoint();
			
			if(m_isDragMode)
			{
				m_selectedKey.transform.localPosition = AdjustTouchPoint(pt);
			}
			else
			{
				// Outside drag mode the copy stays where it was placed; moving more than 25 units
				// away unhighlights the key and hides the copy, but the release is still reported.
				if(Vector2.Distance(m_selectedKey.transform.localPosition, AdjustTouchPoint(pt)) > 25.0f)
				{
					m_keys[m_selectedIndex].SetHighlighted(false);
				
					m_selectedKey.enabled = false;
					NGUITools.SetActive(m_selectedKey.gameObject, false);
				}
			}
		}

		private void TouchEnd()
		{
			if(m_isDisabled)
				return;

			// The release is reported before the copy animates away, so listeners read the drop
			// position; the copy then moves one tile right and down while shrinking to zero over
			// 0.2 s, and ResetSelectedKey restores its scale while hidden.
			m_isTouching = false;

			// Evaluate where it landed.
			
			GameEventManager.TriggerKeyboardRelease(m_selectedKey);
			
			// Send switch back to pressed key and remove.
			
			Vector2 finishPos = new Vector2(m_selectedKey.transform.localPosition.x + TILE_SIZE,
										    m_selectedKey.transform.localPosition.y - TILE_SIZE);
			
			TweenPosition.Begin(m_selectedKey.gameObject, 0.2f, finishPos);
			
			TweenScale tween = TweenScale.Begin(m_selectedKey.gameObject, 0.2f, Vector3.zero);
			tween.onFinished.Add(new EventDelegate(this, "ResetSelectedKey"));
			
			if(m_selectedIndex != NO_SELECTED_INDEX)
			{
				m_keys[m_selectedIndex].SetHighlighted(false);
			}
		}
		
		private void ResetSelectedKey()
		{
			m_selectedKey.transform.localScale = Vector2.one * 2.0f;
			NGUITools.SetActive(m_selectedKey.gameObject, false);
		}
		
		private void SelectKey(Vector2 pt)
		{
			int selectedIndex = GetKeyboardIndexFromPoint(pt);

			// The selection is reset first so that a rejected key, out of range or disabled,
			// leaves nothing selected, which TouchBegin checks.
			m_selectedIndex = NO_SELECTED_INDEX;
			
			// Check if its a wanted key.

			if(selectedIndex >= 0 && selectedIndex < 26)
			{
				// Make sure its not disabled-greyed out
				
				if(m_keys[selectedIndex].isDisabled())
				{
					return;
				}
				
				// Convert touch point into x,y for this screen.
				
				ClearAllSelections();
			
				m_selectedKey.name = "TileCopy" + selectedIndex;
				m_selectedKey.SetKeyByIndex(selectedIndex);
				m_selectedKey.SetHighlighted(true);
				
				m_selectedKey.transform.localPosition = AdjustTouchPoint(pt);
				
				NGUITools.SetActive(m_selectedKey.gameObject, true);
				
				// Display selected tile.
			
				m_keys[selectedIndex].SetHighlighted(true);
				
				m_selectedIndex = selectedIndex;
			}
		}
		
		private Vector2 AdjustTouchPoint(Vector2 pt)
		{
			// This places the copy one tile left of and 91 units above the touch, and turns the
			// downward y from GetTouchPoint back into local y.
			pt.y -= 91;
			pt.x -= TILE_SIZE;
			pt.x = Mathf.FloorToInt(pt.x);
			pt.y = -Mathf.FloorToInt(pt.y);
			
			return pt;
		}
		
		public void SetColumnCount(int columns)
		{
			m_columnCount = columns;
			// Rows come from integer division plus one, so 4 columns give 7 rows and 9 columns
			// give 3.
			m_rowCount = Mathf.FloorToInt(26 / m_columnCount + 1);
			
			m_keyboardRect = new Rect(this.transform.localPosition.x, this.transform.localPosition.y,
									  m_columnCount * TILE_SIZE, m_rowCount * TILE_SIZE);

			for(int i=0; i<m_keys.Count; i++)
			{
				// Every tile is hidden first and only the tiles placed below are shown again, so
				// QWERTY leaves the extras hidden.
				NGUITools.SetActive(m_keys[i].gameObject, false);
			}
			
			LetterTile tile;
			int x = 0;
			int y = 0;
			
			// The grid tile count rounds 26 up to whole rows, giving 28 for 4 columns and 27 for
			// 9, and the extra tiles fill the gap.
			int tileCount = Mathf.CeilToInt(26f / m_columnCount) * m_columnCount;

			// Only a 9-column request can become QWERTY; it switches to 10 columns and a 700-wide
			// rect but keeps the 3 rows computed for 9.
			if(m_columnCount == 9 && PlayerPrefs.GetString("settingsKeyboardLayout").Equals("Qwerty"))
			{
				m_isQwerty = true;
				
				m_keyboardRect = new Rect(this.transform.localPosition.x, this.transform.localPosition.y,
					 	  				  700, m_rowCount * TILE_SIZE);
				
				m_columnCount = 10;
				
				// Row 1
				for(int i=0; i<10; i++)
				{
					x = i % 10 * TILE_SIZE;
					y = Mathf.FloorToInt(i / 10) * TILE_SIZE;
				
					tile = m_keys[QWERTY_LAYOUT[i]-'a'];
					tile.transform.localPosition = new Vector2(x, -y);
					
					NGUITools.SetActive(tile.gameObject, true);
				}
				
				// Row 2
				for(int i=10; i<19; i++)
				{
					// The second row is offset by half a tile, 35 units.
					x = (i-10) * TILE_SIZE + 35;
					y = TILE_SIZE;
				
					tile = m_keys[QWERTY_LAYOUT[i]-'a'];
					tile.transform.localPosition = new Vector2(x, -y);
					
					NGUITools.SetActive(tile.gameObject, true);
				}
				
				// Row 3
				for(int i=19; i<26; i++)
				{
					// Using (i-18) places z one tile plus 35 in, at 105, which the hit test
					// matches with its 1.5-tile offset.
					x = (i-18) * TILE_SIZE + 35;
					y = 140;
				
					tile = m_keys[QWERTY_LAYOUT[i]-'a'];
					tile.transform.localPosition = new Vector2(x, -y);
					
					NGUITools.SetActive(tile.gameObject, true);
				}
			}
			else
			{
				m_isQwerty = false;
				
				for(int i=0; i<tileCount; i++)
				{
					x = i % m_columnCount * TILE_SIZE;
					y = Mathf.FloorToInt(i / m_columnCount) * TILE_SIZE;
				
					tile = m_keys[i];
					tile.transform.localPosition = new Vector2(x, -y);
					
					NGUITools.SetActive(tile.gameObject, true);
				}
			}
		}
		
		public void DisableKey(string letter)
		{
			// The first character minus 'a' gives the tile index, so only lowercase a to z map
			// onto a letter key.
			m_keys[letter.ToCharArray()[0]-'a'].SetDisabled(true);
		}
		
		public void DisableKey(string letter, bool isHighlight)
		{
			m_keys[letter.ToCharArray()[0]-'a'].SetDisabled(true, isHighlight);
		}
		
		public void ResetKeyboard()
		{
			for(int i=0; i<m_keys.Count; i++)
			{
				m_keys[i].SetDisabled(false);
				m_keys[i].SetHighlighted(false);
			}
		}
		
		public void SetDisabled(bool isDisabled)
		{
			// While disabled, TouchBegin, TouchMove and TouchEnd all return early, and existing
			// highlights are cleared.
			m_isDisabled = isDisabled;

			if(m_isDisabled)
			{
				ClearAllSelections();
			}
		}
		
		public void SetDragMode(bool isDragMode)
		{
			m_isDragMode = isDragMode;
		}
		
		public void ClearAllSelections()
		{
			for(int i=0; i<m_keys.Count; i++)
			{
				m_keys[i].SetHighlighted(false);
			}
		}

		public LetterTile GetSelectedKey()
		{
			return m_selectedKey;
		}
		
		/// <summary>
		/// Only the width and height are read, by the hit test, which works in keyboard-local
		/// coordinates starting at 0,0.
		/// </summary>
		Rect m_keyboardRect;
		
		private int GetKeyboardIndexFromPoint(Vector2 pt)
		{
			// A point must fall strictly inside the rect; in the grid, (150, 80) with 4 columns
			// gives column 2, row 1 and index 6, which is g.
			if(pt.x > 0.0f && pt.x < m_keyboardRect.width &&
			   pt.y > 0.0f && pt.y < m_keyboardRect.height)
			{
				int x = Mathf.FloorToInt(pt.x / TILE_SIZE);
				int y = Mathf.FloorToInt(pt.y / TILE_SIZE);
				
				if(m_isQwerty)
				{
					if(y == 0)
					{
						return QWERTY_LAYOUT[x]-'a';
					}
					else if(y == 1)
					{
						// Offset for center
						x = Mathf.FloorToInt((pt.x - 35) / TILE_SIZE);
						
						if(x >= 0 && x < 9)
						{
							return QWERTY_LAYOUT[x + 10]-'a';
						}
					}
					else if(y == 2)
					{
						// Offset for center
						x = Mathf.FloorToInt((pt.x - TILE_SIZE * 1.5f) / TILE_SIZE);
						
						if(x >= 0 && x < 7)
						{
							return QWERTY_LAYOUT[x + 19]-'a';
						}
					}
					
					// Points in the offset margins of rows 1 and 2 select nothing.
					return NO_SELECTED_INDEX;
				}
				else
				{
					// Clamping keeps hits near the edge on the last row or column; an index of 26
					// or more lands on an extra tile, which SelectKey rejects.
					if(y >= m_rowCount)
					{
						y = m_rowCount - 1;
					}
					
					if(x >= m_columnCount)
					{
						x = m_columnCount - 1;
					}

					return (y * m_columnCount) + x;
				}
			}
	
			return NO_SELECTED_INDEX;
		}
	}
}
