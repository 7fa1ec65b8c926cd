// Stand-in for NGUI's UISlider: a 0-1 value; a change, by drag or by code, is sent to the event
// receiver as functionName(float).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	// Null means the slider's own object.
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	float mValue = 1f;

	public float sliderValue
	{
		get
		{
			return mValue;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (val < 0.001f) val = 0f;

			if (mValue != val)
			{
				mValue = val;
				GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
				if (!string.IsNullOrEmpty(functionName))
				{
					receiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
