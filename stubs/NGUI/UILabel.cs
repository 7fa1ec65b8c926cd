// Stand-in for NGUI's UILabel: a widget holding the text it shows.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = string.Empty;
}
