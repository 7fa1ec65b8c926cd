using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the engine stand-in for the game: frames of fixed length, and the typed commands that stand
/// for the player's input.
/// </summary>
public class Host
{
	public const float FrameTime = 0.02f;
	public bool quit;

	public Host(string saveFolder)
	{
		Application.persistentDataPath = saveFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
	}

	/// <summary>Builds the named scene and runs it until the next scene has come up.</summary>
	public void Start(string scene)
	{
		Engine.Reset();
		ClearStaticEvents();
		Engine.SceneBuilder = Scenes.Build;
		Application.LoadLevel(scene);
		Wait(1.5f);
	}

	/// <summary>
	/// A new start in the same process (as tests make) begins with no handlers left on the game's
	/// and the stand-ins' static events by the objects of an earlier start.
	/// </summary>
	private static void ClearStaticEvents()
	{
		foreach (Assembly assembly in new[] { typeof(GameController).Assembly, typeof(GameObject).Assembly })
			foreach (Type type in assembly.GetTypes())
			{
				if (type.Namespace == "UnityEngine" || type.ContainsGenericParameters) continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			}
	}

	public void Wait(float seconds)
	{
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
		for (int i = 0; i < frames && !quit; i++)
		{
			Engine.RunFrame(FrameTime);
			quit = Engine.quitRequested;
		}
	}

	/// <summary>Carries out one typed command; returns what it prints.</summary>
	public string Command(string line)
	{
		try { return Execute(line.Trim()); }
		catch (FormatException) { return "not a number: " + line.Trim(); }
	}

	private string Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "click": return Click(arg);
			case "swipe": return Swipe(arg);
			case "tilt":
				Input.acceleration = new Vector3(Float(arg), 0f, 0f);
				Wait(FrameTime);
				return string.Empty;
			case "key":
				if (arg != "escape") return "unknown key: " + arg;
				Input.PressKey(KeyCode.Escape);
				Wait(FrameTime);
				return string.Empty;
			case "slide": return Slide(arg);
			case "wait":
				Wait(Float(arg));
				return string.Empty;
			case "app":
				foreach (MonoBehaviour b in Behaviours()) b.SendMessage("OnApplicationPause", arg == "pause");
				Wait(FrameTime);
				return string.Empty;
			case "menu": return Menu(arg);
			case "show": return Show();
			case "quit":
				quit = true;
				return string.Empty;
		}
		return "unknown command: " + words[0];
	}

	private static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The active object with this name or path; the last made wins, as it is on top.</summary>
	public static GameObject Find(string name)
	{
		GameObject found = null;
		foreach (GameObject go in Engine.LiveObjects())
			if (go.activeInHierarchy && (go.name == name || PathOf(go).EndsWith("/" + name))) found = go;
		return found;
	}

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
		return path;
	}

	/// <summary>A tap: NGUI's OnPress(true), OnPress(false), OnClick; else the OnGUI button with that text.</summary>
	private string Click(string name)
	{
		GameObject go = Find(name);
		if (go == null)
		{
			if (!GUI.buttons.Contains(name)) return ClickDialog(name) ? string.Empty : "nothing to click: " + name;
			GUI.Click(name);
			Wait(2 * FrameTime);
			return string.Empty;
		}
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
		Wait(FrameTime);
		return string.Empty;
	}

	/// <summary>A tap on a button of the native dialog that is up: an alert, or the review prompt (Rate, Later, Never).</summary>
	private bool ClickDialog(string name)
	{
		int option = Muneris.alertButtons == null ? -1 : Array.IndexOf(Muneris.alertButtons, name);
		if (option >= 0) Muneris.AnswerAlert(option);
		else if (EtceteraAndroid.reviewTitle == null) return false;
		else if (name == "Rate") EtceteraAndroidManager.askForReviewWillOpenMarket();
		else if (name == "Later") EtceteraAndroidManager.askForReviewRemindMeLater();
		else if (name == "Never") EtceteraAndroidManager.askForReviewDontAskAgain();
		else return false;
		Wait(FrameTime);
		return true;
	}

	/// <summary>A finger drag from the middle of the screen, fed to Input over a few frames.</summary>
	private string Swipe(string direction)
	{
		Vector2 step;
		switch (direction)
		{
			case "left": step = new Vector2(-40f, 0f); break;
			case "right": step = new Vector2(40f, 0f); break;
			case "up": step = new Vector2(0f, 40f); break;
			case "down": step = new Vector2(0f, -40f); break;
			default: return "unknown direction: " + direction;
		}
		Vector2 pos = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetTouches(new Touch { position = pos, phase = TouchPhase.Began });
		Engine.RunFrame(FrameTime);
		for (int i = 0; i < 5; i++)
		{
			pos += step;
			Input.SetTouches(new Touch { position = pos, deltaPosition = step, phase = TouchPhase.Moved });
			Engine.RunFrame(FrameTime);
		}
		Input.SetTouches(new Touch { position = pos, phase = TouchPhase.Ended });
		Engine.RunFrame(FrameTime);
		return string.Empty;
	}

	private string Slide(string arg)
	{
		int split = arg.LastIndexOf(' ');
		GameObject go = split > 0 ? Find(arg.Substring(0, split)) : null;
		UISlider slider = go == null ? null : go.GetComponent<UISlider>();
		UIScrollBar bar = go == null ? null : go.GetComponent<UIScrollBar>();
		if (slider == null && bar == null) return "no slider: " + arg;
		if (slider != null) slider.sliderValue = Float(arg.Substring(split + 1));
		else bar.scrollValue = Float(arg.Substring(split + 1));
		Wait(FrameTime);
		return string.Empty;
	}

	private string Menu(string item)
	{
		foreach (MonoBehaviour b in Behaviours())
			foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ContextMenuAttribute menu = m.GetCustomAttribute<ContextMenuAttribute>();
				if (menu != null && menu.menuItem == item)
				{
					m.Invoke(b, null);
					Wait(FrameTime);
					return string.Empty;
				}
			}
		return "no menu item: " + item;
	}

	private static List<MonoBehaviour> Behaviours()
	{
		List<MonoBehaviour> list = new List<MonoBehaviour>();
		foreach (GameObject go in Engine.LiveObjects())
			if (go.activeInHierarchy) list.AddRange(go.GetComponents<MonoBehaviour>());
		return list;
	}

	/// <summary>The game state and every active label's text.</summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		if (GameController.GetInstance() != null)
		{
			sb.AppendLine("state: " + GameController.GetCurrentGameState() + ", coins: " + PlayerData.availableCoins);
			if (GameController.GetCurrentGameState() == GameController.gameState.playing)
				sb.AppendLine("road: " + Road(GameController.GetInstance().playerController.currentCell));
		}
		else
			sb.AppendLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in Engine.LiveObjects())
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled && go.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				sb.AppendLine(PathOf(go) + ": " + label.text);
		}
		foreach (string text in GUI.labels) sb.AppendLine("gui: " + text);
		foreach (string text in GUI.buttons) sb.AppendLine("gui button: " + text);
		return sb.ToString().TrimEnd();
	}

	/// <summary>The runner's cell and the cells ahead, as drawn: type, turn and obstacle or bomb.</summary>
	private static string Road(RoadCell cell)
	{
		List<string> cells = new List<string>();
		for (; cell != null; cell = cell.next)
		{
			string text = cell.type.ToString();
			if (cell.type == RoadCell.cellType.T_Tile) text += " left/right";
			else if (cell.exitDirection != cell.direction) text += cell.exitDirection == RoadCell.turnRight(cell.direction) ? " right" : " left";
			if (cell.cellCollider != null) text += " " + cell.cellCollider.obstacle;
			cells.Add(text);
		}
		return string.Join(" > ", cells);
	}
}
