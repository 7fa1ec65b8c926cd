using UnityEngine;

/// <summary>
/// A dialog's two tweens: GameController plays uib_Display to show it and uib_Hide to hide it.
/// </summary>
public class DialogInfo : MonoBehaviour
{
	public UIButtonTween uib_Display;
	public UIButtonTween uib_Hide;
}
