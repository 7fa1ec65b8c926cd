// Stand-in for the game engine's immediate-mode GUI: labels are kept for the host to show, and a
// button reports a click when the host has asked to click the button with that text.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class GUI
	{
		private static List<string> _labels = new List<string>();
		private static List<string> _buttons = new List<string>();
		private static string _click;

		/// <summary>The labels and button texts drawn in the last frame.</summary>
		public static IList<string> labels { get; private set; } = new List<string>();
		public static IList<string> buttons { get; private set; } = new List<string>();

		/// <summary>Host: the button with this text is clicked in the next frame's OnGUI.</summary>
		public static void Click(string text) { _click = text; }

		internal static void BeginFrame()
		{
			_labels = new List<string>();
			_buttons = new List<string>();
		}

		internal static void EndFrame()
		{
			labels = _labels;
			buttons = _buttons;
			_click = null;
		}

		public static void Label(Rect position, string text) { _labels.Add(text); }

		public static bool Button(Rect position, string text)
		{
			_buttons.Add(text);
			if (_click != text) return false;
			_click = null;
			return true;
		}
	}
}
