/*
 * Moves one hangman body part between two poses set in the inspector: a start pose with its own z
 * rotation, used in Awake and on reset, and an unrotated end pose. The part either jumps to the
 * end pose or eases into it over 0.4 seconds, with a sound when the slide starts and another when
 * it ends.
 */
using System;
using UnityEngine;

namespace WordGames
{
	public class HangmanPiece : MonoBehaviour
	{
		private const float SLIDE_DURATION = 0.4f;
	
		public Vector2 m_startPos;
		public float m_startRot;
		
		public Vector2 m_endPos;
		
		void Awake()
		{
			JumpToStartPosition();
		}

		public void JumpToStartPosition()
		{
			transform.localPosition = m_startPos;
			transform.rotation = Quaternion.identity;
			transform.Rotate(Vector3.forward, m_startRot);
		}
		
		public void JumpToEndPosition()
		{
			transform.localPosition = m_endPos;
			transform.rotation = Quaternion.identity;
		}

		public void SlideIntoPlace()
		{
			// A new GameObject under the same parent gives TweenTransform an end transform placed
			// at m_endPos.
			Transform transFinish = new GameObject().transform;
			transFinish.parent = transform.parent;
			transFinish.localPosition = m_endPos;
			transFinish.localScale = Vector3.one;
			
			TweenTransform tween = TweenTransform.Begin(this.gameObject, SLIDE_DURATION, transFinish);
			tween.onFinished.Add(new EventDelegate(this, "SlideComplete"));
			tween.method = UITweener.Method.EaseOut;
			
			if(PlayerPrefs.GetString("settingsSFX").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On"))
			{
				AudioManager.PlaySFX(0, 1.0f, 0.0f);
			}
		}
		
		public void SlideComplete()
		{
			if(PlayerPrefs.GetString("settingsSFX").Equals("On") && PlayerPrefs.GetString("settingsSound").Equals("On"))
			{
				AudioManager.PlaySFX(1, 1.0f, 0.0f);
			}
		}
	}
}
