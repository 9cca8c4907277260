// Replacement for the NGUI user-interface library: widgets, buttons, toggles, the root, the scroll
// view, the UI camera and NGUITools.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	string m_text = "";

	/// <summary>Setting the text sizes the label: 16 units a character, 32 a line.</summary>
	public string text
	{
		get { return m_text; }
		set
		{
			m_text = value ?? "";
			string[] lines = m_text.Split('\n');
			width = 16 * lines.Max(l => l.Length);
			height = 32 * lines.Length;
		}
	}
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget { }

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick() { EventDelegate.Execute(onClick); }
}

public class UIToggle : MonoBehaviour
{
	/// <summary>Setting the value from code runs nothing.</summary>
	public bool value;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void OnClick()
	{
		value = !value;
		EventDelegate.Execute(onChange);
	}
}

/// <summary>A fixed-size root: its scale stays 2/manualHeight.</summary>
public class UIRoot : MonoBehaviour
{
	int m_manualHeight = 720;

	public int manualHeight
	{
		get { return m_manualHeight; }
		set
		{
			m_manualHeight = value;
			transform.localScale = Vector3.one * (2f / value);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public void MoveRelative(Vector3 relative) { transform.localPosition += relative; }
}

public class UICamera : MonoBehaviour
{
	/// <summary>A tap reaches only objects whose layer is in this mask.</summary>
	public LayerMask eventReceiverMask = -1;

	/// <summary>The Camera of the first active UICamera.</summary>
	public static Camera mainCamera
	{
		get
		{
			UICamera first = ((UICamera[])FindObjectsOfType(typeof(UICamera))).FirstOrDefault();
			return first ? first.GetComponent<Camera>() : null;
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	/// <summary>The device's speaker: prints the sound played.</summary>
	public static void PlaySound(AudioClip clip, float volume)
	{
		Console.WriteLine("sound " + clip.name + " " + volume.ToString(CultureInfo.InvariantCulture));
	}

	public static T FindInParents<T>(GameObject go) { return go.GetComponentInParent<T>(); }
}
