using UnityEngine;

/// <summary>
/// Turns finger (or mouse) drags into swipes, or on-screen button presses when the scene is set
/// up for buttons. A drag counts once it is long enough for the sensitivity setting, and gives
/// one swipe along its main axis.
/// </summary>
public class InputController : MonoBehaviour
{
	public enum inputAction
	{
		swipeLeft = 0,
		swipeRight,
		swipeUp,
		swipeDown
	}

	public delegate void InputEventHandler(inputAction action);
	public static event InputEventHandler InputEvent;

	///on-screen buttons, shown when the scene's control type is BUTTON
	public GameObject buttonControls;

	///share of the shorter screen side a swipe needs at sensitivity 0 and at 1
	private const float _swipeLengthMin = 0.2f, _swipeLengthMax = 0.04f;

	private bool _swipeActive = true;
	private bool _dragging, _swiped;
	private Vector2 _dragStart;

	public void init()
	{
		_dragging = false;
		_swiped = false;
	}

	///shows swipe or button controls as the scene asks
	public void activeInputControlRelated()
	{
		bool buttons = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameCharSceneInfo.GameControlType.BUTTON;
		_swipeActive = !buttons;
		buttonControls.SetActiveRecursively(buttons);
	}

	void Update()
	{
		if(!_swipeActive)
			return;

		// the first touch, or the mouse while its button is held, is the finger
		Vector2 position;
		bool began, ended;
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			position = touch.position;
			began = touch.phase == TouchPhase.Began || !_dragging;
			ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		}
		else if(Input.GetMouseButton(0))
		{
			position = Input.mousePosition;
			began = !_dragging;
			ended = false;
		}
		else
		{
			_dragging = false;
			return;
		}

		if(began)
		{
			_dragging = true;
			_swiped = false;
			_dragStart = position;
		}
		else if(!_swiped)
		{
			// one swipe per drag, along its main axis
			Vector2 drag = position - _dragStart;
			if(drag.magnitude >= swipeLength())
			{
				_swiped = true;
				if(Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
					raise(drag.x > 0f ? inputAction.swipeRight : inputAction.swipeLeft);
				else
					raise(drag.y > 0f ? inputAction.swipeUp : inputAction.swipeDown);
			}
		}

		if(ended)
			_dragging = false;
	}

	///screen pixels a drag needs; the higher the sensitivity the shorter
	private float swipeLength()
	{
		return Mathf.Lerp(_swipeLengthMin, _swipeLengthMax, PlayerData.settingsSensitivity) * Mathf.Min(Screen.width, Screen.height);
	}

	//on-screen buttons (UIButtonMessage targets)
	public void buttonLeft() { raise(inputAction.swipeLeft); }
	public void buttonRight() { raise(inputAction.swipeRight); }
	public void buttonJump() { raise(inputAction.swipeUp); }
	public void buttonSlide() { raise(inputAction.swipeDown); }

	private void raise(inputAction action)
	{
		if(InputEvent != null)
			InputEvent(action);
	}
}
