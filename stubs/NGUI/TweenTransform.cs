// Stand-in for NGUI's TweenTransform: moves its object from one transform's position to
// another's. Without a from it starts where the object stood.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	bool mHasStart;
	Vector3 mStartPos;

	protected override void OnUpdate (float factor)
	{
		if (to == null) return;

		if (!mHasStart)
		{
			mHasStart = true;
			mStartPos = transform.position;
		}

		Vector3 start = (from != null) ? from.position : mStartPos;
		transform.position = start * (1f - factor) + to.position * factor;
	}
}
