using System;

/// <summary>
/// The start: does the engine's part. It builds the first scene, runs frames and reads typed
/// commands, one a line, from standard input.
/// Options: --scene NAME (Init by default), --events-api URL, --save DIR, --question-continue.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "Init";
		string save = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--question-continue") Scenes.questionContinue = true;
			else if (i + 1 >= args.Length) break;
			else if (args[i] == "--scene") scene = args[++i];
			else if (args[i] == "--events-api") Scenes.eventsApi = args[++i];
			else if (args[i] == "--save") save = args[++i];
		}
		Host host = new Host(save);
		host.Start(scene);
		string line;
		while (!host.quit && (line = Console.ReadLine()) != null)
		{
			string output = host.Command(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
	}
}
