/*
 * Moves this object's local x and y to stored offsets whenever an orientation-change event fires,
 * keeping its z. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using System;
using UnityEngine;

namespace WordGames
{
public class OrientationOffsets:MonoBehaviour
{
	//-----------------------------------------------------
	// members    
	public Vector2 m_landscape;	//	Landscape mode offsets
	public Vector2 m_portrait;	//	Portrait mode offsets
	public Vector2 m_W8portrait;	//	W8 Portrait mode offsets
	
	//	-----------------------------------------------------
    //	Unity methods
   	void Awake()
	{		
		// Changes raised before this subscription are missed, so the position stays as placed
		// until the next event.
		GameEventManager.OrientationChange += this.OrientationChange;
	}
	
	//	-----------------------------------------------------
	//	Delegate calls
	[ContextMenu( "Apply Offsets" )]
        public void OrientationChange(bool isLandscape)
	{
		if(isLandscape)
		{
			transform.localPosition = new Vector3(m_landscape.x, m_landscape.y, transform.localPosition.z);
		}
		else
		{
			// False selects portrait, e.g. m_portrait (10, -5) with z 2 gives (10, -5, 2).
			transform.localPosition = new Vector3(m_portrait.x, m_portrait.y, transform.localPosition.z);
		}
	}
	
	void OnDestroy()
	{
		// Unsubscribing stops the event from calling into a destroyed object.
		GameEventManager.OrientationChange -= this.OrientationChange;
	}
}

}
