// Small replacement for NGUI's UITweener, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Base of the tweens: moves a value from `from` to `to` over duration seconds, after delay
/// seconds, a step each frame. Played forward it ends at `to`, in reverse at `from`; then it
/// switches itself off and calls onFinished and eventReceiver's callWhenFinished.
/// </summary>

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished (UITweener tween);

	public float delay = 0f;
	public float duration = 1f;

	/// <summary>
	/// Object that gets the callWhenFinished message (with the tween) at the end.
	/// </summary>

	public GameObject eventReceiver;
	public string callWhenFinished;

	/// <summary>
	/// Called at the end.
	/// </summary>

	public OnFinished onFinished;

	bool mForward = true;
	bool mStarted = false;
	float mDelayLeft = 0f;
	float mFactor = 0f;

	void Update ()
	{
		float delta = Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}

		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = (duration > 0f) ? delta / duration : 1f;
		mFactor += mForward ? step : -step;
		bool finished = false;

		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = mForward ? 1f : 0f;
			finished = true;
		}

		OnUpdate(mFactor);

		if (finished)
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Sets the value for factor (0 = from, 1 = to).
	/// </summary>

	protected abstract void OnUpdate (float factor);

	/// <summary>
	/// Plays the tween forward (toward `to`) or in reverse (toward `from`) from where it stands.
	/// </summary>

	public void Play (bool forward)
	{
		mForward = forward;
		if (!enabled) mStarted = false;
		enabled = true;
	}

	/// <summary>
	/// Puts the tween back at the start of its current direction; its delay counts again.
	/// </summary>

	public void Reset ()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}

	/// <summary>
	/// Adds (or reuses) a T on go and starts it from 0 toward 1 over duration seconds.
	/// </summary>

	static protected T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.delay = 0f;
		comp.duration = duration;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.mForward = true;
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.enabled = true;
		return comp;
	}
}
