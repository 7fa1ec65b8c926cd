// Stand-in for the game engine's Application, Screen, RenderSettings and Debug.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static partial class Application
	{
		private static string _persistentDataPath;

		/// <summary>The device the game runs on; the host may set it.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static string loadedLevelName { get; internal set; } = string.Empty;

		/// <summary>Where saves go: set by the host, else a folder "save" beside the working directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null) persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
				return _persistentDataPath;
			}
			// Unity has no setter here; this one also creates the folder and reloads PlayerPrefs.
			set
			{
				_persistentDataPath = value;
				Directory.CreateDirectory(value);
				PlayerPrefs.Reload();
			}
		}

		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}

		/// <summary>
		/// The URL is only logged here; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public static partial class Screen
	{
		/// <summary>
		/// These are settable fields here; Unity's Screen.width and height are read-only and follow
		/// the display.
		/// </summary>
		public static int width = 800;
		public static int height = 480;
	}

	public static partial class RenderSettings
	{
		public static Color fogColor = Color.white;
	}

	public static partial class Debug
	{
		/// <summary>Every line the game logs also goes here, for the host and tests.</summary>
		public static event Action<string> onLog;

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }

		public static void LogWarning(object message) { Write("Warning: " + message); }

		public static void LogError(object message) { Write("Error: " + message); }

		private static void Write(string line)
		{
			Console.WriteLine(line);
			if (onLog != null) onLog(line);
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenuAttribute : Attribute
	{
		public readonly string menuItem;
		public ContextMenuAttribute(string itemName) { menuItem = itemName; }
	}
}
