// Stand-in for NGUI's UIButtonTween: plays the tweens on its target and, once they have run their
// time, sends callWhenFinished to the event receiver.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	// Null means this object.
	public GameObject tweenTarget;
	public GameObject eventReceiver;
	public string callWhenFinished;

	public void Play (bool forward)
	{
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
		UITweener[] tweens = go.GetComponents<UITweener>();
		if (tweens.Length == 0) return;

		UITweener longest = tweens[0];
		foreach (UITweener tw in tweens)
		{
			tw.Play(forward);
			tw.eventReceiver = eventReceiver;
			tw.callWhenFinished = callWhenFinished;
			if (tw.duration > longest.duration) longest = tw;
		}

		// The longest tween tells the receiver once, a newer play replacing a waiting message.
		foreach (UITweener tw in tweens) tw.StopCoroutine("sendWhenFinished");
		longest.StartCoroutine("sendWhenFinished", longest.duration);
	}
}
