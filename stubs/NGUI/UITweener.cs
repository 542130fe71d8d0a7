// Stand-in for NGUI's tweens (the UI library is not available here): a tween moves its value from `from` to `to` over `duration` seconds of game time after `delay`, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseOut }

	public Method method = Method.Linear;
	public float delay;
	public float duration = 1f;
	float mFactor;
	float mWait = -1f;

	// Starts (or restarts) the tween of type T on the object, from the current value.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mWait = -1f;
		comp.method = Method.Linear;
		comp.enabled = true;
		return comp;
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		mWait = -1f;
		Sample(0f);
	}

	void Update()
	{
		if (mWait < 0f) mWait = delay;
		float dt = Time.deltaTime;
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f) return;
			dt = -mWait;
			mWait = 0f;
		}
		mFactor = duration > 0f ? mFactor + dt / duration : 1f;
		if (mFactor >= 1f) mFactor = 1f;
		float f = method == Method.EaseOut ? (float)System.Math.Sin(mFactor * System.Math.PI / 2) : mFactor;
		Sample(f);
		if (mFactor >= 1f) enabled = false;
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f)
	{
		transform.localPosition = from + (to - from) * f;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f); comp.enabled = false; }
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = from + (to - from) * f;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		comp.from = w != null ? w.alpha : 1f;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f); comp.enabled = false; }
		return comp;
	}
}
