// Stand-in for NGUI's TypewriterEffect: added beside a UILabel, it takes the label's text and
// shows it again charsPerSecond letters at a time, then removes itself.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;

	UILabel mLabel;
	string mText;
	float mTime = 0f;
	int mOffset = 0;

	void Update ()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null) return;
			mText = mLabel.text ?? string.Empty;
			mLabel.text = string.Empty;
		}

		if (mOffset < mText.Length)
		{
			mTime += Time.deltaTime;
			int shown = Mathf.Min(mText.Length, (int)(mTime * Mathf.Max(1, charsPerSecond)));
			if (shown > mOffset)
			{
				mOffset = shown;
				mLabel.text = mText.Substring(0, mOffset);
			}
		}
		else
		{
			Destroy(this);
		}
	}
}
