// Stand-in for the game engine's Input: keys, touches, mouse and acceleration, all set by the
// host program (the start) before it runs a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, Menu, Home, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0 }

	public static partial class Input
	{
		private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _keysNextFrame = new HashSet<KeyCode>();
		private static Touch[] _touches = new Touch[0];
		private static Touch[] _touchesNextFrame;

		/// <summary>The device tilt; the host sets it.</summary>
		public static Vector3 acceleration;

		/// <summary>Host: the key counts as pressed in the next frame.</summary>
		public static void PressKey(KeyCode key) { _keysNextFrame.Add(key); }

		/// <summary>Host: the touches of the next frame (none after it unless set again).</summary>
		public static void SetTouches(params Touch[] touches) { _touchesNextFrame = touches; }

		internal static void BeginFrame()
		{
			_keysDown.Clear();
			_keysDown.UnionWith(_keysNextFrame);
			_keysNextFrame.Clear();
			_touches = _touchesNextFrame ?? new Touch[0];
			_touchesNextFrame = null;
		}

		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		public static int touchCount { get { return _touches.Length; } }

		public static Touch GetTouch(int index) { return _touches[index]; }

		// The mouse mirrors the first touch, as the engine does on touch devices.
		public static Vector3 mousePosition { get { return _touches.Length > 0 ? (Vector3)_touches[0].position : Vector3.zero; } }

		public static bool GetMouseButton(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended; }
	}
}
