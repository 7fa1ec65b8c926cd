// Stand-in for the game engine's Resources.Load: text assets read from the Resources folder beside
// the program, found by name with any file extension.
using System;
using System.IO;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public static partial class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			string file = Path.Combine(dir, Path.GetFileName(path));
			if (!File.Exists(file))
			{
				string[] found = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
				if (found.Length == 0) return null;
				file = found[0];
			}
			byte[] bytes = File.ReadAllBytes(file);
			return new TextAsset { name = Path.GetFileName(path), bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes) };
		}

	}
}
