/*
 * Converts scroll bar movement into vertical drags of a UI camera. Start subscribes OnChange and
 * records the bar's starting value.
 */
using UnityEngine;

public class CameraSlider : MonoBehaviour 
{
    public UIDraggableCamera draggableCamera;
    public UIScrollBar scrollBar;
    public float dragFactor = 100.0f;

    private float _oldValue = 0.0f;

    private void Start()
    {
        if (scrollBar != null)
        {
            scrollBar.onChange += new UIScrollBar.OnScrollBarChange(OnChange);

            _oldValue = scrollBar.scrollValue;
        }
    }

    private void OnChange(UIScrollBar sb)
    {
        if (draggableCamera != null)
        {
            // Only the change since the last value is applied. Moving from 0.2 to 0.5 with
            // dragFactor 100 drags by (0, 30). A change while draggableCamera is null leaves
            // _oldValue unchanged, so the next delta includes that change.
            float deltaVal = sb.scrollValue - _oldValue;
            draggableCamera.Drag(new Vector2(0, deltaVal * dragFactor));
            _oldValue = sb.scrollValue;
        }
    }
}
