using UnityEngine;

/// <summary>
/// One look of the road. The road controller runs the themes one after another, a tunnel
/// between each two.
/// </summary>
public class RoadTheme : MonoBehaviour
{
	///localization key of the theme's name
	public string themeName;
	///place in RoadController.roadThemes, set by the road
	public int themeIndex;
	///colour the sky and fog ease to
	public Color backGroundColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	///effect put on the camera while the theme runs (may be null)
	public GameObject particlesOnCam;
}
