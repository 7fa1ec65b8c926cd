// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it moves a 0-1 factor on
// by frame time (duration seconds from one end to the other) and hands it to OnUpdate, and switches
// itself off at its end.
using System.Collections;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	// Set by UIButtonTween: told callWhenFinished once the tween has run its time.
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;
	// +1 plays forward, -1 in reverse.
	float mDirection = 1f;

	void Update ()
	{
		float step = (duration > 0f) ? Time.deltaTime / duration : 1f;
		mFactor += mDirection * step;

		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
		}
		else
		{
			OnUpdate(mFactor);
		}
	}

	/// <summary>
	/// Plays forward (true) or in reverse (false) from where the tween stands.
	/// </summary>
	public void Play (bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Back to the start of the current direction, applied at once.
	/// </summary>
	public void Reset ()
	{
		mFactor = (mDirection < 0f) ? 1f : 0f;
		OnUpdate(mFactor);
	}

	// Started by name by UIButtonTween, which stops a waiting one first so only the latest play
	// sends.
	IEnumerator sendWhenFinished (float wait)
	{
		yield return new WaitForSeconds(wait);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Applies the tween at factor 0 (from) to 1 (to).
	/// </summary>
	protected abstract void OnUpdate (float factor);
}
