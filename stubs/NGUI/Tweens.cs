// Replacement for the NGUI user-interface library: event delegates and tweens.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	readonly MonoBehaviour m_target;
	readonly string m_methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_target = target;
		m_methodName = methodName;
	}

	/// <summary>
	/// Calls the method on the target, public or not, static or not; an exception in it is printed,
	/// as the engine does for its messages.
	/// </summary>
	public void Execute()
	{
		MethodInfo m = Engine.FindMethod(m_target.GetType(), m_methodName);
		if (m != null) Engine.Call(m_target, m, null);
		else Debug.LogError("No method " + m_methodName + " on " + m_target.GetType().Name);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToList()) d.Execute();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_factor;

	void Update()
	{
		m_factor += duration > 0f ? Time.deltaTime / duration : 1f;
		if (m_factor < 1f)
		{
			Sample(Curve(m_factor));
			return;
		}
		Sample(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	float Curve(float f)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - (float)System.Math.Sin(0.5 * System.Math.PI * (1f - f));
			case Method.EaseOut: return (float)System.Math.Sin(0.5 * System.Math.PI * f);
			case Method.EaseInOut: return f - (float)(System.Math.Sin(2 * System.Math.PI * f) / (2 * System.Math.PI));
			default: return f;
		}
	}

	protected abstract void Sample(float factor);

	/// <summary>Adds the tween to go, or reuses the one there, starting from the current values.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.m_factor = 0f;
		tween.enabled = true;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		// With a duration of zero or less nothing is sampled here, so the jump to pos waits for
		// the next Update, and TweenScale.Begin does the same; NGUI's Begin samples the end value
		// at once and disables the tween.
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}

public class TweenTransform : UITweener
{
	public Transform to;

	Vector3 m_fromPos, m_fromScale;
	Quaternion m_fromRot;

	protected override void Sample(float f)
	{
		transform.position = Vector3.Lerp(m_fromPos, to.position, f);
		transform.rotation = Quaternion.Lerp(m_fromRot, to.rotation, f);
		transform.localScale = Vector3.Lerp(m_fromScale, to.localScale, f);
	}

	public static TweenTransform Begin(GameObject go, float duration, Transform to)
	{
		TweenTransform tween = Begin<TweenTransform>(go, duration);
		tween.m_fromPos = go.transform.position;
		tween.m_fromRot = go.transform.rotation;
		tween.m_fromScale = go.transform.localScale;
		tween.to = to;
		return tween;
	}
}
