// Stand-in for NGUI's UIWidget: the base of the 2D widgets (labels, sprites); holds the colour
// the tweens drive. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>
	/// Snaps the widget to whole pixels: position and scale rounded to whole numbers.
	/// </summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;

		Vector3 scale = transform.localScale;
		scale.x = Mathf.Max(1f, Mathf.Round(scale.x));
		scale.y = Mathf.Max(1f, Mathf.Round(scale.y));
		transform.localScale = scale;
	}
}
